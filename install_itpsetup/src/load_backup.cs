using System;
using System.IO;

namespace install_itpsetup
{
	public class load_backup
	{
		// the backup's .loc file lies at the root of the system drive ("c:\" on Windows, "/" here)
		static readonly string locfile = Path.GetPathRoot(Path.GetTempPath()) + "itpbackup.loc";

		public static bool load(string newpath)
		{
			if(File.Exists(locfile) == false)
				return false;

			string path = ""; // file path for this backup
			StreamReader reader;
			try
			{
				reader = new StreamReader(locfile);
				path = reader.ReadLine();
				reader.Close();
				path = path + "\\";
			}
			catch(System.Exception)
			{
				return false;
			}

			string source = path + "almelix_settings";

			string[] filenames; // directory listing

			try
			{
				filenames = Directory.GetFiles(source, "*.*");
				foreach(string newfile in filenames)
				{
					File.Copy(newfile, newpath + Path.GetFileName(newfile), true);
				}

				filenames = Directory.GetDirectories(path);
				foreach(string newfile in filenames)
				{
					if((newfile.IndexOf("almelix_settings") == -1) &&
						(newfile.IndexOf("almelix_install") == -1 ))
					{
						deepCopy(newfile, newpath);
					}
				}
				File.Delete(locfile);
			}
			catch(System.Exception)
			{
				return false;
			}
			return true;
		}

		//Now Create all of the directories
		public static void deepCopy(string source, string destroot)
		{
			//Create Destination Directory
			string dest = destroot; 
			if(dest[dest.Length-1] != '\\')
				dest = dest + "\\";
			dest = dest + source.Substring(source.LastIndexOfAny(new char[] { '\\', '/' })+1);
			if(Directory.Exists(dest) == false)
			{
				Directory.CreateDirectory(dest);
			}

			string[] items = Directory.GetFiles(source, "*.*");
			foreach(string file in items)
			{
				File.Copy(file, dest + @"\"+ Path.GetFileName(file), true);
			}

			//Get a list of every child directory
			items = Directory.GetDirectories(source);

			//call deepCopy again for each child directory
			foreach(string dir in items)
			{
				deepCopy(dir, dest);
			}
		}

	}
}
