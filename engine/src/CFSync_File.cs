using System;
using System.IO;
using System.Text;

namespace engine
{
	/// <summary>
	/// One card's synchronization settings, kept on the card itself as key=value lines.
	/// </summary>
	internal class CFSync_File
	{
		private const string filename = "almelix_sync.cfg";

		public bool autoload = false;
		public bool deleteWhenDone = false;
		public bool sounds = false;
		public bool sendTransmittedRaw = false;
		public bool sendWaitingRaw = true;
		public bool sendOtherRaw = false;
		public bool sendOtherJpeg = false;
		public bool sendOtherWav = false;
		public string username = null;
		public string password = null;

		public CFSync_File(char volume)
		{
			string path = CardDetect.cardPath(volume, filename);
			if (!File.Exists(path))
				return;
			try
			{
				StreamReader sr = new StreamReader(path, Encoding.ASCII);
				string buf;
				while ((buf = sr.ReadLine()) != null)
				{
					int eq = buf.IndexOf("=");
					if (eq < 0)
						continue;
					string key = buf.Substring(0, eq);
					string val = buf.Substring(eq + 1);
					bool on = (val == "1");
					switch (key)
					{
						case "autoload": autoload = on; break;
						case "deleteWhenDone": deleteWhenDone = on; break;
						case "sounds": sounds = on; break;
						case "sendTransmittedRaw": sendTransmittedRaw = on; break;
						case "sendWaitingRaw": sendWaitingRaw = on; break;
						case "sendOtherRaw": sendOtherRaw = on; break;
						case "sendOtherJpeg": sendOtherJpeg = on; break;
						case "sendOtherWav": sendOtherWav = on; break;
						case "username": username = val; break;
						case "password": password = val; break;
					}
				}
				sr.Close();
			}
			catch
			{
			}
		}

		public CFSync_File(bool autoLoad, bool deleteWhenDone, bool sendTransmittedRaw, bool sendWaitingRaw, bool sendOtherRaw, bool sendOtherJpeg, bool sendOtherWav)
		{
			this.autoload = autoLoad;
			this.deleteWhenDone = deleteWhenDone;
			this.sendTransmittedRaw = sendTransmittedRaw;
			this.sendWaitingRaw = sendWaitingRaw;
			this.sendOtherRaw = sendOtherRaw;
			this.sendOtherJpeg = sendOtherJpeg;
			this.sendOtherWav = sendOtherWav;
		}

		public void Save(char volume)
		{
			try
			{
				StreamWriter sw = new StreamWriter(CardDetect.cardPath(volume, filename), false, Encoding.ASCII);
				sw.WriteLine("autoload=" + (autoload ? "1" : "0"));
				sw.WriteLine("deleteWhenDone=" + (deleteWhenDone ? "1" : "0"));
				sw.WriteLine("sounds=" + (sounds ? "1" : "0"));
				sw.WriteLine("sendTransmittedRaw=" + (sendTransmittedRaw ? "1" : "0"));
				sw.WriteLine("sendWaitingRaw=" + (sendWaitingRaw ? "1" : "0"));
				sw.WriteLine("sendOtherRaw=" + (sendOtherRaw ? "1" : "0"));
				sw.WriteLine("sendOtherJpeg=" + (sendOtherJpeg ? "1" : "0"));
				sw.WriteLine("sendOtherWav=" + (sendOtherWav ? "1" : "0"));
				if (username != null)
					sw.WriteLine("username=" + username);
				if (password != null)
					sw.WriteLine("password=" + password);
				sw.Close();
			}
			catch
			{
			}
		}
	}
}
