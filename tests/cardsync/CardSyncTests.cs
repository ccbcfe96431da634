using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using engine;
using engine.ImageDB;
using Xunit;

namespace tests.cardsync
{
	public class CardSyncTests
	{
		static string[] pictures = new string[] { "DSC_0001.JPG", "DSC_0002.JPG", "DSC_0002.NEF", "DSC_0003.JPG" };

		[Fact]
		public void SynchronizeNowCopiesTheUnsentImagesMovesThemToSentAndHandsThemOn()
		{
			using (CardScratch s = new CardScratch())
			{
				s.Card('X', "bob", new int[] { 1 }, new int[] { 2, 3 }, pictures, null);
				s.Insert('X');
				SynchronizeCard sync = s.Service();
				EventSupervisor supervisor = new EventSupervisor();
				supervisor.Connect(sync);
				ArrayList library = new ArrayList();
				supervisor.database.SubscribeNewImage(delegate(ImageDB_Entry e) { lock (library) library.Add(e.filename); });
				using (FormDriver d = new FormDriver(delegate(Form f)
				{
					if (f.GetType().Name == "CFSync_Dialog") FormDriver.Click(f, "startButton");
				}))
				{
					// the Basic edition: the job stays closed
					sync.ScanStart();
					Scratch.WaitFor(delegate { return false; }, 300);
					Assert.Empty(Dialogs(d));

					s.Pro = true;
					sync.ScanStart();
					Scratch.WaitFor(delegate { lock (library) return s.Got == 3 && library.Count == 2; }, 10000);
					s.Idle();
					Assert.Equal(new string[] { "CFSync_Dialog" }, Dialogs(d));
				}
				Assert.Equal(3, s.Got);
				foreach (string g in s.got)
					Assert.StartsWith("bob|photos/cam/DSC_000", g);
				Assert.Equal(new string[] { "DSC_0002.JPG", "DSC_0002.NEF", "DSC_0003.JPG" }, Names("photos/cam"));
				Assert.Equal(2, library.Count);
				WT1_Queue q = new WT1_Queue("cards/X/WLANQUE1.BIN");
				Assert.Equal(3, q.getSent().Length);
				Assert.Empty(q.getUnsent());
				Assert.Equal(4, s.OnCard('X').Length);
			}
		}

		[Fact]
		public void ConfigureCardsSavesTheSettingsSynchronizesAndAsksALoginForAnUnknownUser()
		{
			using (CardScratch s = new CardScratch())
			{
				s.Card('X', "bob", new int[0], new int[] { 2 }, pictures, null);
				s.Card('Y', "eve", new int[0], new int[] { 7 }, new string[] { "DSC_0007.JPG" }, null);
				s.Insert('X');
				s.Insert('Y');
				SynchronizeCard sync = s.Service();
				s.Pro = true;
				int listed = 0;
				using (FormDriver d = new FormDriver(delegate(Form f)
				{
					if (f.GetType().Name == "CFSync_Dialog")
					{
						listed = ((ListView)FormDriver.Get(f, "sources")).Items.Count;
						((CheckBox)FormDriver.Get(f, "autoLoad")).Checked = true;
						((ComboBox)FormDriver.Get(f, "otherWAV")).SelectedIndex = 0;
						FormDriver.Click(f, "saveButton");
						FormDriver.Click(f, "startButton");
					}
					else if (f.GetType().Name == "MessageBoxForm")
						f.Close();
					else if (f is CFSync_Login)
					{
						((TextBox)FormDriver.Get(f, "userBox")).Text = "bob";
						((TextBox)FormDriver.Get(f, "passBox")).Text = "pw";
						FormDriver.Click(f, "okButton");
					}
				}))
				{
					sync.Start();
					Scratch.WaitFor(delegate { return s.Got == 3; }, 10000);
					s.Idle();
					Assert.Equal(new string[] { "CFSync_Dialog", "MessageBoxForm", "CFSync_Login" }, Dialogs(d));
				}
				Assert.Equal(2, listed);
				Assert.Equal(new string[] { "DSC_0002.JPG", "DSC_0002.NEF", "DSC_0007.JPG" }, Names("photos/cam"));

				// the saved settings read back the same, in the file and in the dialog
				CFSync_File x = new CFSync_File('X');
				Assert.True(x.autoload && x.sendOtherWav && x.sendWaitingRaw);
				Assert.False(x.deleteWhenDone || x.sendOtherJpeg || x.sendOtherRaw || x.sendTransmittedRaw || x.sounds);
				Assert.Null(x.username);
				Assert.Equal("bob", new CFSync_File('Y').username);
				using (Form again = CFSync_Dialog.ProcessVolume('X'))
				{
					Assert.True(((CheckBox)FormDriver.Get(again, "autoLoad")).Checked);
					Assert.Equal(0, ((ComboBox)FormDriver.Get(again, "otherWAV")).SelectedIndex);
					Assert.Equal(1, ((ComboBox)FormDriver.Get(again, "otherJPEG")).SelectedIndex);
				}
			}
		}

