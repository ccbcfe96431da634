/*
 * Loads adapters.cfg, whose lines have the form name=value, into list keyed by the right-hand
 * side, and save writes it back in that form.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
namespace wt1c
{
	public class virtualList
	{
		public Hashtable		list=new Hashtable(10);
		public virtualList()
		{
			this.load();
		}
		private void load()
		{
			this.list.Clear();
			if (File.Exists("adapters.cfg"))
			{
				try
				{
					StreamReader sr=new StreamReader("adapters.cfg",System.Text.Encoding.ASCII);
					string inStr;
					while((inStr=sr.ReadLine())!=null)
					{
						string[] splitVal=inStr.Split('=');
						if (splitVal.Length==2)
						{
							// When a value repeats, a later line replaces the earlier one only if
							// its name is default. Lines without exactly one = are skipped.
							if (this.list.ContainsKey(splitVal[1]))
							{
								if (splitVal[0]=="default")
								{
									this.list.Remove(splitVal[1]);
									this.list.Add(splitVal[1],splitVal[0]);
								}
							}
							else this.list.Add(splitVal[1],splitVal[0]);
						}
					}
					sr.Close();
				}
				catch
				{
				}
			}
		}
		public void save()
		{
			try
			{
				StreamWriter sw=new StreamWriter("adapters.cfg",false,System.Text.Encoding.ASCII);
				foreach(string devKey in this.list.Keys)
				{

					sw.WriteLine((string)this.list[devKey]+"="+devKey);
				}
				sw.Close();
			}
			catch
			{
			}
		}

	}
}
