using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using ftps_tray;
using tests.ftps;
using Xunit;

namespace tests.tray
{
	public class TrayTests
	{
		static bool Listening(int port)
		{
			try { new TcpClient("127.0.0.1", port).Close(); return true; } catch { return false; }
		}

		[Fact]
		public void ServerMenuStartsStopsAndDropsWithTheTrayFollowing()
		{
			using (Tray s = new Tray())
			{
				s.Open("/autostart=0", "/virtuals=0", "/port=" + s.port);
				Assert.Equal("Server Waiting for Manual Start...", s.Icon.Text);
				Assert.False(s.Item("menu_stop").Enabled);
				System.Drawing.Icon first = s.Icon.Icon;
				Assert.NotNull(first);

				new global::ftps.ftpuser("bob", "pw", "in", "", true, false, false, false, false);
				s.Click("menu_start");
				Assert.Equal("Service Running", s.Icon.Text);
				Assert.NotNull(s.Icon.Icon);
				Assert.NotSame(first, s.Icon.Icon);
				Assert.True(Tray.Pump(delegate { return s.Server.getstatus() == 1; }));
				using (FtpClient c = new FtpClient(s.port))
				{
					Assert.StartsWith("230", c.Login("bob", "pw"));
					s.Click("menu_dropall");
					Assert.Null(c.Reply());
				}

				s.Click("menu_stop");
				Assert.Equal("Service Currently Suspended!", s.Icon.Text);
				Assert.True(s.Item("menu_start").Enabled);
				Assert.True(Tray.Pump(delegate { return !Listening(s.port); }));

				// in verbose mode a port that is taken shows as an error message
				string shown = null;
				// the message box runs on the server's thread: it is closed on that thread
				s.Drive(delegate(Form f) { if (f.Text.EndsWith("(Verbose mode)")) { shown = f.Text; f.BeginInvoke(new MethodInvoker(f.Close)); } });
				s.Click("verboseMenu");
				Assert.True(s.Item("verboseMenu").Checked);
				TcpListener other = new TcpListener(IPAddress.Any, s.port);
				other.Start();
				try
				{
					s.Click("menu_start");
					Assert.True(Tray.Pump(delegate { return shown != null; }));
				}
				finally { other.Stop(); }
			}
		}

		[Fact]
		public void EditUsersCreatesEditsAndRemovesAUser()
		{
			using (Tray s = new Tray())
			{
				s.Open("/autostart=0", "/virtuals=0", "/port=" + s.port);
				ArrayList names = new ArrayList();
				string reloaded = null, actions = null;
				bool actionsEnabled = true;
				s.Drive(delegate(Form f)
				{
					if (f.GetType().Name == "MessageBoxForm") { if (!Tray.Answer(f, "OK")) Tray.Answer(f, "Yes"); return; }
					if (f is variablelist) { FormDriver.Click(f, "user_button"); f.Close(); return; }
					if (!(f is userlist)) return;
					TreeView tree = (TreeView)FormDriver.Get(f, "user");
					actionsEnabled = ((Button)FormDriver.Get(f, "actionsButton")).Enabled;
					actions = ((Button)FormDriver.Get(f, "actionsButton")).Text;
					((TextBox)FormDriver.Get(f, "username")).Text = "bob";
					((TextBox)FormDriver.Get(f, "password")).Text = "pw";
					FormDriver.Click(f, "save_button");
					foreach (TreeNode n in tree.Nodes[0].Nodes) names.Add(n.Text);
					tree.SelectedNode = tree.Nodes[0].Nodes[1];
					reloaded = ((TextBox)FormDriver.Get(f, "password")).Text;
					((TextBox)FormDriver.Get(f, "password")).Text = "pw2";
					FormDriver.Click(f, "save_button");
					Assert.Equal("pw2", new global::ftps.ftpuser("bob", "").realpassword);
					Control home = (Control)FormDriver.Get(f, "home");
					string before = home.Text;
					FormDriver.Click(f, "homevar");
					Assert.Equal(before + "%user%", home.Text);
					// renaming a user onto another one replaces it once the user says Yes
					((TextBox)FormDriver.Get(f, "username")).Text = "amy";
					((TextBox)FormDriver.Get(f, "password")).Text = "pwa";
					FormDriver.Click(f, "save_button");
					foreach (TreeNode n in tree.Nodes[0].Nodes) if (n.Text == "amy") tree.SelectedNode = n;
					((TextBox)FormDriver.Get(f, "username")).Text = "bob";
					FormDriver.Click(f, "save_button");
					Assert.False(File.Exists("amy.usr"));
					Assert.Equal("pwa", new global::ftps.ftpuser("bob", "").realpassword);
					tree.SelectedNode = tree.Nodes[0].Nodes[1];
					FormDriver.Click(f, "removeuser");
					f.Close();
				});
				s.Click("menu_edituser");
				Assert.Null(s.failure);
				Assert.Equal(new string[] { "Create new user...", "bob" }, names.ToArray());
				Assert.Equal("pw", reloaded);
				Assert.False(File.Exists("bob.usr"));
				Assert.False(actionsEnabled);
				Assert.Equal("Actions... (Pro Only)", actions);
			}
		}

