/*
 * Runs a single-instance settings window that collects wireless, IP-address and FTP-user settings
 * for a camera transmitter. It fills those settings from files in the working directory, then
 * writes them to a camera card or sends them to a transmitter unit. The static load method either
 * builds the one form or focuses it, and closing the form saves the last connection to wt1.cfg and
 * clears the instance. Selection changes cascade from adapter to address list, and from address to
 * the subnet and camera IP fields. Picking a saved profile overwrites those fields. Both configure
 * links validate the key with checkKey and then build the same "cc" profile before they save or
 * transmit it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;

using wt1c;
using wt1c.BellaVik;
using engine;
using dhcps;
using ftps;
using quickuser = install_itpsetup.add_useraccount; // the add / edit user dialog is the installer's

namespace controlcentre
{
	/// <summary>
	/// Summary description for control_centre.
	/// </summary>
	public class control_centre : System.Windows.Forms.Form
	{
		#region Singleton Implementation
		/// <summary>
		/// The one open form, or null when none is open. It is only read or written while
		/// currentLock is held.
		/// </summary>
		private static control_centre current = null;
		/// <summary>
		/// Serialises load and unload so that two callers cannot both see null and each build a
		/// form.
		/// </summary>
		private static Mutex currentLock = new Mutex();
		/// <summary>
		/// The constructor copies the references passed in, so a caller that later reassigns its
		/// own variables does not affect an open form.
		/// </summary>
		public static void load(ref SynchronizeCard syncSvc, ref EventSupervisor evntEgn, ref ArrayList vIPs)
		{
			currentLock.WaitOne();
			if (current == null)
			{
				current = new control_centre(ref syncSvc,ref evntEgn,ref vIPs);
				current.Show();
			}
			else
			{
				// A second call only focuses the existing window, and the services passed on that
				// call are ignored.
				current.Focus();
			}
			currentLock.ReleaseMutex();
		}
		/// <summary>
		/// Called from the Closing handler so that the next load builds a new form instead of
		/// focusing the one being closed.
		/// </summary>
		private static void unload()
		{
			currentLock.WaitOne();
			current = null;
			currentLock.ReleaseMutex();
		}
		#endregion 

		#region Interface Controls...
		private System.Windows.Forms.LinkLabel configureCard;
		private System.Windows.Forms.LinkLabel syncNow;
		private System.Windows.Forms.Label wt1only;
		private System.Windows.Forms.TextBox SSID;
		private System.Windows.Forms.Label SSID_Label;
		private System.Windows.Forms.RadioButton adhoc;
		private System.Windows.Forms.Label networkType;
		private System.Windows.Forms.RadioButton infrastructure;
		private System.Windows.Forms.Label channelLabel;
		private System.Windows.Forms.NumericUpDown channel;
		private System.Windows.Forms.LinkLabel preview;
		private System.Windows.Forms.LinkLabel Slideshow;
		private System.Windows.Forms.Label encryptionLabel;
		private System.Windows.Forms.ComboBox EncryptionMode;
		private System.Windows.Forms.TextBox encryptionKey;
		private System.Windows.Forms.Label CameraIPAddressLabel;
		private System.Windows.Forms.TextBox CameraIPAddress;
		private System.Windows.Forms.Label subnetLabel;
		private System.Windows.Forms.TextBox subnetMask;
		private System.Windows.Forms.LinkLabel configureCamera;
		private System.Windows.Forms.LinkLabel configureBellaVik;
		private System.Windows.Forms.ComboBox userlist;
		private System.Windows.Forms.Label usernameLabel;
		private System.Windows.Forms.Label address;
		private System.Windows.Forms.Label AdapterLabel;
		private System.Windows.Forms.Label encryptionKeyLabel;
		private System.Windows.Forms.ComboBox addressList;
		private System.Windows.Forms.ComboBox adapterlist;
		private System.Windows.Forms.Label ProfileLabel;
		private System.Windows.Forms.ComboBox profiles;
		private System.Windows.Forms.LinkLabel configureProfiles;
		private System.Windows.Forms.LinkLabel addUser;
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private engine.SynchronizeCard syncservice;
		/// <summary>
		/// List of virtualAddress entries; the constructor reads it only to find the entry named
		/// "default".
		/// </summary>
		private ArrayList virtualIPs;
		private engine.EventSupervisor eventEngine;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.PictureBox ALMELIXStandard_Background;
		private System.Windows.Forms.LinkLabel editUser;
		private PictureBox slideshowIcon;
		private PictureBox reviewIcon;
		private PictureBox syncIcon;
		private PictureBox ccIcon;
		private PictureBox exporeIcon;
		private LinkLabel exploreLink;
		/// <summary>
		/// Holds network_adapter objects in the same order as the adapterlist items, so a combo
		/// index maps straight to its adapter.
		/// </summary>
		private ArrayList adapter_objects = new ArrayList();
		/// <summary>
		/// Addresses of the selected adapter, kept parallel to the addressList items; it stays
		/// empty until an adapter is selected.
		/// </summary>
		private IP_Interface[] interfaces = new IP_Interface[0];
		private FolderBrowserDialog storageLocation;

		/// <summary>
		/// Builds the controls, keeps the shared services, and then fills lists and fields in
		/// order: profiles, users, adapter selection, and finally the last connection from wt1.cfg,
		/// which overrides designer defaults.
		/// </summary>
		public control_centre(ref engine.SynchronizeCard syncSvc, ref engine.EventSupervisor evntEgn, ref ArrayList vIPs)
		{
			InitializeComponent();

			syncservice = syncSvc;
			virtualIPs = vIPs;
			eventEngine = evntEgn;

			// The Basic edition hides the card-sync, preview and slideshow links with their icons
			// and shows a full-window picture placed at the back of the z-order.
			if (LicencingInfo.Edition == LicencingInfo.ALMELIXVersion.Basic)
			{
				ALMELIXStandard_Background.Visible = true;
				configureCard.Visible = false;
				syncNow.Visible = false;
				wt1only.Visible = false;
				preview.Visible = false;
				Slideshow.Visible = false;
				ccIcon.Visible = false;
				syncIcon.Visible = false;
				slideshowIcon.Visible = false;
				reviewIcon.Visible = false;
			}

			// Load profiles and users from directory...
			{
				// Each *.WT1 file in the working directory becomes a profile entry once its last
				// four characters are removed, so "venue.WT1" is listed as "venue".
				string[] files = Directory.GetFiles(".","*.WT1");
				foreach (string file in files)
				{
					FileInfo fi = new FileInfo(file);
					string stripped = fi.Name;
					stripped = stripped.Remove(stripped.Length-4,4); // Remove extension...
					this.profiles.Items.Add(stripped);
				}
			}

			{
				// User accounts are found the same way from *.usr files, so "alice.usr" is listed
				// as "alice".
				string[] files = Directory.GetFiles(".","*.usr");
				foreach (string file in files)
				{
					FileInfo fi = new FileInfo(file);
					string stripped = fi.Name;
					stripped = stripped.Remove(stripped.Length-4,4); // Remove extension...
					this.userlist.Items.Add(stripped);
				}
				// The "anonymous" entry is added only when anonymous.cfg exists, and both
				// configure handlers check the same file before using anonymous login.
				if (File.Exists("anonymous.cfg"))
				{
					userlist.Items.Add("anonymous");
				}
				// The first user is selected only when at least one .usr file was found, so a list
				// holding only "anonymous" starts with no selection.
				if (files.Length > 0)
				{
					this.userlist.SelectedIndex = 0;
				}
			}

			// Select Adapters
			MACAddress active_mac = null;
			// If several entries are named "default", the last one wins; with none, active_mac
			// stays null and no adapter is preselected.
			foreach (virtualAddress va in virtualIPs)
			{
				if (va.Name == "default")
				{
					active_mac = va.Adapter.Mac;
				}
			}

			// Select Encryption Mode
			this.EncryptionMode.SelectedIndex = 0;
			
			// Each adapter is added to adapter_objects and adapterlist in step. Selecting the one
			// whose MAC matches fires adapterlist_SelectedIndexChanged, which fills the address
			// list while the form is still being built.
			network_adapter[] adapters = iphelper.getAdapters();
			foreach (network_adapter adapter in adapters)
			{
				adapter_objects.Add(adapter);
				adapterlist.Items.Add(adapter.Description);
				if (active_mac != null)
				{
					if ((string)adapter.Mac == (string)active_mac)
					{
						adapterlist.SelectedIndex = adapterlist.Items.Count - 1;
					}
				}
			}

			// Read configuration (wt1.cfg) detailing last connection...
			try
			{
				// Keys are matched by prefix after ToUpper, and the value keeps its original case,
				// so "wpa=abcdefgh" selects mode 2 with key "abcdefgh". A bare "ssid=" keeps the
				// default text, and the "adapter=" line written on close is not read here. Any
				// read error stops parsing, leaving fields partly filled.
				if (File.Exists("wt1.cfg"))
				{
					StreamReader sr = new StreamReader("wt1.cfg",System.Text.Encoding.ASCII);
					string l = null;
					while ((l = sr.ReadLine()) != null)
					{
						if (l.ToUpper().StartsWith("SSID=")==true)
						{
							if (l.Length > 5)
							{
								SSID.Text = l.Substring(5);
							}
						}
						else if (l.ToUpper().StartsWith("ADHOC=1")==true)
						{
							// Checking adhoc unchecks infrastructure, and through
							// adhoc_CheckedChanged it also enables the channel box.
							adhoc.Checked = true;
						}
						else if (l.ToUpper().StartsWith("WEP=")==true)
						{
							if (l.Length > 4)
							{
								EncryptionMode.SelectedIndex = 1;
								encryptionKey.Text = l.Substring(4);
							}
						}
						else if (l.ToUpper().StartsWith("WPA=")==true)
						{
							if (l.Length > 4)
							{
								EncryptionMode.SelectedIndex = 2;
								encryptionKey.Text = l.Substring(4);
							}
						}
						else if (l.ToUpper().StartsWith("CHANNEL=")==true)
						{
							if (l.Length > 8)
							{
								try
								{
									// A value outside the 1 to 11 range, or one that is not a
									// number, throws and is ignored, so the channel keeps its
									// previous value.
									this.channel.Value = int.Parse(l.Substring(8));
								}
								catch {}
							}
						}
					}
					sr.Close();
				}
				else
				{
					EncryptionMode.SelectedIndex = 0;
				}
			}
			catch {}

			toolTip.SetToolTip(this.configureProfiles, "Load the configure profiles dialog box.  This allows\nmore detailed configuration of the camera's setup.");
			toolTip.SetToolTip(this.profiles,"A list of camera profiles that have been saved into the system's library.\nThese allow you to rapidly call up preconfigured settings for various venues.");
			toolTip.SetToolTip(this.CameraIPAddress,"The IP Address assigned to the camera's transmitter.\nTypically it is safe to use the default value.");
			toolTip.SetToolTip(this.subnetMask, "The Subnet mask used by the camera's transmitter.\nUnless you have a specific need, this is best left as-is.");
			toolTip.SetToolTip(this.configureCamera, "Load the settings shown in this window into a WT-1/WFT-E1 configuration\nfile.  Using a CF/SD card you can then load these settings into the camera.");
			toolTip.SetToolTip(this.configureBellaVik, "Transmit these settings to a BellaVik transmitter connected to the computer.");
			toolTip.SetToolTip(this.configureCard,"Configure a CF/SD card for synchronization.");
			toolTip.SetToolTip(this.syncNow, "Begin the synchronization process.  This allows you to finish off\nwhere the wireless transmitter left off using your card reader.");
			toolTip.SetToolTip(this.SSID, "The name of the wireless network you would like to connect to.  Please note\nthat ALMELIX does NOT automatically configure your WiFi adapter.");
			toolTip.SetToolTip(this.adhoc, "Configure the camera to communicate directly with your laptop.  Please note\nthat using this mode will slow the WT-2 and WFT-E1 to 802.11b speeds.");
			toolTip.SetToolTip(this.infrastructure, "Configure the camera to connect to an existing wireless network.  This\nallows maximum performance, however it requires an access point/router\n to be present in the network.");
			toolTip.SetToolTip(this.channelLabel, "Select the WiFi channel to utilize for communications.  This value must be\nthe same on both the camera and laptop.");
			toolTip.SetToolTip(this.channel, "Select the WiFi channel to utilize for communications.  This value must be\nthe same on both the camera and laptop.");
			toolTip.SetToolTip(this.EncryptionMode, "Select the type of encryption (or turn it off) to\nuse on this wireless connection.");
			toolTip.SetToolTip(this.encryptionKey, "When encryption is enabled, enter the key that will be used by the devices\nto encrypt the data being sent over the network.  This MUST be identical on both devices.");
			toolTip.SetToolTip(this.adapterlist, "Select the network adapter that you would like the camera to use to connect to\nyour laptop.  This will typically be your wireless network adapter.");
			toolTip.SetToolTip(this.addressList, "Select the IP Address that you would like the camera to connect to.  This list\nshows all addresses associated with the selected adapter.");
			toolTip.SetToolTip(this.userlist, "Select the user account that the camera should use to connect to the FTP server.");
			toolTip.SetToolTip(this.addUser, "Quickly create a new user account.");
			toolTip.SetToolTip(this.editUser, "Quickly edit an existing user account.");
			toolTip.SetToolTip(this.exploreLink, "Select the location where incomming files will be stored on this system.  By\ndefault this is inside of the ALMELIX program directory, however you may use\nthis to select another location.");
			toolTip.SetToolTip(this.preview, "Display full-screen previews of incomming images.");
			toolTip.SetToolTip(this.Slideshow,"Generate a slideshow from incomming images.  The show is automatically updated\nas new pictures come in.");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(control_centre));
			this.configureCard = new System.Windows.Forms.LinkLabel();
			this.syncNow = new System.Windows.Forms.LinkLabel();
			this.wt1only = new System.Windows.Forms.Label();
			this.SSID = new System.Windows.Forms.TextBox();
			this.SSID_Label = new System.Windows.Forms.Label();
			this.adhoc = new System.Windows.Forms.RadioButton();
			this.networkType = new System.Windows.Forms.Label();
			this.infrastructure = new System.Windows.Forms.RadioButton();
			this.channelLabel = new System.Windows.Forms.Label();
			this.channel = new System.Windows.Forms.NumericUpDown();
			this.preview = new System.Windows.Forms.LinkLabel();
			this.Slideshow = new System.Windows.Forms.LinkLabel();
			this.encryptionLabel = new System.Windows.Forms.Label();
			this.EncryptionMode = new System.Windows.Forms.ComboBox();
			this.encryptionKey = new System.Windows.Forms.TextBox();
			this.CameraIPAddressLabel = new System.Windows.Forms.Label();
			this.CameraIPAddress = new System.Windows.Forms.TextBox();
			this.subnetLabel = new System.Windows.Forms.Label();
			this.subnetMask = new System.Windows.Forms.TextBox();
			this.configureCamera = new System.Windows.Forms.LinkLabel();
			this.configureBellaVik = new System.Windows.Forms.LinkLabel();
			this.userlist = new System.Windows.Forms.ComboBox();
			this.usernameLabel = new System.Windows.Forms.Label();
			this.address = new System.Windows.Forms.Label();
			this.addressList = new System.Windows.Forms.ComboBox();
			this.AdapterLabel = new System.Windows.Forms.Label();
			this.adapterlist = new System.Windows.Forms.ComboBox();
			this.encryptionKeyLabel = new System.Windows.Forms.Label();
			this.ProfileLabel = new System.Windows.Forms.Label();
			this.profiles = new System.Windows.Forms.ComboBox();
			this.configureProfiles = new System.Windows.Forms.LinkLabel();
			this.addUser = new System.Windows.Forms.LinkLabel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.ALMELIXStandard_Background = new System.Windows.Forms.PictureBox();
			this.editUser = new System.Windows.Forms.LinkLabel();
			this.slideshowIcon = new System.Windows.Forms.PictureBox();
			this.reviewIcon = new System.Windows.Forms.PictureBox();
			this.syncIcon = new System.Windows.Forms.PictureBox();
			this.ccIcon = new System.Windows.Forms.PictureBox();
			this.exporeIcon = new System.Windows.Forms.PictureBox();
			this.exploreLink = new System.Windows.Forms.LinkLabel();
			this.storageLocation = new System.Windows.Forms.FolderBrowserDialog();
			((System.ComponentModel.ISupportInitialize)(this.channel)).BeginInit();
			this.SuspendLayout();
			// 
			// configureCard
			// 
			this.configureCard.ActiveLinkColor = System.Drawing.Color.Black;
			this.configureCard.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(160)));
			this.configureCard.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.configureCard.LinkColor = System.Drawing.Color.Black;
			this.configureCard.Location = new System.Drawing.Point(272, 152);
			this.configureCard.Name = "configureCard";
			this.configureCard.Size = new System.Drawing.Size(112, 16);
			this.configureCard.TabIndex = 0;
			this.configureCard.TabStop = true;
			this.configureCard.Text = "Configure Card...";
			this.configureCard.VisitedLinkColor = System.Drawing.Color.Black;
			this.configureCard.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.configureCard_LinkClicked);
			// 
			// syncNow
			// 
			this.syncNow.ActiveLinkColor = System.Drawing.Color.Black;
			this.syncNow.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(160)));
			this.syncNow.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.syncNow.LinkColor = System.Drawing.Color.Black;
			this.syncNow.Location = new System.Drawing.Point(272, 184);
			this.syncNow.Name = "syncNow";
			this.syncNow.Size = new System.Drawing.Size(120, 16);
			this.syncNow.TabIndex = 1;
			this.syncNow.TabStop = true;
			this.syncNow.Text = "Synchronize Now...";
			this.syncNow.VisitedLinkColor = System.Drawing.Color.Black;
			this.syncNow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.syncNow_LinkClicked);
			// 
			// wt1only
			// 
			this.wt1only.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(160)));
			this.wt1only.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.wt1only.Location = new System.Drawing.Point(248, 212);
			this.wt1only.Name = "wt1only";
			this.wt1only.Size = new System.Drawing.Size(100, 16);
			this.wt1only.TabIndex = 2;
			this.wt1only.Text = "WT-1/WT-2 Only";
			this.wt1only.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// SSID
			// 
			this.SSID.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.SSID.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.SSID.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SSID.Location = new System.Drawing.Point(248, 324);
			this.SSID.Name = "SSID";
			this.SSID.Size = new System.Drawing.Size(144, 17);
			this.SSID.TabIndex = 3;
			this.SSID.Text = "ALMELIX";
			// 
			// SSID_Label
			// 
			this.SSID_Label.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.SSID_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SSID_Label.Location = new System.Drawing.Point(240, 308);
			this.SSID_Label.Name = "SSID_Label";
			this.SSID_Label.Size = new System.Drawing.Size(40, 16);
			this.SSID_Label.TabIndex = 4;
			this.SSID_Label.Text = "SSID:";
			// 
			// adhoc
			// 
			this.adhoc.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.adhoc.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.adhoc.Location = new System.Drawing.Point(248, 356);
			this.adhoc.Name = "adhoc";
			this.adhoc.Size = new System.Drawing.Size(64, 24);
			this.adhoc.TabIndex = 5;
			this.adhoc.Text = "Ad-Hoc";
			this.adhoc.CheckedChanged += new System.EventHandler(this.adhoc_CheckedChanged);
			// 
			// networkType
			// 
			this.networkType.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.networkType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.networkType.Location = new System.Drawing.Point(240, 344);
			this.networkType.Name = "networkType";
			this.networkType.Size = new System.Drawing.Size(100, 16);
			this.networkType.TabIndex = 6;
			this.networkType.Text = "Network Type:";
			// 
			// infrastructure
			// 
			this.infrastructure.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.infrastructure.Checked = true;
			this.infrastructure.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.infrastructure.Location = new System.Drawing.Point(312, 356);
			this.infrastructure.Name = "infrastructure";
			this.infrastructure.Size = new System.Drawing.Size(88, 24);
			this.infrastructure.TabIndex = 7;
			this.infrastructure.TabStop = true;
			this.infrastructure.Text = "Infrastructure";
			// 
			// channelLabel
			// 
			this.channelLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.channelLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.channelLabel.Location = new System.Drawing.Point(240, 384);
			this.channelLabel.Name = "channelLabel";
			this.channelLabel.Size = new System.Drawing.Size(56, 16);
			this.channelLabel.TabIndex = 8;
			this.channelLabel.Text = "Channel:";
			// 
			// channel
			// 
			this.channel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.channel.Enabled = false;
			this.channel.Location = new System.Drawing.Point(336, 380);
			this.channel.Maximum = new System.Decimal(new int[] {
																	11,
																	0,
																	0,
																	0});
			this.channel.Minimum = new System.Decimal(new int[] {
																	1,
																	0,
																	0,
																	0});
			this.channel.Name = "channel";
			this.channel.Size = new System.Drawing.Size(56, 20);
			this.channel.TabIndex = 9;
			this.channel.Value = new System.Decimal(new int[] {
																  1,
																  0,
																  0,
																  0});
			// 
			// preview
			// 
			this.preview.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(215)), ((System.Byte)(215)), ((System.Byte)(215)));
			this.preview.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.preview.LinkColor = System.Drawing.Color.Black;
			this.preview.Location = new System.Drawing.Point(464, 440);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(104, 23);
			this.preview.TabIndex = 10;
			this.preview.TabStop = true;
			this.preview.Text = "Review Images";
			this.preview.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.preview_LinkClicked);
			// 
			// Slideshow
			// 
			this.Slideshow.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(215)), ((System.Byte)(215)), ((System.Byte)(215)));
			this.Slideshow.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Slideshow.LinkColor = System.Drawing.Color.Black;
			this.Slideshow.Location = new System.Drawing.Point(464, 400);
			this.Slideshow.Name = "Slideshow";
			this.Slideshow.Size = new System.Drawing.Size(112, 23);
			this.Slideshow.TabIndex = 11;
			this.Slideshow.TabStop = true;
			this.Slideshow.Text = "Show Slideshow";
			this.Slideshow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Slideshow_LinkClicked);
			// 
			// encryptionLabel
			// 
			this.encryptionLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.encryptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.encryptionLabel.Location = new System.Drawing.Point(240, 400);
			this.encryptionLabel.Name = "encryptionLabel";
			this.encryptionLabel.Size = new System.Drawing.Size(104, 16);
			this.encryptionLabel.TabIndex = 12;
			this.encryptionLabel.Text = "Encryption Mode:";
			// 
			// EncryptionMode
			// 
			this.EncryptionMode.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.EncryptionMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.EncryptionMode.Items.AddRange(new object[] {
																"None",
																"WEP",
																"WPA (TKIP)"});
			this.EncryptionMode.Location = new System.Drawing.Point(248, 416);
			this.EncryptionMode.Name = "EncryptionMode";
			this.EncryptionMode.Size = new System.Drawing.Size(144, 21);
			this.EncryptionMode.TabIndex = 13;
			this.EncryptionMode.SelectedIndexChanged += new System.EventHandler(this.EncryptionMode_SelectedIndexChanged);
			// 
			// encryptionKey
			// 
			this.encryptionKey.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.encryptionKey.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.encryptionKey.Enabled = false;
			this.encryptionKey.Location = new System.Drawing.Point(248, 456);
			this.encryptionKey.Name = "encryptionKey";
			this.encryptionKey.Size = new System.Drawing.Size(144, 13);
			this.encryptionKey.TabIndex = 14;
			this.encryptionKey.Text = "0123456789ABCDEF";
			// 
			// CameraIPAddressLabel
			// 
			this.CameraIPAddressLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.CameraIPAddressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.CameraIPAddressLabel.Location = new System.Drawing.Point(16, 336);
			this.CameraIPAddressLabel.Name = "CameraIPAddressLabel";
			this.CameraIPAddressLabel.Size = new System.Drawing.Size(100, 16);
			this.CameraIPAddressLabel.TabIndex = 15;
			this.CameraIPAddressLabel.Text = "IP Address:";
			// 
			// CameraIPAddress
			// 
			this.CameraIPAddress.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.CameraIPAddress.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.CameraIPAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.CameraIPAddress.Location = new System.Drawing.Point(24, 352);
			this.CameraIPAddress.Name = "CameraIPAddress";
			this.CameraIPAddress.Size = new System.Drawing.Size(200, 17);
			this.CameraIPAddress.TabIndex = 16;
			this.CameraIPAddress.Text = "192.168.0.1";
			// 
			// subnetLabel
			// 
			this.subnetLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.subnetLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.subnetLabel.Location = new System.Drawing.Point(16, 376);
			this.subnetLabel.Name = "subnetLabel";
			this.subnetLabel.Size = new System.Drawing.Size(100, 16);
			this.subnetLabel.TabIndex = 17;
			this.subnetLabel.Text = "Subnet Mask:";
			// 
			// subnetMask
			// 
			this.subnetMask.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.subnetMask.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.subnetMask.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.subnetMask.Location = new System.Drawing.Point(24, 392);
			this.subnetMask.Name = "subnetMask";
			this.subnetMask.Size = new System.Drawing.Size(200, 17);
			this.subnetMask.TabIndex = 18;
			this.subnetMask.Text = "255.255.255.0";
			// 
			// configureCamera
			// 
			this.configureCamera.ActiveLinkColor = System.Drawing.Color.Black;
			this.configureCamera.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.configureCamera.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.configureCamera.LinkColor = System.Drawing.Color.Black;
			this.configureCamera.Location = new System.Drawing.Point(16, 424);
			this.configureCamera.Name = "configureCamera";
			this.configureCamera.Size = new System.Drawing.Size(208, 16);
			this.configureCamera.TabIndex = 19;
			this.configureCamera.TabStop = true;
			this.configureCamera.Text = "Configure WT-1/WT-2/WFT-E1";
			this.configureCamera.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.configureCamera.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.configureCamera_LinkClicked);
			// 
			// configureBellaVik
			// 
			this.configureBellaVik.ActiveLinkColor = System.Drawing.Color.Black;
			this.configureBellaVik.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.configureBellaVik.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.configureBellaVik.LinkColor = System.Drawing.Color.Black;
			this.configureBellaVik.Location = new System.Drawing.Point(16, 448);
			this.configureBellaVik.Name = "configureBellaVik";
			this.configureBellaVik.Size = new System.Drawing.Size(208, 16);
			this.configureBellaVik.TabIndex = 20;
			this.configureBellaVik.TabStop = true;
			this.configureBellaVik.Text = "Configure BellaVik";
			this.configureBellaVik.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.configureBellaVik.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.configureBellaVik_LinkClicked);
			// 
			// userlist
			// 
			this.userlist.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.userlist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.userlist.Location = new System.Drawing.Point(592, 176);
			this.userlist.Name = "userlist";
			this.userlist.Size = new System.Drawing.Size(192, 21);
			this.userlist.TabIndex = 21;
			// 
			// usernameLabel
			// 
			this.usernameLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.usernameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.usernameLabel.Location = new System.Drawing.Point(576, 160);
			this.usernameLabel.Name = "usernameLabel";
			this.usernameLabel.Size = new System.Drawing.Size(100, 16);
			this.usernameLabel.TabIndex = 22;
			this.usernameLabel.Text = "Username:";
			// 
			// address
			// 
			this.address.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.address.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.address.Location = new System.Drawing.Point(576, 120);
			this.address.Name = "address";
			this.address.Size = new System.Drawing.Size(100, 16);
			this.address.TabIndex = 25;
			this.address.Text = "IP Address:";
			// 
			// addressList
			// 
			this.addressList.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.addressList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.addressList.Location = new System.Drawing.Point(592, 136);
			this.addressList.Name = "addressList";
			this.addressList.Size = new System.Drawing.Size(192, 21);
			this.addressList.TabIndex = 24;
			this.addressList.SelectedIndexChanged += new System.EventHandler(this.addressList_SelectedIndexChanged);
			// 
			// AdapterLabel
			// 
			this.AdapterLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.AdapterLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.AdapterLabel.Location = new System.Drawing.Point(576, 80);
			this.AdapterLabel.Name = "AdapterLabel";
			this.AdapterLabel.Size = new System.Drawing.Size(80, 16);
			this.AdapterLabel.TabIndex = 28;
			this.AdapterLabel.Text = "Adapter:";
			// 
			// adapterlist
			// 
			this.adapterlist.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.adapterlist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.adapterlist.Location = new System.Drawing.Point(592, 96);
			this.adapterlist.Name = "adapterlist";
			this.adapterlist.Size = new System.Drawing.Size(192, 21);
			this.adapterlist.TabIndex = 27;
			this.adapterlist.SelectedIndexChanged += new System.EventHandler(this.adapterlist_SelectedIndexChanged);
			// 
			// encryptionKeyLabel
			// 
			this.encryptionKeyLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.encryptionKeyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.encryptionKeyLabel.Location = new System.Drawing.Point(240, 440);
			this.encryptionKeyLabel.Name = "encryptionKeyLabel";
			this.encryptionKeyLabel.Size = new System.Drawing.Size(104, 16);
			this.encryptionKeyLabel.TabIndex = 29;
			this.encryptionKeyLabel.Text = "Encryption Key:";
			// 
			// ProfileLabel
			// 
			this.ProfileLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.ProfileLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ProfileLabel.Location = new System.Drawing.Point(16, 296);
			this.ProfileLabel.Name = "ProfileLabel";
			this.ProfileLabel.Size = new System.Drawing.Size(80, 16);
			this.ProfileLabel.TabIndex = 32;
			this.ProfileLabel.Text = "Profile:";
			// 
			// profiles
			// 
			this.profiles.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.profiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.profiles.Location = new System.Drawing.Point(32, 312);
			this.profiles.Name = "profiles";
			this.profiles.Size = new System.Drawing.Size(192, 21);
			this.profiles.TabIndex = 31;
			this.profiles.SelectedIndexChanged += new System.EventHandler(this.profiles_SelectedIndexChanged);
			// 
			// configureProfiles
			// 
			this.configureProfiles.ActiveLinkColor = System.Drawing.Color.Black;
			this.configureProfiles.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.configureProfiles.DisabledLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(138)), ((System.Byte)(0)));
			this.configureProfiles.LinkColor = System.Drawing.Color.Black;
			this.configureProfiles.Location = new System.Drawing.Point(120, 296);
			this.configureProfiles.Name = "configureProfiles";
			this.configureProfiles.Size = new System.Drawing.Size(104, 16);
			this.configureProfiles.TabIndex = 30;
			this.configureProfiles.TabStop = true;
			this.configureProfiles.Text = "Configure Profiles...";
			this.configureProfiles.VisitedLinkColor = System.Drawing.Color.Black;
			this.configureProfiles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.configureProfiles_LinkClicked);
			// 
			// addUser
			// 
			this.addUser.ActiveLinkColor = System.Drawing.Color.Black;
			this.addUser.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.addUser.LinkColor = System.Drawing.Color.Black;
			this.addUser.Location = new System.Drawing.Point(720, 160);
			this.addUser.Name = "addUser";
			this.addUser.Size = new System.Drawing.Size(64, 16);
			this.addUser.TabIndex = 33;
			this.addUser.TabStop = true;
			this.addUser.Text = "Add User...";
			this.addUser.VisitedLinkColor = System.Drawing.Color.Black;
			this.addUser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.addUser_LinkClicked);
			// 
			// ALMELIXStandard_Background
			// 
			this.ALMELIXStandard_Background.Image = ((System.Drawing.Image)(resources.GetObject("ALMELIXStandard_Background.Image")));
			this.ALMELIXStandard_Background.Location = new System.Drawing.Point(0, 0);
			this.ALMELIXStandard_Background.Name = "ALMELIXStandard_Background";
			this.ALMELIXStandard_Background.Size = new System.Drawing.Size(800, 507);
			this.ALMELIXStandard_Background.TabIndex = 34;
			this.ALMELIXStandard_Background.TabStop = false;
			this.ALMELIXStandard_Background.Visible = false;
			// 
			// editUser
			// 
			this.editUser.ActiveLinkColor = System.Drawing.Color.Black;
			this.editUser.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.editUser.LinkColor = System.Drawing.Color.Black;
			this.editUser.Location = new System.Drawing.Point(664, 160);
			this.editUser.Name = "editUser";
			this.editUser.Size = new System.Drawing.Size(64, 16);
			this.editUser.TabIndex = 35;
			this.editUser.TabStop = true;
			this.editUser.Text = "Edit User...";
			this.editUser.VisitedLinkColor = System.Drawing.Color.Black;
			this.editUser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.editUser_LinkClicked);
			// 
			// slideshowIcon
			// 
			this.slideshowIcon.Image = ((System.Drawing.Image)(resources.GetObject("slideshowIcon.Image")));
			this.slideshowIcon.Location = new System.Drawing.Point(424, 392);
			this.slideshowIcon.Name = "slideshowIcon";
			this.slideshowIcon.Size = new System.Drawing.Size(32, 32);
			this.slideshowIcon.TabIndex = 36;
			this.slideshowIcon.TabStop = false;
			// 
			// reviewIcon
			// 
			this.reviewIcon.Image = ((System.Drawing.Image)(resources.GetObject("reviewIcon.Image")));
			this.reviewIcon.Location = new System.Drawing.Point(424, 432);
			this.reviewIcon.Name = "reviewIcon";
			this.reviewIcon.Size = new System.Drawing.Size(32, 32);
			this.reviewIcon.TabIndex = 37;
			this.reviewIcon.TabStop = false;
			// 
			// syncIcon
			// 
			this.syncIcon.Image = ((System.Drawing.Image)(resources.GetObject("syncIcon.Image")));
			this.syncIcon.Location = new System.Drawing.Point(232, 176);
			this.syncIcon.Name = "syncIcon";
			this.syncIcon.Size = new System.Drawing.Size(32, 32);
			this.syncIcon.TabIndex = 38;
			this.syncIcon.TabStop = false;
			// 
			// ccIcon
			// 
			this.ccIcon.Image = ((System.Drawing.Image)(resources.GetObject("ccIcon.Image")));
			this.ccIcon.Location = new System.Drawing.Point(232, 144);
			this.ccIcon.Name = "ccIcon";
			this.ccIcon.Size = new System.Drawing.Size(32, 32);
			this.ccIcon.TabIndex = 39;
			this.ccIcon.TabStop = false;
			// 
			// exporeIcon
			// 
			this.exporeIcon.Image = ((System.Drawing.Image)(resources.GetObject("exporeIcon.Image")));
			this.exporeIcon.Location = new System.Drawing.Point(624, 200);
			this.exporeIcon.Name = "exporeIcon";
			this.exporeIcon.Size = new System.Drawing.Size(32, 32);
			this.exporeIcon.TabIndex = 40;
			this.exporeIcon.TabStop = false;
			// 
			// exploreLink
			// 
			this.exploreLink.ActiveLinkColor = System.Drawing.Color.Black;
			this.exploreLink.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
			this.exploreLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.exploreLink.LinkColor = System.Drawing.Color.Black;
			this.exploreLink.Location = new System.Drawing.Point(664, 208);
			this.exploreLink.Name = "exploreLink";
			this.exploreLink.Size = new System.Drawing.Size(120, 16);
			this.exploreLink.TabIndex = 41;
			this.exploreLink.TabStop = true;
			this.exploreLink.Text = "Storage Location...";
			this.exploreLink.VisitedLinkColor = System.Drawing.Color.Black;
			this.exploreLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.exploreLink_LinkClicked);
			// 
			// storageLocation
			// 
			this.storageLocation.Description = "Please select the location where you would like images recieved by ALMELIX to be stor" +
				"ed.  Please ensure that the drive containing this folder has sufficient space to" +
				" accept many large image files.";
			// 
			// control_centre
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(802, 508);
			this.Controls.Add(this.exploreLink);
			this.Controls.Add(this.exporeIcon);
			this.Controls.Add(this.ccIcon);
			this.Controls.Add(this.syncIcon);
			this.Controls.Add(this.reviewIcon);
			this.Controls.Add(this.slideshowIcon);
			this.Controls.Add(this.addUser);
			this.Controls.Add(this.editUser);
			this.Controls.Add(this.ProfileLabel);
			this.Controls.Add(this.profiles);
			this.Controls.Add(this.configureProfiles);
			this.Controls.Add(this.encryptionKeyLabel);
			this.Controls.Add(this.AdapterLabel);
			this.Controls.Add(this.adapterlist);
			this.Controls.Add(this.address);
			this.Controls.Add(this.addressList);
			this.Controls.Add(this.userlist);
			this.Controls.Add(this.configureBellaVik);
			this.Controls.Add(this.configureCamera);
			this.Controls.Add(this.subnetMask);
			this.Controls.Add(this.subnetLabel);
			this.Controls.Add(this.CameraIPAddress);
			this.Controls.Add(this.CameraIPAddressLabel);
			this.Controls.Add(this.encryptionKey);
			this.Controls.Add(this.EncryptionMode);
			this.Controls.Add(this.encryptionLabel);
			this.Controls.Add(this.Slideshow);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.networkType);
			this.Controls.Add(this.channel);
			this.Controls.Add(this.channelLabel);
			this.Controls.Add(this.infrastructure);
			this.Controls.Add(this.adhoc);
			this.Controls.Add(this.SSID_Label);
			this.Controls.Add(this.SSID);
			this.Controls.Add(this.wt1only);
			this.Controls.Add(this.syncNow);
			this.Controls.Add(this.configureCard);
			this.Controls.Add(this.usernameLabel);
			this.Controls.Add(this.ALMELIXStandard_Background);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "control_centre";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Control Centre";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.control_centre_Closing);
			((System.ComponentModel.ISupportInitialize)(this.channel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handlers...
		private void configureCard_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Both card links hand off to the shared SynchronizeCard service, and this form keeps
			// no state about it.
			syncservice.Start();
		}

		private void syncNow_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			syncservice.ScanStart();
		}

		private void preview_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Each click opens a new, independent ImagePreview window that shares the event
			// engine.
			ImagePreview ip = new ImagePreview(ref eventEngine);
			ip.Show();
		}

		private void Slideshow_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Opens the same preview window type, passing true as an extra argument.
			ImagePreview ip = new ImagePreview(ref eventEngine,true);
			ip.Show();
		}

		private void configureProfiles_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The dialog runs modally and may add or remove .WT1 files, so the list is rebuilt
			// from disk only after it closes.
			wt1config cf = new wt1config();
			cf.ShowDialog();
			// Reload profiles list...
			this.profiles.BeginUpdate();
			// Clearing the items resets the selection to -1, which the profiles handler ignores,
			// so the text fields keep their current values.
			this.profiles.Items.Clear();
			{
				string[] files = Directory.GetFiles(".","*.WT1");
				foreach (string file in files)
				{
					FileInfo fi = new FileInfo(file);
					string stripped = fi.Name;
					stripped = stripped.Remove(stripped.Length-4,4); // Remove extension...
					this.profiles.Items.Add(stripped);
				}
			}
			this.profiles.EndUpdate();
		}

		private void adapterlist_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The index is -1 when nothing is selected; in that case the address list and
			// interfaces are left unchanged.
			if (adapterlist.SelectedIndex != -1)
			{
				network_adapter this_adapter = (network_adapter)this.adapter_objects[adapterlist.SelectedIndex];

				this.addressList.Items.Clear();
				// Replacing interfaces keeps it parallel to the address entries about to be added.
				this.interfaces = this_adapter.Addresses;
				foreach (IP_Interface ipInterface in interfaces)
				{
					this.addressList.Items.Add(ipInterface.address.ToString());
				}
				if (interfaces.Length > 0)
				{
					// Selecting the first address fires addressList_SelectedIndexChanged, which
					// fills the subnet and camera IP fields.
					this.addressList.SelectedIndex = 0;
				}
			}
		}

		private void addressList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ((adapterlist.SelectedIndex != -1)&&(addressList.SelectedIndex != -1))
			{
				try
				{
					// Clearing the profile selection marks the fields as no longer coming from a
					// saved profile. The profiles handler returns at once on -1.
					this.profiles.SelectedIndex = -1;
					IP_Interface inter = interfaces[addressList.SelectedIndex];
					if (inter != null)
					{
						if (inter.subnet != null)
						{
							this.subnetMask.Text = inter.subnet.ToString();
						}
						else
						{
							this.subnetMask.Text = "255.255.255.0";
						}
					}
					else
					{
						this.subnetMask.Text = "255.255.255.0";
					}
					try
					{
						// Asks the selected adapter for a free address, using the chosen address
						// index and the argument 10. On any failure the camera IP is blanked
						// rather than left stale.
						this.CameraIPAddress.Text = ((network_adapter)this.adapter_objects[this.adapterlist.SelectedIndex]).getFreeAddress(this.addressList.SelectedIndex,10).ToString();
					}
					catch
					{
						this.CameraIPAddress.Text = "";
					}
				}
				catch 
				{
					// The outer catch also handles an address index that falls outside interfaces.
					this.subnetMask.Text = "255.255.255.0";
					this.CameraIPAddress.Text = "";
				}
			}
		}

		private void adhoc_CheckedChanged(object sender, System.EventArgs e)
		{
			// The channel can only be edited in ad-hoc mode, which matches the configure handlers:
			// they write the channel only when adhoc is checked.
			this.channel.Enabled = this.adhoc.Checked;
		}

		private void control_centre_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Log configuration...
			try
			{
				// Rewrites wt1.cfg in ASCII with lower-case keys, which the constructor reads back
				// without regard to case. "channel" is always written, "adhoc=1" only when
				// checked, and "wep"/"wpa" only for the matching mode. Write errors are ignored.
				StreamWriter sw = new StreamWriter("wt1.cfg",false,System.Text.Encoding.ASCII);
				if (adapterlist.SelectedIndex != -1)
				{
					sw.WriteLine("adapter="+((network_adapter)this.adapter_objects[adapterlist.SelectedIndex]).getAdapterID());
				}
				sw.WriteLine("ssid="+this.SSID.Text);
				sw.WriteLine("channel="+this.channel.Value.ToString());
				if (this.adhoc.Checked)
				{
					sw.WriteLine("adhoc=1");
				}
				if (EncryptionMode.SelectedIndex == 1)
				{
					sw.WriteLine("wep="+this.encryptionKey.Text);
				}
				else if (EncryptionMode.SelectedIndex == 2)
				{
					sw.WriteLine("wpa="+this.encryptionKey.Text);
				}
				sw.Close();
			}
			catch{}
			// Runs even when saving failed, so the window can always be opened again.
			control_centre.unload();
		}

		private void EncryptionMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The key box is enabled for WEP (index 1) and WPA (index 2), and disabled for None.
			if (this.EncryptionMode.SelectedIndex >= 1)
			{
				this.encryptionKey.Enabled = true;
			}
			else
			{
				this.encryptionKey.Enabled = false;
			}
		}

		private void configureCamera_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// An invalid key aborts the action before any file is built; checkKey has already
			// shown the reason.
			if (checkKey()==false)
			{
				return;
			}

			// After save, File.Copy below reads cc.WT1 from the working directory.
			wt1file file = new wt1file("cc");
			file.LocalIpAddress = this.CameraIPAddress.Text;
			file.SubnetMask = this.subnetMask.Text;
			// The camera is given a static address with DHCP, DNS and gateway turned off and their
			// addresses set to zero.
			file.IsDhcpOn = false;
			file.IsDnsUse = false;
			file.DnsIpAddress = "0.0.0.0";
			file.IsGatewayUse = false;
			file.GatewayIpAddress = "0.0.0.0";
			// The FTP server is the selected local address string, or null when no address is
			// selected.
			file.FtpServerName = (string)this.addressList.SelectedItem;
			// With no user selected, the first listed user is taken. If the list is empty, the
			// user may create one; declining aborts with a message, and cancelling the dialog
			// returns silently.
			if (this.userlist.SelectedItem == null)
			{
				if (this.userlist.Items.Count > 0)
				{
					this.userlist.SelectedIndex = 0;
				}
				if ((this.userlist.SelectedItem == null)&&(MessageBox.Show("There is currently no user selected.  Would you like to create a new one?","No User Selected",MessageBoxButtons.YesNo)==DialogResult.Yes))
				{
					quickuser qu = new quickuser();
					qu.ShowDialog();
					if (qu.valid == true)
					{
						this.userlist.Items.Add(qu.user.username); // Add user to the user list...
						this.userlist.SelectedIndex = this.userlist.Items.Count - 1;
					}
					else
					{
						return;
					}
				}
				else if (this.userlist.SelectedItem == null)
				{
					MessageBox.Show("A user must be selected to allow the camera to log in.","Configuration Aborted");
					return;
				}
			}
			// "anonymous" gets a fixed login only while anonymous.cfg exists; otherwise it is
			// looked up like any other account.
			if (((string)this.userlist.SelectedItem == "anonymous")&&
				(File.Exists("anonymous.cfg")))
			{
				file.FtpUserName = "anonymous";
				file.FtpPassword = "autoconfig";
			}
			else if (this.userlist.SelectedItem != null)
			{
				// The FTP name and password come from an ftpuser built from the selected name and
				// an empty string.
				ftpuser user = new ftpuser((string)this.userlist.SelectedItem, "");
				file.FtpUserName = user.username;
				file.FtpPassword = user.realpassword;
			}
			else
			{
				return;
			}
			// Uses FTP port 21 in active mode, with no proxy and an empty server path.
			file.FtpPortNumber = 21;
			file.FtpIsPassiveModeOn = false;
			file.FtpIsProxyUse = false;
			file.FtpServerPath = "";
			file.WvLanEssId = this.SSID.Text;
			// The channel is written only in ad-hoc mode; in infrastructure mode the file keeps
			// its own value.
			if (this.adhoc.Checked)
			{
				file.WvLanChannel = (int)this.channel.Value;
				file.WvLanMode = true;
			}
			else
			{
				file.WvLanMode = false;
			}

			if (EncryptionMode.SelectedIndex == 0)
			{
				file.WvLanIsWepOn = false;
				file.WvLanIsWpaOn = false;
			}
			else if (EncryptionMode.SelectedIndex == 1)
			{
				file.WvLanIsWepOn = true;
				file.WvLanIsWpaOn = false;
				file.setWepKey(this.encryptionKey.Text);
			}
			else if (EncryptionMode.SelectedIndex == 2)
			{
				// The WPA passphrase is stored through the same setWepKey call used for WEP.
				file.WvLanIsWpaOn = true;
				file.WvLanIsWepOn = false;
				file.setWepKey(this.encryptionKey.Text);
			}
			file.save();

			MessageBox.Show("Please insert a CF card so that ALMELIX can load the settings.  Click okay when the card is loaded.","Please insert CF card");
			// dest is joined to file names with no separator added, so it must already end in one:
			// "E:\" gives "E:\cc.WT1".
			string dest = driveselect.go();
			try
			{
				// Each existing .WT1 on the card is renamed to .bak, replacing any older .bak, so
				// only one backup level is kept: "E:\cc.WT1" becomes "E:\cc.WT1.bak". The profile
				// is then copied, and a converted copy is written as nprofile.nif.
				string[] files = Directory.GetFiles(dest,"*.WT1");
				foreach (string f in files)
				{
					if (File.Exists(f+".bak"))
					{
						File.Delete(f+".bak"); // Clear old backups...
					}
					File.Move(f,f+".bak"); // Back up existing configs...
				}
				File.Copy("cc.WT1",dest+"cc.WT1",true);
				wfte1file.convertWT1Profile("cc.WT1",dest+"nprofile.nif");
				MessageBox.Show("Remove your card, place it in your camera and load the settings.","Settings successfully loaded to card!");
			}
			catch (Exception ex)
			{
				// Any file error ends here with the exception text; renames done before the
				// failure are not undone.
				MessageBox.Show("There was a problem saving the settings to the card.\n"+ex.Message+"\n"+ex.Source,"Failure");
				return;
			}
		}

		private void profiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The index is -1 after a clear or after another handler resets the selection; in that
			// case nothing is loaded.
			if (this.profiles.SelectedIndex != -1)
			{
				try
				{
					if (File.Exists((string)profiles.SelectedItem+".WT1")==false)
					{
						// A profile whose file has gone is deselected; this re-enters the handler
						// with -1, which returns at once.
						this.profiles.SelectedIndex = -1;
						return;
					}
				}
				catch{} // If an error occurs here our file probably got deleted from underneath us...
				// Overwrites IP, subnet, SSID, mode, channel, encryption and key from the profile.
				// The channel is set even when the profile is in infrastructure mode.
				wt1file file = new wt1file((string)this.profiles.SelectedItem);
				this.CameraIPAddress.Text = file.LocalIpAddress;
				this.subnetMask.Text = file.SubnetMask;
				this.SSID.Text = file.WvLanEssId;
				if (file.WvLanMode)
				{
					this.adhoc.Checked = true;
				}
				else
				{
					this.infrastructure.Checked = true;
				}
				this.channel.Value = file.WvLanChannel;
				// When both flags are set, WEP wins, because its test comes before the WPA
				// fallback.
				if ((file.WvLanIsWepOn==false)&&(file.WvLanIsWpaOn==false))
				{
					this.EncryptionMode.SelectedIndex = 0;
				}
				else if (file.WvLanIsWepOn==true)
				{
					this.EncryptionMode.SelectedIndex = 1;
				}
				else
				{
					this.EncryptionMode.SelectedIndex = 2;
				}
				// The ASCII form of the key is preferred when it is non-empty; otherwise the hex
				// form is shown.
				if ((file.WvLanWepKeyCodeAscii != null)&&(file.WvLanWepKeyCodeAscii.Length > 0))
				{
					this.encryptionKey.Text = file.WvLanWepKeyCodeAscii;
				}
				else
				{
					this.encryptionKey.Text = file.WvLanWepKeyCodeHex;
				}

				// A user is selected only on an exact name match; otherwise the current user
				// selection stays.
				foreach (string user in this.userlist.Items)
				{
					if (user == file.FtpUserName)
					{
						this.userlist.SelectedItem = user;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the key fits the selected mode; otherwise it shows a message and
		/// returns false. For WEP, lengths 5 and 13 accept any characters, and lengths 10 and 26
		/// must be all hex, so "0123456789" passes and "01234567xz" fails. Other lengths, such as
		/// 8, fail. For WPA, lengths 8 to 63 inclusive pass.
		/// </summary>
		private bool checkKey()
		{
			if (this.EncryptionMode.SelectedIndex == 1) // 64-bit WEP
			{
				if ((this.encryptionKey.Text.Length == 5)||(this.encryptionKey.Text.Length == 13)) // ASCII keys are always valid...
				{
					return true;
				}
				if (this.encryptionKey.Text.Length == 10 || this.encryptionKey.Text.Length == 26) // Still possible to have hex key as text...
				{
					for (int i = 0; i < this.encryptionKey.Text.Length; i++)
					{
						if ((this.encryptionKey.Text[i] >= 'a' && this.encryptionKey.Text[i] <= 'f')||
							(this.encryptionKey.Text[i] >= '0' && this.encryptionKey.Text[i] <= '9')||
							(this.encryptionKey.Text[i] >= 'A' && this.encryptionKey.Text[i] <= 'F'))
						{
						}
						else
						{
							MessageBox.Show("The specified key contains invalid characters.  Hexadecimal keys may\nonly contain the digits 0-9 and A-F.","Invalid WEP Key");
							return false;
						}
					}
					return true;
				}
				MessageBox.Show("The specified key is invalid.  ASCII keys should\nbe 5 or 13 characters long.  Hex keys should be 10 to 26\ncharacters long.","Invalid WEP Key");
				return false;
			}
			else if  (this.EncryptionMode.SelectedIndex == 2) // WPA-TKIP
			{
				if (this.encryptionKey.Text.Length < 8)
				{
					MessageBox.Show("The WPA key must be at least 8 characters.","WPA Key Invalid!");
					return false;
				}
				else if (this.encryptionKey.Text.Length > 63)
				{
					MessageBox.Show("The WPA key can only be 63 characters maximum.","WPA Key Invalid!");
					return false;
				}
				return true; // WPA key is valid...
			}
			else // No encryption, so we're always valid...
			{
				return true;
			}
		}

		private void addUser_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// A valid new account is appended to the list and selected.
			quickuser qu = new quickuser();
			qu.ShowDialog();
			if (qu.valid == true)
			{
				this.userlist.Items.Add(qu.user.username); // Add user to the user list...
				this.userlist.SelectedIndex = this.userlist.Items.Count - 1;
			}
		}

		private void editUser_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (this.userlist.SelectedIndex == -1)
			{
				return;
			}
			// The selected account is loaded into the same dialog for editing. On success its
			// entry is replaced at the same index, so a renamed user keeps its position and stays
			// selected.
			ftpuser user = new ftpuser((string)this.userlist.SelectedItem,"");
			quickuser qu = new quickuser(user);
			qu.ShowDialog();
			if (qu.valid == true)
			{
				int sel = this.userlist.SelectedIndex;
				this.userlist.Items.RemoveAt(sel);
				this.userlist.Items.Insert(sel,qu.user.username);
				this.userlist.SelectedIndex = sel;
			}
		}

		/// <summary>
		/// Builds the same "cc" profile as configureCamera_LinkClicked, then passes it to the
		/// transmitter routine instead of a card. The whole body sits in one try, so any exception,
		/// including one from the user dialog or file save, gives a single generic error message.
		/// </summary>
		private void configureBellaVik_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				if (checkKey()==false)
				{
					return;
				}

				wt1file file = new wt1file("cc");
				file.LocalIpAddress = this.CameraIPAddress.Text;
				file.SubnetMask = this.subnetMask.Text;
				file.IsDhcpOn = false;
				file.IsDnsUse = false;
				file.DnsIpAddress = "0.0.0.0";
				file.IsGatewayUse = false;
				file.GatewayIpAddress = "0.0.0.0";
				file.FtpServerName = (string)this.addressList.SelectedItem;
				if (this.userlist.SelectedItem == null)
				{
					if (this.userlist.Items.Count > 0)
					{
						this.userlist.SelectedIndex = 0;
					}
					if ((this.userlist.SelectedItem == null)&&(MessageBox.Show("There is currently no user selected.  Would you like to create a new one?","No User Selected",MessageBoxButtons.YesNo)==DialogResult.Yes))
					{
						quickuser qu = new quickuser();
						qu.ShowDialog();
						if (qu.valid == true)
						{
							this.userlist.Items.Add(qu.user.username); // Add user to the user list...
							this.userlist.SelectedIndex = this.userlist.Items.Count - 1;
						}
						else
						{
							return;
						}
					}
					else if (this.userlist.SelectedItem == null)
					{
						MessageBox.Show("A user must be selected to allow the camera to log in.","Configuration Aborted");
						return;
					}
				}
				if (((string)this.userlist.SelectedItem == "anonymous")&&
					(File.Exists("anonymous.cfg")))
				{
					file.FtpUserName = "anonymous";
					file.FtpPassword = "autoconfig";
				}
				else
				{
					ftpuser user = new ftpuser((string)this.userlist.SelectedItem, "");
					file.FtpUserName = user.username;
					file.FtpPassword = user.realpassword;
				}
				file.FtpPortNumber = 21;
				file.FtpIsPassiveModeOn = false;
				file.FtpIsProxyUse = false;
				file.FtpServerPath = "";
				file.WvLanEssId = this.SSID.Text;
				if (this.adhoc.Checked)
				{
					file.WvLanChannel = (int)this.channel.Value;
					file.WvLanMode = true;
				}
				else
				{
					file.WvLanMode = false;
				}

				if (EncryptionMode.SelectedIndex == 0)
				{
					file.WvLanIsWepOn = false;
					file.WvLanIsWpaOn = false;
				}
				else if (EncryptionMode.SelectedIndex == 1)
				{
					file.WvLanIsWepOn = true;
					file.WvLanIsWpaOn = false;
					file.setWepKey(this.encryptionKey.Text);
				}
				else if (EncryptionMode.SelectedIndex == 2)
				{
					file.WvLanIsWpaOn = true;
					file.WvLanIsWepOn = false;
					file.setWepKey(this.encryptionKey.Text);
				}
				file.save();
				// The saved file is wrapped in a bellavik unit, and bellavik_transmit.begin sends
				// it.
				bellavik unit = new bellavik(file);
				bellavik_transmit.begin(unit);
			}
			catch
			{
				MessageBox.Show("There was an error uploading the settings to the device.","Error Transmitting Settings!");
			}
		}

		private void exploreLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ArrayList lines = new ArrayList();
			// The dialog starts at the current directory unless setup.cfg holds a non-empty
			// "root=" value, in which case the last such value wins.
			string currentPath = Directory.GetCurrentDirectory();
			storageLocation.SelectedPath = currentPath;
			try
			{
				if (File.Exists("setup.cfg"))
				{
					StreamReader sr = new StreamReader("setup.cfg");
					string l;
					while ((l = sr.ReadLine()) != null)
					{
						if (l.ToLower().StartsWith("root=") && l.Length > 5)
						{
							storageLocation.SelectedPath = l.Substring(5);
						}
						else if (!l.ToLower().StartsWith("root="))
						{
							// Lines other than "root=" are kept in order so they can be written
							// back unchanged; every "root=" line is dropped.
							lines.Add(l);
						}
					}
					sr.Close();
				}

				DialogResult res = storageLocation.ShowDialog();
				// Restores the working directory captured before the dialog, because relative
				// names such as setup.cfg and wt1.cfg depend on it.
				Directory.SetCurrentDirectory(currentPath);
				if (res == DialogResult.OK)
				{
					StreamWriter sw = new StreamWriter("setup.cfg",false,System.Text.Encoding.ASCII);
					// Choosing the program's own directory writes an empty "root=", and any other
					// folder is written in full. The root line always comes first, then the kept
					// lines. Cancelling leaves setup.cfg untouched.
					if (storageLocation.SelectedPath != currentPath)
					{
						sw.WriteLine("root=" + storageLocation.SelectedPath);
					}
					else
					{
						sw.WriteLine("root=");
					}
					foreach (string line in lines)
					{
						sw.WriteLine(line);
					}
					sw.Close();
					MessageBox.Show("The root folder has been successfully changed.  Please restart\nALMELIX for this setting to take effect!","Root Folder Changed");
				}
			}
			catch{}
		}
		#endregion

	}
}
