/*
 * Edits wireless camera-transmitter profiles, each stored as a *.WT1 file in the current
 * directory, and pushes a chosen profile to a card volume or to a device. On load the form lists
 * network adapters, local FTP users (*.usr files) and saved profiles, then restores the last
 * session from wt1.cfg. Entry 0 of the profile list ("Create New...") fills the fields with
 * defaults taken from the selected adapter. Any other entry loads that profile through wt1file.
 * Saving validates the address fields, writes a wt1file and reselects it. Closing writes wt1.cfg,
 * and hovering over a control shows help strings from the messages resource.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Net;

namespace wt1c
{
	/// <summary>
	/// Summary description for wt1config.
	/// </summary>
	public class wt1config : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListBox profilelist;
		private System.Windows.Forms.Button sendtocard;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.TextBox name;
		private System.Windows.Forms.Button save;
		private System.Windows.Forms.RadioButton adhoc;
		private System.Windows.Forms.RadioButton infrastructure;
		private System.Windows.Forms.Label ssidlabel;
		private System.Windows.Forms.TextBox ssid;
		private System.Windows.Forms.Label channellabel;
		private System.Windows.Forms.NumericUpDown channel;
		private System.Windows.Forms.Label typelabel;
		private System.Windows.Forms.GroupBox encryptiongroup;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.Label keylabel;
		private System.Windows.Forms.TextBox key;
		private System.Windows.Forms.CheckBox dhcp;
		private System.Windows.Forms.Label addresslabel;
		private System.Windows.Forms.TextBox address;
		private System.Windows.Forms.Label subnetlabel;
		private System.Windows.Forms.TextBox subnet;
		private System.Windows.Forms.CheckBox usegateway;
		private System.Windows.Forms.TextBox gateway;
		private System.Windows.Forms.CheckBox usedns;
		private System.Windows.Forms.TextBox dns;
		private System.Windows.Forms.GroupBox ipsettings;
		private System.Windows.Forms.Label servaddresslabel;
		private System.Windows.Forms.TextBox serveraddress;
		private System.Windows.Forms.Label pathlabel;
		private System.Windows.Forms.TextBox path;
		private System.Windows.Forms.Label userlabel;
		private System.Windows.Forms.ComboBox user;
		private System.Windows.Forms.CheckBox useproxy;
		private System.Windows.Forms.TextBox proxyaddress;
		private System.Windows.Forms.Label portlabel;
		private System.Windows.Forms.NumericUpDown proxyport;
		private System.Windows.Forms.CheckBox passive;
		private System.Windows.Forms.GroupBox adapterbox;
		private System.Windows.Forms.ComboBox adapter;
		/// <summary>
		/// Filled once in wt1config_Load; index i matches item i of the adapter combo box, which is
		/// how the handlers find the selected adapter.
		/// </summary>
		private network_adapter[] adapters;
		/// <summary>
		/// Static, so the WPA compatibility note appears at most once per process, even across
		/// several form instances.
		/// </summary>
		private static bool WPAWarning = false;
		private System.Windows.Forms.GroupBox helpbox;
		private System.Windows.Forms.Label help;
		private System.Windows.Forms.Button importbutton;
		private System.Windows.Forms.Button removebutton;
		private System.Windows.Forms.Button copybutton;
		private System.Windows.Forms.RadioButton noEncryption;
		private System.Windows.Forms.RadioButton enableWPA;
		private System.Windows.Forms.RadioButton wepenable;
		private System.Windows.Forms.Button transmitBellavikButton;
		// Volume name of the CF drive
		private int wt1a = -1;
		/// <summary>
		/// Card volume last chosen in sendtocard_Click or restored from the cfvolume line of
		/// wt1.cfg; also used as the import dialog's starting folder. Null means no volume has been
		/// picked yet.
		/// </summary>
		private string volume = null;
		/// <summary>
		/// Extended help for the control last hovered. hoverhelp sets it and help_Click shows it;
		/// an empty string means none is available.
		/// </summary>
		private string extendedhelp = "";

		/// <summary>
		/// Created in loadLanguage; while it is null, loadMessage returns empty strings.
		/// </summary>
		private System.Resources.ResourceManager messagelist = null;
		/// <summary>
		/// Consulted by loadMessage only when the primary lookup returns an empty string.
		/// </summary>
		private System.Resources.ResourceManager messagelist_fallback = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must run first, because loadLanguage writes the Text of controls
		/// that it creates.
		/// </summary>
		public wt1config()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			loadLanguage();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes designer-owned components only on an explicit Dispose, not during
			// finalization.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(wt1config));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.transmitBellavikButton = new System.Windows.Forms.Button();
			this.copybutton = new System.Windows.Forms.Button();
			this.removebutton = new System.Windows.Forms.Button();
			this.importbutton = new System.Windows.Forms.Button();
			this.sendtocard = new System.Windows.Forms.Button();
			this.profilelist = new System.Windows.Forms.ListBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.save = new System.Windows.Forms.Button();
			this.name = new System.Windows.Forms.TextBox();
			this.adhoc = new System.Windows.Forms.RadioButton();
			this.infrastructure = new System.Windows.Forms.RadioButton();
			this.ssidlabel = new System.Windows.Forms.Label();
			this.ssid = new System.Windows.Forms.TextBox();
			this.channellabel = new System.Windows.Forms.Label();
			this.channel = new System.Windows.Forms.NumericUpDown();
			this.typelabel = new System.Windows.Forms.Label();
			this.encryptiongroup = new System.Windows.Forms.GroupBox();
			this.wepenable = new System.Windows.Forms.RadioButton();
			this.enableWPA = new System.Windows.Forms.RadioButton();
			this.noEncryption = new System.Windows.Forms.RadioButton();
			this.key = new System.Windows.Forms.TextBox();
			this.keylabel = new System.Windows.Forms.Label();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.ipsettings = new System.Windows.Forms.GroupBox();
			this.subnetlabel = new System.Windows.Forms.Label();
			this.usedns = new System.Windows.Forms.CheckBox();
			this.dns = new System.Windows.Forms.TextBox();
			this.usegateway = new System.Windows.Forms.CheckBox();
			this.gateway = new System.Windows.Forms.TextBox();
			this.subnet = new System.Windows.Forms.TextBox();
			this.addresslabel = new System.Windows.Forms.Label();
			this.address = new System.Windows.Forms.TextBox();
			this.dhcp = new System.Windows.Forms.CheckBox();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.passive = new System.Windows.Forms.CheckBox();
			this.proxyport = new System.Windows.Forms.NumericUpDown();
			this.portlabel = new System.Windows.Forms.Label();
			this.proxyaddress = new System.Windows.Forms.TextBox();
			this.useproxy = new System.Windows.Forms.CheckBox();
			this.user = new System.Windows.Forms.ComboBox();
			this.userlabel = new System.Windows.Forms.Label();
			this.path = new System.Windows.Forms.TextBox();
			this.pathlabel = new System.Windows.Forms.Label();
			this.serveraddress = new System.Windows.Forms.TextBox();
			this.servaddresslabel = new System.Windows.Forms.Label();
			this.adapterbox = new System.Windows.Forms.GroupBox();
			this.adapter = new System.Windows.Forms.ComboBox();
			this.helpbox = new System.Windows.Forms.GroupBox();
			this.help = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.channel)).BeginInit();
			this.encryptiongroup.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.ipsettings.SuspendLayout();
			this.tabPage3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.proxyport)).BeginInit();
			this.adapterbox.SuspendLayout();
			this.helpbox.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.transmitBellavikButton);
			this.groupBox1.Controls.Add(this.copybutton);
			this.groupBox1.Controls.Add(this.removebutton);
			this.groupBox1.Controls.Add(this.importbutton);
			this.groupBox1.Controls.Add(this.sendtocard);
			this.groupBox1.Controls.Add(this.profilelist);
			this.groupBox1.Location = new System.Drawing.Point(8, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(176, 368);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Profiles";
			// 
			// transmitBellavikButton
			// 
			this.transmitBellavikButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.transmitBellavikButton.Location = new System.Drawing.Point(8, 288);
			this.transmitBellavikButton.Name = "transmitBellavikButton";
			this.transmitBellavikButton.Size = new System.Drawing.Size(160, 23);
			this.transmitBellavikButton.TabIndex = 5;
			this.transmitBellavikButton.Text = "Configure BellaVik...";
			this.transmitBellavikButton.Click += new System.EventHandler(this.transmitBellavikButton_Click);
			this.transmitBellavikButton.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// copybutton
			// 
			this.copybutton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.copybutton.Location = new System.Drawing.Point(8, 336);
			this.copybutton.Name = "copybutton";
			this.copybutton.Size = new System.Drawing.Size(80, 23);
			this.copybutton.TabIndex = 4;
			this.copybutton.Text = "C&opy...";
			this.copybutton.Click += new System.EventHandler(this.copybutton_Click);
			this.copybutton.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// removebutton
			// 
			this.removebutton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.removebutton.Location = new System.Drawing.Point(88, 336);
			this.removebutton.Name = "removebutton";
			this.removebutton.Size = new System.Drawing.Size(80, 23);
			this.removebutton.TabIndex = 3;
			this.removebutton.Text = "&Remove";
			this.removebutton.Click += new System.EventHandler(this.removebutton_Click);
			this.removebutton.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// importbutton
			// 
			this.importbutton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.importbutton.Location = new System.Drawing.Point(8, 312);
			this.importbutton.Name = "importbutton";
			this.importbutton.Size = new System.Drawing.Size(160, 23);
			this.importbutton.TabIndex = 2;
			this.importbutton.Text = "&Import...";
			this.importbutton.Click += new System.EventHandler(this.importbutton_Click);
			this.importbutton.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// sendtocard
			// 
			this.sendtocard.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.sendtocard.Location = new System.Drawing.Point(8, 264);
			this.sendtocard.Name = "sendtocard";
			this.sendtocard.Size = new System.Drawing.Size(160, 23);
			this.sendtocard.TabIndex = 1;
			this.sendtocard.Text = "Send to &Card...";
			this.sendtocard.Click += new System.EventHandler(this.sendtocard_Click);
			this.sendtocard.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// profilelist
			// 
			this.profilelist.Location = new System.Drawing.Point(8, 16);
			this.profilelist.Name = "profilelist";
			this.profilelist.Size = new System.Drawing.Size(160, 238);
			this.profilelist.TabIndex = 0;
			this.profilelist.MouseHover += new System.EventHandler(this.hoverhelp);
			this.profilelist.SelectedIndexChanged += new System.EventHandler(this.profilelist_SelectedIndexChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.save);
			this.groupBox3.Controls.Add(this.name);
			this.groupBox3.Location = new System.Drawing.Point(184, 0);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(304, 48);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Name";
			// 
			// save
			// 
			this.save.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.save.Location = new System.Drawing.Point(200, 16);
			this.save.Name = "save";
			this.save.Size = new System.Drawing.Size(96, 23);
			this.save.TabIndex = 7;
			this.save.Text = "&Save";
			this.save.Click += new System.EventHandler(this.save_Click);
			this.save.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// name
			// 
			this.name.Location = new System.Drawing.Point(8, 16);
			this.name.MaxLength = 8;
			this.name.Name = "name";
			this.name.Size = new System.Drawing.Size(184, 20);
			this.name.TabIndex = 4;
			this.name.Text = "";
			this.name.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// adhoc
			// 
			this.adhoc.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.adhoc.Location = new System.Drawing.Point(48, 32);
			this.adhoc.Name = "adhoc";
			this.adhoc.Size = new System.Drawing.Size(64, 24);
			this.adhoc.TabIndex = 3;
			this.adhoc.Text = "Ad-Hoc";
			this.adhoc.MouseHover += new System.EventHandler(this.hoverhelp);
			this.adhoc.CheckedChanged += new System.EventHandler(this.adhoc_CheckedChanged);
			// 
			// infrastructure
			// 
			this.infrastructure.Checked = true;
			this.infrastructure.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.infrastructure.Location = new System.Drawing.Point(112, 32);
			this.infrastructure.Name = "infrastructure";
			this.infrastructure.Size = new System.Drawing.Size(96, 24);
			this.infrastructure.TabIndex = 4;
			this.infrastructure.TabStop = true;
			this.infrastructure.Text = "Infrastructure";
			this.infrastructure.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// ssidlabel
			// 
			this.ssidlabel.Location = new System.Drawing.Point(8, 8);
			this.ssidlabel.Name = "ssidlabel";
			this.ssidlabel.Size = new System.Drawing.Size(32, 24);
			this.ssidlabel.TabIndex = 2;
			this.ssidlabel.Text = "SSID";
			this.ssidlabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.ssidlabel.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// ssid
			// 
			this.ssid.Location = new System.Drawing.Point(40, 8);
			this.ssid.Name = "ssid";
			this.ssid.Size = new System.Drawing.Size(152, 20);
			this.ssid.TabIndex = 1;
			this.ssid.Text = "ALMELIX";
			this.ssid.MouseHover += new System.EventHandler(this.hoverhelp);
			this.ssid.TextChanged += new System.EventHandler(this.ssid_TextChanged);
			// 
			// channellabel
			// 
			this.channellabel.Location = new System.Drawing.Point(192, 8);
			this.channellabel.Name = "channellabel";
			this.channellabel.Size = new System.Drawing.Size(48, 23);
			this.channellabel.TabIndex = 4;
			this.channellabel.Text = "Channel";
			this.channellabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.channellabel.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// channel
			// 
			this.channel.Enabled = false;
			this.channel.Location = new System.Drawing.Point(240, 8);
			this.channel.Maximum = new System.Decimal(new int[] {
																	14,
																	0,
																	0,
																	0});
			this.channel.Minimum = new System.Decimal(new int[] {
																	1,
																	0,
																	0,
																	0});
			this.channel.Name = "channel";
			this.channel.Size = new System.Drawing.Size(48, 20);
			this.channel.TabIndex = 2;
			this.channel.Value = new System.Decimal(new int[] {
																  1,
																  0,
																  0,
																  0});
			this.channel.ValueChanged += new System.EventHandler(this.channel_ValueChanged);
			// 
			// typelabel
			// 
			this.typelabel.Location = new System.Drawing.Point(8, 32);
			this.typelabel.Name = "typelabel";
			this.typelabel.Size = new System.Drawing.Size(32, 23);
			this.typelabel.TabIndex = 6;
			this.typelabel.Text = "Type";
			this.typelabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// encryptiongroup
			// 
			this.encryptiongroup.Controls.Add(this.wepenable);
			this.encryptiongroup.Controls.Add(this.enableWPA);
			this.encryptiongroup.Controls.Add(this.noEncryption);
			this.encryptiongroup.Controls.Add(this.key);
			this.encryptiongroup.Controls.Add(this.keylabel);
			this.encryptiongroup.Location = new System.Drawing.Point(8, 56);
			this.encryptiongroup.Name = "encryptiongroup";
			this.encryptiongroup.Size = new System.Drawing.Size(280, 72);
			this.encryptiongroup.TabIndex = 8;
			this.encryptiongroup.TabStop = false;
			this.encryptiongroup.Text = "Encryption";
			// 
			// wepenable
			// 
			this.wepenable.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.wepenable.Location = new System.Drawing.Point(80, 16);
			this.wepenable.Name = "wepenable";
			this.wepenable.Size = new System.Drawing.Size(48, 24);
			this.wepenable.TabIndex = 11;
			this.wepenable.Text = "WEP";
			this.wepenable.MouseHover += new System.EventHandler(this.hoverhelp);
			this.wepenable.CheckedChanged += new System.EventHandler(this.wepenable_CheckedChanged);
			// 
			// enableWPA
			// 
			this.enableWPA.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.enableWPA.Location = new System.Drawing.Point(136, 16);
			this.enableWPA.Name = "enableWPA";
			this.enableWPA.Size = new System.Drawing.Size(64, 24);
			this.enableWPA.TabIndex = 10;
			this.enableWPA.Text = "WPA";
			this.enableWPA.MouseHover += new System.EventHandler(this.hoverhelp);
			this.enableWPA.CheckedChanged += new System.EventHandler(this.enableWPA_CheckedChanged);
			// 
			// noEncryption
			// 
			this.noEncryption.Checked = true;
			this.noEncryption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.noEncryption.Location = new System.Drawing.Point(16, 16);
			this.noEncryption.Name = "noEncryption";
			this.noEncryption.Size = new System.Drawing.Size(56, 24);
			this.noEncryption.TabIndex = 9;
			this.noEncryption.TabStop = true;
			this.noEncryption.Text = "None";
			this.noEncryption.MouseHover += new System.EventHandler(this.hoverhelp);
			this.noEncryption.CheckedChanged += new System.EventHandler(this.noencryption_CheckedChanged);
			// 
			// key
			// 
			this.key.Enabled = false;
			this.key.Location = new System.Drawing.Point(48, 40);
			this.key.Name = "key";
			this.key.Size = new System.Drawing.Size(224, 20);
			this.key.TabIndex = 6;
			this.key.Text = "";
			this.key.MouseHover += new System.EventHandler(this.hoverhelp);
			this.key.Leave += new System.EventHandler(this.key_Leave);
			// 
			// keylabel
			// 
			this.keylabel.Location = new System.Drawing.Point(16, 40);
			this.keylabel.Name = "keylabel";
			this.keylabel.Size = new System.Drawing.Size(32, 23);
			this.keylabel.TabIndex = 8;
			this.keylabel.Text = "Key:";
			this.keylabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Location = new System.Drawing.Point(184, 100);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(304, 168);
			this.tabControl1.TabIndex = 6;
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage1.Controls.Add(this.adhoc);
			this.tabPage1.Controls.Add(this.channel);
			this.tabPage1.Controls.Add(this.ssid);
			this.tabPage1.Controls.Add(this.encryptiongroup);
			this.tabPage1.Controls.Add(this.typelabel);
			this.tabPage1.Controls.Add(this.infrastructure);
			this.tabPage1.Controls.Add(this.ssidlabel);
			this.tabPage1.Controls.Add(this.channellabel);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(296, 142);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Wireless";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.ipsettings);
			this.tabPage2.Controls.Add(this.dhcp);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(296, 142);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "TCP/IP";
			// 
			// ipsettings
			// 
			this.ipsettings.Controls.Add(subnetlabel);
			this.ipsettings.Controls.Add(usedns);
			this.ipsettings.Controls.Add(dns);
			this.ipsettings.Controls.Add(usegateway);
			this.ipsettings.Controls.Add(gateway);
			this.ipsettings.Controls.Add(subnet);
			this.ipsettings.Controls.Add(addresslabel);
			this.ipsettings.Controls.Add(address);
			this.ipsettings.Location = new System.Drawing.Point(8, 24);
			this.ipsettings.Name = "ipsettings";
			this.ipsettings.Size = new System.Drawing.Size(280, 112);
			this.ipsettings.TabIndex = 9;
			this.ipsettings.TabStop = false;
			// 
			// subnetlabel
			// 
			this.subnetlabel.Location = new System.Drawing.Point(8, 32);
			this.subnetlabel.Name = "subnetlabel";
			this.subnetlabel.Size = new System.Drawing.Size(88, 23);
			this.subnetlabel.TabIndex = 3;
			this.subnetlabel.Text = "Subnet Mask:";
			this.subnetlabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// usedns
			// 
			this.usedns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.usedns.Location = new System.Drawing.Point(8, 80);
			this.usedns.Name = "usedns";
			this.usedns.Size = new System.Drawing.Size(88, 24);
			this.usedns.TabIndex = 7;
			this.usedns.Text = "DNS:";
			this.usedns.MouseHover += new System.EventHandler(this.hoverhelp);
			this.usedns.CheckedChanged += new System.EventHandler(this.usedns_CheckedChanged);
			// 
			// dns
			// 
			this.dns.Enabled = false;
			this.dns.Location = new System.Drawing.Point(104, 80);
			this.dns.Name = "dns";
			this.dns.Size = new System.Drawing.Size(168, 20);
			this.dns.TabIndex = 8;
			this.dns.Text = "";
			this.dns.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// usegateway
			// 
			this.usegateway.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.usegateway.Location = new System.Drawing.Point(8, 56);
			this.usegateway.Name = "usegateway";
			this.usegateway.Size = new System.Drawing.Size(88, 24);
			this.usegateway.TabIndex = 5;
			this.usegateway.Text = "Gateway:";
			this.usegateway.MouseHover += new System.EventHandler(this.hoverhelp);
			this.usegateway.CheckedChanged += new System.EventHandler(this.usegateway_CheckedChanged);
			// 
			// gateway
			// 
			this.gateway.Enabled = false;
			this.gateway.Location = new System.Drawing.Point(104, 56);
			this.gateway.Name = "gateway";
			this.gateway.Size = new System.Drawing.Size(168, 20);
			this.gateway.TabIndex = 6;
			this.gateway.Text = "";
			this.gateway.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// subnet
			// 
			this.subnet.Location = new System.Drawing.Point(104, 32);
			this.subnet.Name = "subnet";
			this.subnet.Size = new System.Drawing.Size(168, 20);
			this.subnet.TabIndex = 4;
			this.subnet.Text = "";
			this.subnet.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// addresslabel
			// 
			this.addresslabel.Location = new System.Drawing.Point(8, 8);
			this.addresslabel.Name = "addresslabel";
			this.addresslabel.Size = new System.Drawing.Size(96, 23);
			this.addresslabel.TabIndex = 1;
			this.addresslabel.Text = "Camera Address:";
			this.addresslabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// address
			// 
			this.address.Location = new System.Drawing.Point(104, 8);
			this.address.Name = "address";
			this.address.Size = new System.Drawing.Size(168, 20);
			this.address.TabIndex = 2;
			this.address.Text = "";
			this.address.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// dhcp
			// 
			this.dhcp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.dhcp.Location = new System.Drawing.Point(8, 0);
			this.dhcp.Name = "dhcp";
			this.dhcp.Size = new System.Drawing.Size(208, 24);
			this.dhcp.TabIndex = 0;
			this.dhcp.Text = "Use DHCP (Retrieve Automatically)";
			this.dhcp.MouseHover += new System.EventHandler(this.hoverhelp);
			this.dhcp.CheckedChanged += new System.EventHandler(this.dhcp_CheckedChanged);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.passive);
			this.tabPage3.Controls.Add(this.proxyport);
			this.tabPage3.Controls.Add(this.portlabel);
			this.tabPage3.Controls.Add(this.proxyaddress);
			this.tabPage3.Controls.Add(this.useproxy);
			this.tabPage3.Controls.Add(this.user);
			this.tabPage3.Controls.Add(this.userlabel);
			this.tabPage3.Controls.Add(this.path);
			this.tabPage3.Controls.Add(this.pathlabel);
			this.tabPage3.Controls.Add(this.serveraddress);
			this.tabPage3.Controls.Add(this.servaddresslabel);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(296, 142);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "FTP Server";
			// 
			// passive
			// 
			this.passive.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.passive.Location = new System.Drawing.Point(8, 112);
			this.passive.Name = "passive";
			this.passive.TabIndex = 10;
			this.passive.Text = "Passive Mode";
			this.passive.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// proxyport
			// 
			this.proxyport.Enabled = false;
			this.proxyport.Location = new System.Drawing.Point(240, 88);
			this.proxyport.Maximum = new System.Decimal(new int[] {
																	  65535,
																	  0,
																	  0,
																	  0});
			this.proxyport.Minimum = new System.Decimal(new int[] {
																	  1,
																	  0,
																	  0,
																	  0});
			this.proxyport.Name = "proxyport";
			this.proxyport.Size = new System.Drawing.Size(48, 20);
			this.proxyport.TabIndex = 9;
			this.proxyport.Value = new System.Decimal(new int[] {
																	21,
																	0,
																	0,
																	0});
			// 
			// portlabel
			// 
			this.portlabel.Location = new System.Drawing.Point(208, 88);
			this.portlabel.Name = "portlabel";
			this.portlabel.Size = new System.Drawing.Size(32, 23);
			this.portlabel.TabIndex = 8;
			this.portlabel.Text = "Port";
			this.portlabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.portlabel.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// proxyaddress
			// 
			this.proxyaddress.Enabled = false;
			this.proxyaddress.Location = new System.Drawing.Point(96, 88);
			this.proxyaddress.Name = "proxyaddress";
			this.proxyaddress.Size = new System.Drawing.Size(104, 20);
			this.proxyaddress.TabIndex = 7;
			this.proxyaddress.Text = "";
			this.proxyaddress.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// useproxy
			// 
			this.useproxy.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.useproxy.Location = new System.Drawing.Point(8, 88);
			this.useproxy.Name = "useproxy";
			this.useproxy.Size = new System.Drawing.Size(80, 24);
			this.useproxy.TabIndex = 6;
			this.useproxy.Text = "Proxy:";
			this.useproxy.MouseHover += new System.EventHandler(this.hoverhelp);
			this.useproxy.CheckedChanged += new System.EventHandler(this.useproxy_CheckedChanged);
			// 
			// user
			// 
			this.user.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.user.Location = new System.Drawing.Point(96, 56);
			this.user.Name = "user";
			this.user.Size = new System.Drawing.Size(192, 21);
			this.user.TabIndex = 5;
			this.user.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// userlabel
			// 
			this.userlabel.Location = new System.Drawing.Point(8, 56);
			this.userlabel.Name = "userlabel";
			this.userlabel.Size = new System.Drawing.Size(80, 23);
			this.userlabel.TabIndex = 4;
			this.userlabel.Text = "User:";
			this.userlabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// path
			// 
			this.path.Location = new System.Drawing.Point(96, 32);
			this.path.Name = "path";
			this.path.Size = new System.Drawing.Size(192, 20);
			this.path.TabIndex = 3;
			this.path.Text = "";
			this.path.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// pathlabel
			// 
			this.pathlabel.Location = new System.Drawing.Point(8, 32);
			this.pathlabel.Name = "pathlabel";
			this.pathlabel.Size = new System.Drawing.Size(80, 23);
			this.pathlabel.TabIndex = 2;
			this.pathlabel.Text = "Path:";
			this.pathlabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// serveraddress
			// 
			this.serveraddress.Location = new System.Drawing.Point(96, 8);
			this.serveraddress.Name = "serveraddress";
			this.serveraddress.Size = new System.Drawing.Size(192, 20);
			this.serveraddress.TabIndex = 1;
			this.serveraddress.Text = "";
			this.serveraddress.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// servaddresslabel
			// 
			this.servaddresslabel.Location = new System.Drawing.Point(8, 8);
			this.servaddresslabel.Name = "servaddresslabel";
			this.servaddresslabel.Size = new System.Drawing.Size(88, 24);
			this.servaddresslabel.TabIndex = 0;
			this.servaddresslabel.Text = "Server Address:";
			this.servaddresslabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// adapterbox
			// 
			this.adapterbox.Controls.Add(this.adapter);
			this.adapterbox.Location = new System.Drawing.Point(184, 48);
			this.adapterbox.Name = "adapterbox";
			this.adapterbox.Size = new System.Drawing.Size(304, 48);
			this.adapterbox.TabIndex = 4;
			this.adapterbox.TabStop = false;
			this.adapterbox.Text = "Wireless Adapter:";
			// 
			// adapter
			// 
			this.adapter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.adapter.Location = new System.Drawing.Point(8, 16);
			this.adapter.Name = "adapter";
			this.adapter.Size = new System.Drawing.Size(288, 21);
			this.adapter.TabIndex = 5;
			this.adapter.MouseHover += new System.EventHandler(this.hoverhelp);
			this.adapter.SelectedIndexChanged += new System.EventHandler(this.adapter_SelectedIndexChanged);
			// 
			// helpbox
			// 
			this.helpbox.Controls.Add(this.help);
			this.helpbox.Location = new System.Drawing.Point(184, 272);
			this.helpbox.Name = "helpbox";
			this.helpbox.Size = new System.Drawing.Size(304, 96);
			this.helpbox.TabIndex = 5;
			this.helpbox.TabStop = false;
			this.helpbox.Text = "Help";
			// 
			// help
			// 
			this.help.Location = new System.Drawing.Point(8, 16);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(288, 74);
			this.help.TabIndex = 0;
			this.help.Text = "Hover your mouse over one of the above fields to get a brief description of its f" +
				"unctions.  Some fields will have extended information - click on this field to g" +
				"ain access to it.";
			this.help.Click += new System.EventHandler(this.help_Click);
			// 
			// wt1config
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(492, 372);
			this.Controls.Add(this.helpbox);
			this.Controls.Add(this.adapterbox);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "wt1config";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ALMELIX - Camera Configuration Manager";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.wt1config_Closing);
			this.Load += new System.EventHandler(this.wt1config_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.channel)).EndInit();
			this.encryptiongroup.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.ipsettings.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.proxyport)).EndInit();
			this.adapterbox.ResumeLayout(false);
			this.helpbox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Startup order matters: adapters and users must be listed before updateProfileList, whose
		/// selection of entry 0 reads both. loadconfig runs last so saved session values overwrite
		/// those defaults.
		/// </summary>
		private void wt1config_Load(object sender, System.EventArgs e)
		{
			// The array is kept so the handlers can map a combo index back to the adapter object.
			adapters = iphelper.getAdapters();
			foreach (network_adapter na in adapters) {
				adapter.Items.Add(na.getAdapterID());
			}
			// This raises adapter_SelectedIndexChanged, but the profile list has no selection yet,
			// so no defaults are filled here.
			adapter.SelectedIndex = 0;

			// User names come from the file names of *.usr files. For example, ".\bob.usr" gives
			// index 2 and LastIndexOf(".usr") 5, so Substring(2, 3) yields "bob".
			string[] usrlist = System.IO.Directory.GetFiles(".", "*.usr");
			foreach (string s in usrlist) {
				int index = s.LastIndexOf(Path.DirectorySeparatorChar) + 1;
				string filename = s.Substring(index, s.LastIndexOf(".usr") - index);
				user.Items.Add(filename);
			}

			// "anonymous" is offered only when anonymous.cfg exists; save_Click repeats the same
			// check before using fixed credentials.
			if(File.Exists("anonymous.cfg"))
			{
				user.Items.Add("anonymous");
			}
			

			// Profiles must name an FTP user, so with no users the form closes. The return skips
			// the remaining setup on a form that is closing.
			if(user.Items.Count == 0)
			{
				MessageBox.Show("At least one user must exist in the ALMELIX system prior to\nusing this applet.  Configuring the transmitter requires an account\nto log into this server.", "No users found!");
				this.Close();
				return;
			}
			user.SelectedIndex = 0;
			
			// updateProfileList ends by selecting entry 0, which fills the adapter-based defaults
			// that loadconfig then partly overrides.
			updateProfileList();
			loadconfig();
		}

		/// <summary>
		/// Rebuilds the list from disk. Entry 0 is always "Create New...", and each *.WT1 file adds
		/// its name without the extension.
		/// </summary>
		private void updateProfileList() {
			this.Cursor = Cursors.WaitCursor;
			profilelist.BeginUpdate();
			profilelist.Items.Clear();
			profilelist.Items.Add("Create New...");
			string[] filelist = System.IO.Directory.GetFiles(".", "*.WT1");
			foreach (string s in filelist) {
				int index = s.LastIndexOf(Path.DirectorySeparatorChar)+1;
				// GetFiles matches the pattern case-insensitively, while IndexOf is
				// case-sensitive, so only names with an upper-case ".WT1" are listed.
				if (s.IndexOf(".WT1") != -1) {
					string filename = s.Substring(index, s.LastIndexOf(".WT1") - index);
					profilelist.Items.Add(filename);
				}

			}
			// Selecting entry 0 runs profilelist_SelectedIndexChanged, which fills the new-profile
			// defaults. Every caller therefore leaves the form in "Create New..." state unless it
			// reselects an entry afterwards.
			profilelist.SelectedIndex = 0;
			profilelist.EndUpdate();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Entry 0 fills defaults from the selected adapter and the system DNS. Any other selected
		/// entry loads that profile's file into every field. With no selection (-1), nothing
		/// changes.
		/// </summary>
		private void profilelist_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The adapter index is bounds-checked because this handler can run before the adapter
			// combo has a valid selection.
			if (profilelist.SelectedIndex == 0 && adapter.SelectedIndex >= 0 && adapter.SelectedIndex < adapters.Length) {

				// Grab the selected adapter
				network_adapter adptr = adapters[adapter.SelectedIndex];

				// Get the nameservers in use
				fixedinfo fxdinfo = iphelper.getFixedInfo();

				// Fill in the fields for the default server
				serveraddress.Text = adptr.getAddress().ToString();
				// The server address and subnet default to the adapter's own values, on the
				// assumption that this computer is the FTP server.
				subnet.Text = adptr.getSubnet().ToString();
				
				// If there is a gateway specified by the adapter, set
				// the fields accordingly.
				if (!adptr.getGateway().ToString().Equals("0.0.0.0")) {
					usegateway.Checked = true;
					gateway.Text = adptr.getGateway().ToString();
				} else {
					gateway.Text = "";
					usegateway.Checked = false;
				}

				// If there is a primary DNS specified, fill in the
				// appropriate fields.
				if (fxdinfo.getPrimaryDns() != null) {
					dns.Text = fxdinfo.getPrimaryDns().ToString();
					usedns.Checked = true;
				} else {
					dns.Text = "";
					usedns.Checked = false;
				}
				
				// The camera address is proposed by wt1config_utility.getFreeAddress from the
				// adapter's network.
				address.Text = wt1config_utility.getFreeAddress(adptr).ToString();

				// A DHCP adapter leads to infrastructure mode, otherwise ad-hoc. The gateway and
				// DNS checkboxes are cleared after infrastructure.Checked, because turning adhoc
				// off runs adhoc_CheckedChanged, which re-ticks them whenever their text boxes
				// hold text.
				if (adptr.DHCPEnabled) {
					// Setup Infrastructure mode...
					infrastructure.Checked = true;

					// Disable DHCP
					dhcp.Checked = false;

					// Auto configure gateway
					usegateway.Checked = false;

					// Auto configure DNS
					usedns.Checked = false;
				} else {
					// Setup Ad-Hoc Mode...
					adhoc.Checked = true;

					// Disable DHCP
					dhcp.Checked = false;
				}
				
				// Setup no encryption
				noEncryption.Checked = true;

			} else if (profilelist.SelectedIndex != -1) {
				// Profiles are opened by list name; wt1file is given the name without the ".WT1"
				// extension.
				wt1file wf = new wt1file((string)profilelist.SelectedItem);
				name.Text = wf.name;
				ssid.Text = wf.WvLanEssId;
				// Math.Min keeps the value within the control's Maximum, which is 11 once wt1a is
				// 1. For example, a stored 13 becomes 11 instead of making NumericUpDown throw. A
				// value above 11 can still start the model prompt in channel_ValueChanged.
				channel.Value = Math.Min(wf.WvLanChannel, channel.Maximum);

				// Both radio buttons are set explicitly, so the adhoc side effects on DHCP,
				// gateway and DNS run for the loaded mode before those fields are overwritten
				// below.
				adhoc.Checked = wf.WvLanMode;
				infrastructure.Checked = !wf.WvLanMode;

				// Setup encryption
				wepenable.Checked = wf.WvLanIsWepOn;
				// These are radio buttons in one group, so if both flags are set, the later
				// assignment (WPA) wins. If neither is set, "none" is selected explicitly, which
				// also disables the key box.
				enableWPA.Checked = wf.WvLanIsWpaOn;
				if (!(wf.WvLanIsWepOn || wf.WvLanIsWpaOn)) {
					noEncryption.Checked = true;
				}

				// The key text is loaded after the encryption choice, so checking WEP or WPA
				// (which focuses the key box) does not clear it.
				key.Text = wf.WvLanWepKeyCodeHex;
				dhcp.Checked = wf.IsDhcpOn;
				address.Text = wf.LocalIpAddress;
				subnet.Text = wf.SubnetMask;
				usegateway.Checked = wf.IsGatewayUse;
				gateway.Text = wf.GatewayIpAddress;
				usedns.Checked = wf.IsDnsUse;
				dns.Text = wf.DnsIpAddress;
				
				serveraddress.Text = wf.FtpServerName;
				path.Text = wf.FtpServerPath;
				useproxy.Checked = wf.FtpIsProxyUse;
				proxyaddress.Text = wf.FtpProxyIpAddress;
				// NumericUpDown throws for values outside 1..65535, so a profile holding a port
				// outside that range stops the load at this point.
				proxyport.Value = wf.FtpProxyPortNumber;
				passive.Checked = wf.FtpIsPassiveModeOn;

				// Try and select the appropriate username...
				bool found = false;
				// An exact, case-sensitive string comparison against the local user names.
				for(int i = 0; i < user.Items.Count; i++)
				{
					if((string)user.Items[i] == wf.FtpUserName)
					{
						user.SelectedIndex = i;
						found = true;
						break;
					}
				}

				if(!found)
				{
					// Offers to create a local .usr file for the profile's user, using the
					// password stored in the profile and fixed defaults for the other keys.
					DialogResult dr = MessageBox.Show("The user specified in this profile is not available to the local system.\nWould you like to create it localy using default values?", "User not available", MessageBoxButtons.YesNo);
					if(dr == DialogResult.Yes)
					{
						try 
						{
							// The file is named after the user and opened without append, then
							// written as ASCII key=value lines, the same format that getPassword
							// reads back.
							StreamWriter sw = new StreamWriter(wf.FtpUserName+".usr", false, Encoding.ASCII);
							sw.WriteLine("password="+wf.FtpPassword);
							sw.WriteLine("home=%user%/");
							sw.WriteLine("createpath=1");
							sw.WriteLine("overwrite=0");
							sw.Close();

							// Adding the user and selecting it as the last item makes the profile
							// resavable without another prompt.
							user.BeginUpdate();
							user.Items.Add(wf.FtpUserName);
							user.SelectedIndex = user.Items.Count-1;
							user.EndUpdate();

							MessageBox.Show("The user has successfully been added to the system.  To modify\nits settings, please use the user manager.", "User Added to System!");
						} 
						catch(Exception ex) 
						{
							MessageBox.Show("There was a problem writing the file to disc. (" + ex.Message + ")", "User could not be created!");
						}
					} else {
						// Declining leaves the previous user selection, so a later save would
						// store that user instead of the profile's.
						MessageBox.Show("You will need to select a local user account before resaving this profile.", "User Account");
					}
				}
			}
		}

		/// <summary>
		/// DHCP disables every static address field. Unticking it re-enables the checkboxes and
		/// then re-runs their handlers, so the gateway and DNS boxes return to match their
		/// checkboxes.
		/// </summary>
		private void dhcp_CheckedChanged(object sender, System.EventArgs e)
		{
			if (dhcp.Checked) {
				usegateway.Enabled = false;
				gateway.Enabled = false;
				usedns.Enabled = false;
				dns.Enabled = false;
				address.Enabled = false;
				subnet.Enabled = false;
			} else {
				usegateway.Enabled = true;
				usedns.Enabled = true;
				address.Enabled = true;
				subnet.Enabled = true;
				this.usegateway_CheckedChanged(null, null);
				this.usedns_CheckedChanged(null, null);
			}
		}

		private void usegateway_CheckedChanged(object sender, System.EventArgs e)
		{
			// Requiring Enabled as well keeps the gateway box off while DHCP has disabled its
			// checkbox, even if the checkbox stays ticked.
			gateway.Enabled = usegateway.Checked && usegateway.Enabled;
		}

		private void usedns_CheckedChanged(object sender, System.EventArgs e)
		{
			// Same rule as the gateway: the DNS box is usable only when its checkbox is both
			// ticked and enabled.
			dns.Enabled = usedns.Checked && usedns.Enabled;
		}

		private void useproxy_CheckedChanged(object sender, System.EventArgs e)
		{
			// Chained assignment: the proxy address and port are both enabled only while the proxy
			// checkbox is ticked.
			proxyaddress.Enabled = proxyport.Enabled = useproxy.Checked;
		}

		/// <summary>
		/// Each encryption radio button reacts only when it becomes checked. The handler for the
		/// button being unchecked does nothing, so the newly checked button decides the key box
		/// state.
		/// </summary>
		private void noencryption_CheckedChanged(object sender, System.EventArgs e)
		{
			if (noEncryption.Checked == true) {
				key.Enabled = false;
			}
		}

		private void wepenable_CheckedChanged(object sender, System.EventArgs e)
		{
			// Focusing the key box prompts the user to enter a key; key_Leave then validates it.
			if (wepenable.Checked == true) {
				key.Enabled = true;
				key.Focus();
			}
		}

		private void enableWPA_CheckedChanged(object sender, System.EventArgs e)
		{
			if (enableWPA.Checked == true) {
				// The note appears the first time WPA is chosen; the static flag then suppresses
				// it.
				if (WPAWarning == false) {
					MessageBox.Show("The Nikon WT-1 does not support WPA encryption, only use \nthis option if you are using the WT-2, WFT-E1 or BellaVik.", "Compatibility Note");
					WPAWarning = true;
				}
				key.Enabled = true;
				key.Focus();
			}
		}

		/// <summary>
		/// While a new profile is being created, switching adapters re-derives all defaults; saved
		/// profiles are left untouched.
		/// </summary>
		private void adapter_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (profilelist.SelectedIndex == 0) {
				this.profilelist_SelectedIndexChanged(null, null);
			}
		}

		/// <summary>
		/// Validates in order: name, then static addressing (camera, subnet, server, gateway and
		/// DNS reachability), then key format, SSID and address conflicts. Every failed check shows
		/// a message and returns before anything is written.
		/// </summary>
		private void save_Click(object sender, System.EventArgs e) {

			// Do a few tests on the fields to ensure we aren't setting it
			// up to fail....

			if (name.Text == "") {
				MessageBox.Show("You must enter a name for this profile!", "Profile Name");
				return;
			}

			// Try to resolve the server name...
			IPAddress camaddr = null;
			IPAddress serveraddr;
			try {
				// Spaces are removed before parsing. A value that is not a literal IP address (a
				// host name, for example) leaves serveraddr null, which only skips the server
				// network check below.
				serveraddr = IPAddress.Parse(serveraddress.Text.Replace(" ", ""));
			} catch {
				serveraddr = null;
			}

			// Address checks apply only to static configuration; with DHCP on, the camera, subnet,
			// gateway and DNS fields are not examined.
			if (!dhcp.Checked) {

				// Try to resolve camera IP
				try {
					camaddr = IPAddress.Parse(address.Text);
				} catch (Exception) {
					MessageBox.Show("The value specified in the Camera Address \nfield is not a valid IP Address!", "Camera Address");
					return;
				}

				// Try to resolve the subnet
				IPAddress subaddr = null;
				try {
					subaddr = IPAddress.Parse(subnet.Text);
				} catch (Exception) {
					MessageBox.Show("The value specified in the subnet \nfield is not a valid IP Address!", "Subnet");
					return;
				}

				// Return a warning if the two systems are not on the same subnet
				if ((serveraddr != null) && 
					(!usegateway.Checked) && 
					(!wt1config_utility.sameNetwork(camaddr, serveraddr, subaddr))) {
					// Without a gateway the camera can reach only its own subnet. The message
					// quotes the server's valid range from validIPRange so the user can pick a
					// matching camera address.
					MessageBox.Show("The IP Address of the camera and server are in different\nnetworks, however the gateway is disabled.  These two devices\nwill not be able to communicate without a gateway.  This may\nsimply be a misconfiguration, please double check your camera\nand server address fields.\n\nIf you want to use the camera on the same network as the server\nset an address within the range " + wt1config_utility.validIPRange(serveraddr, subaddr), "Network configuration problem!");
					return;
				}
				
				// Try to resolve gateway if it's used...
				if (usegateway.Checked) {
					IPAddress gway = null;
					try {
						gway = IPAddress.Parse(gateway.Text);
					} catch (Exception) {
						// An unparsable gateway is not reported; it becomes null, which skips the
						// network check below.
						gway = null;
					}

					if ((gway != null) && (!wt1config_utility.sameNetwork(camaddr, gway, subaddr))) {
						MessageBox.Show("The IP Address of the camera and gateway are in different\nnetworks.  Since the gateway is necessary to communicate with other\nnetworks, this means that it will NOT function properly.\n\nIf you want to use the camera on the same network as the gateway\nset an address within the range " + wt1config_utility.validIPRange(gway, subaddr), "Network configuration problem!");
						return;
					}
				}

				// Try to resolve the DNS server if one is specified...
				if (usedns.Checked) {
					IPAddress dnsadr = null;
					try {
						dnsadr = IPAddress.Parse(dns.Text);
					} catch (Exception) {
						MessageBox.Show("The address for the DNS server is not a proper IP Address!", "DNS Server");
						return;
					}

					// A DNS server on another network is accepted when a gateway is in use, since
					// traffic can be routed through it.
					if ((!usegateway.Checked) && (!wt1config_utility.sameNetwork(camaddr, dnsadr, subaddr))) {
						MessageBox.Show("The IP Address of the camera and DNS server are in different\nnetworks, however the gateway is disabled.  These two devices\nwill not be able to communicate without a gateway.  This may\nsimply be a misconfiguration, please double check your camera\nand DNS server address fields.\n\nIf you want to use the camera on the same network as the DNS server\nset an address within the range " + wt1config_utility.validIPRange(dnsadr, subaddr), "Network configuration problem!");
						return;
					}
				}
			}

			// If WEP or WPA encoding is enabled, ensure the key type is valid...
			if ((wepenable.Checked) || (enableWPA.Checked )) {
				try {
					// Only the exception matters here: keyType throws with a user-readable message
					// for a malformed key, and its return value is ignored.
					wt1file.keyType(key.Text, enableWPA.Checked);
				} catch (Exception ie) {
					MessageBox.Show(ie.Message, "Encryption Key Malformed");
					return;
				}
			}

			// The && short-circuits, so the confirmation dialog appears only when the SSID is
			// empty.
			if ((ssid.Text == "") && 
				(MessageBox.Show("You have left the SSID field blank, make sure this matches your\n network configuration.  Do you want to continue with it blank?", "SSID Field", MessageBoxButtons.YesNo) == DialogResult.No)) {
				return;
			}

			// The address-in-use probe runs only for new static profiles, so edits to an existing
			// profile are not blocked by the camera already being online.
			if ((profilelist.SelectedIndex == 0) && 
				(camaddr != null) && 
				(!dhcp.Checked) && 
				(iphelper.devicePresent(camaddr))) {
				if (MessageBox.Show("The IP Address that you have specified for the camera is already\n in use on this network.  Do you still want to use this address?", "IP Address Already Exists", MessageBoxButtons.YesNo) == DialogResult.No) {
					return;
				}
			}

			// The overwrite prompt applies only to new profiles; saving a selected profile
			// replaces its file without asking.
			if ((File.Exists(name.Text+".WT1")) && 
				(profilelist.SelectedIndex == 0) && 
				(MessageBox.Show("A profile of this name already exists, do you want to overwrite it?", "Overwrite Older Profile", MessageBoxButtons.YesNo) == DialogResult.No)) {
				return;
			}
			
			// Okay, everything checks out, save the file
			this.Cursor = Cursors.WaitCursor;
			wt1file wf = new wt1file();
			wf.name = name.Text;
			wf.WvLanMode = adhoc.Checked;
			wf.WvLanChannel = (int)channel.Value;
			// WvLanAuthType records the radio choice as 0 for none, 1 for WEP and 2 for WPA.
			if (noEncryption.Checked == true) {
				wf.WvLanAuthType = 0;
			} else if (wepenable.Checked == true) {
				wf.WvLanAuthType = 1;
			} else if (enableWPA.Checked == true) {
				wf.WvLanAuthType = 2;
			}
		
			wf.WvLanEssId = ssid.Text;
			wf.WvLanIsWepOn = wepenable.Checked;
			wf.WvLanIsWpaOn = enableWPA.Checked;
			wf.setWepKey(key.Text);
			wf.IsDhcpOn = dhcp.Checked;
			wf.LocalIpAddress = address.Text;
			wf.SubnetMask = subnet.Text;
			wf.IsGatewayUse = usegateway.Checked;
			wf.GatewayIpAddress = gateway.Text;
			wf.IsDnsUse = usedns.Checked;
			wf.DnsIpAddress = dns.Text;
			wf.FtpServerName = serveraddress.Text.Replace(" ", "");
			wf.FtpServerPath = path.Text;
			// The anonymous account uses fixed credentials and no .usr file, so it is handled
			// before the password lookup.
			if((string)user.SelectedItem=="anonymous" && File.Exists("anonymous.cfg"))
			{
				wf.FtpUserName = "anonymous";
				wf.FtpPassword = "autoconfig";
			}
			else
			{
				wf.FtpUserName = (string)user.SelectedItem;
				// The password is read from the user's .usr file at save time, so the profile
				// stores the value current at that moment.
				wf.FtpPassword = this.getPassword((string)user.SelectedItem);
			}
			wf.FtpIsProxyUse = useproxy.Checked;
			wf.FtpProxyIpAddress = proxyaddress.Text;
			wf.FtpProxyPortNumber = (int)proxyport.Value;
			wf.FtpIsPassiveModeOn = passive.Checked;
			// The FTP control port is always written as 21; only the proxy port is user-editable.
			wf.FtpPortNumber = 21;

			// When an existing profile was edited under a new name, the previous name is passed to
			// wt1file as oldname.
			if ((profilelist.SelectedIndex != 0) && ((string)profilelist.SelectedItem != name.Text)) {
				wf.oldname = (string)profilelist.SelectedItem;
			}
			
			// The profile is written to disk before the list is rebuilt, so the rebuilt list
			// includes the new file.
			wf.save();
			// The rebuild selects "Create New..." and loads defaults; the loop below reselects the
			// saved profile, which reloads its fields from the file just written.
			updateProfileList();

			for (int i = 0; i < profilelist.Items.Count; i++) {
				if ((string)profilelist.Items[i] == name.Text) {
					profilelist.SelectedIndex = i;
					break;
				}
			}

			this.Cursor = Cursors.Arrow;
			MessageBox.Show("The new profile has been successfully added to the system!", "Profile Added");
		}

		/// <summary>
		/// Returns the text after the first '=' of the first line starting with "password=". For
		/// example, "password=abc" gives "abc", and "password=" alone gives "". A missing file, no
		/// matching line or any read error also yields "".
		/// </summary>
		private string getPassword(string username)
		{
			try
			{
				StreamReader sr = new StreamReader(username+".usr");
				string line;
				while((line = sr.ReadLine()) != null)
				{
					if(line.StartsWith("password="))
					{
						sr.Close();
						if(line.IndexOf("=") != line.Length-1)
							return line.Substring(line.IndexOf("=")+1);
						else
							return "";
					}
				}
				sr.Close();
			}
			catch
			{
			}

			return "";
		}

		/// <summary>
		/// The channel can be chosen only in ad-hoc mode. Entering ad-hoc turns off DHCP, gateway
		/// and DNS. Leaving it re-ticks gateway and DNS only when their text boxes still hold an
		/// address.
		/// </summary>
		private void adhoc_CheckedChanged(object sender, System.EventArgs e)
		{
			
			channel.Enabled = adhoc.Checked;
			if (adhoc.Checked) {
				dhcp.Checked = false;
				usegateway.Checked = false;
				usedns.Checked = false;
			} else {
				if (gateway.Text.Length != 0) {
					usegateway.Checked = true;
				}
				
				if (dns.Text.Length != 0) {
					usedns.Checked = true;
				}
			}
		}

		/// <summary>
		/// The first time the channel goes above 11 while wt1a is undecided (-1), the user is asked
		/// which model is in use. A true answer sets wt1a to 1 and caps the channel at 11; false
		/// sets it to 0. Either way the question is not asked again, and wt1a is saved in wt1.cfg.
		/// </summary>
		private void channel_ValueChanged(object sender, System.EventArgs e)
		{
			
			if((channel.Value > 11) && (wt1a == -1))
			{
				if(modelselect.select(this.loadMessage("modelselect_title"), this.loadMessage("modelselect_message")))
				{
					wt1a = 1;
					// Setting the value to 11 re-enters this handler, but 11 fails the > 11 test,
					// so the recursion stops there.
					channel.Value = 11;
					channel.Maximum = 11;
				}
				else
					wt1a = 0;

			}
		}

		/// <summary>
		/// Spaces are replaced with underscores, so "my net" becomes "my_net". Assigning Text
		/// raises this handler again, but with no spaces left it stops after one round.
		/// </summary>
		private void ssid_TextChanged(object sender, System.EventArgs e)
		{
			if(ssid.Text.IndexOf(" ") != -1)
			{
				ssid.Text = ssid.Text.Replace(" ", "_");
				MessageBox.Show(this.loadMessage("invalid_ssid_message"), this.loadMessage("invalid_ssid_title"));
			}
		}

		/// <summary>
		/// Persists session settings as key=value lines in wt1.cfg. wt1a is written only once
		/// decided, adhoc only when true, and the WEP key only while WEP is selected. Write errors
		/// are ignored and do not cancel closing.
		/// </summary>
		private void wt1config_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Store the configuration of the transmitter for next run
			try 
			{
				StreamWriter sw = new StreamWriter("wt1.cfg", false, Encoding.ASCII);
				sw.WriteLine("adapter="+(string)adapter.SelectedItem);
				sw.WriteLine("ssid="+ssid.Text);
				if(wt1a == 1) { sw.WriteLine("wt1a=1"); }
				if(wt1a == 0) { sw.WriteLine("wt1a=0"); }
				sw.WriteLine("channel="+channel.Value.ToString());
				if(adhoc.Checked) { sw.WriteLine("adhoc=1"); }
				if(wepenable.Checked) { sw.WriteLine("wep="+key.Text); }
				if(volume != null) { sw.WriteLine("cfvolume="+volume); }

				sw.Close();
			} 
			catch(Exception) 
			{}
		}

		/// <summary>
		/// Reads wt1.cfg back. adhoc and wepenable are cleared first because the file only contains
		/// those keys when they were on. A missing file leaves the current defaults in place.
		/// </summary>
		private void loadconfig()
		{
			try 
			{
				if(!File.Exists("wt1.cfg"))
					return;

				StreamReader sr = new StreamReader("wt1.cfg", Encoding.ASCII);
				adhoc.Checked = false;
				wepenable.Checked = false;

				string line;
				while((line = sr.ReadLine()) != null)
				{
					try 
					{
						// Each Remove call strips the key prefix by its length; "adapter=" is 8
						// characters.
						if(line.StartsWith("adapter=")) { this.selectAdapter(line.Remove(0, 8)); }
						if(line.StartsWith("ssid=")) { ssid.Text = line.Remove(0, 5); }
						// The file lists wt1a before channel, so an 11 cap is already in place
						// here. An out-of-range channel throws and is skipped by the per-line
						// catch.
						if(line.StartsWith("channel=")) { channel.Value = int.Parse(line.Remove(0, 8)); }
						if(line.StartsWith("adhoc=1")) { adhoc.Checked = true; }
						if(line.StartsWith("wt1a=0")) { wt1a = 0; }
						// This key restores the model choice without asking again and reapplies
						// the 11-channel cap.
						if(line.StartsWith("wt1a=1")) { channel.Maximum = 11; wt1a = 1; }
						// Checking WEP enables the key box before the saved key is placed in it.
						if(line.StartsWith("wep=")) { wepenable.Checked = true; key.Text = line.Remove(0, 4); }
						if(line.StartsWith("cfvolume=")) { volume = line.Remove(0,9); }
					} 
					catch(Exception) {
						// Line is improperly formatted, skip it
					}
				}
				sr.Close();
			} 
			catch(Exception) 
			{}
		}

		/// <summary>
		/// Selects the adapter whose ID matches exactly and returns true. Otherwise it falls back
		/// to the first adapter, if there is one, and returns false.
		/// </summary>
		private bool selectAdapter(string val)
		{
			for(int i = 0; i < adapter.Items.Count; i++) {
				if((string)adapter.Items[i] == val) {
					adapter.SelectedIndex = i;
					return true;
				}
			}
			if(adapter.Items.Count > 0)
				adapter.SelectedIndex = 0;
			return false;
		}

		/// <summary>
		/// Only a saved profile can be sent. Existing *.WT1 and *.nif files on the chosen volume
		/// are renamed to .bak, replacing older backups, because the card may hold only one
		/// configuration. The profile is then copied and also converted to nprofile.nif.
		/// </summary>
		private void sendtocard_Click(object sender, System.EventArgs e)
		{
			try 
			{
				if(profilelist.SelectedIndex == 0) {
					MessageBox.Show("Please save the profile to the library before sending it to a CF card.", "Profile not saved...");
					return;
				}

				MessageBox.Show("If you havn't done so already, please insert a CF card into\nyour card reader and then press okay.", "Insert CF Card");
				// driveselect.go receives the previous volume and returns the chosen one, which is
				// kept for later sends, imports and wt1.cfg.
				volume = driveselect.go(volume);

				string[] wt1list = Directory.GetFiles(volume, "*.WT1");
				string[] wftlist = Directory.GetFiles(volume, "*.nif");
				if((wt1list.Length > 0) || (wftlist.Length > 0))
				{
					DialogResult dr = MessageBox.Show("These transmitters require that there only be one configuration file\npresent on any card.  In order to perform this action these\nfiles will have to be removed.  Do you want to continue?", "WT1/WFT-E1 Files Already Present...", MessageBoxButtons.YesNo);
					if(dr == DialogResult.No) { return; } 

					foreach (string s in wt1list) {
						if(File.Exists(s+".bak"))
							File.Delete(s+".bak");
                        File.Move(s, s+".bak");
					}
					foreach (string s in wftlist)
					{
						if(File.Exists(s+".bak"))
							File.Delete(s+".bak");
						File.Move(s, s+".bak");
					}
				}

				// volume is joined to file names directly, so the string returned by
				// driveselect.go must already end with a directory separator.
				File.Copy((string)profilelist.SelectedItem+".WT1", volume+(string)profilelist.SelectedItem+".WT1", true);
				wfte1file.convertWT1Profile((string)profilelist.SelectedItem+".WT1", volume+"nprofile.nif");
				MessageBox.Show("The configuration files have been successfully copied to the CF card.", "Process Complete");
			} 
			catch(UnauthorizedAccessException)
			{
				// An access-denied error is reported as a read-only volume; every other failure
				// gets a generic message.
				MessageBox.Show("The selected volume is read-only, please check that\nyou selected the proper drive.", "Could not write files!");
				return;
			}
			catch(Exception) 
			{
				MessageBox.Show("There was an error saving the file to the card!", "Error");
			}
		}

		/// <summary>
		/// Builds a bellavik object from the saved profile file and passes it to
		/// bellavik_transmit.begin. New, unsaved settings are refused, and any exception shows a
		/// single error message.
		/// </summary>
		private void transmitBellavikButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(profilelist.SelectedIndex == 0)
				{
					MessageBox.Show("Please save the profile to the library before transmitting settings.", "Profile not saved...");
					return;
				}
				wt1c.BellaVik.bellavik unit = new wt1c.BellaVik.bellavik(new wt1file((string)profilelist.SelectedItem));

				wt1c.BellaVik.bellavik_transmit.begin(unit);
			}
			catch
			{
				MessageBox.Show("There was an error uploading the settings to the device.", "Error Transmitting Settings!");
			}
		}

		/// <summary>
		/// Imports a *.WT1 or *.nif file (including .bak copies) into the local profile library.
		/// The current directory is saved and restored because the file dialog can change it, and
		/// every profile path here is relative to it.
		/// </summary>
		private void importbutton_Click(object sender, System.EventArgs e)
		{
			string oldpath = Directory.GetCurrentDirectory();

			OpenFileDialog ofd = new OpenFileDialog();

			// Ensure valid extensions
			ofd.Filter = "All Configuration Files|*.WT1;*.nif;*.WT1.bak;*.nif.bak|WT-1 Configuration Files (*.WT1)|*.WT1|WT-1 Backup Files|*.WT1.bak|WFT-E1 Configuration Files (*.nif)|*.nif|WFT-E1 Backup Files|*.nif.bak";
			if(volume == null)
				ofd.InitialDirectory = "C:\\";
			else
				ofd.InitialDirectory = volume;

			// Wait for the user to select a file...
			if (ofd.ShowDialog() != DialogResult.OK)
				return;

			// Profiles are read and written relative to the working directory, so it must be
			// restored before any file access below.
			Directory.SetCurrentDirectory(oldpath);

			// Make sure the file exists...
			if(File.Exists(ofd.FileName))
			{
				try
				{	
					string fname = ofd.FileName;

					// Strip extention off the filename
					FileInfo fi = new FileInfo(fname);
					string name = fi.Name;
					// Strips the backup and type extensions; for example, "cam1.WT1.bak" becomes
					// "cam1".
					name = name.Replace(".bak", "").Replace(".WT1", "").Replace(".nif", "");

					// Check to see if the file already exists...
					profilename pn = new profilename();
					// Keeps asking until the name is unused. The first dialog shows profilename's
					// own message; the replacement text applies from the second prompt on.
					while(File.Exists(name+".WT1"))
					{
						pn.ShowDialog();
						name = pn.newname;
						pn.setMessage("The profile name that you just entered is already used by the system.  Please specify another name that has not been used yet.");
					}

					wt1file wt1;
					// Load the file...
					if(fname.EndsWith(".nif") || fname.EndsWith(".nif.bak"))
					{
						wfte1file tmp = new wfte1file();
						tmp.load(name, fname);
						wt1 = tmp.ConvertToWT1();
					}
					else
					{
						wt1 = new wt1file();
						wt1.load(name, fname);
					}					

					// The imported profile is saved under the resolved name, then the list is
					// rebuilt to show it.
					wt1.save();

					updateProfileList();
				}
				catch
				{
					MessageBox.Show("The selected file could not be successfully loaded!", "Could not import file");
				}
			}
			else
			{
				MessageBox.Show("The selected file could not be successfully loaded!", "Could not import file");
			}
		}

		/// <summary>
		/// Index 0 is the "Create New..." entry, so only indices above 0 name a removable profile.
		/// </summary>
		private void removebutton_Click(object sender, System.EventArgs e)
		{
			if(profilelist.SelectedIndex > 0)
			{
				if(MessageBox.Show("This action will perminantly remove this profile from the library.  Do you wish to continue?", "Remove Profile?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
				{
					wt1file wt1 = new wt1file((string)profilelist.SelectedItem);
					wt1.remove();
					updateProfileList();
				}
			}
			else
			{
				MessageBox.Show("Please select the profile from the above list that you want to remove.", "No profile selected!");
				return;
			}
		}

		/// <summary>
		/// A do-while loop always prompts at least once and repeats until the entered name has no
		/// .WT1 file. The copy then sets both name and oldname to the new name, so saving writes a
		/// new profile under that name.
		/// </summary>
		private void copybutton_Click(object sender, System.EventArgs e)
		{
			if(profilelist.SelectedIndex > 0)
			{
				profilename pn = new profilename();
				pn.setMessage("Please enter a unique name for the new profile.");
				string name = "";
				do
				{
					pn.ShowDialog();
					name = pn.newname;
					pn.setMessage("Please enter a unique name for the new profile.  The name "+name+" is already taken.");
				}
				while(File.Exists(name+".WT1"));

				wt1file wt1 = new wt1file((string)profilelist.SelectedItem);
				wt1.name = wt1.oldname = name;
				wt1.save();
				updateProfileList();
			}
			else
			{
				MessageBox.Show("A profile must first be selected in order to copy it", "Select Profile");
			}
		}

		/// <summary>
		/// Checks the key as soon as focus leaves the box. This only warns; save_Click repeats the
		/// check and refuses a bad key.
		/// </summary>
		private void key_Leave(object sender, System.EventArgs e)
		{
			if(wepenable.Checked || enableWPA.Checked)
			{
				try
				{
					wt1file.keyType(key.Text, enableWPA.Checked);
				}
				catch (Exception e2)
				{
					MessageBox.Show(e2.Message, "Warning!");
				}
			}
		}

		/// <summary>
		/// Maps the hovered control to a help resource key and shows that text. extendedhelp is
		/// cleared on every hover and is set only for the adapter box. The help box title then
		/// shows whether clicking will reveal extended help.
		/// </summary>
		private void hoverhelp(object sender, System.EventArgs e)
		{
			extendedhelp = "";

			// Controls without a branch below keep the previous help text, while the title still
			// switches to the plain label.
			if (sender == name)
			{
				help.Text = loadMessage("name_help");
			}
			else if(sender == save && profilelist.SelectedIndex == 0)
			{
				// The save button has separate help texts for a new profile and for an existing
				// one.
				help.Text = loadMessage("save_help_new");
			}
			else if(sender == save)
			{
				help.Text = loadMessage("save_help");
			}
			else if(sender == adapter)
			{
				help.Text = loadMessage("adapter_help");
				extendedhelp = loadMessage("adapter_ext_help");
			}
			else if(sender == ssid || sender == ssidlabel)
			{
				help.Text = loadMessage("ssid_help");
			}
			else if(sender == channellabel)
			{
				help.Text = loadMessage("channel_help");
			}
			else if(sender == adhoc)
			{
				help.Text = loadMessage("adhoc_help");
			}
			else if(sender == infrastructure)
			{
				help.Text = loadMessage("infrastructure_help");
			}
			else if(sender == wepenable)
			{
				help.Text = loadMessage("wepenable_help");
			}
			else if(sender == enableWPA)
			{
				help.Text = loadMessage("wpaenable_help");
			}
			else if(sender == noEncryption)
			{
				help.Text = loadMessage("encryptiondisable_help");
			}
			else if(sender == key)
			{
				help.Text = loadMessage("key_help");
			}
			else if(sender == dhcp)
			{
				help.Text = loadMessage("dhcp_help");
			}
			else if(sender == address)
			{
				help.Text = loadMessage("address_help");
			}
			else if(sender == subnet)
			{
				help.Text = loadMessage("subnet_help");
			}
			else if(sender == gateway || sender == usegateway)
			{
				help.Text = loadMessage("gateway_help");
			}
			else if(sender == dns || sender == usedns)
			{
				help.Text = loadMessage("dns_help");
			}
			else if(sender == serveraddress)
			{
				help.Text = loadMessage("serveraddress_help");
			}
			else if(sender == path)
			{
				help.Text = loadMessage("path_help");
			}
			else if(sender == user)
			{
				help.Text = loadMessage("user_help");
			}
			else if(sender == passive)
			{
				help.Text = loadMessage("passive_help");
			}
			else if(sender == useproxy || sender == proxyaddress || sender == portlabel)
			{
				help.Text = loadMessage("proxy_help");
			}
			else if(sender == profilelist)
			{
				help.Text = loadMessage("profilelist_help");
			}
			else if(sender == sendtocard)
			{
				help.Text = loadMessage("sendtocard_help");
			}
			else if(sender == importbutton)
			{
				help.Text = loadMessage("importbutton_help");
			}
			else if(sender == copybutton)
			{
				help.Text = loadMessage("copybutton_help");
			}
			else if(sender == removebutton)
			{
				help.Text = loadMessage("removebutton_help");
			}
			else if(sender == transmitBellavikButton)
			{
				help.Text = loadMessage("transmit_help");
			}

			// The title switch is the only visible cue that help_Click has extended text to show.
			if (extendedhelp == "")
				helpbox.Text = loadMessage("help_label");
			else
				helpbox.Text = loadMessage("help_ext_label");
			
		}

		/// <summary>
		/// Shows the extended help captured by the last hover, or a notice that none exists for
		/// that field.
		/// </summary>
		private void help_Click(object sender, System.EventArgs e)
		{
			if (extendedhelp != "") {
				MessageBox.Show(extendedhelp, "Extended Help");
			} else {
				MessageBox.Show("Extended help not available for this field.", "Extended Help");
				return;
			}
		}

		// Language handling routines
		private string loadMessage(string varname)
		{
			// Returns "" when no resource manager is loaded. Otherwise it uses the primary
			// resource set and tries the fallback set only when the primary string is empty.
			string msg = "";
			if(messagelist != null){
				msg = messagelist.GetString(varname);
				if(msg == "" && messagelist_fallback != null)
					msg = messagelist_fallback.GetString(varname);
			}
			return msg;
		}

		private void loadLanguage()
		{
			// Loads the "wt1c.messages" resources from this assembly; GetString resolves each
			// string for the current UI culture.
			messagelist = new System.Resources.ResourceManager("wt1c.messages", typeof(wt1config).Assembly);

			// Title
			this.Text     = this.loadMessage("title_label");

			// Name pane
			this.groupBox3.Text = this.loadMessage("name_label");
			this.save.Text      = this.loadMessage("save_label");

			// Adapter pane
			this.adapterbox.Text = this.loadMessage("adapter_label");

			// Wireless Tab
			this.tabPage1.Text         = this.loadMessage("wirelesstab_label");
			this.ssidlabel.Text        = this.loadMessage("ssid_label");
			this.channellabel.Text     = this.loadMessage("channel_label");
			this.typelabel.Text        = this.loadMessage("type_label");
			this.adhoc.Text            = this.loadMessage("adhoc_label");
			this.infrastructure.Text   = this.loadMessage("infrastructure_label");
			this.encryptiongroup.Text  = this.loadMessage("encryption_label");
			this.wepenable.Text        = this.loadMessage("wepenable_label");
			this.enableWPA.Text        = this.loadMessage("wpaenable_label");
			this.noEncryption.Text     = this.loadMessage("encryptiondisable_label");
			this.keylabel.Text         = this.loadMessage("key_label");

			// Mobil IP Tab
			this.tabPage2.Text         = this.loadMessage("networktab_label");
			this.dhcp.Text             = this.loadMessage("dhcp_label");
			this.addresslabel.Text     = this.loadMessage("address_label");
			this.subnetlabel.Text      = this.loadMessage("subnet_label");
			this.usegateway.Text       = this.loadMessage("gateway_label");
			this.usedns.Text           = this.loadMessage("dns_label");

			// FTP Server Tab
			this.tabPage3.Text         = this.loadMessage("servertab_label");
			this.servaddresslabel.Text = this.loadMessage("serveraddress_label");
			this.pathlabel.Text        = this.loadMessage("path_label");
			this.userlabel.Text        = this.loadMessage("user_label");
			this.useproxy.Text         = this.loadMessage("proxy_label");
			this.portlabel.Text        = this.loadMessage("proxyport_label");
			this.passive.Text          = this.loadMessage("passive_label");

			// Help pane
			this.helpbox.Text = this.loadMessage("help_label");
			this.help.Text    = this.loadMessage("help_message");

			// Profiles Box
			this.groupBox1.Text     = this.loadMessage("profile_label");
			// The same resource lookup also sets the profile list's Text, like the control
			// captions above.
			this.profilelist.Text   = this.loadMessage("profilelist_label");
			this.sendtocard.Text    = this.loadMessage("sendtocard_label");
			this.transmitBellavikButton.Text = this.loadMessage("transmit_label");
			this.importbutton.Text  = this.loadMessage("importbutton_label");
			this.copybutton.Text    = this.loadMessage("copybutton_label");
			this.removebutton.Text  = this.loadMessage("removebutton_label");
		}
	}
}
