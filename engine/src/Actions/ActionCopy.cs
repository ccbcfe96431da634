/*
 * Defines file actions that each take a file path by reference, act on it, and may replace it with
 * the path of the file they produced, so that a later action sees the new file. Copy and its
 * subclass Move build a target path from a folder, a prefix and a postfix. Register adds JPG and
 * TIF files to an image database. Trigger hands the file to an external program through
 * TriggerEngine and waits for it. Each type's save writes one text line, and the static Parse
 * methods rebuild Copy, Move and Trigger from the comma-separated arguments of such a line.
 */
using System;
using System.IO;

namespace engine.Actions
{
	#region Base action for image files
	/// <summary>
	/// Copies a file into a folder relative to its own, or into a drive-letter path, renaming it
	/// with prefix and postfix; the move flag, set only by Move, makes the same logic move the file
	/// instead.
	/// </summary>
	internal class Copy : ActionFileItem
	{
		public string addPath = "";
		public string prefix = "";
		public string postfix = "";
        protected bool overwrite = false;
        protected bool move = false;

		public Copy(string newPath, string newPrefix, string newPostfix, bool overwriteNew)
		{
			addPath = newPath;
			prefix = newPrefix;
			postfix = newPostfix;
            overwrite = overwriteNew;
		}

		/// <summary>
		/// Expects only the arguments after the keyword. For example, "out,P_,,NoOverwrite" gives
		/// overwrite false, while a fourth value other than NOOVERWRITE (in any case) or just three
		/// values gives true; fewer than three values return null.
		/// </summary>
		public static ActionFileItem Parse(string command)
		{
			string[] parameters = command.Split(',');
			if(parameters.Length >= 4)
				return new Copy(parameters[0], parameters[1], parameters[2], parameters[3].ToUpper() != "NOOVERWRITE");
			if(parameters.Length == 3)
				return new Copy(parameters[0], parameters[1], parameters[2], true);
			else
				return null;
		}

