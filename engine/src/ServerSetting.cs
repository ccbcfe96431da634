using System;
using System.IO;

namespace engine
{
	/// <summary>
	/// The one setting for the support, activation, demo and registration servers: the line
	/// server=scheme://host[:port] in server.cfg in the working directory. It replaces the scheme
	/// and host of the URLs the code names; without it they go to the stand-in on this machine.
	/// </summary>
	internal class ServerSetting
	{
		public static string url(string address)
		{
			string server = "http://127.0.0.1:8642";
			try
			{
				if (File.Exists("server.cfg"))
				{
					StreamReader reader = new StreamReader("server.cfg");
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						if (line.ToLower().StartsWith("server=") && line.Length > 7)
							server = line.Substring(7).Trim();
					}
					reader.Close();
				}
			}
			catch {}

			return server.TrimEnd('/') + new Uri(address).PathAndQuery;
		}
	}
}
