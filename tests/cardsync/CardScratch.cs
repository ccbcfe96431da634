using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using engine;
using global::ftps;
using global::wt1c;

namespace tests.cardsync
{
	/// <summary>A scratch working directory with the user bob (pw, home photos/) and memory cards
	/// made under staging/ and inserted by moving them into cards/; the licence is licensed (by
	/// reflection, test code only) while Pro is set.  Removes it all afterwards.</summary>
	public class CardScratch : Scratch
	{
		public string oldRoot = ftpuser.serverroot;
		public ArrayList got = new ArrayList();
		public SynchronizeCard sync;

		public CardScratch()
		{
			ftpuser.configpath = "";
			ftpuser.serverroot = "";
			new ftpuser("bob", "pw", "photos", "", true, false, false, false, false);
			Directory.CreateDirectory("cards");
			Pro = false;
		}

		public bool Pro
		{
			set { Licensed(value); }
		}

		/// <summary>The service the tray makes, with every received file recorded as "user|file".</summary>
		public SynchronizeCard Service()
		{
			sync = new SynchronizeCard();
			sync.imageRecieved += delegate(string f, string u) { lock (got) got.Add(u + "|" + f); };
			return sync;
		}

		/// <summary>A card whose profile (lower-case name) names user, with those queue entries
		/// (folder 100) and files in DCIM/100NCD2H, and the given settings lines.</summary>
		public void Card(char letter, string user, int[] sent, int[] unsent, string[] files, string settings)
		{
			string root = "staging/" + letter + "/";
			Directory.CreateDirectory(root + "DCIM/100NCD2H");
			foreach (string f in files)
				File.WriteAllText(root + "DCIM/100NCD2H/" + f, "picture " + letter + f);
			WT1_Queue q = new WT1_Queue(root + "WLANQUE1.BIN");
			foreach (int n in sent) q.addSent(new WT1_Queue_Entry(100, (uint)n));
			foreach (int n in unsent) q.addUnsent(new WT1_Queue_Entry(100, (uint)n));
			q.save();
			wt1file w = new wt1file();
			w.name = root + "wlanset1";
			w.FtpUserName = user;
			w.FtpPassword = "pw";
			w.FtpServerPath = "/cam";
			w.save();
			File.Move(root + "wlanset1.WT1", root + "wlanset1.wt1");
			if (settings != null)
				File.WriteAllText(root + "almelix_sync.cfg", settings);
		}

		public void Insert(char letter)
		{
			Directory.Move("staging/" + letter, "cards/" + letter);
		}

		public int Got
		{
			get { lock (got) return got.Count; }
		}

		public Form Bar
		{
			get { return (Form)FormDriver.Get(sync, "bar"); }
		}

		/// <summary>The synchronizations on the bar.</summary>
		public object[] Running
		{
			get { return ((ArrayList)FormDriver.Get(Bar, "synchronizers")).ToArray(); }
		}

		/// <summary>Waits until every synchronization on the bar has ended.</summary>
		public void Idle()
		{
			WaitFor(delegate
			{
				foreach (object c in Running)
					if (!(bool)c.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c, null))
						return false;
				return true;
			}, 10000);
		}

		public string[] OnCard(char letter)
		{
			return Directory.GetFiles("cards/" + letter + "/DCIM/100NCD2H");
		}

		public override void Dispose()
		{
			Pro = false;
			if (sync != null)
			{
				sync.Close();
				Bar.Dispose();
			}
			ftpuser.serverroot = oldRoot;
			base.Dispose();
		}
	}
}
