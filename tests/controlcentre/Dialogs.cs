using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace tests.controlcentre
{
	/// <summary>
	/// Answers the dialogs that a test's clicks open (through tests.FormDriver). Every form that opens
	/// afterwards is handed once, from the message loop, to the test's handler; message boxes are recorded
	/// as "title: text" and, unless the handler takes them, answered with their first button; other forms
	/// are closed.
	/// </summary>
	public class Dialogs : IDisposable
	{
		public delegate bool Handler(Form f);
		public ArrayList seen = new ArrayList();
		ArrayList before = new ArrayList(Application.OpenForms);
		FormDriver driver;
		Handler handler;

		public Dialogs(Handler h)
		{
			handler = h;
			// answered outside the driver's timer tick, so that a dialog opened by an answer is answered too
			driver = new FormDriver(delegate(Form f)
			{
				Form form = f;
				if (!before.Contains(f)) f.BeginInvoke((MethodInvoker)delegate { answer(form); });
			});
		}

		void answer(Form f)
		{
			string text = (string)Field(f, "msgbox_text");
			seen.Add(text == null ? f.Text : f.Text + ": " + text);
			if (handler != null && handler(f)) return;
			if (text != null) Click(f, null);
			else f.Close();
		}

		public bool Saw(string part)
		{
			foreach (string s in seen) if (s.IndexOf(part) != -1) return true;
			return false;
		}

		public void Dispose()
		{
			driver.Dispose();
		}

		/// <summary>Clicks the button labelled so (ignoring '&amp;'), or the first button when label is null.</summary>
		public static bool Click(Control parent, string label)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is Button && (label == null || c.Text.Replace("&", "") == label))
				{
					((Button)c).PerformClick();
					return true;
				}
				if (Click(c, label)) return true;
			}
			return false;
		}

		/// <summary>A private field of an object (or of a type, for statics); null when there is none.</summary>
		public static object Field(object o, string name)
		{
			Type t = o is Type ? (Type)o : o.GetType();
			for (; t != null; t = t.BaseType)
			{
				FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (fi != null) return fi.GetValue(o is Type ? null : o);
			}
			return null;
		}

		/// <summary>Calls a private handler of a form as its control would.</summary>
		public static void Call(object o, string method)
		{
			o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { null, null });
		}
	}
}
