/*
 * Shows and edits host-name-to-IP-address pairs stored one per line as "name=address" in hosts.cfg
 * in the working directory. On Load the form reads the file into a two-column list view and fills
 * the combo box from the supplied server's connected sessions. Selecting a row copies it into the
 * edit fields and enables Replace and Delete. Create, Replace and Delete change the list view and
 * then rewrite the whole file from it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ftps;

namespace ftps_tray
{
	public class hostlist : System.Windows.Forms.Form
	{
		/// <summary>
		/// Its clientlist supplies the combo box entries, and it is read only in hostlist_Load.
		/// </summary>
		private ftps.ftp_server_info server;

		private System.Windows.Forms.ListView assignedhosts;
		private System.Windows.Forms.GroupBox createhost;

		private System.Windows.Forms.ComboBox connectedclient;
		private System.Windows.Forms.Label ipa_label;
		private System.Windows.Forms.Label hostlabel;
		private System.Windows.Forms.TextBox hostname;
		private System.Windows.Forms.Button create_button;
		private System.Windows.Forms.Button replacebutton;
		private System.Windows.Forms.Button delete_button;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public hostlist( ftp_server_info srvinfo )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Load runs only when the form is shown, so server is set before hostlist_Load uses
			// it.
			server = srvinfo;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(hostlist));
			this.assignedhosts = new System.Windows.Forms.ListView();
			this.createhost = new System.Windows.Forms.GroupBox();
			this.delete_button = new System.Windows.Forms.Button();
			this.replacebutton = new System.Windows.Forms.Button();
			this.create_button = new System.Windows.Forms.Button();
			this.hostname = new System.Windows.Forms.TextBox();
			this.hostlabel = new System.Windows.Forms.Label();
			this.ipa_label = new System.Windows.Forms.Label();
			this.connectedclient = new System.Windows.Forms.ComboBox();
			this.createhost.SuspendLayout();
			this.SuspendLayout();
			// 
			// assignedhosts
			// 
			this.assignedhosts.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.assignedhosts.FullRowSelect = true;
			this.assignedhosts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.assignedhosts.HideSelection = false;
			this.assignedhosts.Location = new System.Drawing.Point(8, 8);
			this.assignedhosts.MultiSelect = false;
			this.assignedhosts.Name = "assignedhosts";
			this.assignedhosts.Size = new System.Drawing.Size(280, 280);
			this.assignedhosts.TabIndex = 5;
			this.assignedhosts.View = System.Windows.Forms.View.Details;
			this.assignedhosts.SelectedIndexChanged += new System.EventHandler(this.assignedhosts_SelectedIndexChanged);
			// 
			// createhost
			// 
			this.createhost.Controls.Add(this.delete_button);
			this.createhost.Controls.Add(this.replacebutton);
			this.createhost.Controls.Add(this.create_button);
			this.createhost.Controls.Add(this.hostname);
			this.createhost.Controls.Add(this.hostlabel);
			this.createhost.Controls.Add(this.ipa_label);
			this.createhost.Controls.Add(this.connectedclient);
			this.createhost.Location = new System.Drawing.Point(8, 288);
			this.createhost.Name = "createhost";
			this.createhost.Size = new System.Drawing.Size(280, 104);
			this.createhost.TabIndex = 1;
			this.createhost.TabStop = false;
			this.createhost.Text = "Create Host";
			// 
			// delete_button
			// 
			this.delete_button.Enabled = false;
			this.delete_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.delete_button.Location = new System.Drawing.Point(192, 72);
			this.delete_button.Name = "delete_button";
			this.delete_button.TabIndex = 4;
			this.delete_button.Text = "&Delete";
			this.delete_button.Click += new System.EventHandler(this.delete_button_Click);
			// 
			// replacebutton
			// 
			this.replacebutton.Enabled = false;
			this.replacebutton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.replacebutton.Location = new System.Drawing.Point(104, 72);
			this.replacebutton.Name = "replacebutton";
			this.replacebutton.TabIndex = 3;
			this.replacebutton.Text = "&Replace";
			this.replacebutton.Click += new System.EventHandler(this.replacebutton_Click);
			// 
			// create_button
			// 
			this.create_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.create_button.Location = new System.Drawing.Point(8, 72);
			this.create_button.Name = "create_button";
			this.create_button.TabIndex = 2;
			this.create_button.Text = "&Create";
			this.create_button.Click += new System.EventHandler(this.create_button_Click);
			// 
			// hostname
			// 
			this.hostname.Location = new System.Drawing.Point(72, 16);
			this.hostname.Name = "hostname";
			this.hostname.Size = new System.Drawing.Size(200, 20);
			this.hostname.TabIndex = 0;
			this.hostname.Text = "";
			// 
			// hostlabel
			// 
			this.hostlabel.Location = new System.Drawing.Point(8, 16);
			this.hostlabel.Name = "hostlabel";
			this.hostlabel.Size = new System.Drawing.Size(64, 23);
			this.hostlabel.TabIndex = 2;
			this.hostlabel.Text = "Host Name:";
			this.hostlabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ipa_label
			// 
			this.ipa_label.Location = new System.Drawing.Point(8, 40);
			this.ipa_label.Name = "ipa_label";
			this.ipa_label.Size = new System.Drawing.Size(64, 23);
			this.ipa_label.TabIndex = 1;
			this.ipa_label.Text = "IP Address:";
			this.ipa_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// connectedclient
			// 
			this.connectedclient.Location = new System.Drawing.Point(72, 40);
			this.connectedclient.Name = "connectedclient";
			this.connectedclient.Size = new System.Drawing.Size(200, 21);
			this.connectedclient.TabIndex = 1;
			// 
			// hostlist
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 396);
			this.Controls.Add(this.createhost);
			this.Controls.Add(this.assignedhosts);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "hostlist";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Configure Local Hosts";
			this.Load += new System.EventHandler(this.hostlist_Load);
			this.createhost.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void hostlist_Load(object sender, System.EventArgs e)
		{
			assignedhosts.BeginUpdate();
			try
			{
				// make sure the file exists
				if(!System.IO.File.Exists("hosts.cfg")){
					// Create returns an open stream, and closing it at once lets the reader below
					// open the empty file.
					System.IO.File.Create("hosts.cfg").Close();
				}

				// read entries into listview
				System.IO.StreamReader fs = new System.IO.StreamReader("hosts.cfg", System.Text.Encoding.ASCII);
				assignedhosts.Columns.Add("Host Name", 140, HorizontalAlignment.Left);
				assignedhosts.Columns.Add("IP Address", 140, HorizontalAlignment.Left);
				String temp;
				while((temp = fs.ReadLine()) != null){
					if(temp.IndexOf("=") == -1) continue;
					String name = temp.Substring(0, temp.IndexOf("="));
					String address = temp.Substring(temp.IndexOf("=") + 1);
					ListViewItem newitem = new ListViewItem(name);
					newitem.SubItems.Add(address);
					assignedhosts.Items.Add(newitem);
				}
				fs.Close();
			}
			catch(Exception)
			{
				// The columns are added here too, so the list keeps its headers when reading
				// fails.
				assignedhosts.Columns.Add("Host Name", 140, HorizontalAlignment.Left);
				assignedhosts.Columns.Add("IP Address", 140, HorizontalAlignment.Left);
				MessageBox.Show("Check permissions in the ALMELIX program directory.", "Could not open Hosts file!");
			}
			assignedhosts.EndUpdate();

			// fill in combobox
			foreach(ftp_session_info sess in server.clientlist)
			{
				connectedclient.Items.Add(sess.remotehost.Substring(0, sess.remotehost.IndexOf(":")) + " [" + sess.username + "]");
			}
		}

		private void assignedhosts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// MultiSelect is false, so at most one row is selected.
			if(assignedhosts.SelectedItems.Count == 0)
			{
				hostname.Text = "";
				connectedclient.Text = "";
				replacebutton.Enabled = false;
				delete_button.Enabled = false;
				return;
			}
			hostname.Text = assignedhosts.SelectedItems[0].Text;
			connectedclient.Text = assignedhosts.SelectedItems[0].SubItems[1].Text;
			replacebutton.Enabled = true;
			delete_button.Enabled = true;
			
		}

		private void create_button_Click(object sender, System.EventArgs e)
		{
			// Keeping only the text before the first space strips the " [user]" suffix, so just
			// the address is stored.
			assignedhosts.Items.Add(hostname.Text).SubItems.Add(connectedclient.Text.Split(' ')[0]);
			savelist();
		}

		private void replacebutton_Click(object sender, System.EventArgs e)
		{
			assignedhosts.SelectedItems[0].Text = hostname.Text;
			assignedhosts.SelectedItems[0].SubItems[1].Text = connectedclient.Text.Split(' ')[0];
			savelist();
		}

		private void delete_button_Click(object sender, System.EventArgs e)
		{
			assignedhosts.Items.Remove(assignedhosts.SelectedItems[0]);
			savelist();
		}

		private void savelist()
		{
			// Passing false overwrites the file, writing items in list order in the format Load
			// parses.
			System.IO.StreamWriter fs = new System.IO.StreamWriter("hosts.cfg", false);
			foreach(ListViewItem item in assignedhosts.Items){
				fs.WriteLine(item.Text + "=" + item.SubItems[1].Text);
			}
			fs.Close();
		}

	}
}