		[Fact]
		public void EditHostsAndConfigurationWriteTheirFiles()
		{
			using (Tray s = new Tray())
			{
				s.Open("/autostart=0", "/virtuals=0", "/port=" + s.port);
				s.Click("edithosts_menuitem");
				Form hosts = Tray.Find("hostlist");
				((TextBox)FormDriver.Get(hosts, "hostname")).Text = "cam1";
				((ComboBox)FormDriver.Get(hosts, "connectedclient")).Text = "192.168.200.7";
				FormDriver.Click(hosts, "create_button");
				Assert.Equal("cam1=192.168.200.7", File.ReadAllText("hosts.cfg").Trim());

				int other = 2121;
				s.Drive(delegate(Form f)
				{
					if (f.GetType().Name == "MessageBoxForm") { Tray.Answer(f, "OK"); return; }
					if (!(f is serverconfig)) return;
					((CheckBox)FormDriver.Get(f, "default_port")).Checked = false;
					((NumericUpDown)FormDriver.Get(f, "port")).Value = other;
					((CheckBox)FormDriver.Get(f, "runatstartup")).Checked = false;
					((CheckBox)FormDriver.Get(f, "allowAnonymous")).Checked = true;
					FormDriver.Click(f, "okay");
				});
				s.Click("configmenu");
				Assert.Null(s.failure);
				string[] setup = File.ReadAllLines("setup.cfg");
				Assert.Contains("autostart=0", setup);
				Assert.Contains("port=" + other, setup);
				Assert.True(File.Exists("anonymous.cfg"));

				// the next start reads them
				s.Server.hardkill();
				s.Icon.Visible = false;
				s.Open("/virtuals=0");
				Assert.Equal(other, s.Server.getPort());
				Assert.Equal("Server Waiting for Manual Start...", s.Icon.Text);
			}
		}

		[Fact]
		public void StatusListsTheClientsAndDropsOne()
		{
			using (Tray s = new Tray())
			{
				new global::ftps.ftpuser("amy", "pw", "in", "", true, false, false, false, false);
				s.Open("/virtuals=0", "/port=" + s.port);
				Assert.True(Tray.Pump(delegate { return s.Server.getstatus() == 1; }));
				using (FtpClient c = new FtpClient(s.port))
				{
					c.Login("amy", "pw");
					s.Click("currentlyonlinemenu");
					Form admin = Tray.Find("admin");
					TreeView tree = (TreeView)FormDriver.Get(admin, "onlinelist");
					Assert.True(Tray.Pump(delegate { return tree.Nodes.Count == 1 && tree.Nodes[0].Text.StartsWith("amy ["); }));
					Assert.Equal("1", ((Label)FormDriver.Get(admin, "clientcount")).Text);
					// a connected client picked as a host's address gives its address alone
					s.Click("edithosts_menuitem");
					Form hosts = Tray.Find("hostlist");
					((TextBox)FormDriver.Get(hosts, "hostname")).Text = "cam1";
					((ComboBox)FormDriver.Get(hosts, "connectedclient")).SelectedIndex = 0;
					FormDriver.Click(hosts, "create_button");
					Assert.Equal("cam1=127.0.0.1", File.ReadAllText("hosts.cfg").Trim());
					s.Drive(delegate(Form f) { if (f.GetType().Name == "MessageBoxForm") Tray.Answer(f, "Yes"); });
					tree.SelectedNode = tree.Nodes[0].Nodes[5];
					Assert.Null(c.Reply());
				}
			}
		}

