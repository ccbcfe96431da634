/*
 * Lets the operator choose whose uploaded images the preview and slideshow show. It is built with
 * the current filter, where an empty array means all users, and on Load fills a checklist from
 * anonymous.cfg and the *.usr files in the working directory, ticking names already in the filter.
 * Apply rewrites users with the ticked names, or an empty array for all users, and sets valid;
 * callers should read users only when valid is true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace engine
{
	/// <summary>
	/// Summary description for IP_MonitoredUsers.
	/// </summary>
	internal class IP_MonitoredUsers : Form
	{
		public string[] users;
		private RadioButton allUsers;
		private RadioButton selectedUsers;
		private CheckedListBox selectedUsersList;
		private Button applyButton;
		private Button cancelButton;
		private LinkLabel userlistHelp;
		private GroupBox usersBox;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Stays false unless Apply succeeds, so a cancelled dialog leaves users as it was passed
		/// in.
		/// </summary>
		public bool valid=false;

		public IP_MonitoredUsers(string[] currentFilter)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			users = currentFilter;
			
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
			this.allUsers = new System.Windows.Forms.RadioButton();
			this.selectedUsers = new System.Windows.Forms.RadioButton();
			this.selectedUsersList = new System.Windows.Forms.CheckedListBox();
			this.applyButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.userlistHelp = new System.Windows.Forms.LinkLabel();
			this.usersBox = new System.Windows.Forms.GroupBox();
			this.usersBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// allUsers
			// 
			this.allUsers.BackColor = System.Drawing.Color.Transparent;
			this.allUsers.Checked = true;
			this.allUsers.Location = new System.Drawing.Point(8, 12);
			this.allUsers.Name = "allUsers";
			this.allUsers.Size = new System.Drawing.Size(216, 24);
			this.allUsers.TabIndex = 0;
			this.allUsers.TabStop = true;
			this.allUsers.Text = "Show images from all users.";
			// 
			// selectedUsers
			// 
			this.selectedUsers.BackColor = System.Drawing.Color.Transparent;
			this.selectedUsers.Location = new System.Drawing.Point(8, 32);
			this.selectedUsers.Name = "selectedUsers";
			this.selectedUsers.Size = new System.Drawing.Size(216, 24);
			this.selectedUsers.TabIndex = 1;
			this.selectedUsers.Text = "Only show images from these users:";
			this.selectedUsers.CheckedChanged += new System.EventHandler(this.selectedUsers_CheckedChanged);
			// 
			// selectedUsersList
			// 
			this.selectedUsersList.BackColor = System.Drawing.Color.Black;
			this.selectedUsersList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.selectedUsersList.CheckOnClick = true;
			this.selectedUsersList.Enabled = false;
			this.selectedUsersList.ForeColor = System.Drawing.Color.White;
			this.selectedUsersList.Location = new System.Drawing.Point(24, 56);
			this.selectedUsersList.Name = "selectedUsersList";
			this.selectedUsersList.Size = new System.Drawing.Size(184, 122);
			this.selectedUsersList.TabIndex = 2;
			this.selectedUsersList.ThreeDCheckBoxes = true;
			// 
			// applyButton
			// 
			this.applyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.applyButton.Location = new System.Drawing.Point(152, 208);
			this.applyButton.Name = "applyButton";
			this.applyButton.TabIndex = 3;
			this.applyButton.Text = "Apply";
			this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.Location = new System.Drawing.Point(88, 208);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(56, 23);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// userlistHelp
			// 
			this.userlistHelp.BackColor = System.Drawing.Color.Transparent;
			this.userlistHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.userlistHelp.LinkColor = System.Drawing.Color.White;
			this.userlistHelp.Location = new System.Drawing.Point(184, 184);
			this.userlistHelp.Name = "userlistHelp";
			this.userlistHelp.Size = new System.Drawing.Size(32, 16);
			this.userlistHelp.TabIndex = 14;
			this.userlistHelp.TabStop = true;
			this.userlistHelp.Text = "Help";
			this.userlistHelp.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.userlistHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.userlistHelp_LinkClicked);
			// 
			// usersBox
			// 
			this.usersBox.Controls.Add(this.selectedUsers);
			this.usersBox.Controls.Add(this.selectedUsersList);
			this.usersBox.Controls.Add(this.allUsers);
			this.usersBox.Controls.Add(this.userlistHelp);
			this.usersBox.Location = new System.Drawing.Point(8, 0);
			this.usersBox.Name = "usersBox";
			this.usersBox.Size = new System.Drawing.Size(216, 200);
			this.usersBox.TabIndex = 15;
			this.usersBox.TabStop = false;
			// 
			// IP_MonitoredUsers
			// 
			this.AcceptButton = this.applyButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(232, 236);
			this.ControlBox = false;
			this.Controls.Add(this.usersBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.applyButton);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IP_MonitoredUsers";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Monitor Users";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.IP_MonitoredUsers_Load);
			this.usersBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void IP_MonitoredUsers_Load(object sender, System.EventArgs e)
		{
			bool include;
			int i;
			if (File.Exists("anonymous.cfg"))
			{
				include=true;
				// An empty filter means every user is shown, so each name starts ticked; otherwise
				// only names found in the filter are ticked.
				if (users.Length>0)
				{
					include = false;
					for (i=0;i<users.Length;i++)
					{
						if (users[i]=="anonymous")
						{
							include=true;
							break;
						}
					}
				}
				this.selectedUsersList.Items.Add("anonymous",include);
			}
			string[] usersFiles = Directory.GetFiles(".","*.usr");
			foreach (string file in usersFiles)
			{
				string uname;
				uname = new FileInfo(file).Name;
				// A name that is only the extension is skipped; the files after it are still listed.
				if (uname.Length<=4)
				{
					// if it is short, an error occured.
					continue;
				}
				uname = uname.Substring(0,uname.Length-4); //remove .usr

				include=true;
				if (users.Length>0)
				{
					include = false;
					for (i=0;i<users.Length;i++)
					{
						if (uname==users[i])
						{
							include=true;
							break;
						}
					}
				}
				this.selectedUsersList.Items.Add(uname,include);
			}
			if (users.Length>0)
			{
				// Setting this raises CheckedChanged, which enables the checklist.
				this.selectedUsers.Checked=true;
			}
		}

		private void applyButton_Click(object sender, System.EventArgs e)
		{
			// An empty list means all users, so ticking none under this option is refused and the
			// dialog stays open.
			if (this.selectedUsers.Checked && this.selectedUsersList.CheckedItems.Count==0)
			{
				MessageBox.Show("You must select at least one user for the preview" +
					" mode to function.","No users selected!");
			}
			else
			{
				if (this.selectedUsers.Checked)
				{
					users = new string[this.selectedUsersList.CheckedItems.Count];
					for (int i=0;i<users.Length;i++)
					{
						users[i] = (string)this.selectedUsersList.CheckedItems[i];
					}
				}
				else
				{
					users = new string[]{};
				}
				this.valid=true;
				this.Close();
			}
		}

		private void selectedUsers_CheckedChanged(object sender, System.EventArgs e)
		{
			this.selectedUsersList.Enabled = this.selectedUsers.Checked;
			if (!this.selectedUsers.Checked) 
			{
				// Only clears the highlighted row; tick marks are kept, but Apply ignores them
				// while all users is selected.
				this.selectedUsersList.SelectedIndex=-1;
			}
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void userlistHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			MessageBox.Show("This dialog allows you to specify the users that you would like to " +
				"monitor with the preview and slideshow subsystems.  " +
				"Images uploaded by the selected user will be shown in the " +
				"preview and slideshow modes while unselected users will not be shown.  This " +
				"allows you to monitor the work of specific shooters without having to " +
				"manually skip images comming in from others.",
				"Monitor Users Help");
		}
	}
}
