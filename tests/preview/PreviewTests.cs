using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using engine;
using engine.ImageDB;
using Xunit;

namespace tests.preview
{
	/// <summary>
	/// The review and slideshow window over a library of small generated images in a scratch
	/// directory. The library is a Pro job: the licence is put into the licensed state by
	/// reflection for each test and taken out again afterwards.
	/// </summary>
	public class PreviewTests : IDisposable
	{
		Scratch scratch = new Scratch();
		string dir;
		EventSupervisor events;
		ArrayList windows = new ArrayList();

		public PreviewTests()
		{
			dir = scratch.dir;
			Scratch.Licensed(true);
			events = new EventSupervisor();
		}

		public void Dispose()
		{
			foreach (Form f in windows) if (!f.IsDisposed) f.Close();
			Scratch.Licensed(false);
			scratch.Dispose();
		}

		/// <summary>Adds a small image of one colour (or four, one a quarter) to the library.</summary>
		string Add(string name, string user, params Color[] colours)
		{
			string path = Path.Combine(dir, name + ".jpg");
			using (Bitmap b = new Bitmap(16, 16))
			{
				using (Graphics g = Graphics.FromImage(b))
				{
					g.Clear(colours.Length > 0 ? colours[0] : Color.Gray);
					for (int i = 1; i < colours.Length; i++)
						using (Brush br = new SolidBrush(colours[i]))
							g.FillRectangle(br, (i % 2) * 8, (i / 2) * 8, 8, 8);
				}
				b.Save(path, ImageFormat.Jpeg);
			}
			events.database.addImage(path, user);
			return path;
		}

		/// <summary>Lets the library's event threads and the window's queued calls run.</summary>
		static void Settle()
		{
			Thread.Sleep(300);
			for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(20); }
		}

		static bool WaitFor(Func<bool> done) { return Scratch.WaitFor(done, 5000); }

		ImagePreview Open(bool slideshow, string ssf)
		{
			Settle();
			ImagePreview p = new ImagePreview(ref events, slideshow, ssf);
			windows.Add(p);
			p.Show();
			Application.DoEvents();
			return p;
		}

		static object Get(object o, string field) { return FormDriver.Get(o, field); }

		static string Shown(ImagePreview p)
		{
			ImageDB_Entry e = (ImageDB_Entry)Get(p, "current");
			return e == null ? null : e.filename;
		}

