using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using controlcentre;
using dhcps;
using engine;
using ftps;
using install_itpsetup;
using tests.cardsync;
using tests.ftps;
using wt1c;
using wt1c.BellaVik;
using Xunit;

namespace tests.controlcentre
{
	public class ControlCentreTests
	{
		static network_adapter Wlan()
		{
			foreach (network_adapter a in iphelper.getAdapters())
				foreach (IP_Interface i in a.Addresses)
					if (i.address.ToString() == "192.168.200.1") return a;
			return null;
		}

		static control_centre Open(SynchronizeCard sync, EventSupervisor events)
		{
			return Open(sync, events, Wlan());
		}

		/// <summary>Opens the window as the tray does, with the "default" virtual address on that adapter (wlan0 unless said).</summary>
		static control_centre Open(SynchronizeCard sync, EventSupervisor events, network_adapter adapter)
		{
			ArrayList vips = new ArrayList();
			vips.Add(new virtualAddress("default", adapter.Addresses[0].address, adapter.Addresses[0].subnet, adapter, false, false));
			control_centre.load(ref sync, ref events, ref vips);
			Application.DoEvents();
			return (control_centre)Dialogs.Field(typeof(control_centre), "current");
		}

		static object C(control_centre cc, string name)
		{
			return Dialogs.Field(cc, name);
		}

		static void Profile(string name, string ssid, string user)
		{
			wt1file p = new wt1file();
			p.name = name;
			p.IsDhcpOn = false;
			p.LocalIpAddress = "10.0.0.20";
			p.SubnetMask = "255.0.0.0";
			p.WvLanEssId = ssid;
			p.WvLanMode = true;
			p.WvLanChannel = 6;
			p.WvLanIsWepOn = true;
			p.setWepKey("abcde");
			p.FtpUserName = user;
			p.save();
		}

