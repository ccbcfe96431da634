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
	public class Tray : Scratch
	{
		public string browserLog;
		public int port;
		public trayholder t;
		public FormDriver driver;
		public Exception failure;

		public Tray()
		{
			global::ftps.ftpuser.serverroot = null;
			string stubs = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Tray).Assembly.Location), "../../stubs/browser"));
			string path = Environment.GetEnvironmentVariable("PATH");
			if (!path.StartsWith(stubs)) Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
			browserLog = Path.Combine(dir, "browser.log");
			Environment.SetEnvironmentVariable("ALMELIX_BROWSER_LOG", browserLog);
			port = FreePort();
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
		public static bool Pump(Func<bool> cond) { return WaitFor(cond, 5000); }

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

		public override void Dispose()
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
			Licensed(false);
			global::ftps.ftpuser.serverroot = null;
			base.Dispose();
		}
	}
}
