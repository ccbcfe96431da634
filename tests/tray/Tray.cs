using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ftps_tray;

namespace tests.tray
{
	/// <summary>A scratch data directory and the tray built as Main builds it, with the browser
	/// stand-in on PATH; the menu items are clicked through their own PerformClick.</summary>
	public class Tray : IDisposable
	{
		public string dir, oldDir, browserLog;
		public int port;
		public trayholder t;
		public FormDriver driver;
		public Exception failure;

		public Tray()
		{
			oldDir = Environment.CurrentDirectory;
			dir = Path.Combine(Path.GetTempPath(), "tray" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
			global::ftps.ftpuser.serverroot = null;
			string stubs = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Tray).Assembly.Location), "../../stubs/browser"));
			string path = Environment.GetEnvironmentVariable("PATH");
			if (!path.StartsWith(stubs)) Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
			browserLog = Path.Combine(dir, "browser.log");
			Environment.SetEnvironmentVariable("ALMELIX_BROWSER_LOG", browserLog);
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
		}

		public trayholder Open(params string[] args)
		{
			t = new trayholder(args);
			return t;
		}

		/// <summary>Hands every form shown from now on to h; an exception in h is kept in failure
		/// and closes the form, so no dialog is left waiting.</summary>
		public void Drive(FormDriver.Handler h)
		{
			driver = new FormDriver(delegate(Form f)
			{
				try { h(f); }
				catch (Exception e) { if (failure == null) failure = e; f.Close(); }
			});
		}

		public object Get(string field) { return FormDriver.Get(t, field); }
		public MenuItem Item(string name) { return (MenuItem)Get(name); }
		public void Click(string item) { Item(item).PerformClick(); }
		public global::ftps.ftp_server Server { get { return (global::ftps.ftp_server)Get("ftpservice"); } }
		public NotifyIcon Icon { get { return (NotifyIcon)Get("ftps_trayicon"); } }

		/// <summary>Raises the tray menu's Popup as a right-click on the icon does.</summary>
		public void Popup()
		{
			ContextMenu menu = (ContextMenu)Get("traymenu");
			typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { EventArgs.Empty });
		}

		public static Form Find(string type)
		{
			foreach (Form f in Application.OpenForms)
				if (f.GetType().Name == type && !f.IsDisposed) return f;
			return null;
		}

		/// <summary>Runs the UI until cond holds (at most 5 s).</summary>
		public static bool Pump(Func<bool> cond)
		{
			for (int i = 0; i < 500; i++)
			{
				Application.DoEvents();
				if (cond()) return true;
				Thread.Sleep(10);
			}
			return cond();
		}

		/// <summary>Clicks the button of a message box (or any form) whose text is text.</summary>
		public static bool Answer(Control f, string text)
		{
			foreach (Control c in f.Controls)
			{
				if (c is Button && c.Text.Replace("&", "") == text) { ((Button)c).PerformClick(); return true; }
				if (Answer(c, text)) return true;
			}
			return false;
		}

		public static void Call(object o, string method)
		{
			o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { null, EventArgs.Empty });
		}

		/// <summary>Puts the licence into the licensed (Professional) state or back, from test
		/// code only: the program itself has no way to do this.</summary>
		public static void License(bool pro)
		{
			object lic = typeof(global::engine.LicencingInfo).Assembly.GetType("engine.Licencing").GetProperty("licence", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null, null);
			lic.GetType().GetField("validLicence", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lic, pro);
			lic.GetType().GetField("serialnumber", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lic, pro ? 5L : -1L);
		}

		public void Dispose()
		{
			if (driver != null) driver.Dispose();
			Form[] open = new Form[Application.OpenForms.Count];
			((System.Collections.ICollection)Application.OpenForms).CopyTo(open, 0);
			foreach (Form f in open) if (!(f is trayholder)) { try { f.Dispose(); } catch { } }
			if (t != null && !t.IsDisposed)
			{
				Server.hardkill();
				((global::engine.SynchronizeCard)Get("syncservice")).Close();
				foreach (dhcps.virtualAddress va in (System.Collections.ArrayList)Get("virtualIPs")) va.release();
				Icon.Visible = false;
				t.Dispose();
			}
			License(false);
			Environment.CurrentDirectory = oldDir;
			global::ftps.ftpuser.serverroot = null;
			try { Directory.Delete(dir, true); } catch { }
		}
	}
}
