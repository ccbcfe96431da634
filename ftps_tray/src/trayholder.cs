/*
 * Runs the program as a hidden, minimized form whose only visible part is a notification-area
 * icon. The icon's context menu controls an FTP server, a card synchronizer and an event
 * supervisor. Main loads the licence and handles expiry warnings, then runs the form; any other
 * unhandled exception is appended to error.log. The constructor builds the menu and reads
 * setup.cfg, then the command-line arguments, which override the file. It then loads virtual
 * addresses if allowed and either starts the FTP server or leaves it idle. The menu handlers share
 * the ftpservice, syncservice, eventEngine and virtualIPs fields, and Exit and form closing shut
 * them down in the same order.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace ftps_tray
{
	public class trayholder : System.Windows.Forms.Form
	{
		private System.Windows.Forms.NotifyIcon ftps_trayicon;
		private System.Windows.Forms.ContextMenu traymenu;
		private System.Windows.Forms.MenuItem menu_exit;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem menu_start;
		private System.Windows.Forms.MenuItem menu_stop;
		private System.Windows.Forms.MenuItem menu_dropall;
		/// <summary>
		/// Assigned in the constructor on both the autostart and manual paths, so the handlers
		/// below call it without a null check.
		/// </summary>
		private ftps.ftp_server ftpservice;
		private engine.SynchronizeCard syncservice;
		private engine.EventSupervisor eventEngine;
		private System.Windows.Forms.MenuItem menu_edituser;
		private System.Windows.Forms.MenuItem edithosts_menuitem;
		private System.Windows.Forms.FolderBrowserDialog rootdialog;
		private System.Windows.Forms.MenuItem currentlyonlinemenu;
		private System.Windows.Forms.MenuItem configmenu;
		private System.Windows.Forms.MenuItem config_wt1;
		private System.Windows.Forms.MenuItem verboseMenu;
		private System.Windows.Forms.MenuItem synchronizeCard;
		private System.Windows.Forms.MenuItem syncStatusMenu;
		/// <summary>
		/// Holds dhcps.virtualAddress objects from configureAddresses; passed by ref to the adapter
		/// setup dialog and the control centre, so those may change its contents.
		/// </summary>
		private ArrayList virtualIPs = new ArrayList();
		private System.Windows.Forms.MenuItem syncScan;
		private System.Windows.Forms.MenuItem allowAuto;
		private System.Windows.Forms.MenuItem detectCard;
		/// <summary>
		/// Tracks whether the server was started, so Start and Stop only call into the server when
		/// the state actually changes.
		/// </summary>
		private bool running;
		bool verboseMode = false;
		/// <summary>
		/// Kept so the handler added when verbose mode is turned on can be removed when it is
		/// turned off.
		/// </summary>
		private ftps.ftp_server.ErrorEncountered displayErrorHandler;
		private System.Windows.Forms.MenuItem adapterConfigMenu;
		private System.Windows.Forms.MenuItem dhcpEnableMenu;
		private System.Windows.Forms.MenuItem aboutMenu;
        private MenuItem ServerMenuSeperator;
        private MenuItem DHCPMenuSeperator;
        private MenuItem SyncMenuSeperator;
        private MenuItem configureMenuSeperator;
        private MenuItem statusMenuSeperator;
        private MenuItem aboutMenuSeperator;
        private MenuItem previewMenu;
        private MenuItem slideshowMenu;
        private MenuItem controlCentreMenu;
        private MenuItem supportMenu;
        private MenuItem purchase;

		public trayholder(String[] args)
		{
			InitializeComponent();
			// Non-Professional editions start with the DHCP, sync and image items hidden;
			// traymenu_Popup re-checks the same list each time the menu opens.
			if(engine.LicencingInfo.Edition!=engine.LicencingInfo.ALMELIXVersion.Professional){
				this.dhcpEnableMenu.Visible=false;
				this.DHCPMenuSeperator.Visible=false;
				this.syncScan.Visible=false;
				this.syncStatusMenu.Visible=false;
				this.allowAuto.Visible=false;
				this.detectCard.Visible=false;
				this.SyncMenuSeperator.Visible=false;
				this.synchronizeCard.Visible=false;
				this.previewMenu.Visible=false;
				this.slideshowMenu.Visible=false;
			}
			syncservice = new engine.SynchronizeCard();
			eventEngine = new engine.EventSupervisor();
			// The supervisor is connected to the synchronizer here and to the FTP server once that
			// exists below.
			eventEngine.Connect(syncservice);
			// Defaults used when neither setup.cfg nor the arguments say otherwise: autostart on,
			// virtual addresses loaded, port 21.
			bool autostart=true,autoload_virtuals=true;
			int ftp_port=21;
			string ssf=null;

			// Lines are compared exactly, so "autostart = 0" or a trailing space is ignored. A
			// missing or unreadable file is swallowed and the defaults stay, and "port=abc" leaves
			// the previous port.
			try{
				StreamReader sr = new StreamReader("setup.cfg");
				string line;
				while((line = sr.ReadLine())!=null){
					if(line=="autostart=0")autostart=false;
					else if(line=="virtuals=0")autoload_virtuals=false;
					else if(line.StartsWith("port=") && line.Length>5)try{
						ftp_port = int.Parse(line.Substring(5));
					}catch{}
				}
				sr.Close();
			}catch{}
			
			// Arguments are applied after the file, so "/port=2121" beats "port=8021" from
			// setup.cfg, and among arguments the last match wins. An argument ending in ".ssf"
			// that is longer than four characters is kept for the image preview.
			if(args.Length>0){
				foreach(string argument in args){
					if(argument=="/autostart" || argument=="/autostart=1")autostart=true;
					else if(argument=="/autostart=0")autostart=false;
					else if(argument=="/virtuals=0")autoload_virtuals = false;
					else if(argument=="/virtuals=1")autoload_virtuals = true;
					else if(argument.StartsWith("/port=") && argument.Length>6){
						try{
							ftp_port=int.Parse(argument.Substring(6));
						}catch{}
					}else if(argument.EndsWith(".ssf") && argument.Length>4){
						ssf=argument;
					}
				}
			}

			// Without virtual addresses the adapter configuration item has nothing to edit, so it
			// is hidden.
			if(!autoload_virtuals){
				this.adapterConfigMenu.Visible=false;
			}
			
			if(autoload_virtuals){
				virtualIPs.AddRange(dhcps.virtualAddress.configureAddresses());
			}
			if(autostart){
				// Port 21 or a non-positive port uses the parameterless spawn, so "port=0" or
				// "port=-5" falls back to it; any other value, such as 2121, goes to spawn(2121).
				if(ftp_port==21 || ftp_port<=0)ftpservice=ftps.ftp_server.spawn();
				else ftpservice=ftps.ftp_server.spawn(ftp_port);
				running=true;
				ftps_trayicon.Text="Server Running";
			}else{
				// Without autostart the server is only constructed, and the Start item is enabled
				// so menu_start_Click can start it later.
				ftpservice=new ftps.ftp_server();
				if(ftp_port!=21 && ftp_port>0) ftpservice.setPort(ftp_port);
				running=false;
				ftps_trayicon.Text="Server Waiting for Manual Start...";
				menu_start.Enabled=true;
				menu_stop.Enabled=false;
			}
			// Connected after either branch, so the supervisor sees the server whether or not it
			// is running.
			eventEngine.Connect(ftpservice);
			
			//check if in demo mode
			if(engine.LicencingInfo.Edition==engine.LicencingInfo.ALMELIXVersion.Basic && 
				(engine.LicencingInfo.serialNumber==0xFFFFFFFFFFFFFFFF && File.Exists("demo.tkn"))){
				// For a Basic edition with the all-ones serial and demo.tkn present, the last
				// address named "default" is handed to the activation form, or null if there is
				// none.
				dhcps.virtualAddress serveraddress=null;
				foreach(dhcps.virtualAddress address in virtualIPs){
					if(address.Name=="default"){
						serveraddress=address;
					}
				}
				new engine.Register.ActivateDemo(serveraddress).Show();
			}
			else if(engine.LicencingInfo.serialNumber==0xFFFFFFFFFFFFFFFF){
				new demoTab().Show();
			}
			//main functionality is either open the synchronizer or normal to ftpserver.
			if(ssf!=null && engine.LicencingInfo.Edition==engine.LicencingInfo.ALMELIXVersion.Professional){
				new engine.ImagePreview(ref eventEngine,true,ssf).Show();
			}else{
				if(File.Exists("NewAddress.tkn")){
					foreach(dhcps.virtualAddress va in virtualIPs){
						if(va.Name=="default" && !va.Address.Equals(engine.LicencingInfo.stationAddress)){
							virtualAddressAssigned.requestAddressChange(va);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components (the tray icon) are released here; the server and
			// synchronizer are shut down by the exit and closing handlers.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(trayholder));
			this.ftps_trayicon = new System.Windows.Forms.NotifyIcon(this.components);
			this.traymenu = new System.Windows.Forms.ContextMenu();
			this.menu_start = new System.Windows.Forms.MenuItem();
			this.menu_stop = new System.Windows.Forms.MenuItem();
			this.menu_dropall = new System.Windows.Forms.MenuItem();
			this.ServerMenuSeperator = new System.Windows.Forms.MenuItem();
			this.dhcpEnableMenu = new System.Windows.Forms.MenuItem();
			this.DHCPMenuSeperator = new System.Windows.Forms.MenuItem();
			this.syncScan = new System.Windows.Forms.MenuItem();
			this.syncStatusMenu = new System.Windows.Forms.MenuItem();
			this.allowAuto = new System.Windows.Forms.MenuItem();
			this.detectCard = new System.Windows.Forms.MenuItem();
			this.SyncMenuSeperator = new System.Windows.Forms.MenuItem();
			this.menu_edituser = new System.Windows.Forms.MenuItem();
			this.edithosts_menuitem = new System.Windows.Forms.MenuItem();
			this.configmenu = new System.Windows.Forms.MenuItem();
			this.verboseMenu = new System.Windows.Forms.MenuItem();
			this.configureMenuSeperator = new System.Windows.Forms.MenuItem();
			this.config_wt1 = new System.Windows.Forms.MenuItem();
			this.adapterConfigMenu = new System.Windows.Forms.MenuItem();
			this.synchronizeCard = new System.Windows.Forms.MenuItem();
			this.statusMenuSeperator = new System.Windows.Forms.MenuItem();
			this.previewMenu = new System.Windows.Forms.MenuItem();
			this.slideshowMenu = new System.Windows.Forms.MenuItem();
			this.currentlyonlinemenu = new System.Windows.Forms.MenuItem();
			this.aboutMenuSeperator = new System.Windows.Forms.MenuItem();
			this.controlCentreMenu = new System.Windows.Forms.MenuItem();
			this.supportMenu = new System.Windows.Forms.MenuItem();
			this.aboutMenu = new System.Windows.Forms.MenuItem();
			this.menu_exit = new System.Windows.Forms.MenuItem();
			this.rootdialog = new System.Windows.Forms.FolderBrowserDialog();
			this.purchase = new MenuItem();
			// 
			// ftps_trayicon
			// 
			this.ftps_trayicon.ContextMenu = this.traymenu;
			this.ftps_trayicon.Icon = ((System.Drawing.Icon)(resources.GetObject("ftps_trayicon.Icon")));
			this.ftps_trayicon.Text = "Loading server...";
			this.ftps_trayicon.Visible = true;
			this.ftps_trayicon.DoubleClick += new System.EventHandler(this.ftps_trayicon_Click);
			// 
			// traymenu
			// 
			this.traymenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menu_start,
            this.menu_stop,
            this.menu_dropall,
            this.ServerMenuSeperator,
            this.dhcpEnableMenu,
            this.DHCPMenuSeperator,
            this.syncScan,
            this.syncStatusMenu,
            this.allowAuto,
            this.detectCard,
            this.SyncMenuSeperator,
            this.menu_edituser,
            this.edithosts_menuitem,
            this.configmenu,
            this.verboseMenu,
            this.configureMenuSeperator,
            this.config_wt1,
            this.adapterConfigMenu,
            this.synchronizeCard,
            this.statusMenuSeperator,
            this.previewMenu,
            this.slideshowMenu,
            this.currentlyonlinemenu,
            this.aboutMenuSeperator,
            this.controlCentreMenu,
            this.supportMenu,
            this.purchase,
            this.aboutMenu,
            this.menu_exit});
			this.traymenu.Popup += new System.EventHandler(this.traymenu_Popup);
			// 
			// menu_start
			// 
			this.menu_start.Enabled = false;
			this.menu_start.Index = 0;
			this.menu_start.Text = "&Start Server";
			this.menu_start.Click += new System.EventHandler(this.menu_start_Click);
			// 
			// menu_stop
			// 
			this.menu_stop.Index = 1;
			this.menu_stop.Text = "S&top Server";
			this.menu_stop.Click += new System.EventHandler(this.menu_stop_Click);
			// 
			// menu_dropall
			// 
			this.menu_dropall.Index = 2;
			this.menu_dropall.Text = "&Drop All Clients";
			this.menu_dropall.Click += new System.EventHandler(this.menu_dropall_Click);
			// 
			// ServerMenuSeperator
			// 
			this.ServerMenuSeperator.Index = 3;
			this.ServerMenuSeperator.Text = "-";
			// 
			// dhcpEnableMenu
			// 
			this.dhcpEnableMenu.Checked = true;
			this.dhcpEnableMenu.Index = 4;
			this.dhcpEnableMenu.Text = "Enable DHCP Server(s)";
			this.dhcpEnableMenu.Click += new System.EventHandler(this.dhcpEnableMenu_Click);
			// 
			// DHCPMenuSeperator
			// 
			this.DHCPMenuSeperator.Index = 5;
			this.DHCPMenuSeperator.Text = "-";
			// 
			// syncScan
			// 
			this.syncScan.Index = 6;
			this.syncScan.Text = "Synchronize &Now...";
			this.syncScan.Click += new System.EventHandler(this.syncScan_Click);
			// 
			// syncStatusMenu
			// 
			this.syncStatusMenu.Index = 7;
			this.syncStatusMenu.Text = "Synchronization Status";
			this.syncStatusMenu.Click += new System.EventHandler(this.syncStatusMenu_Click);
			// 
			// allowAuto
			// 
			this.allowAuto.Checked = true;
			this.allowAuto.Index = 8;
			this.allowAuto.Text = "Allow A&utostart";
			this.allowAuto.Click += new System.EventHandler(this.allowAuto_Click);
			// 
			// detectCard
			// 
			this.detectCard.Checked = true;
			this.detectCard.Index = 9;
			this.detectCard.Text = "Detect Card &Insertions";
			this.detectCard.Click += new System.EventHandler(this.detectCard_Click);
			// 
			// SyncMenuSeperator
			// 
			this.SyncMenuSeperator.Index = 10;
			this.SyncMenuSeperator.Text = "-";
			// 
			// menu_edituser
			// 
			this.menu_edituser.Index = 11;
			this.menu_edituser.Text = "&Edit Users...";
			this.menu_edituser.Click += new System.EventHandler(this.menu_edituser_Click);
			// 
			// edithosts_menuitem
			// 
			this.edithosts_menuitem.Index = 12;
			this.edithosts_menuitem.Text = "Edit &Hosts...";
			this.edithosts_menuitem.Click += new System.EventHandler(this.edithosts_menuitem_Click);
			// 
			// configmenu
			// 
			this.configmenu.Index = 13;
			this.configmenu.Text = "&Configuration...";
			this.configmenu.Click += new System.EventHandler(this.configmenu_Click);
			// 
			// verboseMenu
			// 
			this.verboseMenu.Index = 14;
			this.verboseMenu.Text = "&Verbose Mode";
			this.verboseMenu.Click += new System.EventHandler(this.verboseMenu_Click);
			// 
			// configureMenuSeperator
			// 
			this.configureMenuSeperator.Index = 15;
			this.configureMenuSeperator.Text = "-";
			// 
			// config_wt1
			// 
			this.config_wt1.Index = 16;
			this.config_wt1.Text = "Configure Ca&mera...";
			this.config_wt1.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// adapterConfigMenu
			// 
			this.adapterConfigMenu.Index = 17;
			this.adapterConfigMenu.Text = "Configure Ada&pter...";
			this.adapterConfigMenu.Click += new System.EventHandler(this.adapterConfigMenu_Click);
			// 
			// synchronizeCard
			// 
			this.synchronizeCard.Index = 18;
			this.synchronizeCard.Text = "Configure C&ards...";
			this.synchronizeCard.Click += new System.EventHandler(this.synchronizeCard_Click);
			// 
			// statusMenuSeperator
			// 
			this.statusMenuSeperator.Index = 19;
			this.statusMenuSeperator.Text = "-";
			// 
			// previewMenu
			// 
			this.previewMenu.Index = 20;
			this.previewMenu.Text = "Review Ima&ges";
			this.previewMenu.Click += new System.EventHandler(this.previewMenu_Click);
			// 
			// slideshowMenu
			// 
			this.slideshowMenu.Index = 21;
			this.slideshowMenu.Text = "Start S&lideshow...";
			this.slideshowMenu.Click += new System.EventHandler(this.slideshowMenu_Click);
			// 
			// currentlyonlinemenu
			// 
			this.currentlyonlinemenu.Index = 22;
			this.currentlyonlinemenu.Text = "St&atus...";
			this.currentlyonlinemenu.Click += new System.EventHandler(this.currentlyonlinemenu_Click);
			// 
			// aboutMenuSeperator
			// 
			this.aboutMenuSeperator.Index = 23;
			this.aboutMenuSeperator.Text = "-";
			// 
			// controlCentreMenu
			// 
			this.controlCentreMenu.Index = 24;
			this.controlCentreMenu.Text = "Control Cent&re...";
			this.controlCentreMenu.Click += new System.EventHandler(this.controlCentreMenu_Click);
			// 
			// supportMenu
			// 
			this.supportMenu.Index = 25;
			this.supportMenu.Text = "Support Re&quest...";
			this.supportMenu.Click += new System.EventHandler(this.supportMenu_Click);
			// 
			// aboutMenu
			// 
			this.aboutMenu.Index = 27;
			this.aboutMenu.Text = "A&bout...";
			this.aboutMenu.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menu_exit
			// 
			this.menu_exit.Index = 28;
			this.menu_exit.Text = "E&xit";
			this.menu_exit.Click += new System.EventHandler(this.menu_exit_Click);
			// 
			// rootdialog
			// 
			this.rootdialog.Description = "Root Directory";
			// 
			// purchase
			// 
			this.purchase.Index = 26;
			this.purchase.Text = "Purchase ALMELIX...";
			this.purchase.Visible = false;
			this.purchase.Click += new System.EventHandler(this.purchase_Click);
			// 
			// trayholder
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 272);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "trayholder";
			this.ShowInTaskbar = false;
			this.Text = "FTPServer";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.trayholder_Closing);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(String[] args)
		{
			// The licence is loaded before any form exists. An Expiry of DateTime.MinValue skips
			// every expiry check.
			try{
				engine.LicencingInfo.LoadLicence();
				if(engine.LicencingInfo.Expiry != DateTime.MinValue){
					if(engine.LicencingInfo.Expiry<DateTime.Now){
						// The expiry message and the chance to open the purchase page appear
						// unless demoExpired.tkn exists, or whenever master.lic is present. The
						// token is then created, master.lic deleted and the licence reloaded.
						if(!File.Exists("demoExpired.tkn") || File.Exists("master.lic")){
							if(MessageBox.Show("Your demo period is now expired and professional features are\ndisabled.  If you would like to continue using these features,\nplease purchase a licence from Zalvivex.\n\nWould you like to purchase a licence now?",
								"Licence Expired",MessageBoxButtons.YesNo)==DialogResult.Yes){
								Process.Start("iexplore.exe","http://www.zalvivex.example/almelix20/buynow.html");
							}
							try{
								File.Create("demoExpired.tkn").Close();
							}catch{}
						}
						if(File.Exists("master.lic")){
							File.Delete("master.lic");
						}
						engine.LicencingInfo.LoadLicence();
					}else if(engine.LicencingInfo.Expiry<DateTime.Now.AddDays(4)){
						// TimeSpan.Days truncates, so an expiry 2 days 20 hours away gives 2 and
						// the "in 2 days" text. With 1 day 23 hours it gives 1, which takes the
						// "within a day" branch.
						int days=(engine.LicencingInfo.Expiry-DateTime.Now).Days;
						if(days>1){
							if(MessageBox.Show("Your current demo will expire in "+days+" days.  If you would\nlike to continue using the professional features please\nvisit Zalvivex and purchase a licence!\n\nWould you like to do this now?","Licence Expiry",
								MessageBoxButtons.YesNo)==DialogResult.Yes){
								Process.Start("iexplore.exe","http://www.zalvivex.example/almelix20/buynow.html");
							}
						}else{
							if(MessageBox.Show("Your current demo will expire within a day.  If you would\nlike to continue using the professional features please\nvisit Zalvivex and purchase a licence!\n\nWould you like to do this now?","Licence Expiry",
								MessageBoxButtons.YesNo)==DialogResult.Yes){
								Process.Start("iexplore.exe","http://www.zalvivex.example/almelix20/buynow.html");
							}
						}
					}
				}

				OperatingSystem osinfo = System.Environment.OSVersion;
				// Visual styles are enabled only on NT version 5.1 or later, so 5.0 and non-NT
				// platforms keep the classic look.
				if (osinfo.Platform == PlatformID.Win32NT){
					if( (osinfo.Version.Major == 5 && osinfo.Version.Minor>=1)||
						osinfo.Version.Major>5){
						Application.EnableVisualStyles();
						Application.DoEvents();
						
					}
				}
				// Blocks until Application.Exit, so exceptions thrown by the form's constructor
				// also reach the handlers below.
				Application.Run(new ftps_tray.trayholder(args));
			}catch(engine.LicenceViolationException lvex){
				MessageBox.Show(lvex.getMessage(),"Licence Violation");
				System.Windows.Forms.Application.Exit();
			}catch(Exception exception){
				// Appends in ASCII, then follows the InnerException chain until null so every
				// nested cause is logged.
				StreamWriter sw = new StreamWriter("error.log",true,Encoding.ASCII);
				sw.WriteLine("\n\nUnhandled Exception occured at "+DateTime.Now.ToLongDateString()
					+" "+DateTime.Now.ToLongTimeString());
				sw.WriteLine("Details:");
				sw.WriteLine("Exception - "+exception.Source+"["+exception.GetType()+"]"+"->"+exception.Message);
				Exception exblock = exception.InnerException;
				while(exblock!=null){
					sw.WriteLine("Inner Exception - "+exblock.Source+"["+exblock.GetType()+"]"+"->"+exblock.Message);
					exblock = exblock.InnerException;
				}
				sw.Close();
				MessageBox.Show("ALMELIX has experienced an unexpected program error.  Please restart the program to\ncontinue working.  If this problem persists, please contact support@zalvivex.example\n so that we may identify and correct the problem.","Program Error");
			}
		}

		/// <summary>
		/// Stops the server, closes the synchronizer and saves the event state, then hides the icon
		/// before exiting so it does not stay in the notification area.
		/// </summary>
		private void menu_exit_Click(object sender, System.EventArgs e)
		{
			ftps_trayicon.Text = "Disabling service...";
			ftpservice.hardkill();
			syncservice.Close();
			eventEngine.Save();
			ftps_trayicon.Visible = false;
			System.Windows.Forms.Application.Exit();
		}
		/// <summary>
		/// Starts the server only when it is not already running. It then swaps the menu states and
		/// loads "starticon" from the ftps_tray.iconlist resources.
		/// </summary>
		private void menu_start_Click(object sender, System.EventArgs e)
		{
			//start the service
			if(!running)ftpservice.start_parallel();
			menu_start.Enabled = false;
			menu_stop.Enabled = true;
			ftps_trayicon.Text = "Service Running";
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager("ftps_tray.iconlist",this.GetType().Assembly);
			this.ftps_trayicon.Icon = ((System.Drawing.Icon)(resources.GetObject("starticon")));
			running = true;
		}
		/// <summary>
		/// Mirrors menu_start_Click: it stops the server only if it is running and shows
		/// "stopicon".
		/// </summary>
		private void menu_stop_Click(object sender, System.EventArgs e)
		{
			//kill ftp service
			if(running)ftpservice.kill();
			menu_stop.Enabled=false;
			menu_start.Enabled=true;
			ftps_trayicon.Text="Service Currently Suspended!";
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager("ftps_tray.iconlist",this.GetType().Assembly);
			this.ftps_trayicon.Icon = ((System.Drawing.Icon)(resources.GetObject("stopicon")));
			running = false;
		}

		/// <summary>
		/// Drops connected clients without stopping the server or changing the menu state.
		/// </summary>
		private void menu_dropall_Click(object sender, System.EventArgs e)
		{
			//kill all clients
			ftpservice.killclient();
		}

		private void menu_edituser_Click(object sender, System.EventArgs e)
		{
			//edit user database
			userlist usrlist = new userlist();
			usrlist.ShowDialog();
		}

		/// <summary>
		/// The hosts editor is built from the server's getinfo() result and shown modeless.
		/// </summary>
		private void edithosts_menuitem_Click(object sender, System.EventArgs e)
		{
			//edit host database
			hostlist edithost = new hostlist(this.ftpservice.getinfo());
			edithost.Show();
		}

		private void currentlyonlinemenu_Click(object sender, System.EventArgs e)
		{
			// The status window gets the live server object, not a copy of its state.
			admin adminwindow=new admin(this.ftpservice);
			adminwindow.Show();
		}

		private void configmenu_Click(object sender, System.EventArgs e)
		{
			serverconfig configw=new serverconfig(this.ftpservice);

			configw.ShowDialog();

		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			//show about dialog box
			about aboutbox=new about();
			aboutbox.ShowDialog();
		}

		/// <summary>
		/// Repeats the Exit shutdown steps so closing the form by other means also stops the
		/// services.
		/// </summary>
		private void trayholder_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ftpservice.hardkill();
			syncservice.Close();
			eventEngine.Save();
		}

		private void menuItem6_Click(object sender, EventArgs e)
		{
			new wt1c.wt1config().Show();
		}

		/// <summary>
		/// Toggles the flag and the check mark together. The error handler is subscribed on the way
		/// on and removed with the stored delegate on the way off.
		/// </summary>
		private void verboseMenu_Click(object sender, EventArgs e)
		{
			if(!verboseMode){
				verboseMode=verboseMenu.Checked=true;
				if(ftpservice!=null){
					displayErrorHandler=new ftps.ftp_server.ErrorEncountered(displayError);
					ftpservice.ErrorEncounteredEvent+=displayErrorHandler;
				}
			}else{
				verboseMode=verboseMenu.Checked=false;
				if(ftpservice!=null){
					ftpservice.ErrorEncounteredEvent-=displayErrorHandler;
				}
			}
		}
		/// <summary>
		/// Subscribed as the server's ErrorEncountered handler and joins context and message on two
		/// lines.
		/// </summary>
		public void displayError(String context, String message){
			MessageBox.Show(context+"\n"+message, "ALMELIX - Error Encountered (Verbose mode)");
		}

		/// <summary>
		/// Checks the edition again even though the item is hidden for other editions.
		/// </summary>
		private void synchronizeCard_Click(object sender, EventArgs e)
		{
			if(engine.LicencingInfo.Edition!=engine.LicencingInfo.ALMELIXVersion.Professional){
				return;
			}
			syncservice.Start();
		}

		private void syncStatusMenu_Click(object sender, EventArgs e)
		{
			// When the bar is auto-hidden it is shown and the item checked; otherwise it is hidden
			// and the item unchecked.
			if(syncservice.autoHide){
				syncservice.ShowSyncBar();
				((MenuItem)sender).Checked=true;
			}else{
				syncservice.HideSyncBar();
				((MenuItem)sender).Checked=false;
			}
		}

		private void syncScan_Click	(object sender, System.EventArgs e)
		{
			if(engine.LicencingInfo.Edition!=engine.LicencingInfo.ALMELIXVersion.Professional)return;
			// Professional-only; starts a scan straight away.
			syncservice.ScanStart(); //this will do an immediate scan
		}

		private void allowAuto_Click(object sender, System.EventArgs e)
		{
			// Flips the synchronizer flag and shows the new value as the check mark in one chained
			// assignment.
			allowAuto.Checked = syncservice.allowAutostart = !syncservice.allowAutostart;
		}

		private void detectCard_Click(object sender, System.EventArgs e)
		{
			// Same pattern as allowAuto_Click for the card-detection flag.
			this.detectCard.Checked = syncservice.detectCards = !syncservice.detectCards;
		}

		private void adapterConfigMenu_Click(object sender, System.EventArgs e)
		{
			// virtualIPs is passed by ref so the dialog works on the form's shared list.
			new virtualAddressSetup(ref virtualIPs).ShowDialog();
		}

		private void dhcpEnableMenu_Click(object sender, EventArgs e)
		{
			// The check mark is flipped first and its new value pushed to every address; with an
			// empty list only the check mark changes.
			bool newValue = dhcpEnableMenu.Checked=!dhcpEnableMenu.Checked;
			foreach(dhcps.virtualAddress address in virtualIPs){
				address.dhcpAllow(newValue);
			}
		}

		private void traymenu_Popup(object sender, EventArgs e)
		{
			// The check mark shows the inverse of autoHide.
			syncStatusMenu.Checked  = (syncservice.autoHide?false:true);
			bool isProfessional = (engine.LicencingInfo.Edition==engine.LicencingInfo.ALMELIXVersion.Professional);
			// The purchase item becomes visible with the all-ones serial and is never hidden again
			// here.
			if(engine.LicencingInfo.serialNumber==0xFFFFFFFFFFFFFFFF)this.purchase.Visible=true;
			// Visibility is rewritten only when it differs from the edition, using dhcpEnableMenu
			// as the marker for the whole group.
			if(this.dhcpEnableMenu.Visible!=isProfessional){
				this.dhcpEnableMenu.Visible=isProfessional;
				this.DHCPMenuSeperator.Visible=isProfessional;
				this.syncScan.Visible=isProfessional;
				this.syncStatusMenu.Visible=isProfessional;
				this.allowAuto.Visible=isProfessional;
				this.detectCard.Visible=isProfessional;
				this.SyncMenuSeperator.Visible=isProfessional;
				this.synchronizeCard.Visible=isProfessional;
				this.previewMenu.Visible=isProfessional;
				this.slideshowMenu.Visible=isProfessional;
			}
		}

		private void ftps_trayicon_Click(object sender, EventArgs e)
		{
			// Double-clicking the icon opens the same control centre as the menu item, with the
			// shared objects passed by ref.
			controlcentre.control_centre.load(ref syncservice,ref eventEngine,ref virtualIPs);
		}

		private void previewMenu_Click(object sender, EventArgs e)
		{
			// Professional-only; opens the preview without the extra arguments.
			if(engine.LicencingInfo.Edition==engine.LicencingInfo.ALMELIXVersion.Professional){
				new engine.ImagePreview(ref eventEngine).Show();
			}
		}

		private void slideshowMenu_Click(object sender, EventArgs e)
		{
			// Like previewMenu_Click, but passes true as the second argument, which the .ssf
			// startup path also passes.
			if(engine.LicencingInfo.Edition==engine.LicencingInfo.ALMELIXVersion.Professional){
				new engine.ImagePreview(ref eventEngine,true).Show();
			}
		}

		private void controlCentreMenu_Click(object sender, EventArgs e)
		{
			// Same call as ftps_trayicon_Click.
			controlcentre.control_centre.load(ref syncservice,ref eventEngine,ref virtualIPs);
		}

		private void supportMenu_Click(object sender, EventArgs e)
		{
			// Shown modally, so the menu cannot open another support dialog until it closes.
			new engine.Product_Support.productSupport().ShowDialog();
		}

		private void purchase_Click(object sender, EventArgs e)
		{
			// Opens the purchase page in Internet Explorer by executable name rather than through
			// the default browser.
			Process.Start("iexplore.exe","http://www.zalvivex.example/almelix20/buynow.html");
		}
	}
}