		public void Run(ref string filename)
		{
			// With no folder, prefix or postfix the target would be the source file itself, so
			// nothing is done.
			if(addPath.Length == 0 && prefix.Length == 0 && postfix.Length == 0)
				return;
			try
			{

				FileInfo fileInfo = new FileInfo(filename);
				String path = fileInfo.DirectoryName + Path.DirectorySeparatorChar;
				String ext = fileInfo.Extension;
				String name = fileInfo.Name;

				// Strips the extension, so "DSC_0001.JPG" becomes "DSC_0001"; a name no longer
				// than its extension leaves an empty base name.
				if(name.Length > ext.Length)
					name = name.Substring(0, name.Length - ext.Length);					
				else
					name = "";

				String newDir;
				// A value such as "E:\Photos" is treated as a drive letter plus a path and
				// resolved through CardDetect.cardPath; anything else is appended to the source
				// folder, e.g. "C:\in\" + "out".
				if(addPath.Length >= 3 && addPath[1] == ':' && addPath[2] == '\\')
					newDir = CardDetect.cardPath(addPath[0], addPath.Substring(3));
				else
					newDir = path + addPath;
					
				newDir.Replace("/", @"\");
				newDir.Replace(@"\\", @"\");					

				if(!Directory.Exists(newDir))
					Directory.CreateDirectory(newDir);

				// Example: C:\in\DSC_0001.JPG with folder "out" and prefix "P_" gives
				// C:\in\out\P_DSC_0001.JPG.
				String newFile = newDir + Path.DirectorySeparatorChar + prefix + name + postfix + ext;
				if(File.Exists(newFile) && !overwrite)
				   return;
				if(!move)
					File.Copy(filename, newFile, true);
                else
                {
                    // Reached only when overwriting is allowed or the target is absent; File.Move
                    // throws if the destination exists, hence the delete.
                    if (File.Exists(newFile))
                        File.Delete(newFile);
                    File.Move(filename, newFile);
                }
				// Later actions in the chain now work on the new file; any exception above skips
				// this step and leaves filename unchanged.
				filename = newFile;

			}
			catch
			{
			}
		}

		/// <summary>
		/// Writes the format Parse reads after the keyword; when overwrite is true the fourth value
		/// is omitted, which Parse also reads as true.
		/// </summary>
		public void save(StreamWriter file)
		{
            if (!move)
            {
                if (overwrite)
                    file.WriteLine("COPY " + addPath + "," + prefix + "," + postfix);
                else
                    file.WriteLine("COPY " + addPath + "," + prefix + "," + postfix + ",NoOverwrite");
            }
            else
            {
                if (overwrite)
                    file.WriteLine("MOVE " + addPath + "," + prefix + "," + postfix);
                else
                    file.WriteLine("MOVE " + addPath + "," + prefix + "," + postfix + ",NoOverwrite");
            }
		}
	}
	#endregion

    #region Move files
    /// <summary>
    /// Behaves like Copy, but moves the source file instead of copying it.
    /// </summary>
    internal class Move : Copy
    {
        public Move(string newPath, string newPrefix, string newPostfix, bool overwriteNew)
            : base(newPath, newPrefix, newPostfix, overwriteNew)
        {
            move = true;
        }

        /// <summary>
        /// Uses the same argument rules as Copy.Parse but returns a Move.
        /// </summary>
        public static new ActionFileItem Parse(string command)
        {
            string[] parameters = command.Split(',');
            if (parameters.Length >= 4)
                return new Move(parameters[0], parameters[1], parameters[2], parameters[3].ToUpper() != "NOOVERWRITE");
            if (parameters.Length == 3)
                return new Move(parameters[0], parameters[1], parameters[2], true);
            else
                return null;
        }
    }
    #endregion

    #region Register it in the database
    /// <summary>
    /// Adds JPG and TIF files to an image database under the given user name.
    /// </summary>
    public class Register : ActionFileItem
	{
		private String username;
		private engine.ImageDB.ImageDatabase database;

		public Register() : this(null, null) { }
		internal Register(String Username, engine.ImageDB.ImageDatabase Database)
		{
			username = Username;
			database = Database;
		}

		/// <summary>
		/// Builds an instance with no database, so its Run does nothing.
		/// </summary>
		public static ActionFileItem ActionFileItem()
		{
			return new engine.Actions.Register("", null);
		}

		internal static ActionFileItem Parse(String Username, engine.ImageDB.ImageDatabase Database)
		{
			return new Register(Username, Database);
		}

		
		/// <summary>
		/// The extension check ignores case; other files pass through, and filename is never
		/// changed.
		/// </summary>
		public void Run(ref string filename)
		{
			if(database == null)
				return;

			if(filename.ToUpper().EndsWith(".JPG") || filename.ToUpper().EndsWith(".TIF"))
			{
				database.addImage(new engine.ImageDB.ImageDB_Entry(filename, username));
			}
		}

		/// <summary>
		/// Only the keyword is written; the user name and database are supplied to Parse when the
		/// line is read back.
		/// </summary>
		public void save(StreamWriter file)
		{
			file.WriteLine("Register");
		}

	}
	#endregion

    #region Trigger happy
    internal class Trigger : ActionFileItem
    {
        public string actionPath;
        bool conversion;
        public Trigger(string ActionPath) : this(ActionPath, false) { ; }
        public Trigger(string ActionPath, bool convert)
        {
            actionPath = ActionPath;
            conversion = convert;
        }

        /// <summary>
        /// Blocks until the external program finishes, then adopts whatever filename TriggerEngine
        /// reports.
        /// </summary>
        public void Run(ref string filename)
        {
            TriggerEngine T = new TriggerEngine(filename, actionPath, conversion);
            T.WaitForDone();
            filename = T.Filename;
        }

        /// <summary>
        /// The whole argument string becomes the program path, so it is not split on commas.
        /// </summary>
        public static ActionFileItem Parse(string command)
        {
            return Parse(command, false);
        }

        public static ActionFileItem Parse(string command, bool convert)
        {
            return new Trigger(command, convert);
        }

        public void save(StreamWriter file)
        {
            file.WriteLine("TRIGGER " + actionPath);
        }
    }
    #endregion
}