		static void Key(ImagePreview p, Keys k)
		{
			p.GetType().GetMethod("ImagePreview_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p, new object[] { p, new KeyEventArgs(k) });
		}

		static void Call(object o, string method, params object[] args)
		{
			o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
		}

		static void Tick(ImagePreview p)
		{
			Call(p, "showTimer_Tick", null, EventArgs.Empty);
		}

		static int Interval(ImagePreview p)
		{
			return ((System.Windows.Forms.Timer)Get(p, "showTimer")).Interval;
		}

		[Fact]
		public void ReviewShowsNewestFollowsNewImagesAndSteps()
		{
			string a = Add("a", "bob"), b = Add("b", "amy"), c = Add("c", "bob");
			ImagePreview p = Open(false, null);
			Assert.Equal(c, Shown(p));

			string d = Add("d", "amy");
			Assert.True(WaitFor(() => Shown(p) == d));

			Key(p, Keys.Left);
			Assert.Equal(c, Shown(p));
			p.ContextMenu.MenuItems[1].PerformClick();	// Previous, from the right-button menu
			Assert.Equal(b, Shown(p));
			Key(p, Keys.Right);
			Assert.Equal(c, Shown(p));

			Key(p, Keys.Escape);
			Assert.True(p.IsDisposed || !p.Visible);
		}

		[Fact]
		public void ReviewUserFilterKeepsOthersOut()
		{
			File.WriteAllText("bob.usr", "");
			File.WriteAllText("amy.usr", "");
			string a = Add("a", "bob"), b = Add("b", "amy");
			ImagePreview p = Open(false, null);
			Assert.Equal(b, Shown(p));

			using (FormDriver driver = new FormDriver(delegate(Form f)
			{
				if (!(f is IP_MonitoredUsers)) return;
				((RadioButton)Get(f, "selectedUsers")).Checked = true;
				CheckedListBox list = (CheckedListBox)Get(f, "selectedUsersList");
				list.SetItemChecked(list.Items.IndexOf("amy"), false);
				FormDriver.Click(f, "applyButton");
			}))
			{
				Key(p, Keys.U);
			}
			Assert.Equal(a, Shown(p));

			Add("c", "amy");
			Settle();
			Assert.Equal(a, Shown(p));
			string d = Add("d", "bob");
			Assert.True(WaitFor(() => Shown(p) == d));
			Key(p, Keys.Left);
			Assert.Equal(a, Shown(p));
		}

		[Fact]
		public void SlideshowFromSsfStepsWithItsDelayAndUsers()
		{
			string a = Add("a", "bob"), b = Add("b", "amy"), c = Add("c", "bob");
			File.WriteAllText("show.ssf", "FrameTime=4\r\nUser=bob\r\n");
			using (FormDriver driver = new FormDriver(delegate(Form f) { if (!(f is ImagePreview)) f.Close(); }))
			{
				ImagePreview p = Open(true, "show.ssf");
				Assert.Equal(a, Shown(p));
				Assert.Equal(4000, Interval(p));
				Assert.True(((System.Windows.Forms.Timer)Get(p, "showTimer")).Enabled);
				Tick(p);
				Assert.Equal(c, Shown(p));
				Tick(p);
				Assert.Equal(a, Shown(p));
				Settle();
				Assert.DoesNotContain("SlideShowSetup", driver.seen.ToArray());
			}
		}

		[Fact]
		public void ShuffledShowDrawsOnlyTheUsersImagesNeverTwiceInARow()
		{
			string a = Add("a", "bob"), b = Add("b", "bob");
			for (int i = 0; i < 40; i++) Add("x" + i, "amy");
			File.WriteAllText("shuffle.ssf", "ShuffleMode=1\r\nUser=bob\r\n");
			ImagePreview p = Open(true, "shuffle.ssf");
			for (int i = 0; i < 20; i++)
			{
				string before = Shown(p);
				Tick(p);
				Assert.Equal(before == a ? b : a, Shown(p));
			}
		}

		[Fact]
		public void SlideshowTakesNewImagesAsSet()
		{
			string a = Add("a", "bob"), b = Add("b", "bob");
			File.WriteAllText("now.ssf", "FrameTime=4\r\nNewImageTime=5\r\n");
			File.WriteAllText("front.ssf", "FrameTime=4\r\nNewImageTime=6\r\nNewImageInOrder=1\r\n");
			ImagePreview now = Open(true, "now.ssf");
			ImagePreview front = Open(true, "front.ssf");
			Assert.Equal(a, Shown(now));

			string c = Add("c", "bob");
			Assert.True(WaitFor(() => Shown(now) == c));
			Assert.Equal(5000, Interval(now));
			Assert.Equal(a, Shown(front));

			Tick(front);
			Assert.Equal(c, Shown(front));
			Assert.Equal(6000, Interval(front));
			Tick(front);
			Assert.Equal(b, Shown(front));
			Assert.Equal(4000, Interval(front));
		}

		[Fact]
		public void SetupDialogStartsTheShowItsSsfGivesTheSameAndCancelCloses()
		{
			File.WriteAllText("bob.usr", "");
			File.WriteAllText("amy.usr", "");
			Add("a", "bob");
			string ssf = Path.Combine(dir, "saved.ssf");
			SlideShowSetup setup = null;
			ImagePreview p;
			using (FormDriver driver = new FormDriver(delegate(Form f)
			{
				if (!(f is SlideShowSetup)) return;
				setup = (SlideShowSetup)f;
				((NumericUpDown)Get(f, "frameTime")).Value = 7;
				((RadioButton)Get(f, "newFrontOfQueue")).Checked = true;
				((NumericUpDown)Get(f, "newImageTime")).Value = 12;
				((RadioButton)Get(f, "randomOrder")).Checked = true;
				((CheckBox)Get(f, "startTimeLabel")).Checked = true;
				((DateTimePicker)Get(f, "startDate")).Value = new DateTime(2020, 5, 6);
				((NumericUpDown)Get(f, "startHour")).Value = 13;
				((NumericUpDown)Get(f, "startMinute")).Value = 14;
				((CheckBox)Get(f, "userLimits")).Checked = true;
				CheckedListBox list = (CheckedListBox)Get(f, "userList");
				list.SetItemChecked(list.Items.IndexOf("amy"), false);
				Call(f, "saveSettings", ssf);
				FormDriver.Click(f, "startButton");
			}))
			{
				p = Open(true, null);
				Assert.True(WaitFor(() => setup != null && setup.valid));
			}
			Assert.Equal(7000, Interval(p));

			ImagePreview loaded = Open(true, ssf);
			string[] names = { "delay", "newDelay", "showNew", "showNewInOrder", "shuffleMode", "startLimit", "stopLimit" };
			object[] expected = { 7f, 12f, false, true, true, new DateTime(2020, 5, 6, 13, 14, 0), DateTime.MaxValue };
			for (int i = 0; i < names.Length; i++)
			{
				Assert.Equal(expected[i], Get(p, names[i]));
				Assert.Equal(expected[i], Get(loaded, names[i]));
			}
			Assert.Equal(new string[] { "bob" }, (string[])Get(p, "users"));
			Assert.Equal(new string[] { "bob" }, (string[])Get(loaded, "users"));

			using (FormDriver driver = new FormDriver(delegate(Form f) { if (f is SlideShowSetup) FormDriver.Click(f, "cancelButton"); }))
			{
				ImagePreview cancelled = Open(true, null);
				Assert.True(WaitFor(() => cancelled.IsDisposed));
			}
		}

		[Fact]
		public void SetupLoadsAnInOrderSsfOverFrontOfQueue()
		{
			File.WriteAllText("inorder.ssf", "FrameTime=4\r\n");
			SlideShowSetup setup = new SlideShowSetup(4, 5, false, false);
			windows.Add(setup);
			setup.Show();
			((RadioButton)Get(setup, "newFrontOfQueue")).Checked = true;
			Call(setup, "loadSettings", "inorder.ssf");
			FormDriver.Click(setup, "startButton");
			Assert.True(setup.valid);
			Assert.False(setup.showNewInOrder);
		}

		void Remove(ImagePreview p, RemoveImage.deleteTypes how)
		{
			using (FormDriver driver = new FormDriver(delegate(Form f)
			{
				if (!(f is RemoveImage)) return;
				((RemoveImage)f).currentSetting = how;
				FormDriver.Click(f, "remove");
			}))
			{
				Key(p, Keys.Delete);
			}
		}

		[Fact]
		public void RemoveHidesRemovesFromLibraryOrDeletes()
		{
			string a = Add("a", "bob"), b = Add("b", "bob"), c = Add("c", "bob");
			ImagePreview p = Open(false, null);

			Remove(p, RemoveImage.deleteTypes.temp);
			Assert.Equal(a, Shown(p));
			Key(p, Keys.Right);
			Assert.Equal(b, Shown(p));
			Key(p, Keys.Right);
			Assert.Equal(a, Shown(p));

			Key(p, Keys.Right);
			Remove(p, RemoveImage.deleteTypes.perminant);
			Assert.Equal(a, Shown(p));
			Remove(p, RemoveImage.deleteTypes.delete);
			Assert.Null(Shown(p));
			Assert.False(File.Exists(a));
			Assert.True(File.Exists(b));

			// the library as saved and loaded again: the hidden image is back, the others are gone
			ImageDatabase reloaded = new ImageDatabase();
			reloaded.loadDatabase("images.db");
			ArrayList files = new ArrayList();
			int h = -1;
			for (ImageDB_Entry e = reloaded.getNext(ref h); e != null; e = reloaded.getNext(ref h))
				files.Add(e.filename);
			Assert.Equal(new object[] { c }, files.ToArray());
		}

		static void AssertSamePixels(Image expected, Image actual)
		{
			Bitmap x = (Bitmap)expected, y = (Bitmap)actual;
			for (int i = 0; i < x.Width; i++)
				for (int j = 0; j < x.Height; j++)
					Assert.Equal(x.GetPixel(i, j).ToArgb(), y.GetPixel(i, j).ToArgb());
		}

		[Fact]
		public void FalseColourAndBlownViewsShowWhatEmphasisComputes()
		{
			string a = Add("a", "bob", Color.FromArgb(100, 150, 200), Color.FromArgb(250, 250, 250), Color.FromArgb(5, 5, 5), Color.FromArgb(255, 0, 0));
			ImagePreview p = Open(false, null);
			Bitmap source = new Bitmap(a, true);

			Key(p, Keys.F);
			p.Refresh();
			AssertSamePixels(Emphasis.FalseColour(source, 15, 240), (Image)Get(p, "shown"));
			Assert.NotEqual(source.GetPixel(0, 0), ((Bitmap)Get(p, "shown")).GetPixel(0, 0));

			using (FormDriver driver = new FormDriver(delegate(Form f)
			{
				if (!(f is ImagePreviewOptions)) return;
				((NumericUpDown)Get(f, "ShadowRegion")).Value = 40;
				((NumericUpDown)Get(f, "saturationLimit")).Value = 200;
				FormDriver.Click(f, "doneButton");
			}))
			{
				Key(p, Keys.O);
			}
			AssertSamePixels(Emphasis.FalseColour(source, 40, 240), (Image)Get(p, "shown"));

			Key(p, Keys.B);
			p.Refresh();
			AssertSamePixels(Emphasis.InvertBlown(source, 200), (Image)Get(p, "shown"));
			Key(p, Keys.N);
			AssertSamePixels(source, (Image)Get(p, "shown"));

			using (FormDriver driver = new FormDriver(delegate(Form f) { if (!(f is ImagePreview)) f.Close(); }))
			{
				Key(p, Keys.F1);
				Key(p, Keys.F2);
				Assert.Contains("previewHelp", driver.seen.ToArray());
				Assert.Contains("falseColourHelp", driver.seen.ToArray());
			}
		}

		[Fact]
		public void HistogramPeaksAtTheImagesValues()
		{
			Add("a", "bob", Color.FromArgb(200, 100, 50));
			ImagePreview p = Open(false, null);
			Key(p, Keys.G);
			p.Refresh();
			object stats = Get(p, "stats");
			Assert.NotNull(stats);
			int[] values = { 200, 100, 50 };
			ChannelSelect[] channels = { ChannelSelect.Red, ChannelSelect.Green, ChannelSelect.Blue };
			for (int c = 0; c < 3; c++)
			{
				PointF[] points = ((ImageStats)stats).HistogramPlot(channels[c], 256, 100);
				int peak = 1;
				for (int i = 1; i < points.Length - 1; i++)
					if (points[i].Y < points[peak].Y) peak = i;
				Assert.InRange(peak - 1, values[c] - 2, values[c] + 2);
				Assert.Equal(0f, points[peak].Y);
			}

			// red and blue peaks alike and above green's: green is drawn to their scale
			Bitmap two = new Bitmap(2, 1);
			two.SetPixel(0, 0, Color.FromArgb(200, 100, 50));
			two.SetPixel(1, 0, Color.FromArgb(200, 120, 50));
			Assert.Equal(50f, new ImageStats(two).HistogramPlot(ChannelSelect.Green, 256, 100)[101].Y);
		}

		[Fact]
		public void OptionsOnPhysicalSizeTakeTheWidthAndHeight()
		{
			foreach (ImagePreviewOptions options in new ImagePreviewOptions[] { new ImagePreviewOptions(), new ImagePreviewOptions(1.5F, 15, 240, 255) })
			{
				Assert.True(((RadioButton)Get(options, "physicalSize")).Checked);
				Assert.True(((TextBox)Get(options, "widthV")).Enabled);
				Assert.True(((TextBox)Get(options, "heightV")).Enabled);
				options.Dispose();
			}
		}
	}
}