		[Fact]
		public void AnInsertedAutoloadCardSyncsWithoutADialogOnlyWhileDetectionIsOn()
		{
			using (CardScratch s = new CardScratch())
			{
				s.Card('X', "bob", new int[0], new int[] { 2 }, pictures, "autoload=1\n");
				s.Card('Y', "bob", new int[0], new int[] { 3 }, pictures, "autoload=1\n");
				SynchronizeCard sync = s.Service();
				s.Pro = true;
				using (FormDriver d = new FormDriver(delegate(Form f) { }))
				{
					sync.detectCards = false;
					s.Insert('X');
					Scratch.WaitFor(delegate { return false; }, 1000);
					Assert.Equal(0, s.Got);

					sync.detectCards = true;
					s.Insert('Y');
					Scratch.WaitFor(delegate { return s.Got == 1; }, 10000);
					s.Idle();
					Assert.Empty(Dialogs(d));
				}
				Assert.Equal(new string[] { "DSC_0003.JPG" }, Names("photos/cam"));
			}
		}

		[Fact]
		public void AnAutoloadCardOfAnUnknownUserIsNotSynchronizedAfterAWrongLogin()
		{
			using (CardScratch s = new CardScratch())
			{
				s.Card('X', "eve", new int[0], new int[] { 2 }, pictures, "autoload=1\n");
				s.Insert('X');
				SynchronizeCard sync = s.Service();
				s.Pro = true;
				using (FormDriver d = new FormDriver(delegate(Form f)
				{
					if (f is CFSync_Login)
					{
						((TextBox)FormDriver.Get(f, "userBox")).Text = "bob";
						((TextBox)FormDriver.Get(f, "passBox")).Text = "wrong";
						FormDriver.Click(f, "okButton");
					}
				}))
				{
					sync.ScanStart();
					Assert.Equal(new string[] { "CFSync_Login" }, Dialogs(d));
				}
				Assert.Empty(s.Running);
				Assert.Null(new CFSync_File('X').username);
			}
		}

		[Fact]
		public void OtherFilesThatCannotBeLoggedOnTheCardEndInAnError()
		{
			using (CardScratch s = new CardScratch())
			{
				s.Card('Y', "bob", new int[0], new int[] { 3 }, new string[] { "DSC_0003.JPG", "DSC_0004.JPG" }, "autoload=1\nsendOtherJpeg=1\n");
				s.Insert('Y');
				SynchronizeCard sync = s.Service();
				s.Pro = true;
				// another program holds the card's log of copied files
				using (FileStream log = new FileStream("cards/Y/almelix_queue.dat", FileMode.Create, FileAccess.ReadWrite, FileShare.None))
				{
					sync.ScanStart();
					Scratch.WaitFor(delegate { return s.Got == 1; }, 10000);
					s.Idle();
				}
				Assert.Equal(new string[] { "DSC_0003.JPG" }, Names("photos/cam"));
				Assert.NotEqual("", FormDriver.Get(s.Running[0], "errorMessage"));
			}
		}

		[Fact]
		public void CardDetectionEnabledTwiceStaysOnAndThenTurnsOff()
		{
			using (CardScratch s = new CardScratch())
			using (Form window = new Form())
			{
				ArrayList inserted = new ArrayList();
				CardDetect detect = new CardDetect(window);
				detect.CardInserted += delegate(char c) { inserted.Add(c); };
				detect.enabled = true;
				detect.enabled = true;
				s.Card('X', "bob", new int[0], new int[] { 2 }, pictures, null);
				s.Insert('X');
				Scratch.WaitFor(delegate { return inserted.Count == 1; }, 5000);

				detect.enabled = false;
				s.Card('Y', "bob", new int[0], new int[] { 2 }, pictures, null);
				s.Insert('Y');
				Scratch.WaitFor(delegate { return false; }, 1000);
				Assert.Equal(new object[] { 'X' }, inserted.ToArray());
			}
		}

