using System;
using System.Net;
using System.IO;
using System.Text;

namespace wt1c
{
	/// <summary>
	/// Summary description for webTransact.
	/// </summary>
	public class webTransact
	{
		public static string Request(string url, string[] keys, string[] values) {
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] cmd = encoding.GetBytes(BellaVik.webhelper.encodeParameters(keys, values));	
			
			WebRequest req = null;
			Stream reqstream = null;
			WebResponse resp = null;
			Stream respstream = null;
			try {
				req = WebRequest.Create(url);
				req.Method = "POST";
				
				req.ContentType = "application/x-www-form-urlencoded";
				req.ContentLength = cmd.Length+1;
				reqstream = req.GetRequestStream();
				reqstream.Write(cmd, 0, cmd.Length);
				reqstream.WriteByte(0x0A);
				reqstream.Close();
				
				resp = req.GetResponse();
				respstream = resp.GetResponseStream();

				// StreamReader requires an encoding, but this time we
				//   just use ASCII instead.  Since the HTML is mostly 
				//   code words, having multi-byte support means nothing
				//   and just adds overhead.
				StreamReader reader = new StreamReader(respstream, Encoding.ASCII);
				string response = reader.ReadToEnd();

				resp.Close();
				
				return response;
			} catch (Exception e) {
				if(resp != null)
					resp.Close();
				throw e;
			}
		}
	}
}
