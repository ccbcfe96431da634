using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace tests.engine
{
	/// <summary>A scratch working directory with the program's server setting.</summary>
	class SupportScratch : Scratch
	{
		/// <summary>Points the program's server setting (server.cfg) at 127.0.0.1:port.</summary>
		public static void PointServerAt(int port)
		{
			File.WriteAllText("server.cfg", "server=http://127.0.0.1:" + port + "\r\n");
		}
	}

	/// <summary>stubs/server/server.py on a free 127.0.0.1 port, storing what it gets in store/.</summary>
	class SupportStandIn : StandIn
	{
		public string store;

		public SupportStandIn() : this(Scratch.FreePort(), Path.Combine(Environment.CurrentDirectory, "store")) { }

		SupportStandIn(int port, string store) : base("server/server.py", port, store)
		{
			this.store = store;
			SupportScratch.PointServerAt(port);
		}

		public string[] Stored(string page)
		{
			return Directory.Exists(store) ? Directory.GetFiles(store, "*-" + page + ".txt") : new string[0];
		}
	}

	/// <summary>
	/// Answers the dialogs that code under test opens (through FormDriver): each message box is
	/// recorded as "caption|text" and closed with OK; any other form goes to onForm.
	/// </summary>
	class SupportDialogs : IDisposable
	{
		public ArrayList messages = new ArrayList();
		public FormDriver.Handler onForm;
		FormDriver driver;

		public SupportDialogs()
		{
			driver = new FormDriver(delegate(Form f)
			{
				FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text != null)
				{
					messages.Add(f.Text + "|" + text.GetValue(f));
					f.DialogResult = DialogResult.OK;
				}
				else if (onForm != null)
				{
					onForm(f);
				}
			});
		}

		public string Find(string caption)
		{
			foreach (string m in messages)
				if (m.StartsWith(caption + "|")) return m.Substring(caption.Length + 1);
			return null;
		}

		public void Dispose()
		{
			driver.Dispose();
		}

		/// <summary>Sets a private field's control text / checked state and calls a private handler.</summary>
		public static void Set(object form, string field, object value)
		{
			object c = form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			if (c is CheckBox) ((CheckBox)c).Checked = (bool)value;
			else ((Control)c).Text = (string)value;
		}

		public static void Call(object form, string handler)
		{
			form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
		}
	}
}
