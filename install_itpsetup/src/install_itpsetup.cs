/*
 * Runs after the base installer has copied the files and walks the user through first-time
 * configuration, then launches almelix.exe from the install folder. Install makes the install
 * folder the current directory and writes demo.tkn. It then shows each configuration dialog only
 * when the files that dialog produces are missing. anonymousConfig records its choice purely as
 * the presence or absence of anonymous.cfg. Install reads that file to decide whether
 * add_useraccount is needed. add_useraccount validates the name and builds an ftps.ftpuser,
 * carrying over the settings of any user being edited.
 */
using System;
using System.Configuration.Install;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace install_itpsetup
{
	/// <summary>
	/// This setup project will be executed by Microsoft Installer after the files have been
	/// copied; it walks the user through the initial configuration and then starts
	/// the server.
	/// </summary>
	[System.ComponentModel.RunInstallerAttribute(true)]
	public class initialsetup : System.Configuration.Install.Installer
	{
		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall(savedState);
		}
	
		public override void Install(IDictionary savedState)
		{
			base.Install(savedState);

			// The "assemblypath" parameter is this assembly's full path; its directory plus a
			// trailing separator gives a prefix onto which file names are appended directly, e.g.
			// "C:\App\setup.dll" becomes "C:\App\".
			string newpath = Path.GetDirectoryName(Context.Parameters["assemblypath"]);
			newpath = newpath + Path.DirectorySeparatorChar;

			// Must come before the relative names demo.tkn, setup.cfg and the dialogs' own
			// relative files, which all resolve against this directory.
			Directory.SetCurrentDirectory(newpath);

			// Passing false overwrites any existing demo.tkn rather than appending to it.
			StreamWriter tknwrite = new StreamWriter("demo.tkn",false,Encoding.Unicode);
			tknwrite.WriteLine("TOKEN");
			tknwrite.Close();

			// User setup is skipped entirely once any *.usr file exists in the install folder.
			if(Directory.GetFiles(newpath, "*.usr").Length == 0)
			{
				anonymousConfig doAnon = new anonymousConfig(newpath);
				doAnon.ShowDialog();
				// The account dialog is offered only if the user did not enable anonymous logins
				// in the previous dialog.
				if(File.Exists(newpath + "anonymous.cfg") == false)
				{
					add_useraccount useraccount = new add_useraccount(newpath);
					useraccount.ShowDialog();
				}
			}

			if(File.Exists("setup.cfg") == false)
			{
				selectRoot fileroot = new selectRoot(newpath);
				fileroot.ShowDialog();
			}

			string[] virboxes = Directory.GetFiles(newpath,"default.vir");
			if(virboxes.Length == 0)
			{
				selectAdapter wirelessAdapter = new selectAdapter();
				wirelessAdapter.ShowDialog();
			}

			// fire off the almelix server!
			Process.Start(newpath + "almelix.exe");
		}
	}

	/// <summary>
	/// The anonymous-login setting is the existence of anonymous.cfg in settingsPath; there is no
	/// file content.
	/// </summary>
	public class anonymousConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox allowAnonymous;
		private System.Windows.Forms.Label message;
		private System.Windows.Forms.Panel helpPanel;
		private System.Windows.Forms.Label note;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button continueButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private string settingsPath = "";
		public anonymousConfig(string newpath)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must end with a separator, since "anonymous.cfg" is appended without one.
			settingsPath = newpath;

			// Reflects the current setting so that a rerun shows the existing choice.
			if(File.Exists(settingsPath + "anonymous.cfg"))
			{
				allowAnonymous.Checked = true;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.allowAnonymous = new System.Windows.Forms.CheckBox();
			this.message = new System.Windows.Forms.Label();
			this.helpPanel = new System.Windows.Forms.Panel();
			this.note = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.continueButton = new System.Windows.Forms.Button();
			this.helpPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// allowAnonymous
			// 
			this.allowAnonymous.Location = new System.Drawing.Point(40, 88);
			this.allowAnonymous.Name = "allowAnonymous";
			this.allowAnonymous.Size = new System.Drawing.Size(184, 24);
			this.allowAnonymous.TabIndex = 0;
			this.allowAnonymous.Text = "Allow Anonymous Logins";
			// 
			// message
			// 
			this.message.Location = new System.Drawing.Point(8, 8);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(296, 80);
			this.message.TabIndex = 1;
			this.message.Text = "This server can be configured to accept anonymous logins in addition to conventio" +
				"nal users.  While this makes setup of some devices easier, it is also a potential" +
				" security risk as anyone can log into the server.  By default anonymous logins w" +
				"ill be blocked, however if desired you may enable them at this stage.";
			// 
			// helpPanel
			// 
			this.helpPanel.BackColor = System.Drawing.Color.Black;
			this.helpPanel.Controls.Add(this.note);
			this.helpPanel.Location = new System.Drawing.Point(-8, 152);
			this.helpPanel.Name = "helpPanel";
			this.helpPanel.Size = new System.Drawing.Size(336, 48);
			this.helpPanel.TabIndex = 7;
			// 
			// note
			// 
			this.note.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.note.ForeColor = System.Drawing.Color.White;
			this.note.Location = new System.Drawing.Point(8, 8);
			this.note.Name = "note";
			this.note.Size = new System.Drawing.Size(320, 32);
			this.note.TabIndex = 0;
			this.note.Text = "This setting may be changed at a later date by right clicking on the ALMELIX tray icon" +
				" and selecting \'Configuration...\'.";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancelButton.Location = new System.Drawing.Point(88, 120);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 10;
			this.cancelButton.Text = "Skip";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// continueButton
			// 
			this.continueButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.continueButton.Location = new System.Drawing.Point(168, 120);
			this.continueButton.Name = "continueButton";
			this.continueButton.Size = new System.Drawing.Size(136, 23);
			this.continueButton.TabIndex = 9;
			this.continueButton.Text = "Continue...";
			this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
			// 
			// anonymousConfig
			// 
			this.AcceptButton = this.continueButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(312, 190);
			this.ControlBox = false;
			this.Controls.Add(this.helpPanel);
			this.Controls.Add(this.message);
			this.Controls.Add(this.allowAnonymous);
			this.Controls.Add(this.continueButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "anonymousConfig";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ALMELIX 2.0 Installer - Anonymous Logins";
			this.helpPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Skip leaves anonymous.cfg exactly as it was.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void continueButton_Click(object sender, System.EventArgs e)
		{
			if(allowAnonymous.Checked == true)
			{
				// Closing the stream returned by File.Create releases the handle, leaving an empty
				// marker file.
				File.Create(settingsPath + "anonymous.cfg").Close();
			}
			else if((allowAnonymous.Checked == false) && (File.Exists(settingsPath + "anonymous.cfg")) == true)
			{
				File.Delete(settingsPath + "anonymous.cfg");
			}
			this.Close();
		}
	}

	public class add_useraccount : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label instructions;
		private System.Windows.Forms.Label username_label;
		private System.Windows.Forms.TextBox username;
		private System.Windows.Forms.Label password_label;
		private System.Windows.Forms.TextBox password;
		private System.Windows.Forms.Label helpLabel;
		private System.Windows.Forms.Button createuserButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Panel panel1;
		private string path;
		/// <summary>
		/// Set true only when the built user reports authenticated.
		/// </summary>
		public bool valid = false;
		/// <summary>
		/// Null when creating a new user; in edit mode it holds the edited user, and after a
		/// successful click it is replaced by the newly built object.
		/// </summary>
		public ftps.ftpuser user = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public add_useraccount(string filepath)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			path = filepath;
		}

		public add_useraccount() : this("")
		{
			this.Text = "Add User";
		}

		/// <summary>
		/// Edit mode prefills both text boxes from the existing user; the path stays "".
		/// </summary>
		public add_useraccount(ftps.ftpuser edit) : this("")
		{
			this.Text = "Edit User";
			user = edit;
			username.Text = edit.username;
			password.Text = edit.realpassword;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.instructions = new System.Windows.Forms.Label();
			this.username_label = new System.Windows.Forms.Label();
			this.username = new System.Windows.Forms.TextBox();
			this.password_label = new System.Windows.Forms.Label();
			this.password = new System.Windows.Forms.TextBox();
			this.helpLabel = new System.Windows.Forms.Label();
			this.createuserButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// instructions
			// 
			this.instructions.Location = new System.Drawing.Point(8, 8);
			this.instructions.Name = "instructions";
			this.instructions.Size = new System.Drawing.Size(312, 48);
			this.instructions.TabIndex = 0;
			this.instructions.Text = "In order for devices to connect to this server, you must first create a user acco" +
				"unt.  To simplify this process, please enter a username and password in order to" +
				" create your first user.";
			// 
			// username_label
			// 
			this.username_label.Location = new System.Drawing.Point(16, 64);
			this.username_label.Name = "username_label";
			this.username_label.Size = new System.Drawing.Size(64, 16);
			this.username_label.TabIndex = 1;
			this.username_label.Text = "Username:";
			// 
			// username
			// 
			this.username.Location = new System.Drawing.Point(88, 64);
			this.username.Name = "username";
			this.username.Size = new System.Drawing.Size(208, 20);
			this.username.TabIndex = 2;
			this.username.Text = "";
			// 
			// password_label
			// 
			this.password_label.Location = new System.Drawing.Point(16, 88);
			this.password_label.Name = "password_label";
			this.password_label.Size = new System.Drawing.Size(64, 16);
			this.password_label.TabIndex = 3;
			this.password_label.Text = "Password:";
			// 
			// password
			// 
			this.password.Location = new System.Drawing.Point(88, 88);
			this.password.Name = "password";
			this.password.PasswordChar = '*';
			this.password.Size = new System.Drawing.Size(208, 20);
			this.password.TabIndex = 4;
			this.password.Text = "";
			// 
			// helpLabel
			// 
			this.helpLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.helpLabel.ForeColor = System.Drawing.Color.White;
			this.helpLabel.Location = new System.Drawing.Point(8, 8);
			this.helpLabel.Name = "helpLabel";
			this.helpLabel.Size = new System.Drawing.Size(296, 40);
			this.helpLabel.TabIndex = 5;
			this.helpLabel.Text = "This will create a user with default settings.  To modify more advanced settings " +
				"or to create additional users, go to the \'Edit Users...\' option inside of ALMELIX.";
			// 
			// createuserButton
			// 
			this.createuserButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.createuserButton.Location = new System.Drawing.Point(168, 120);
			this.createuserButton.Name = "createuserButton";
			this.createuserButton.Size = new System.Drawing.Size(136, 23);
			this.createuserButton.TabIndex = 6;
			this.createuserButton.Text = "Create User";
			this.createuserButton.Click += new System.EventHandler(this.createuserButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancelButton.Location = new System.Drawing.Point(88, 120);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 7;
			this.cancelButton.Text = "Skip";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Black;
			this.panel1.Controls.Add(this.helpLabel);
			this.panel1.Location = new System.Drawing.Point(0, 152);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(320, 56);
			this.panel1.TabIndex = 8;
			// 
			// add_useraccount
			// 
			this.AcceptButton = this.createuserButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(312, 204);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.createuserButton);
			this.Controls.Add(this.password);
			this.Controls.Add(this.password_label);
			this.Controls.Add(this.username);
			this.Controls.Add(this.username_label);
			this.Controls.Add(this.instructions);
			this.Name = "add_useraccount";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ALMELIX 2.0 Installer - Create First User";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void createuserButton_Click(object sender, System.EventArgs e)
		{
			if(username.Text.Length == 0)
			{
				MessageBox.Show("In order to create a new account a valid username \nmust be supplied.  If you do not wish to create a user \nat this time, please press the Cancel button.","No Username Supplied!");
				return;
			}

			// Slashes are rejected, presumably because the name becomes part of the "<name>.usr"
			// file name.
			char[] notallowed = { '\\', '/' };
			if(username.Text.IndexOfAny(notallowed) != -1)
			{
				MessageBox.Show("The username cannot contain the characters '/' or '\\'.  Please enter another username.","Username contains illegal characters!");
				return;
			}

			ftps.ftpuser old = user;
			if (old == null)
			{
				// A new user gets home "/%user%/", an empty prefix and fixed default flags.
				user = new ftps.ftpuser(username.Text, password.Text, "/%user%/", "", true, false, false, false, false);
			}
			else
			{
				// Edit mode keeps every old setting; forceprefix is passed on as a leading "*" on
				// the prefix, e.g. prefix "img" with forceprefix becomes "*img".
				user = new ftps.ftpuser(username.Text, password.Text, old.home, (old.forceprefix ? "*" : "") + old.prefix, old.createpath, old.overwrite, old.removeCanonFolders, old.log, old.directorylistings, old.clearprefix);
			}
			if (user.authenticated)
			{
				valid = true;
				// The comparison ignores case, so renaming "Bob" to "bob" keeps Bob.usr, while
				// "Bob" to "Ann" deletes Bob.usr.
				if ((old != null) && (String.Compare(old.username, user.username, true) != 0))
				{
					File.Delete(ftps.ftpuser.configpath + old.username + ".usr"); // renamed
				}
			}
			else
			{
				MessageBox.Show("ALMELIX was unable to create the user account at this time.\nPlease try adding a user through the 'Edit Users...' option in ALMELIX.","Error Creating User");
			}
			// Closes on both success and failure; callers check valid.
			this.Close();
		}
	}
}
