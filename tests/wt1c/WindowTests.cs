using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using wt1c;
using Xunit;

namespace tests.wt1c
{
	/// <summary>The Camera Configuration window, its dialogs answered by a FormDriver.</summary>
	public class WindowTests
	{
		ArrayList messages = new ArrayList();
		string card, importFile, copyName;

		static object F(object o, string field) { return FormDriver.Get(o, field); }

		void Answer(Form f)
		{
			f.BeginInvoke(new MethodInvoker(delegate
			{
				if (f is driveselect) { ((TextBox)F(f, "folder")).Text = card; FormDriver.Click(f, "okay"); }
				else if (f is profilename) { ((TextBox)F(f, "textBox1")).Text = copyName; FormDriver.Click(f, "button1"); }
				else if (f.GetType().Name == "DialogForm")
				{
					object dialog = F(f, "owner");
					((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).Text = importFile;
					((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).PerformClick();
				}
				else
				{
					messages.Add(F(f, "msgbox_text"));
					foreach (Button b in (Button[])F(f, "buttons"))
						if (b != null && b.Text.Replace("&", "") == "Yes") { b.PerformClick(); return; }
					f.Close();
				}
			}));
		}

		static void Select(ListControl list, string item)
		{
			ListBox lb = list as ListBox;
			if (lb != null) { lb.SelectedIndex = lb.Items.IndexOf(item); return; }
			ComboBox cb = (ComboBox)list;
			for (int i = 0; i < cb.Items.Count; i++) if (((string)cb.Items[i]).StartsWith(item)) cb.SelectedIndex = i;
		}

		string Last { get { return (string)messages[messages.Count - 1]; } }

		[Fact]
		public void OpensCreatesNewFromAdapterAndSavesOnlyAddressesInItsNetwork()
		{
			using (new Scratch())
			using (new FormDriver(Answer))
			{
				File.WriteAllText("bob.usr", "password=pw\n");
				wt1config w = new wt1config();
				w.Show();
				Assert.Equal("ALMELIX - Camera Configuration Manager", w.Text);
				Assert.Equal("FTP Server", ((TabPage)F(w, "tabPage3")).Text);
				Assert.Equal("Send to &Card...", ((Button)F(w, "sendtocard")).Text);
				Assert.NotNull(w.Icon);

				Select((ComboBox)F(w, "adapter"), "192.168.200.1 (");
				Assert.Equal("192.168.200.1", ((TextBox)F(w, "serveraddress")).Text);
				Assert.Equal("255.255.255.0", ((TextBox)F(w, "subnet")).Text);
				Assert.Equal("192.168.200.10", ((TextBox)F(w, "address")).Text);

				((TextBox)F(w, "name")).Text = "cam1";
				((CheckBox)F(w, "usedns")).Checked = false;
				((TextBox)F(w, "address")).Text = "10.0.0.5";
				FormDriver.Click(w, "save");
				Assert.Contains("within the range 192.168.200.1 - 192.168.200.254", Last);
				Assert.False(File.Exists("cam1.WT1"));

				((TextBox)F(w, "address")).Text = "192.168.200.20";
				FormDriver.Click(w, "save");
				Assert.Contains("successfully added", Last);
				Assert.Contains("cam1=192.168.200.20", File.ReadAllText("hosts.cfg"));
				Assert.Equal("bob", new wt1file("cam1").FtpUserName);
				Assert.True(((ListBox)F(w, "profilelist")).Items.Contains("cam1"));
				w.Close();
			}
		}

		[Fact]
		public void ProfileOnAChannelAboveAWt1asLastTakesItsLast()
		{
			using (new Scratch())
			using (new FormDriver(Answer))
			{
				File.WriteAllText("bob.usr", "password=pw\n");
				File.WriteAllText("wt1.cfg", "wt1a=1\r\n");
				wt1file wf = new wt1file();
				wf.name = "cam1"; wf.WvLanMode = true; wf.WvLanChannel = 13; wf.FtpUserName = "bob";
				wf.save();

				wt1config w = new wt1config();
				w.Show();
				Select((ListBox)F(w, "profilelist"), "cam1");
				Assert.Equal(11m, ((NumericUpDown)F(w, "channel")).Value);
				w.Close();
			}
		}

		[Fact]
		public void SendsToCardImportsCopiesAndRemoves()
		{
			using (Scratch s = new Scratch())
			using (new FormDriver(Answer))
			{
				File.WriteAllText("bob.usr", "password=pw\n");
				wt1file wf = new wt1file();
				wf.name = "cam1"; wf.IsDhcpOn = false; wf.LocalIpAddress = "192.168.200.20"; wf.SubnetMask = "255.255.255.0";
				wf.FtpServerName = "192.168.200.1"; wf.FtpUserName = "bob"; wf.FtpPassword = "pw";
				wf.save();
				card = Path.Combine(s.dir, "card");
				Directory.CreateDirectory(card);
				File.WriteAllText(Path.Combine(card, "OLD.WT1"), "old");
				File.WriteAllText(Path.Combine(card, "nprofile.nif"), "old");

				wt1config w = new wt1config();
				w.Show();
				ListBox profiles = (ListBox)F(w, "profilelist");
				Select(profiles, "cam1");
				FormDriver.Click(w, "sendtocard");
				Assert.Contains("successfully copied", Last);
				Assert.True(File.Exists(Path.Combine(card, "OLD.WT1.bak")) && File.Exists(Path.Combine(card, "nprofile.nif.bak")));
				Assert.Equal(File.ReadAllText("cam1.WT1"), File.ReadAllText(Path.Combine(card, "cam1.WT1")));

				importFile = Path.Combine(card, "nprofile.nif");
				FormDriver.Click(w, "importbutton");
				Assert.Equal("192.168.200.20", new wt1file("nprofile").LocalIpAddress);
				Assert.True(profiles.Items.Contains("nprofile"));

				copyName = "cam2";
				Select(profiles, "cam1");
				FormDriver.Click(w, "copybutton");
				Assert.Equal("192.168.200.1", new wt1file("cam2").FtpServerName);

				Select(profiles, "cam1");
				FormDriver.Click(w, "removebutton");
				Assert.False(File.Exists("cam1.WT1"));
				Assert.DoesNotContain("cam1=", File.ReadAllText("hosts.cfg"));
				Assert.False(profiles.Items.Contains("cam1"));
				w.Close();
			}
		}
	}
}
