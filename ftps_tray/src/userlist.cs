/*
 * Edits FTP user profiles kept as .usr files in the working directory, through a Windows Forms
 * dialog. userlist_Load fills the tree with a root node, a "Create new user..." entry and one node
 * per file. Selecting a node in user_AfterSelect either loads an ftps.ftpuser into the fields or
 * clears them, and sets edituser and action, which the save, remove and actions handlers then
 * read. save_button_Click checks the form, renames or replaces files, builds the new ftps.ftpuser,
 * creates the fixed leading part of its home folder, saves the actions and reloads the tree. The
 * mouse-hover handlers only set the help label.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using engine;
using engine.Actions;

namespace ftps_tray
{
	/// <summary>
	/// Summary description for userlist.
	/// </summary>
	public class userlist : System.Windows.Forms.Form
	{
		/// <summary>
		/// Null means the form is in new-user mode; otherwise it holds the profile loaded from the
		/// selected node. The save, remove and hover handlers branch on it.
		/// </summary>
		private ftps.ftpuser edituser;
		/// <summary>
		/// Actions editor for the current selection, replaced on every user or new-user selection;
		/// null only until the first selection.
		/// </summary>
		private ConfigureAction action = null;

		private System.Windows.Forms.TreeView user;
		private System.Windows.Forms.GroupBox edituserpanel;
		private System.Windows.Forms.TextBox username;
		private System.Windows.Forms.Label username_label;
		private System.Windows.Forms.Label password_label;
		private System.Windows.Forms.TextBox password;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox prefix;
		private System.Windows.Forms.CheckBox enableprefix;
		private System.Windows.Forms.CheckBox forceprefix;
		private System.Windows.Forms.GroupBox optiongroup;
		private System.Windows.Forms.CheckBox createpath;
		private System.Windows.Forms.CheckBox overwrite;
		private System.Windows.Forms.CheckBox log;
		private System.Windows.Forms.Button save_button;
		private System.Windows.Forms.GroupBox prefixbox;
		private System.Windows.Forms.GroupBox helpbox;
		private System.Windows.Forms.Label help;
		private System.Windows.Forms.Button removeuser;
		private System.Windows.Forms.Button homevar;
		private System.Windows.Forms.Button prefixvar;
		/// <summary>
		/// Kept so that, after the tree is rebuilt, the handlers can select this node again and so
		/// return the form to new-user mode.
		/// </summary>
		private TreeNode newuserNode;
		private System.Windows.Forms.CheckBox directoryListings;
		private System.Windows.Forms.CheckBox enableWFTE1Folders;
		private System.Windows.Forms.Button actionsButton;
		private System.Windows.Forms.ComboBox home;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public userlist()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The actions editor is offered only in the Professional edition; in other editions
			// the button stays visible but disabled, with a note in its caption.
			actionsButton.Enabled = LicencingInfo.Edition == LicencingInfo.ALMELIXVersion.Professional;
			if (!actionsButton.Enabled)
			{
				actionsButton.Text = "Actions... (Pro Only)";
			}

			edituser = null;

			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(
				"ftps_tray.iconlist", this.GetType().Assembly);

			// Image order matters: index 1 is used for user nodes and index 2 for the new-user
			// node in userlist_Load.
			user.ImageList = new ImageList();
			user.ImageList.ImageSize = new Size(16,16);
			user.ImageList.Images.Add((Icon)resources.GetObject("hosticon"));
			user.ImageList.Images.Add((Icon)resources.GetObject("usericon"));
			user.ImageList.Images.Add((Icon)resources.GetObject("usernewicon"));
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(userlist));
			this.user = new System.Windows.Forms.TreeView();
			this.edituserpanel = new System.Windows.Forms.GroupBox();
			this.actionsButton = new System.Windows.Forms.Button();
			this.homevar = new System.Windows.Forms.Button();
			this.removeuser = new System.Windows.Forms.Button();
			this.prefixbox = new System.Windows.Forms.GroupBox();
			this.prefixvar = new System.Windows.Forms.Button();
			this.prefix = new System.Windows.Forms.TextBox();
			this.enableprefix = new System.Windows.Forms.CheckBox();
			this.forceprefix = new System.Windows.Forms.CheckBox();
			this.save_button = new System.Windows.Forms.Button();
			this.optiongroup = new System.Windows.Forms.GroupBox();
			this.directoryListings = new System.Windows.Forms.CheckBox();
			this.log = new System.Windows.Forms.CheckBox();
			this.overwrite = new System.Windows.Forms.CheckBox();
			this.createpath = new System.Windows.Forms.CheckBox();
			this.enableWFTE1Folders = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.password_label = new System.Windows.Forms.Label();
			this.password = new System.Windows.Forms.TextBox();
			this.username_label = new System.Windows.Forms.Label();
			this.username = new System.Windows.Forms.TextBox();
			this.helpbox = new System.Windows.Forms.GroupBox();
			this.help = new System.Windows.Forms.Label();
			this.home = new System.Windows.Forms.ComboBox();
			this.edituserpanel.SuspendLayout();
			this.prefixbox.SuspendLayout();
			this.optiongroup.SuspendLayout();
			this.helpbox.SuspendLayout();
			this.SuspendLayout();
			// 
			// user
			// 
			this.user.FullRowSelect = true;
			this.user.HotTracking = true;
			this.user.ImageIndex = -1;
			this.user.Location = new System.Drawing.Point(8, 8);
			this.user.Name = "user";
			this.user.SelectedImageIndex = -1;
			this.user.Size = new System.Drawing.Size(272, 384);
			this.user.TabIndex = 4;
			this.user.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.user_AfterSelect);
			// 
			// edituserpanel
			// 
			this.edituserpanel.Controls.Add(this.home);
			this.edituserpanel.Controls.Add(this.actionsButton);
			this.edituserpanel.Controls.Add(this.homevar);
			this.edituserpanel.Controls.Add(this.removeuser);
			this.edituserpanel.Controls.Add(this.prefixbox);
			this.edituserpanel.Controls.Add(this.save_button);
			this.edituserpanel.Controls.Add(this.optiongroup);
			this.edituserpanel.Controls.Add(this.label1);
			this.edituserpanel.Controls.Add(this.password_label);
			this.edituserpanel.Controls.Add(this.password);
			this.edituserpanel.Controls.Add(this.username_label);
			this.edituserpanel.Controls.Add(this.username);
			this.edituserpanel.Location = new System.Drawing.Point(288, 8);
			this.edituserpanel.Name = "edituserpanel";
			this.edituserpanel.Size = new System.Drawing.Size(336, 248);
			this.edituserpanel.TabIndex = 5;
			this.edituserpanel.TabStop = false;
			this.edituserpanel.Text = "User Information";
			// 
			// actionsButton
			// 
			this.actionsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.actionsButton.Location = new System.Drawing.Point(152, 188);
			this.actionsButton.Name = "actionsButton";
			this.actionsButton.Size = new System.Drawing.Size(176, 23);
			this.actionsButton.TabIndex = 15;
			this.actionsButton.Text = "&Actions...";
			this.actionsButton.Click += new System.EventHandler(this.actionsButton_Click);
			this.actionsButton.MouseHover += new System.EventHandler(this.actionsButton_MouseHover);
			// 
			// homevar
			// 
			this.homevar.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.homevar.Location = new System.Drawing.Point(304, 80);
			this.homevar.Name = "homevar";
			this.homevar.Size = new System.Drawing.Size(20, 20);
			this.homevar.TabIndex = 14;
			this.homevar.Text = "%";
			this.homevar.Click += new System.EventHandler(this.homevar_Click);
			this.homevar.MouseHover += new System.EventHandler(this.homevar_MouseHover);
			// 
			// removeuser
			// 
			this.removeuser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.removeuser.Location = new System.Drawing.Point(256, 216);
			this.removeuser.Name = "removeuser";
			this.removeuser.Size = new System.Drawing.Size(72, 25);
			this.removeuser.TabIndex = 13;
			this.removeuser.Text = "&Reset";
			this.removeuser.Click += new System.EventHandler(this.removeuser_Click);
			this.removeuser.MouseHover += new System.EventHandler(this.removeuser_MouseHover);
			// 
			// prefixbox
			// 
			this.prefixbox.Controls.Add(this.prefixvar);
			this.prefixbox.Controls.Add(this.prefix);
			this.prefixbox.Controls.Add(this.enableprefix);
			this.prefixbox.Controls.Add(this.forceprefix);
			this.prefixbox.Location = new System.Drawing.Point(152, 112);
			this.prefixbox.Name = "prefixbox";
			this.prefixbox.Size = new System.Drawing.Size(176, 72);
			this.prefixbox.TabIndex = 12;
			this.prefixbox.TabStop = false;
			this.prefixbox.Text = "Prefix";
			// 
			// prefixvar
			// 
			this.prefixvar.Enabled = false;
			this.prefixvar.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.prefixvar.Location = new System.Drawing.Point(144, 16);
			this.prefixvar.Name = "prefixvar";
			this.prefixvar.Size = new System.Drawing.Size(20, 20);
			this.prefixvar.TabIndex = 15;
			this.prefixvar.Text = "%";
			this.prefixvar.Click += new System.EventHandler(this.prefixvar_Click);
			this.prefixvar.MouseHover += new System.EventHandler(this.prefixvar_MouseHover);
			// 
			// prefix
			// 
			this.prefix.Enabled = false;
			this.prefix.Location = new System.Drawing.Point(8, 16);
			this.prefix.Name = "prefix";
			this.prefix.Size = new System.Drawing.Size(128, 20);
			this.prefix.TabIndex = 6;
			this.prefix.Text = "";
			this.prefix.MouseHover += new System.EventHandler(this.prefix_MouseHover);
			// 
			// enableprefix
			// 
			this.enableprefix.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.enableprefix.Location = new System.Drawing.Point(8, 40);
			this.enableprefix.Name = "enableprefix";
			this.enableprefix.Size = new System.Drawing.Size(64, 24);
			this.enableprefix.TabIndex = 8;
			this.enableprefix.Text = "Enable";
			this.enableprefix.MouseHover += new System.EventHandler(this.enableprefix_MouseHover);
			this.enableprefix.CheckedChanged += new System.EventHandler(this.enableprefix_CheckedChanged);
			// 
			// forceprefix
			// 
			this.forceprefix.Enabled = false;
			this.forceprefix.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.forceprefix.Location = new System.Drawing.Point(72, 40);
			this.forceprefix.Name = "forceprefix";
			this.forceprefix.Size = new System.Drawing.Size(56, 24);
			this.forceprefix.TabIndex = 9;
			this.forceprefix.Text = "Force";
			this.forceprefix.MouseHover += new System.EventHandler(this.forceprefix_MouseHover);
			// 
			// save_button
			// 
			this.save_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.save_button.Location = new System.Drawing.Point(152, 216);
			this.save_button.Name = "save_button";
			this.save_button.Size = new System.Drawing.Size(100, 25);
			this.save_button.TabIndex = 11;
			this.save_button.Text = "&Save";
			this.save_button.Click += new System.EventHandler(this.save_button_Click);
			this.save_button.MouseHover += new System.EventHandler(this.save_button_MouseHover);
			// 
			// optiongroup
			// 
			this.optiongroup.Controls.Add(this.directoryListings);
			this.optiongroup.Controls.Add(this.log);
			this.optiongroup.Controls.Add(this.overwrite);
			this.optiongroup.Controls.Add(this.createpath);
			this.optiongroup.Controls.Add(this.enableWFTE1Folders);
			this.optiongroup.Location = new System.Drawing.Point(8, 112);
			this.optiongroup.Name = "optiongroup";
			this.optiongroup.Size = new System.Drawing.Size(136, 128);
			this.optiongroup.TabIndex = 10;
			this.optiongroup.TabStop = false;
			this.optiongroup.Text = "Options";
			// 
			// directoryListings
			// 
			this.directoryListings.Checked = true;
			this.directoryListings.CheckState = System.Windows.Forms.CheckState.Checked;
			this.directoryListings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.directoryListings.Location = new System.Drawing.Point(16, 102);
			this.directoryListings.Name = "directoryListings";
			this.directoryListings.Size = new System.Drawing.Size(104, 22);
			this.directoryListings.TabIndex = 3;
			this.directoryListings.Text = "Directory Lists";
			this.directoryListings.MouseHover += new System.EventHandler(this.directory_MouseHover);
			// 
			// log
			// 
			this.log.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.log.Location = new System.Drawing.Point(16, 80);
			this.log.Name = "log";
			this.log.TabIndex = 2;
			this.log.Text = "Log Commands";
			this.log.MouseHover += new System.EventHandler(this.log_MouseHover);
			// 
			// overwrite
			// 
			this.overwrite.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.overwrite.Location = new System.Drawing.Point(16, 36);
			this.overwrite.Name = "overwrite";
			this.overwrite.TabIndex = 1;
			this.overwrite.Text = "Overwrite";
			this.overwrite.MouseHover += new System.EventHandler(this.overwrite_MouseHover);
			// 
			// createpath
			// 
			this.createpath.Checked = true;
			this.createpath.CheckState = System.Windows.Forms.CheckState.Checked;
			this.createpath.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.createpath.Location = new System.Drawing.Point(16, 14);
			this.createpath.Name = "createpath";
			this.createpath.TabIndex = 0;
			this.createpath.Text = "Create Paths";
			this.createpath.MouseHover += new System.EventHandler(this.createpath_MouseHover);
			// 
			// enableWFTE1Folders
			// 
			this.enableWFTE1Folders.Checked = true;
			this.enableWFTE1Folders.CheckState = System.Windows.Forms.CheckState.Checked;
			this.enableWFTE1Folders.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.enableWFTE1Folders.Location = new System.Drawing.Point(16, 58);
			this.enableWFTE1Folders.Name = "enableWFTE1Folders";
			this.enableWFTE1Folders.Size = new System.Drawing.Size(112, 24);
			this.enableWFTE1Folders.TabIndex = 4;
			this.enableWFTE1Folders.Text = "WFT-E1 Folders";
			this.enableWFTE1Folders.MouseHover += new System.EventHandler(this.enableWFTE1Folders_MouseHover);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 80);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 24);
			this.label1.TabIndex = 5;
			this.label1.Text = "Home Directory";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// password_label
			// 
			this.password_label.Location = new System.Drawing.Point(8, 48);
			this.password_label.Name = "password_label";
			this.password_label.Size = new System.Drawing.Size(64, 24);
			this.password_label.TabIndex = 3;
			this.password_label.Text = "Password";
			this.password_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// password
			// 
			this.password.Location = new System.Drawing.Point(72, 48);
			this.password.Name = "password";
			this.password.PasswordChar = '*';
			this.password.Size = new System.Drawing.Size(256, 20);
			this.password.TabIndex = 2;
			this.password.Text = "";
			this.password.MouseHover += new System.EventHandler(this.password_MouseHover);
			// 
			// username_label
			// 
			this.username_label.Location = new System.Drawing.Point(8, 24);
			this.username_label.Name = "username_label";
			this.username_label.Size = new System.Drawing.Size(64, 24);
			this.username_label.TabIndex = 1;
			this.username_label.Text = "Username";
			this.username_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// username
			// 
			this.username.Location = new System.Drawing.Point(72, 24);
			this.username.Name = "username";
			this.username.Size = new System.Drawing.Size(256, 20);
			this.username.TabIndex = 0;
			this.username.Text = "";
			this.username.MouseHover += new System.EventHandler(this.username_MouseHover);
			// 
			// helpbox
			// 
			this.helpbox.Controls.Add(this.help);
			this.helpbox.Location = new System.Drawing.Point(288, 256);
			this.helpbox.Name = "helpbox";
			this.helpbox.Size = new System.Drawing.Size(336, 136);
			this.helpbox.TabIndex = 6;
			this.helpbox.TabStop = false;
			this.helpbox.Text = "Help";
			// 
			// help
			// 
			this.help.Location = new System.Drawing.Point(8, 16);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(320, 112);
			this.help.TabIndex = 0;
			this.help.Text = "Place mouse over a field for a detailed description.";
			// 
			// home
			// 
			this.home.Items.AddRange(new object[] {
														  "Default (Based on Username)",
														  "Date Tree (Year/Month/Day)",
														  "Daily Folders",
														  "Directly in Root Folder",
														  "My Pictures",
														  "Desktop",
														  "Custom"});
			this.home.Location = new System.Drawing.Point(96, 80);
			this.home.Name = "home";
			this.home.Size = new System.Drawing.Size(200, 21);
			this.home.TabIndex = 17;
			this.home.Text = "%user%/";
			this.home.SelectedValueChanged += new System.EventHandler(this.home_SelectedValueChanged);
			// 
			// userlist
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(626, 398);
			this.Controls.Add(this.helpbox);
			this.Controls.Add(this.edituserpanel);
			this.Controls.Add(this.user);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "userlist";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit User Profiles";
			this.Load += new System.EventHandler(this.userlist_Load);
			this.edituserpanel.ResumeLayout(false);
			this.prefixbox.ResumeLayout(false);
			this.optiongroup.ResumeLayout(false);
			this.helpbox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Also called with null arguments after a save or delete to rebuild the tree from the
		/// files now on disk.
		/// </summary>
		private void userlist_Load(object sender, System.EventArgs e)
		{
			user.BeginUpdate();

			// load the current list of users user.
			string[] files = System.IO.Directory.GetFiles(".","*.usr");
			string name;
			int LastSlash;
			
			// The root is built and filled off-tree, then swapped in after Clear, so reloading
			// never duplicates nodes.
			TreeNode Users = new TreeNode("Local Users");
			Users.Expand();
			newuserNode = new TreeNode("Create new user...",2,2);
			Users.Nodes.Add(newuserNode);

			foreach(string file in files)
			{
				// Strips the folder and extension, e.g. ".\bob.usr": LastSlash = 2, ".usr" starts
				// at 5, so Substring(2, 3) gives "bob".
				LastSlash = file.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1;
				name = file.Substring(LastSlash,  file.LastIndexOf(".usr")-LastSlash);
				TreeNode userNode = new TreeNode(name,1,1);
				Users.Nodes.Add(userNode);
			}

			user.Nodes.Clear();
			user.Nodes.Add(Users);
			// Selecting this node raises AfterSelect, which clears the fields and creates a fresh
			// ConfigureAction.
			user.SelectedNode = newuserNode;
			user.EndUpdate();
		}

		/// <summary>
		/// Nodes are recognised by their text; selecting the root node changes nothing, so the
		/// fields keep their last values.
		/// </summary>
		private void user_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if(user.SelectedNode.Text == "Create new user...")
			{
				edituserpanel.Text = "New User";
				removeuser.Text = "&Reset";
				edituser = null;
				username.Text = "";
				password.Text = "";
				home.Text = "/%user%/";
				prefix.Text = "";
				forceprefix.Checked = false;
				enableprefix.Checked = false;
				createpath.Checked = true;
				overwrite.Checked = false;
				log.Checked = false;
				directoryListings.Checked = true;
				action = new ConfigureAction(null);
				return;
			}
			else if(user.SelectedNode.Text != "Local Users")
			{
				edituserpanel.Text = "Edit "+user.SelectedNode.Text;
				removeuser.Text = "&Remove";
				
				// Loads the profile named by the node; the name is passed with an empty second
				// argument.
				edituser = new ftps.ftpuser(user.SelectedNode.Text, "");

				username.Text = edituser.username;
				password.Text = edituser.realpassword;
				home.Text = edituser.home;
				prefix.Text = edituser.prefix;
				forceprefix.Checked = edituser.forceprefix;
				// The prefix box counts as enabled when a prefix is stored, or when an empty
				// prefix was saved with clearprefix set.
				if(edituser.prefix == "" && !edituser.clearprefix)
				{
					enableprefix.Checked = false;
				}
				else
				{
					enableprefix.Checked = true;
				}
				createpath.Checked = edituser.createpath;
				overwrite.Checked = edituser.overwrite;
				// The check box shows the inverse of the stored removeCanonFolders flag.
				enableWFTE1Folders.Checked = !edituser.removeCanonFolders;
				log.Checked = edituser.log;
				directoryListings.Checked = edituser.directorylistings;
				action = new ConfigureAction(user.SelectedNode.Text);
			}
		}

		private void username_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "The username that will be used to log into the FTP server.";
		}

		private void password_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "The password used to log into the FTP server.";
		}

		private void home_MouseHover(object sender, System.EventArgs e)
		{
			string message = "The home directory that the user will work from, relative to the root directory configured ";
			message += "in the main server setup.  The user can only access directories that are contained within this ";
			message += "path, and is unable to escape the given directory tree.  If an absolute path is entered in this ";
			message += "field it will override the root directory and will be stored on its own.\n\n";
			message += "Variables CAN be used in this field.  Click the % button to select variables from a list.";
			help.Text = message;
		}

		private void homevar_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Select a variable from a list to add to the home field.";
		}

		private void prefix_MouseHover(object sender, System.EventArgs e)
		{
			string message = "The prefix field will replace the 'DSC_' portion of digital camera image filenames.  It is ";
			message += "also available as a variable for other uses.\n\nThis field CAN be used with variables. Click the ";
			message += "% button to select variables from a list.";
            help.Text = message;
		}

		private void prefixvar_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Select a variable from a list to add to the prefix field.";
		}

		private void enableprefix_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Enable the prefix variable.";
		}

		private void forceprefix_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Force the prefix in the user profile, regardless of attempts by the user to apply a manual override.";
		}

		private void createpath_MouseHover(object sender, System.EventArgs e)
		{
			string message = "Automatically generate paths as necessary.  When enabled, the user will be able to change to any ";
			message += "path and the system will make the directories that are requested.  This allows variables to be used to ";
			message += "automatically build directory structures based on factors like date.  Note, it is strongly recomended ";
			message += "that this feature be enabled if you intend to use the %datetree% family of variables as they will ";
			message += "generate several levels of directories on its own.";
			help.Text = message;
		}

		private void overwrite_MouseHover(object sender, System.EventArgs e)
		{
			string message = "Allow files to be overwriten by the user.  When enabled, the server will act like a conventional ";
			message += "FTP server.  However, when disabled it will not allow the user to accidentally overwrite files - when a ";
			message += "user attempts to upload to a filename that already exists on the server, the new file will be renamed.  The ";
			message += "server will automatically detect retransmission attempts and will allow the user to overwrite file fragments ";
			message += "that share the same filename, however it will protect files from being overwriten by other files.";
			help.Text = message;
		}

		private void log_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Log all messages sent or recieved over the control channel to monitor the behaviour of the user.";
		}

		private void directory_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Enable directory listings for users logging in with this account.  When enabled, FTP clients requesting a list of files in the directory will be provided with information on files uploaded durring that session.  When disabled, they will simply be notified that that data is unavailable.";
		}

		private void save_button_MouseHover(object sender, System.EventArgs e)
		{
            if(edituser != null)
			{
				help.Text = "Save the changes to the selected user.";
			}
			else
			{
				help.Text = "Create the new user based on the data entered into this form.";
			}
		}

		private void removeuser_MouseHover(object sender, System.EventArgs e)
		{
			if(edituser != null)
			{
				help.Text = "Remove the selected user from the list of users.";
			}
			else
			{
				help.Text = "Reset the values in the form to their defaults.";
			}
		}

		private void enableWFTE1Folders_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Retain the default folder structure that the WFT-E1 creates.  When disabled, ALMELIX will ignore the /A/DCIM/xxxEOS1D/ portion of the path.  When enabled, ALMELIX will use the full supplied path.\n\nNote - this option only effects WFT-E1 transmitters!";
		}

		/// <summary>
		/// Validation runs first and any failed check or declined prompt returns before any file is
		/// touched.
		/// </summary>
		private void save_button_Click(object sender, System.EventArgs e)
		{
			if(username.Text == "")
			{
				MessageBox.Show("User must have a proper username.", "Username field blank!");
				return;
			}

			// Index 0 is allowed and -1 means absent, so only a %mydocuments% later in the text is
			// refused, e.g. "x/%mydocuments%" gives 2.
			if (home.Text.IndexOf("%mydocuments%") > 0)
			{
				MessageBox.Show("The %mydocuments% variable can only be used at the begining of the home directory.", "Invalid Home Directory");
				return;
			}

			// A rename of an existing user: with no clash the old file is moved to the new name;
			// with a clash the user must confirm, and then the old file is deleted instead.
			if (edituser != null && username.Text != edituser.username)
			{
				if(System.IO.File.Exists(username.Text+".usr") == false)
				{
					System.IO.File.Move(edituser.username+".usr", username.Text+".usr");
				}
				else if(MessageBox.Show("Replace existing user?", username.Text+" already exists", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
				{
					return;
				}
				else
				{
					// the new user's file is written below; the old name goes
					System.IO.File.Delete(edituser.username+".usr");
				}
			}

			// For a new user, an existing file of the same name is only replaced after
			// confirmation.
			if(edituser == null && System.IO.File.Exists(username.Text+".usr") && 
				MessageBox.Show("Replace existing user?", username.Text+" already exists", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
			{
				return;
			}
			
			string prefix;
			bool clearprefix;

			// With the prefix enabled, an empty text sets clearprefix, and Force marks the stored
			// prefix with a leading "*", e.g. "ABC" becomes "*ABC". With it disabled, both are
			// cleared.
			if(enableprefix.Checked)
			{
				prefix = this.prefix.Text;
				clearprefix = (prefix.Length == 0);

				if(forceprefix.Checked)
				{
					prefix = "*"+prefix;
				}
			}
			else
			{
				prefix = "";
				clearprefix = false;
			}

			// The WFT-E1 check box is passed inverted, matching how it is loaded in
			// user_AfterSelect.
			ftps.ftpuser newuser = new ftps.ftpuser(username.Text, password.Text, home.Text, prefix, createpath.Checked, overwrite.Checked, !enableWFTE1Folders.Checked, 
				log.Checked, directoryListings.Checked, clearprefix);

			// test if the home directory is a valid relative path.
			string test = newuser.home.Replace("%user%", username.Text);
			// Substitutes the known folder variables so that only the part of the home path fixed
			// before any other variable is left.
			test = test.Replace("%mydocuments%", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
			test = test.Replace("%mypictures%", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
			test = test.Replace("%mydesktop%", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
			// Cuts at the first remaining variable and back to the last slash before it, e.g.
			// "/photos/%date%/" gives "/photos/", while "%date%/" gives "".
			if (test.IndexOf("%") != -1)
			{
				test = test.Substring(0, test.IndexOf("%"));
				if (test.LastIndexOf("/") != -1)
				{
					test = test.Substring(0, test.LastIndexOf("/") + 1);
				}
				else
				{
					test = "";
				}
			}

			// Leading slashes are removed so the path is treated as relative, e.g. "/photos/"
			// becomes "photos/", and "/" becomes "".
			while (test.Length > 0 && test[0] == '/')
			{
				if (test.Length == 1)
				{
					test = "";
				}
				else
				{
					test = test.Substring(1);
				}
			}

			// Only a non-empty fixed part gets a folder: the home is replaced by that part and its
			// directory, resolved by newuser.path after setserverroot, is created.
			if (test != "")
			{
				ftps.ftpuser.setserverroot();
				newuser.home = test;
				System.IO.Directory.CreateDirectory(newuser.path(""));
			}

			// The actions are moved to the name now in the username box before they are saved, so
			// they follow a renamed or new user.
			if(action != null)
			{
				action.changeUser(username.Text);
				action.saveResults();
			}

			// Rebuilding the tree and selecting the new-user node puts the form back in new-user
			// mode.
			userlist_Load(null, null);

			user.SelectedNode = newuserNode;
		}

		private void removeuser_Click(object sender, System.EventArgs e)
		{

			// In new-user mode the button only resets the fields; these values ("/" home, Create
			// Paths off, Overwrite on) are not the ones AfterSelect uses for a new user.
			if(edituser == null)
			{
				removeuser.Text = "&Reset";
				edituser = null;
				username.Text = "";
				password.Text = "";
				home.Text = "/";
				prefix.Text = "";
				forceprefix.Checked = false;
				enableprefix.Checked = false;
				createpath.Checked = false;
				overwrite.Checked = true;
				log.Checked = false; 
				return;
			}

			// The file is deleted only when the user presses OK; Cancel leaves the file and the
			// fields as they are.
			if(MessageBox.Show("Delete user " + edituser.username + "?", "Remove User", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
			{
				// remove the file
				System.IO.File.Delete(edituser.username+".usr");

				edituser = null;
				removeuser.Text = "&Reset";
				edituser = null;
				username.Text = "";
				password.Text = "";
				home.Text = "/";
				prefix.Text = "";
				forceprefix.Checked = false;
				enableprefix.Checked = false;
				createpath.Checked = false;
				overwrite.Checked = true;
				enableWFTE1Folders.Checked = true;
				log.Checked = false;

				// refresh
				userlist_Load(null, null);
				// Selecting this node again raises AfterSelect, which resets the fields and the
				// actions editor.
				user.SelectedNode = newuserNode;
			}
		}

		/// <summary>
		/// Opens the variablelist dialog modally with the home box passed by reference and disposes
		/// it when it closes.
		/// </summary>
		private void homevar_Click(object sender, System.EventArgs e)
		{
			variablelist list = new variablelist("Home Directory", ref home);
			list.ShowDialog(this);
			list.Dispose();
		}

		private void prefixvar_Click(object sender, System.EventArgs e)
		{
			variablelist list = new variablelist("Prefix", ref prefix);
			list.ShowDialog(this);
			list.Dispose();
		}

		/// <summary>
		/// The prefix text, Force box and variable button are enabled together with the Enable box.
		/// </summary>
		private void enableprefix_CheckedChanged(object sender, System.EventArgs e)
		{
			if(enableprefix.Checked)
			{
				prefix.Enabled = true;
				forceprefix.Enabled = true;
                prefixvar.Enabled = true;
            }
			else
			{
				prefix.Enabled = false;
				forceprefix.Enabled = false;
				prefixvar.Enabled = false;
			}
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// The dialog is shown only once a node has been selected and action has been set.
		/// </summary>
		private void actionsButton_Click(object sender, System.EventArgs e)
		{
			if (action != null)
			{
				action.ShowDialog();
			}
		}

		private void actionsButton_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Allows you to specify actions that will be triggered whenever new images are uploaded or synchronized.  When enabled, ALMELIX runs external programs (such as Photoshop Droplets) that can perform repetitive processing tasks on your images.  This means that you can begin working on your images as soon as you get back to the computer.";
		}

		/// <summary>
		/// Each preset writes its pattern into the last item ("Custom") and selects it, so the box
		/// shows the pattern. E.g. choosing index 1 gives "%year%/%month%/%day%/". That selection
		/// raises this event again, but no branch handles the last index, so it stops.
		/// </summary>
		private void home_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if (home.SelectedIndex == 0)
			{
				home.Items[home.Items.Count - 1] = "%user%/";
				home.SelectedIndex = home.Items.Count - 1;
			}
			else if (home.SelectedIndex == 1)
			{
				home.Items[home.Items.Count - 1] = "%year%/%month%/%day%/";
				home.SelectedIndex = home.Items.Count - 1;
			}
			else if (home.SelectedIndex == 2)
			{
				home.Items[home.Items.Count - 1] = "%date%/";
				home.SelectedIndex = home.Items.Count - 1;
			}
			else if (home.SelectedIndex == 3)
			{
				home.Items[home.Items.Count - 1] = "";
				home.SelectedIndex = home.Items.Count - 1;
			}
			else if (home.SelectedIndex == 4)
			{
				home.Items[home.Items.Count - 1] = "%mypictures%";
				home.SelectedIndex = home.Items.Count - 1;
			}
			else if (home.SelectedIndex == 5)
			{
				home.Items[home.Items.Count - 1] = "%mydesktop%/ALMELIX Images/";
				home.SelectedIndex = home.Items.Count - 1;
			}
		}
	}
}
