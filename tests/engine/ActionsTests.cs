using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using engine;
using engine.Actions;
using engine.ImageDB;
using ftps;
using ftps_tray;
using tests.ftps;
using Xunit;

namespace tests.engine
{
	/// <summary>Files that the FTP server receives run their user's actions and reach the image library.</summary>
	public class ActionsTests
	{
		static void SetPro(bool on) { Scratch.Licensed(on); }

		static void WaitFor(Func<bool> cond) { Scratch.WaitFor(cond, 5000); }

		static byte[] picture = Encoding.ASCII.GetBytes("picture data");

		/// <summary>Server root in the scratch folder; bob copies into a sub-folder and registers the copy, amy has no actions.</summary>
		static EventSupervisor Start(FtpScratch s)
		{
			File.WriteAllText("setup.cfg", "root=" + Path.Combine(s.dir, "store") + "\r\n");
			new ftpuser("bob", "pw", "bob", "", true, false, false, false, false);
			new ftpuser("amy", "pw", "amy", "", true, false, false, false, false);
			File.WriteAllText("bob.act", "COPY copies,web_,\r\nRegister\r\n");
			EventSupervisor supervisor = new EventSupervisor();
			s.Start();
			supervisor.Connect(s.server);
			return supervisor;
		}

		static void Upload(FtpScratch s, string user, string name)
		{
			using (FtpClient c = new FtpClient(s.port))
			{
				Assert.StartsWith("230", c.Login(user, "pw"));
				Assert.StartsWith("226", c.Put(name, picture));
			}
		}

		static string Unix(string path) { return path.Replace('\\', '/'); }

		[Fact]
		public void UploadsRunTheUsersStepsAndEnterTheLibrary()
		{
			using (FtpScratch s = new FtpScratch())
			{
				SetPro(true);
				try
				{
					EventSupervisor supervisor = Start(s);
					ArrayList added = ArrayList.Synchronized(new ArrayList());
					supervisor.database.SubscribeNewImage(delegate(ImageDB_Entry e) { added.Add(e); });
					Upload(s, "bob", "a.jpg");
					Upload(s, "amy", "b.jpg");
					WaitFor(delegate { return added.Count == 2; });

					Assert.True(File.Exists(Path.Combine(s.dir, "store/bob/copies/web_a.jpg")));
					int h = -1;
					ImageDB_Entry bob = supervisor.database.getLast(ref h, DateTime.MinValue, DateTime.MaxValue, new string[] { "bob" });
					ImageDB_Entry amy = supervisor.database.getLast(ref h, DateTime.MinValue, DateTime.MaxValue, new string[] { "amy" });
					Assert.Equal(Path.Combine(s.dir, "store/bob/copies/web_a.jpg"), Path.GetFullPath(Unix(bob.filename)));
					Assert.Equal(Path.Combine(s.dir, "store/amy/b.jpg"), Path.GetFullPath(Unix(amy.filename)));

					// the library is written by Save and loaded again at the next start
					supervisor.Save();
					Assert.NotNull(new EventSupervisor().database.getLast(ref h, DateTime.MinValue, DateTime.MaxValue, new string[] { "amy" }));
				}
				finally { SetPro(false); }
			}
		}

		[Fact]
		public void UnlicensedTheStepsRunButTheLibraryStaysEmpty()
		{
			using (FtpScratch s = new FtpScratch())
			{
				SetPro(false);
				EventSupervisor supervisor = Start(s);
				Upload(s, "bob", "a.jpg");
				Upload(s, "amy", "b.jpg");
				string copy = Path.Combine(s.dir, "store/bob/copies/web_a.jpg");
				WaitFor(delegate { return File.Exists(copy); });
				Assert.True(File.Exists(copy));
				Thread.Sleep(300);
				Assert.Null(supervisor.database.getLast());
			}
		}

		[Fact]
		public void RawConversionResultIsTheFileRegistered()
		{
			using (FtpScratch s = new FtpScratch())
			{
				SetPro(true);
				try
				{
					EventSupervisor supervisor = Start(s);
					// a converter that writes the JPEG beside the RAW file, then lingers like a droplet
					string converter = Path.Combine(s.dir, "convert.sh");
					File.WriteAllText(converter, "#!/bin/sh\nf=$(printf %s \"$1\" | tr '\\\\' /)\ncp \"$f\" \"${f%.*}.jpg\"\nsleep 3\n");
					System.Diagnostics.Process.Start("chmod", "+x " + converter).WaitForExit();
					File.WriteAllText("bob.raw.act", "TRIGGER " + converter + "\r\nRegister\r\n");
					ArrayList added = ArrayList.Synchronized(new ArrayList());
					supervisor.database.SubscribeNewImage(delegate(ImageDB_Entry e) { added.Add(e); });
					Upload(s, "bob", "DSC_0001.NEF");
					WaitFor(delegate { return added.Count == 1; });
					Assert.Equal(Path.Combine(s.dir, "store/bob/DSC_0001.jpg"), Path.GetFullPath(Unix(((ImageDB_Entry)added[0]).filename)));
				}
				finally { SetPro(false); }
			}
		}

		[Fact]
		public void MoveReplacesAnEarlierFileOfTheSameName()
		{
			using (Scratch s = new Scratch())
			{
				File.WriteAllText("bob.act", "MOVE moved,,\r\n");
				ActionFile actions = new ActionFile("bob");
				foreach (string content in new string[] { "first", "second" })
				{
					File.WriteAllText("a.jpg", content);
					string f = Path.Combine(s.dir, "a.jpg");
					actions.Run(ref f);
					Assert.Equal(Path.Combine(s.dir, "moved/a.jpg"), f);
				}
				Assert.Equal("second", File.ReadAllText("moved/a.jpg"));
				Assert.False(File.Exists("a.jpg"));
			}
		}

		[Fact]
		public void ANewUsersActionsAreSavedUnderTheUsersName()
		{
			using (FtpScratch s = new FtpScratch())
			using (FormDriver driver = new FormDriver(delegate(Form f) { if (f is ConfigureAction) FormDriver.Click(f, "saveButton"); }))
			{
				SetPro(true);
				try
				{
					userlist form = new userlist();
					form.Show();
					((TextBox)FormDriver.Get(form, "username")).Text = "carol";
					((TextBox)FormDriver.Get(form, "password")).Text = "pw";
					FormDriver.Click(form, "actionsButton");
					FormDriver.Click(form, "save_button");
					form.Close();
					Assert.True(driver.seen.Contains("ConfigureAction"));
					Assert.Equal("Register", File.ReadAllText("carol.act").Trim());
					Assert.False(File.Exists("New User.act"));
				}
				finally { SetPro(false); }
			}
		}
	}
}