		[Fact]
		public void OpensOnceAndListsAdaptersProfilesAndUsers()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("bob", "pw", "", "", true, false, false, false, false);
				File.WriteAllText("anonymous.cfg", "");
				Profile("venue", "Stadium", "bob");
				network_adapter[] adapters = iphelper.getAdapters();
				control_centre cc = Open(null, null, adapters[0]);
				try
				{
					Assert.Same(cc, Open(null, null, adapters[0]));
					int open = 0;
					foreach (Form f in Application.OpenForms) if (f is control_centre) open++;
					Assert.Equal(1, open);

					// the adapter of the "default" address is chosen (not the last one), with its addresses
					ComboBox adapterlist = (ComboBox)C(cc, "adapterlist");
					Assert.Equal(adapters.Length, adapterlist.Items.Count);
					Assert.Equal(0, adapterlist.SelectedIndex);
					Assert.True(((ComboBox)C(cc, "addressList")).Items.Contains(adapters[0].Addresses[0].address.ToString()));
					Assert.True(((ComboBox)C(cc, "profiles")).Items.Contains("venue"));
					ComboBox users = (ComboBox)C(cc, "userlist");
					Assert.True(users.Items.Contains("bob"));
					Assert.True(users.Items.Contains("anonymous"));

					// Basic edition: the Pro links are hidden behind the Standard background
					Assert.True(((Control)C(cc, "ALMELIXStandard_Background")).Visible);
					foreach (string pro in new string[] { "configureCard", "syncNow", "preview", "Slideshow" })
						Assert.False(((Control)C(cc, pro)).Visible, pro);
				}
				finally
				{
					cc.Close();
				}
				Assert.Null(Dialogs.Field(typeof(control_centre), "current"));
			}
		}

		[Fact]
		public void LicensedTheProLinksOpenCardSyncAndImageReview()
		{
			using (CardScratch s = new CardScratch())
			{
				s.Pro = true;
				SynchronizeCard sync = s.Service();
				sync.detectCards = false;
				sync.allowAutostart = true;
				s.Card('E', "bob", new int[0], new int[] { 1 }, new string[] { "DSC_0001.JPG" }, "autoload=1\n");
				s.Insert('E');
				control_centre cc = Open(sync, new EventSupervisor());
				try
				{
					Assert.False(((Control)C(cc, "ALMELIXStandard_Background")).Visible);
					foreach (string pro in new string[] { "configureCard", "syncNow", "preview", "Slideshow" })
						Assert.True(((Control)C(cc, pro)).Visible, pro);
					ArrayList reviews = new ArrayList();
					using (Dialogs d = new Dialogs(delegate(Form f)
					{
						if (f == s.Bar) return true;
						if (f is ImagePreview && !(bool)Dialogs.Field(f, "slideshow")) reviews.Add(f);
						return false;
					}))
					{
						Dialogs.Call(cc, "configureCard_LinkClicked");
						Assert.True(d.Saw("Synchronize CF Card"));
						Dialogs.Call(cc, "syncNow_LinkClicked");
						s.Idle();
						Assert.Equal(1, s.Got);
						Dialogs.Call(cc, "Slideshow_LinkClicked");
						Scratch.WaitFor(delegate { return d.Saw("Setup Slideshow"); }, 5000);
						Assert.True(d.Saw("Setup Slideshow"));
						Dialogs.Call(cc, "preview_LinkClicked");
						Scratch.WaitFor(delegate { return reviews.Count == 1; }, 5000);
						Assert.Equal(1, reviews.Count);
					}
				}
				finally
				{
					cc.Close();
				}
			}
		}

		[Fact]
		public void ChoosingAnAddressOrAProfileFillsTheFields()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("alice", "pw", "", "", true, false, false, false, false);
				new ftpuser("bob", "pw", "", "", true, false, false, false, false);
				Profile("venue", "Stadium", "bob");
				control_centre cc = Open(null, null);
				try
				{
					ComboBox addresses = (ComboBox)C(cc, "addressList");
					TextBox camera = (TextBox)C(cc, "CameraIPAddress");
					TextBox subnet = (TextBox)C(cc, "subnetMask");
					addresses.SelectedIndex = -1;
					camera.Text = subnet.Text = "";
					addresses.SelectedItem = "192.168.200.1";
					Assert.Equal("255.255.255.0", subnet.Text);
					Assert.Equal("192.168.200.10", camera.Text);

					ComboBox users = (ComboBox)C(cc, "userlist");
					users.SelectedItem = "alice";
					((ComboBox)C(cc, "profiles")).SelectedItem = "venue";
					Assert.Equal("10.0.0.20", camera.Text);
					Assert.Equal("255.0.0.0", subnet.Text);
					Assert.Equal("Stadium", ((TextBox)C(cc, "SSID")).Text);
					Assert.True(((RadioButton)C(cc, "adhoc")).Checked);
					Assert.Equal(6m, ((NumericUpDown)C(cc, "channel")).Value);
					Assert.Equal(1, ((ComboBox)C(cc, "EncryptionMode")).SelectedIndex);
					Assert.Equal("abcde", ((TextBox)C(cc, "encryptionKey")).Text);
					Assert.Equal("bob", users.SelectedItem);
				}
				finally
				{
					cc.Close();
				}
			}
		}

		[Fact]
		public void ConfigureCameraWritesProfileAndNifToTheCard()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("bob", "pw", "", "", true, false, false, false, false);
				string card = Path.Combine(s.dir, "card");
				Directory.CreateDirectory(card);
				File.WriteAllText(Path.Combine(card, "OLD.WT1"), "old");
				Profile("cc", "Old", "bob");	// the last configuration used WEP
				control_centre cc = Open(null, null);
				try
				{
					((TextBox)C(cc, "SSID")).Text = "Field";
					((ComboBox)C(cc, "EncryptionMode")).SelectedIndex = 2;
					((TextBox)C(cc, "encryptionKey")).Text = "longenoughkey";
					((ComboBox)C(cc, "userlist")).SelectedItem = "bob";
					using (Dialogs d = new Dialogs(delegate(Form f)
					{
						if (!(f is driveselect)) return false;
						((TextBox)Dialogs.Field(f, "folder")).Text = card;
						return Dialogs.Click(f, "Ok");
					}))
					{
						Dialogs.Call(cc, "configureCamera_LinkClicked");
						Assert.True(d.Saw("Settings successfully loaded to card!"), String.Join(" | ", (string[])d.seen.ToArray(typeof(string))));
					}
				}
				finally
				{
					cc.Close();
				}
				Assert.True(File.Exists(Path.Combine(card, "OLD.WT1.bak")));
				Assert.False(File.Exists(Path.Combine(card, "OLD.WT1")));
				wt1file p = new wt1file();
				p.load("cc", Path.Combine(card, "cc.WT1"));
				Assert.Equal("Field", p.WvLanEssId);
				Assert.False(p.WvLanMode);
				Assert.True(p.WvLanIsWpaOn);
				Assert.Equal("longenoughkey", p.WvLanWepKeyCodeAscii + p.WvLanWepKeyCodeHex);
				Assert.Equal("192.168.200.1", p.FtpServerName);
				Assert.Equal("192.168.200.10", p.LocalIpAddress);
				Assert.Equal("bob", p.FtpUserName);
				Assert.Equal("pw", p.FtpPassword);
				wfte1file nif = new wfte1file();
				nif.load("cc", Path.Combine(card, "nprofile.nif"));
				Assert.Equal("Field", nif.ConvertToWT1().WvLanEssId);
				Assert.Equal("bob", nif.ConvertToWT1().FtpUserName);
			}
		}

		[Fact]
		public void KeysThatDoNotFitAreRefused()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("bob", "pw", "", "", true, false, false, false, false);
				control_centre cc = Open(null, null);
				try
				{
					using (Dialogs d = new Dialogs(null))
					{
						((ComboBox)C(cc, "EncryptionMode")).SelectedIndex = 1;
						((TextBox)C(cc, "encryptionKey")).Text = "abcdef";
						Dialogs.Call(cc, "configureCamera_LinkClicked");
						((TextBox)C(cc, "encryptionKey")).Text = "0123456789ABCDEFGHIJKLMNOP";
						Dialogs.Call(cc, "configureCamera_LinkClicked");
						((ComboBox)C(cc, "EncryptionMode")).SelectedIndex = 2;
						((TextBox)C(cc, "encryptionKey")).Text = "short";
						Dialogs.Call(cc, "configureBellaVik_LinkClicked");
						Assert.Equal(3, d.seen.Count);
						Assert.StartsWith("Invalid WEP Key: The specified key is invalid.", (string)d.seen[0]);
						Assert.StartsWith("Invalid WEP Key: The specified key contains invalid characters.", (string)d.seen[1]);
						Assert.Equal("WPA Key Invalid!: The WPA key must be at least 8 characters.", d.seen[2]);
					}
				}
				finally
				{
					cc.Close();
				}
				Assert.False(File.Exists("cc.WT1"));
			}
		}

		[Fact]
		public void ConfigureBellaVikSendsTheSettingsToTheDevice()
		{
			using (FtpScratch s = new FtpScratch())
			{
				new ftpuser("bob", "pw", "", "", true, false, false, false, false);
				int port = Scratch.FreePort();
				string record = Path.Combine(s.dir, "device.json");
				control_centre cc = null;
				StandIn device = new StandIn("bellavik/bellavik.py", port, record);
				try
				{
					cc = Open(null, null);
					((TextBox)C(cc, "SSID")).Text = "Field";
					((ComboBox)C(cc, "userlist")).SelectedItem = "bob";
					using (Dialogs d = new Dialogs(delegate(Form f)
					{
						if (!(f is bellavik_transmit)) return false;
						((TextBox)Dialogs.Field(f, "address")).Text = "127.0.0.1:" + port;
						Dialogs.Click(f, "Send");
						if (f.DialogResult != DialogResult.OK) Dialogs.Click(f, "Cancel");
						return true;
					}))
					{
						Dialogs.Call(cc, "configureBellaVik_LinkClicked");
						Assert.True(d.Saw("Settings Transmitted"), String.Join(" | ", (string[])d.seen.ToArray(typeof(string))));
					}
				}
				finally
				{
					if (cc != null) cc.Close();
					device.Dispose();
				}
				string sent = File.ReadAllText(record);
				Assert.Contains("\"lstWirelessNetworks\": \"Field\"", sent);
				Assert.Contains("\"txtWirelessStaticIp\": \"192.168.200.10\"", sent);
				Assert.Contains("\"txtPrimaryHostName\": \"192.168.200.1\"", sent);
				Assert.Contains("\"txtPrimaryHostUsername\": \"bob\"", sent);
				Assert.Contains("\"txtPrimaryHostPassword\": \"pw\"", sent);
			}
		}

		[Fact]
		public void AddAndEditUserMakeUsersTheServerAccepts()
		{
			using (FtpScratch s = new FtpScratch())
			{
				s.Start();
				control_centre cc = Open(null, null);
				try
				{
					ComboBox users = (ComboBox)C(cc, "userlist");
					string name = "", password = "", shown = null;
					using (Dialogs d = new Dialogs(delegate(Form f)
					{
						if (!(f is add_useraccount)) return false;
						TextBox u = (TextBox)Dialogs.Field(f, "username"), p = (TextBox)Dialogs.Field(f, "password");
						shown = u.Text + "/" + p.Text;
						u.Text = name;
						p.Text = password;
						Dialogs.Click(f, "Create User");
						if (name == "") Dialogs.Click(f, "Skip");
						return true;
					}))
					{
						// an empty name is refused with the dialog's own message
						Dialogs.Call(cc, "addUser_LinkClicked");
						Assert.True(d.Saw("No Username Supplied!"));
						Assert.Empty(users.Items);
						Assert.Empty(Directory.GetFiles(".", "*.usr"));

						name = "carol"; password = "pw1";
						Dialogs.Call(cc, "addUser_LinkClicked");
						Assert.Equal("carol", users.SelectedItem);
						using (FtpClient c = new FtpClient(s.port)) Assert.StartsWith("230", c.Login("carol", "pw1"));

						name = "dave"; password = "pw2";
						Dialogs.Call(cc, "editUser_LinkClicked");
						Assert.Equal("carol/pw1", shown);
						Assert.Equal("dave", users.SelectedItem);
						Assert.Equal(1, users.Items.Count);
					}
					using (FtpClient c = new FtpClient(s.port)) Assert.StartsWith("230", c.Login("dave", "pw2"));
					using (FtpClient c = new FtpClient(s.port)) Assert.StartsWith("530", c.Login("carol", "pw1"));
				}
				finally
				{
					cc.Close();
				}
			}
		}

		[Fact]
		public void StorageLocationRewritesRootAndKeepsTheOtherLines()
		{
			using (FtpScratch s = new FtpScratch())
			{
				string pics = Path.Combine(s.dir, "pics");
				Directory.CreateDirectory(pics);
				// first with no setup.cfg at all (the installer's root question skipped)
				foreach (string old in new string[] { null, "equivthresh=5\r\nroot=\r\nlog=1\r\n" })
				{
					if (old != null) File.WriteAllText("setup.cfg", old);
					control_centre cc = Open(null, null);
					try
					{
						using (Dialogs d = new Dialogs(delegate(Form f)
						{
							if (f.Text != "Browse For Folder") return false;
							((FolderBrowserDialog)C(cc, "storageLocation")).SelectedPath = pics;
							return Dialogs.Click(f, "OK");
						}))
						{
							Dialogs.Call(cc, "exploreLink_LinkClicked");
							Assert.True(d.Saw("Root Folder Changed"));
						}
					}
					finally
					{
						cc.Close();
					}
					Assert.Equal(s.dir, Environment.CurrentDirectory);
					Assert.Equal(old == null ? new string[] { "root=" + pics } : new string[] { "root=" + pics, "equivthresh=5", "log=1" }, File.ReadAllLines("setup.cfg"));
				}
			}
		}

		[Fact]
		public void ConfigureProfilesOpensCameraConfigurationAndRefreshesTheList()
		{
			using (FtpScratch s = new FtpScratch())
			{
				control_centre cc = Open(null, null);
				try
				{
					bool opened = false;
					using (Dialogs d = new Dialogs(delegate(Form f)
					{
						if (!(f is wt1config)) return false;
						opened = true;
						Profile("harbour", "Boats", "");
						f.Close();
						return true;
					}))
					{
						Dialogs.Call(cc, "configureProfiles_LinkClicked");
					}
					Assert.True(opened);
					Assert.True(((ComboBox)C(cc, "profiles")).Items.Contains("harbour"));
				}
				finally
				{
					cc.Close();
				}
			}
		}
	}
}
