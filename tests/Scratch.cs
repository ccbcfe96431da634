using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace tests
{
	/// <summary>A scratch working directory for one test, removed afterwards; and what the
	/// tests of every part share: a free port, waiting on a condition, the licence switch.</summary>
	public class Scratch : IDisposable
	{
		public string dir, oldDir;

		public Scratch()
		{
			oldDir = Environment.CurrentDirectory;
			dir = Path.Combine(Path.GetTempPath(), "almelix" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
		}

		public virtual void Dispose()
		{
			Environment.CurrentDirectory = oldDir;
			try { Directory.Delete(dir, true); } catch { }
		}

		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Runs the message loop until cond holds or ms pass; says whether it holds.</summary>
		public static bool WaitFor(Func<bool> cond, int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (!cond() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return cond();
		}

		/// <summary>Puts the licence into the licensed (Professional) state or back, from test
		/// code only: the program itself has no way to do this.</summary>
		public static void Licensed(bool pro)
		{
			object lic = typeof(global::engine.LicencingInfo).Assembly.GetType("engine.Licencing").GetProperty("licence", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null, null);
			lic.GetType().GetField("validLicence", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lic, pro);
			lic.GetType().GetField("serialnumber", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lic, pro ? 5L : -1L);
		}
	}

	/// <summary>A stand-in of stubs/ (python3 stubs/SCRIPT PORT ARG) answering on 127.0.0.1:port until Dispose.</summary>
	public class StandIn : IDisposable
	{
		Process process;

		public StandIn(string script, int port, string arg)
		{
			string path = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "../../stubs/" + script));
			ProcessStartInfo psi = new ProcessStartInfo("python3", "\"" + path + "\" " + port + " \"" + arg + "\"");
			psi.UseShellExecute = false;
			process = Process.Start(psi);
			for (int i = 0; i < 100; i++)
			{
				try { new TcpClient("127.0.0.1", port).Close(); break; }
				catch (SocketException) { Thread.Sleep(50); }
			}
		}

		public void Dispose()
		{
			try { process.Kill(); process.WaitForExit(); } catch { }
		}
	}
}
