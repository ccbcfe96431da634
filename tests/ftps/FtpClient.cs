using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ftps;

namespace tests.ftps
{
	/// <summary>A scratch working directory and an ftps server on a free port of 127.0.0.1, with a minimal FTP client.</summary>
	public class FtpScratch : Scratch
	{
		public ftp_server server;
		public int port;

		public FtpScratch()
		{
			ftpuser.serverroot = null;
		}

		public void Start()
		{
			port = FreePort();
			server = new ftp_server(10, IPAddress.Loopback);
			server.setPort(port);
			server.start_parallel();
			for (int i = 0; i < 200 && server.getstatus() != 1; i++) Thread.Sleep(10);
		}

		public override void Dispose()
		{
			if (server != null) server.hardkill();
			ftpuser.serverroot = null;
			base.Dispose();
		}
	}

	public class FtpClient : IDisposable
	{
		TcpClient tcp; StreamReader reader; NetworkStream stream;

		public FtpClient(int port)
		{
			tcp = new TcpClient("127.0.0.1", port);
			tcp.ReceiveTimeout = 10000;
			stream = tcp.GetStream();
			reader = new StreamReader(stream, Encoding.ASCII);
			Reply();
		}

		/// <summary>Reads one (possibly multi-line) reply and returns its last line.</summary>
		public string Reply()
		{
			string line = reader.ReadLine();
			while (line != null && line.Length > 3 && line[3] == '-') line = reader.ReadLine();
			return line;
		}

		public string Cmd(string cmd)
		{
			byte[] b = Encoding.ASCII.GetBytes(cmd + "\r\n");
			stream.Write(b, 0, b.Length);
			return Reply();
		}

		public string Login(string user, string pass)
		{
			Cmd("USER " + user);
			return Cmd("PASS " + pass);
		}

		/// <summary>PASV and the data connection to it.</summary>
		public TcpClient Passive()
		{
			Match m = Regex.Match(Cmd("PASV"), @"(\d+),(\d+),(\d+),(\d+),(\d+),(\d+)");
			return new TcpClient("127.0.0.1", int.Parse(m.Groups[5].Value) * 256 + int.Parse(m.Groups[6].Value));
		}

		/// <summary>PASV then STOR; returns the reply after the transfer.</summary>
		public string Put(string name, byte[] data)
		{
			TcpClient d = Passive();
			string r = Cmd("STOR " + name);
			d.GetStream().Write(data, 0, data.Length);
			d.Close();
			return r.StartsWith("150") ? Reply() : r;
		}

		/// <summary>PASV then a listing command; returns what came over the data connection.</summary>
		public string List(string cmd)
		{
			TcpClient d = Passive();
			Cmd(cmd);
			string text = new StreamReader(d.GetStream(), Encoding.ASCII).ReadToEnd();
			d.Close();
			Reply();
			return text;
		}

		public void Dispose() { try { tcp.Close(); } catch { } }
	}
}