		[Fact]
		public void AboutShowsBasicAndLicenceActivationIsRefused()
		{
			using (Tray s = new Tray())
			{
				File.WriteAllBytes("bought.lic", new byte[64]);
				s.Open("/autostart=0", "/virtuals=0", "/port=" + s.port);
				string serial = null, link = null;
				bool pro = true;
				ArrayList messages = new ArrayList();
				System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
				s.Drive(delegate(Form f)
				{
					if (f is about)
					{
						serial = ((Label)FormDriver.Get(f, "serialNumber")).Text;
						link = ((LinkLabel)FormDriver.Get(f, "licenceControl")).Text;
						pro = ((PictureBox)FormDriver.Get(f, "proImage")).Visible;
						// the licence file is picked in the open-file dialog as a person does
						FileDialog dialog = (FileDialog)FormDriver.Get(f, "licenceFile");
						dialog.InitialDirectory = s.dir;
						System.Windows.Forms.Timer pick = new System.Windows.Forms.Timer();
						pick.Interval = 50;
						int ticks = 0;
						pick.Tick += delegate
						{
							Form open = (Form)typeof(FileDialog).GetField("form", any).GetValue(dialog);
							if (open == null || !open.Visible || ++ticks < 3) return;
							pick.Stop();
							((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", any).GetValue(dialog)).Text = Path.Combine(s.dir, "bought.lic");
							typeof(FileDialog).GetMethod("OnClickOpenSaveButton", any).Invoke(dialog, new object[] { null, EventArgs.Empty });
						};
						pick.Start();
						f.GetType().GetMethod("licenceControl_LinkClicked", any).Invoke(f, new object[] { null, null });
						f.Close();
					}
					else if (f.GetType().Name == "MessageBoxForm")
					{
						messages.Add(f.Text);
						if (!Tray.Answer(f, "No")) Tray.Answer(f, "OK");
					}
				});
				s.Click("aboutMenu");
				Assert.Null(s.failure);
				Assert.Equal("n/a", serial);
				Assert.Equal("Activate Licence", link);
				Assert.False(pro);
				Assert.True(messages.Contains("Activation Failed"));
				Assert.Equal(global::engine.LicencingInfo.ALMELIXVersion.Basic, global::engine.LicencingInfo.Edition);
				Assert.Equal(ulong.MaxValue, global::engine.LicencingInfo.serialNumber);
				Assert.False(File.Exists("master.lic"));
			}
		}

		[Fact]
		public void CameraControlCentreAndSupportOpenFromTheMenu()
		{
			using (Tray s = new Tray())
			{
				s.Open("/autostart=0", "/virtuals=0", "/port=" + s.port);
				new global::ftps.ftpuser("bob", "pw", "in", "", true, false, false, false, false);
				s.Drive(delegate(Form f) { if (f.GetType().Name == "productSupport") f.Close(); });
				s.Click("config_wt1");
				Assert.NotNull(Tray.Find("wt1config"));
				s.Click("controlCentreMenu");
				Assert.NotNull(Tray.Find("control_centre"));
				s.Click("supportMenu");
				Assert.True(s.driver.seen.Contains("productSupport"));
			}
		}

		[Fact]
		public void AdapterDialogSavesTheDefaultAdapterAndDhcpMenuStopsAndStartsItsServer()
		{
			using (Tray s = new Tray())
			{
				s.Open("/autostart=0", "/port=" + s.port);
				bool advanced = true;
				s.Drive(delegate(Form f)
				{
					if (!(f is virtualAddressSetup)) return;
					advanced = ((LinkLabel)FormDriver.Get(f, "AdvancedLink")).Visible;
					global::wt1c.network_adapter[] adapters = (global::wt1c.network_adapter[])FormDriver.Get(f, "adapters");
					for (int i = 0; i < adapters.Length; i++)
						if (adapters[i].Name == "wlan0") ((ComboBox)FormDriver.Get(f, "adapterList")).SelectedIndex = i;
					((CheckBox)FormDriver.Get(f, "dhcpEnable")).Checked = true;
					FormDriver.Click(f, "saveButton");
				});
				s.Click("adapterConfigMenu");
				Assert.Null(s.failure);
				Assert.False(advanced);
				string vir = File.ReadAllText("default.vir");
				Assert.Contains("Address=169.254.", vir);
				Assert.Contains("Adapter=wlan0", vir);
				Assert.Contains("dhcp=1", vir);
				Assert.Contains("wlan0", File.ReadAllText("adapters.cfg"));
				ArrayList virtuals = (ArrayList)s.Get("virtualIPs");
				dhcps.virtualAddress va = (dhcps.virtualAddress)virtuals[0];
				Assert.Equal("default", va.Name);

				Assert.NotNull(FormDriver.Get(va, "dhcpServer"));
				s.Click("dhcpEnableMenu");
				Assert.False(s.Item("dhcpEnableMenu").Checked);
				Assert.Null(FormDriver.Get(va, "dhcpServer"));
				s.Click("dhcpEnableMenu");
				Assert.NotNull(FormDriver.Get(va, "dhcpServer"));
			}
		}

		[Fact]
		public void PurchaseAndTheDemoBannerOpenTheShop()
		{
			using (Tray s = new Tray())
			{
				s.Open("/autostart=0", "/virtuals=0", "/port=" + s.port);
				Form banner = Tray.Find("demoTab");
				Assert.NotNull(banner);
				Tray.Call(banner, "zalvivexLogo_Click");
				s.Popup();
				Assert.True(s.Item("purchase").Visible);
				s.Click("purchase");
				Assert.True(Tray.Pump(delegate { return File.Exists(s.browserLog) && File.ReadAllLines(s.browserLog).Length == 2; }));
				foreach (string url in File.ReadAllLines(s.browserLog)) Assert.EndsWith("/almelix20/buynow.html", url);
			}
		}

		[Fact]
		public void ProItemsStayHiddenAndInertWithoutALicence()
		{
			using (Tray s = new Tray())
			{
				s.Open("/autostart=0", "/virtuals=0", "/port=" + s.port, "show.ssf");
				s.Popup();
				foreach (string item in new string[] { "dhcpEnableMenu", "syncScan", "syncStatusMenu", "allowAuto", "detectCard", "synchronizeCard", "previewMenu", "slideshowMenu" })
					Assert.False(s.Item(item).Visible, item);
				s.Drive(delegate(Form f) { if (!(f is demoTab)) f.Close(); });
				foreach (string item in new string[] { "synchronizeCard", "syncScan", "previewMenu", "slideshowMenu" })
					s.Click(item);
				DateTime end = DateTime.Now.AddMilliseconds(300);
				Tray.Pump(delegate { return DateTime.Now > end; });
				foreach (string seen in s.driver.seen) Assert.Equal("demoTab", seen);
				Assert.Null(Tray.Find("ImagePreview"));
			}
		}

		[Fact]
		public void ProItemsWorkWhenLicensed()
		{
			using (Tray s = new Tray())
			{
				Scratch.Licensed(true);
				// a demo-stage address and the token that asks to move it onto the licence's address
				File.WriteAllText("default.vir", "Address=169.254.0.9\r\nSubnet=255.255.0.0\r\nAdapter=wlan0\r\n");
				File.Create("NewAddress.tkn").Close();
				s.Open("/autostart=0", "/port=" + s.port);
				s.Popup();
				foreach (string item in new string[] { "dhcpEnableMenu", "syncScan", "allowAuto", "synchronizeCard", "previewMenu", "slideshowMenu" })
					Assert.True(s.Item(item).Visible, item);

				Form prompt = Tray.Find("virtualAddressAssigned");
				Assert.NotNull(prompt);
				FormDriver.Click(prompt, "yesButton");
				Assert.Contains("Address=10.0.0.205", File.ReadAllText("default.vir"));
				Assert.False(File.Exists("NewAddress.tkn"));

				bool auto = s.Item("allowAuto").Checked;
				s.Click("allowAuto");
				Assert.Equal(!auto, s.Item("allowAuto").Checked);
				bool detect = s.Item("detectCard").Checked;
				s.Click("detectCard");
				Assert.Equal(!detect, s.Item("detectCard").Checked);

				s.Click("syncStatusMenu");
				Assert.True(s.Item("syncStatusMenu").Checked);
				Assert.True(Tray.Find("CFSync_Bar").Visible);
				s.Click("syncStatusMenu");
				Assert.False(Tray.Find("CFSync_Bar") != null && Tray.Find("CFSync_Bar").Visible);

				bool actions = false;
				s.Drive(delegate(Form f)
				{
					if (f is userlist) actions = ((Button)FormDriver.Get(f, "actionsButton")).Enabled;
					if (f is userlist || f.GetType().Name == "CFSync_Dialog" || f.GetType().Name == "SlideShowSetup") f.Close();
				});
				s.Click("menu_edituser");
				Assert.True(actions);
				s.Click("synchronizeCard");
				Assert.True(s.driver.seen.Contains("CFSync_Dialog"));
				s.Click("slideshowMenu");
				Assert.True(Tray.Pump(delegate { return s.driver.seen.Contains("SlideShowSetup"); }));
				s.Click("previewMenu");
				Assert.NotNull(Tray.Find("ImagePreview"));
			}
		}

		[Fact]
		public void LicensedAnSsfOnTheCommandLineStartsTheShowWithoutTheDialog()
		{
			using (Tray s = new Tray())
			{
				Scratch.Licensed(true);
				File.WriteAllText("show.ssf", "FrameTime=5\r\n");
				s.Drive(delegate(Form f) { if (f.GetType().Name == "SlideShowSetup") f.Close(); });
				s.Open("/autostart=0", "/virtuals=0", "/port=" + s.port, "show.ssf");
				Assert.True(Tray.Pump(delegate { return Tray.Find("ImagePreview") != null; }));
				Assert.False(s.driver.seen.Contains("SlideShowSetup"));
			}
		}

		[Fact]
		public void LicensedTheAdvancedAdapterDialogManagesAnotherAdapter()
		{
			using (Tray s = new Tray())
			{
				Scratch.Licensed(true);
				s.Open("/autostart=0", "/port=" + s.port);
				string moved = "192.168.177.1";
				Form first = null;
				s.Drive(delegate(Form f)
				{
					if (f.GetType().Name == "MessageBoxForm") { Tray.Answer(f, "OK"); return; }
					if (f is virtualAddressSetup)
					{
						Assert.True(((LinkLabel)FormDriver.Get(f, "AdvancedLink")).Visible);
						f.GetType().GetMethod("AdvancedLink_LinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(f, new object[] { null, null });
					}
					else if (f is virtualAddressControl && first == null)
					{
						first = f;
						global::wt1c.network_adapter[] adapters = (global::wt1c.network_adapter[])FormDriver.Get(f, "adapters");
						for (int i = 0; i < adapters.Length; i++)
							if (adapters[i].Name == "wlan1") ((ComboBox)FormDriver.Get(f, "adapterList")).SelectedIndex = i;
						((CheckBox)FormDriver.Get(f, "manageAdapter")).Checked = true;
						((CheckBox)FormDriver.Get(f, "dhcpEnable")).Checked = false;
						FormDriver.Click(f, "applyButton");
						// a bad address is refused; a new one is applied and kept
						TextBox address = (TextBox)FormDriver.Get(f, "address");
						address.Text = "";
						FormDriver.Click(f, "applyButton");
						address.Text = moved;
						FormDriver.Click(f, "applyButton");
						// further dialogs give way to this one
						ArrayList list = (ArrayList)s.Get("virtualIPs");
						for (int i = 0; i < 2; i++) new virtualAddressControl(ref list).Show();
						FormDriver.Click(f, "doneButton");
					}
				});
				s.Click("adapterConfigMenu");
				Assert.True(Tray.Pump(delegate { return s.driver.seen.Contains("virtualAddressControl") && Tray.Find("virtualAddressControl") == null; }));
				Assert.Null(s.failure);
				string[] virs = Directory.GetFiles(".", "*.vir");
				Assert.Single(virs);
				Assert.Contains("Adapter=wlan1", File.ReadAllText(virs[0]));
				Assert.Contains(moved + "=wlan1", File.ReadAllText("adapters.cfg"));
				Assert.Single((ArrayList)s.Get("virtualIPs"));
			}
		}

		[Fact]
		public void MainRunsTheTrayAndExitSavesStopsAndEnds()
		{
			using (Tray s = new Tray())
			{
				bool clicked = false;
				int port = s.port;
				EventHandler idle = null;
				idle = delegate
				{
					Form tray = Tray.Find("trayholder");
					if (tray == null || clicked) return;
					clicked = true;
					s.t = (trayholder)tray;
					Scratch.Licensed(true);
					Assert.True(Tray.Pump(delegate { return s.Server.getstatus() == 1; }));
					s.Click("menu_exit");
				};
				Application.Idle += idle;
				try
				{
					typeof(trayholder).GetMethod("Main", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
						.Invoke(null, new object[] { new string[] { "/virtuals=0", "/port=" + port } });
				}
				finally { Application.Idle -= idle; }
				Assert.True(clicked);
				Assert.False(File.Exists("error.log"));
				Assert.True(File.Exists("images.db"));
				Assert.False(Listening(port));
				Assert.False(s.Icon.Visible);
				Assert.True(s.t.IsDisposed);
			}
		}
	}
}