		[Fact]
		public void DeleteWhenDoneClearsTheCardAndOtherFilesAreCopiedOnceAndLogged()
		{
			using (CardScratch s = new CardScratch())
			{
				s.Card('X', "bob", new int[] { 1 }, new int[] { 2 }, pictures, "autoload=1\ndeleteWhenDone=1\nsendWaitingRaw=0\n");
				s.Card('Y', "bob", new int[0], new int[] { 3 }, new string[] { "DSC_0003.JPG", "DSC_0004.JPG", "DSC_0005.NEF", "DSC_0006.WAV", "DSC_0007.TXT" },
					"autoload=1\nsendOtherRaw=1\nsendOtherJpeg=1\nsendOtherWav=1\n");
				s.Insert('X');
				s.Insert('Y');
				SynchronizeCard sync = s.Service();
				s.Pro = true;
				sync.ScanStart();
				Scratch.WaitFor(delegate { return s.Got == 5; }, 10000);
				s.Idle();

				// X: the waiting JPEG copied, then every sent file deleted and the sent list cleared
				Assert.Equal(new string[] { "DSC_0002.NEF", "DSC_0003.JPG" }, Names("cards/X/DCIM/100NCD2H"));
				WT1_Queue q = new WT1_Queue("cards/X/WLANQUE1.BIN");
				Assert.Empty(q.getSent());
				Assert.Empty(q.getUnsent());
				Assert.Equal(8, new FileInfo("cards/X/WLANQUE1.BIN").Length);

				// Y: the others copied and logged, and not copied again by the next synchronization
				Assert.Equal(new string[] { "DSC_0002.JPG", "DSC_0003.JPG", "DSC_0004.JPG", "DSC_0005.NEF", "DSC_0006.WAV" }, Names("photos/cam"));
				Assert.Equal(3, File.ReadAllLines("cards/Y/almelix_queue.dat").Length);
				sync.ScanStart();
				Scratch.WaitFor(delegate { return false; }, 1000);
				s.Idle();
				Assert.Equal(5, s.Got);
				Assert.Equal(3, File.ReadAllLines("cards/Y/almelix_queue.dat").Length);
			}
		}

		[Fact]
		public void StatusShowsAndHidesTheBarAndCloseLeavesNoSyncRunning()
		{
			using (CardScratch s = new CardScratch())
			{
				int[] many = new int[40];
				string[] files = new string[40];
				for (int i = 0; i < 40; i++) { many[i] = i + 1; files[i] = "DSC_" + (i + 1).ToString("D4") + ".JPG"; }
				s.Card('X', "bob", new int[0], many, files, "autoload=1\n");
				s.Insert('X');
				SynchronizeCard sync = s.Service();
				s.Pro = true;
				sync.ScanStart();
				object[] running = s.Running;
				Assert.Single(running);
				Assert.True(s.Bar.Visible);

				sync.Close();
				Assert.False((bool)running[0].GetType().GetProperty("running", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(running[0], null));
				Assert.NotEmpty(new WT1_Queue("cards/X/WLANQUE1.BIN").getUnsent());

				sync.HideSyncBar();
				Assert.True(sync.autoHide);
				Assert.False(s.Bar.Visible);
				sync.ShowSyncBar();
				Assert.False(sync.autoHide);
				Assert.True(s.Bar.Visible);
				sync.HideSyncBar();
			}
		}

		// the card sync's dialogs and message boxes that were opened (not the bar itself)
		static string[] Dialogs(FormDriver d)
		{
			ArrayList names = new ArrayList();
			foreach (string n in d.seen)
				if ((n.StartsWith("CFSync_") && n != "CFSync_Bar") || n == "MessageBoxForm")
					names.Add(n);
			return (string[])names.ToArray(typeof(string));
		}

		static string[] Names(string folder)
		{
			ArrayList names = new ArrayList();
			foreach (string f in Directory.GetFiles(folder))
				names.Add(Path.GetFileName(f));
			names.Sort();
			return (string[])names.ToArray(typeof(string));
		}
	}
}
