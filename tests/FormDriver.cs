using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace tests
{
	/// <summary>Answers the modal dialogs that the code under test opens: a timer on the UI
	/// thread hands each newly shown form to the test's handler.</summary>
	public class FormDriver : IDisposable
	{
		public delegate void Handler(Form f);
		public ArrayList seen = new ArrayList();
		Timer timer = new Timer();
		ArrayList handled = new ArrayList();
		Handler handler;

		public FormDriver(Handler h)
		{
			handler = h;
			timer.Interval = 50;
			timer.Tick += delegate
			{
				ArrayList open = new ArrayList();
				foreach (Form f in Application.OpenForms) open.Add(f);
				foreach (Form f in open)
				{
					if (!f.Visible || handled.Contains(f)) continue;
					handled.Add(f);
					seen.Add(f.GetType().Name);
					// answered after this tick returns, so a dialog it opens is seen too
					Form form = f;
					f.BeginInvoke(new MethodInvoker(delegate { handler(form); }));
				}
			};
			timer.Start();
		}

		public static object Get(object o, string field)
		{
			return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		public static void Click(Form f, string button)
		{
			((Button)Get(f, button)).PerformClick();
		}

		public void Dispose() { timer.Stop(); timer.Dispose(); }
	}
}
