/*
 * Shows a dialog that edits the server's startup settings, reading them from setup.cfg in the
 * current working directory when it is built and writing them back when OK is confirmed. The
 * constructor first applies the in-memory threshold from ftps.ftpuser, then lets lines of
 * setup.cfg override the root, autostart, threshold and port values. The OK handler checks the
 * threshold, asks for confirmation, and rewrites setup.cfg with only the values that differ from
 * their defaults. It then creates or deletes anonymous.cfg, whose existence alone marks anonymous
 * logins as allowed. Mouse-hover handlers put explanatory text into the help label.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
namespace ftps_tray
{
	/// <summary>
	/// Summary description for serverconfig.
	/// </summary>
	public class serverconfig : System.Windows.Forms.Form
	{
		private ftps.ftp_server server;
		private System.Windows.Forms.Label rootlabel;
		private System.Windows.Forms.TextBox root;
		private System.Windows.Forms.CheckBox runatstartup;
		private System.Windows.Forms.Button okay;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.GroupBox helpbox;
		private System.Windows.Forms.GroupBox optionbox;
		private System.Windows.Forms.GroupBox overwrite_box;
		private System.Windows.Forms.Label thresh_label;
		private System.Windows.Forms.Label bytelabel;
		private System.Windows.Forms.CheckBox fullfile;
		private System.Windows.Forms.TextBox threshold;
		private System.Windows.Forms.Label help;
		private System.Windows.Forms.Label portLabel;
		private System.Windows.Forms.NumericUpDown port;
		private System.Windows.Forms.CheckBox default_port;
		private System.Windows.Forms.FolderBrowserDialog selectRoot;
		private System.Windows.Forms.Button exploreButton;
		private System.Windows.Forms.CheckBox allowAnonymous;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public serverconfig(ftps.ftp_server srv)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// fill in the defaults
			server = srv;


			// A nonzero threshold means only part of each file is compared, so the text box is
			// enabled and Entire File is cleared; zero keeps the designer default of full-file
			// comparison.
			if(ftps.ftpuser.equivalencethreshold != 0)
			{
				threshold.Text = ftps.ftpuser.equivalencethreshold.ToString();
				threshold.Enabled = true;
				fullfile.Checked = false;
			}
			// Any failure to open or read setup.cfg, such as a missing file, is swallowed and
			// leaves the values set above.
			try
			{
				StreamReader infile = new StreamReader("setup.cfg");
				string line;
				while((line = infile.ReadLine()) != null)
				{
					// Keys are matched by prefix and the value is the rest of the line, so
					// "root=C:\ftp" gives "C:\ftp"; a later line with the same key overwrites an
					// earlier one.
					if(line.StartsWith("root="))
						root.Text = line.Substring(5);
					else if(line.StartsWith("autostart=0"))
						runatstartup.Checked = false;
					else if(line.StartsWith("equivthresh="))
					{
						// "equivthresh=" is 12 characters long; a value of "0" keeps full-file
						// mode, and any other text is shown as is without parsing.
						string temp= line.Substring(12);
						if(temp != "0")
						{
							threshold.Text = temp;
							threshold.Enabled = true;
							fullfile.Checked = false;
						}
					}
					else if(line.StartsWith("port=") && line.Length > 5)
					{
						try
						{
							// A value that does not parse as an integer is ignored, leaving
							// Default checked and the port at 21.
							int temp = int.Parse(line.Substring(5));
							if(temp != 21)
							{
								// Clearing Default fires default_port_CheckedChanged, which
								// enables the spinner before its value is set.
								default_port.Checked = false;
								port.Value = temp;
							}
						}
						catch{}
					}
				}

				infile.Close();
			}
			catch{}

			// The contents of anonymous.cfg are never read; only whether the file exists matters.
			if(File.Exists("anonymous.cfg"))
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(serverconfig));
			this.rootlabel = new System.Windows.Forms.Label();
			this.root = new System.Windows.Forms.TextBox();
			this.runatstartup = new System.Windows.Forms.CheckBox();
			this.okay = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.helpbox = new System.Windows.Forms.GroupBox();
			this.help = new System.Windows.Forms.Label();
			this.optionbox = new System.Windows.Forms.GroupBox();
			this.exploreButton = new System.Windows.Forms.Button();
			this.default_port = new System.Windows.Forms.CheckBox();
			this.port = new System.Windows.Forms.NumericUpDown();
			this.portLabel = new System.Windows.Forms.Label();
			this.overwrite_box = new System.Windows.Forms.GroupBox();
			this.fullfile = new System.Windows.Forms.CheckBox();
			this.bytelabel = new System.Windows.Forms.Label();
			this.threshold = new System.Windows.Forms.TextBox();
			this.thresh_label = new System.Windows.Forms.Label();
			this.selectRoot = new System.Windows.Forms.FolderBrowserDialog();
			this.allowAnonymous = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.helpbox.SuspendLayout();
			this.optionbox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.port)).BeginInit();
			this.overwrite_box.SuspendLayout();
			this.SuspendLayout();
			// 
			// rootlabel
			// 
			this.rootlabel.Location = new System.Drawing.Point(8, 16);
			this.rootlabel.Name = "rootlabel";
			this.rootlabel.Size = new System.Drawing.Size(72, 23);
			this.rootlabel.TabIndex = 0;
			this.rootlabel.Text = "Root Folder:";
			this.rootlabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.rootlabel.MouseHover += new System.EventHandler(this.root_MouseHover);
			// 
			// root
			// 
			this.root.Location = new System.Drawing.Point(80, 16);
			this.root.Name = "root";
			this.root.Size = new System.Drawing.Size(170, 20);
			this.root.TabIndex = 1;
			this.root.Text = "";
			this.root.MouseHover += new System.EventHandler(this.root_MouseHover);
			// 
			// runatstartup
			// 
			this.runatstartup.Checked = true;
			this.runatstartup.CheckState = System.Windows.Forms.CheckState.Checked;
			this.runatstartup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.runatstartup.Location = new System.Drawing.Point(80, 64);
			this.runatstartup.Name = "runatstartup";
			this.runatstartup.Size = new System.Drawing.Size(152, 24);
			this.runatstartup.TabIndex = 2;
			this.runatstartup.Text = "Start server automatically";
			this.runatstartup.MouseHover += new System.EventHandler(this.runatstartup_MouseHover);
			// 
			// okay
			// 
			this.okay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okay.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okay.Location = new System.Drawing.Point(128, 338);
			this.okay.Name = "okay";
			this.okay.TabIndex = 3;
			this.okay.Text = "&OK";
			this.okay.Click += new System.EventHandler(this.okay_Click);
			// 
			// cancel
			// 
			this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancel.Location = new System.Drawing.Point(208, 338);
			this.cancel.Name = "cancel";
			this.cancel.TabIndex = 4;
			this.cancel.Text = "&Cancel";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// helpbox
			// 
			this.helpbox.Controls.Add(this.help);
			this.helpbox.Location = new System.Drawing.Point(0, 184);
			this.helpbox.Name = "helpbox";
			this.helpbox.Size = new System.Drawing.Size(288, 152);
			this.helpbox.TabIndex = 5;
			this.helpbox.TabStop = false;
			this.helpbox.Text = "Help";
			// 
			// help
			// 
			this.help.Location = new System.Drawing.Point(8, 16);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(272, 128);
			this.help.TabIndex = 0;
			this.help.Text = "Suspend your mouse over a field for a detailed description.";
			// 
			// optionbox
			// 
			this.optionbox.Controls.Add(this.label1);
			this.optionbox.Controls.Add(this.exploreButton);
			this.optionbox.Controls.Add(this.default_port);
			this.optionbox.Controls.Add(this.port);
			this.optionbox.Controls.Add(this.portLabel);
			this.optionbox.Controls.Add(this.root);
			this.optionbox.Controls.Add(this.runatstartup);
			this.optionbox.Controls.Add(this.rootlabel);
			this.optionbox.Controls.Add(this.allowAnonymous);
			this.optionbox.Location = new System.Drawing.Point(0, 0);
			this.optionbox.Name = "optionbox";
			this.optionbox.Size = new System.Drawing.Size(288, 112);
			this.optionbox.TabIndex = 6;
			this.optionbox.TabStop = false;
			this.optionbox.Text = "Options";
			// 
			// exploreButton
			// 
			this.exploreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.exploreButton.ForeColor = System.Drawing.Color.Transparent;
			this.exploreButton.Image = ((System.Drawing.Image)(resources.GetObject("exploreButton.Image")));
			this.exploreButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.exploreButton.Location = new System.Drawing.Point(256, 16);
			this.exploreButton.Name = "exploreButton";
			this.exploreButton.Size = new System.Drawing.Size(24, 20);
			this.exploreButton.TabIndex = 7;
			this.exploreButton.Click += new System.EventHandler(this.exploreButton_Click);
			this.exploreButton.MouseHover += new System.EventHandler(this.exploreButton_MouseHover);
			// 
			// default_port
			// 
			this.default_port.Checked = true;
			this.default_port.CheckState = System.Windows.Forms.CheckState.Checked;
			this.default_port.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.default_port.Location = new System.Drawing.Point(160, 38);
			this.default_port.Name = "default_port";
			this.default_port.Size = new System.Drawing.Size(88, 24);
			this.default_port.TabIndex = 5;
			this.default_port.Text = "Default";
			this.default_port.MouseHover += new System.EventHandler(this.portDefault_MouseHover);
			this.default_port.CheckedChanged += new System.EventHandler(this.default_port_CheckedChanged);
			// 
			// port
			// 
			this.port.Enabled = false;
			this.port.Location = new System.Drawing.Point(80, 40);
			this.port.Maximum = new System.Decimal(new int[] {
																 65535,
																 0,
																 0,
																 0});
			this.port.Minimum = new System.Decimal(new int[] {
																  1,
																  0,
																  0,
																  0});
			this.port.Name = "port";
			this.port.Size = new System.Drawing.Size(72, 20);
			this.port.TabIndex = 4;
			this.port.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.port.Value = new System.Decimal(new int[] {
															   21,
															   0,
															   0,
															   0});
			// 
			// portLabel
			// 
			this.portLabel.Location = new System.Drawing.Point(8, 40);
			this.portLabel.Name = "portLabel";
			this.portLabel.Size = new System.Drawing.Size(72, 23);
			this.portLabel.TabIndex = 3;
			this.portLabel.Text = "Port:";
			this.portLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.portLabel.MouseHover += new System.EventHandler(this.port_MouseHover);
			// 
			// overwrite_box
			// 
			this.overwrite_box.Controls.Add(this.fullfile);
			this.overwrite_box.Controls.Add(this.bytelabel);
			this.overwrite_box.Controls.Add(this.threshold);
			this.overwrite_box.Controls.Add(this.thresh_label);
			this.overwrite_box.Location = new System.Drawing.Point(0, 112);
			this.overwrite_box.Name = "overwrite_box";
			this.overwrite_box.Size = new System.Drawing.Size(288, 72);
			this.overwrite_box.TabIndex = 7;
			this.overwrite_box.TabStop = false;
			this.overwrite_box.Text = "Overwrite Protection";
			// 
			// fullfile
			// 
			this.fullfile.Checked = true;
			this.fullfile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.fullfile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.fullfile.Location = new System.Drawing.Point(128, 40);
			this.fullfile.Name = "fullfile";
			this.fullfile.TabIndex = 3;
			this.fullfile.Text = "Entire File";
			this.fullfile.MouseHover += new System.EventHandler(this.fullfile_MouseHover);
			this.fullfile.CheckedChanged += new System.EventHandler(this.fullfile_CheckedChanged);
			// 
			// bytelabel
			// 
			this.bytelabel.Location = new System.Drawing.Point(240, 16);
			this.bytelabel.Name = "bytelabel";
			this.bytelabel.Size = new System.Drawing.Size(40, 23);
			this.bytelabel.TabIndex = 2;
			this.bytelabel.Text = "Bytes";
			this.bytelabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bytelabel.MouseHover += new System.EventHandler(this.threshold_MouseHover);
			// 
			// threshold
			// 
			this.threshold.Enabled = false;
			this.threshold.Location = new System.Drawing.Point(128, 16);
			this.threshold.Name = "threshold";
			this.threshold.Size = new System.Drawing.Size(112, 20);
			this.threshold.TabIndex = 1;
			this.threshold.Text = "0";
			this.threshold.MouseHover += new System.EventHandler(this.threshold_MouseHover);
			// 
			// thresh_label
			// 
			this.thresh_label.Location = new System.Drawing.Point(8, 16);
			this.thresh_label.Name = "thresh_label";
			this.thresh_label.Size = new System.Drawing.Size(128, 23);
			this.thresh_label.TabIndex = 0;
			this.thresh_label.Text = "Equivalence Threshold:";
			this.thresh_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.thresh_label.MouseHover += new System.EventHandler(this.threshold_MouseHover);
			// 
			// selectRoot
			// 
			this.selectRoot.Description = "Select the location where you would like ALMELIX to place the image files uploaded " +
				"to the server.  The home directories of your users will be placed inside of thi" +
				"s directory.";
			// 
			// allowAnonymous
			// 
			this.allowAnonymous.Location = new System.Drawing.Point(80, 84);
			this.allowAnonymous.Name = "allowAnonymous";
			this.allowAnonymous.Size = new System.Drawing.Size(152, 24);
			this.allowAnonymous.TabIndex = 8;
			this.allowAnonymous.Text = "Allow Anonymous Logins";
			this.allowAnonymous.MouseHover += new System.EventHandler(this.allowAnonymous_MouseHover);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 66);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 9;
			this.label1.Text = "General:";
			// 
			// serverconfig
			// 
			this.AcceptButton = this.okay;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(292, 366);
			this.ControlBox = false;
			this.Controls.Add(this.overwrite_box);
			this.Controls.Add(this.optionbox);
			this.Controls.Add(this.helpbox);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.okay);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "serverconfig";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Configure Server";
			this.helpbox.ResumeLayout(false);
			this.optionbox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.port)).EndInit();
			this.overwrite_box.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void okay_Click(object sender, System.EventArgs e)
		{
			// The threshold is checked only in partial mode; long.Parse rejects text such as "abc"
			// or an empty box, and the dialog stays open for correction.
			if(!fullfile.Checked)
			{
				try
				{
					long.Parse(threshold.Text);
				}
				catch(Exception)
				{
					MessageBox.Show("This field requires an integer value.", "Invalid Equivalence Threshold Value");
					return;
				}
			}

			DialogResult dr = MessageBox.Show("These changes will NOT take effect until the server is reopened.  Exit and restart the server at your earliest convenience.", "Configuration Changes", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			// Choosing Cancel on the warning leaves both files untouched and keeps the dialog
			// open.
			if(dr != DialogResult.Cancel)
			{
				try
				{
					// Passing false overwrites the whole file, so any key not written here is
					// absent on the next load.
					StreamWriter outfile = new StreamWriter("setup.cfg", false);
					// A root of "/" is left out, but an empty root is still written as "root=".
					if(root.Text != "/")
						outfile.WriteLine("root=" + root.Text);
					// In partial mode a threshold of 102400 is left out; full-file mode writes an
					// explicit 0, which the constructor reads back as Entire File checked.
					if(fullfile.Checked == false && threshold.Text != "102400")
						outfile.WriteLine("equivthresh="+threshold.Text);
					else if(fullfile.Checked == true)
						outfile.WriteLine("equivthresh=0");
					if(runatstartup.Checked==false)
						outfile.WriteLine("autostart=0");
					// Port 21, or Default checked, writes no port line, and the constructor then
					// keeps Default checked.
					if(default_port.Checked == false && port.Value != 21)
						outfile.WriteLine("port=" + port.Value);
					outfile.Close();
				}
				catch(Exception ex)
				{
					// A write failure is reported but does not stop the anonymous-login step or
					// the close.
					MessageBox.Show("Error: " + ex.Message, "Unable to write settings to setup.cfg file");
				}
				// configure annonymous access
				try
				{
					// File.Create returns an open stream, which is closed at once so that an empty
					// file is left behind.
					if(allowAnonymous.Checked && !File.Exists("anonymous.cfg"))
						File.Create("anonymous.cfg").Close();
					else if(!allowAnonymous.Checked && File.Exists("anonymous.cfg"))
						File.Delete("anonymous.cfg");
				}
				catch
				{
					MessageBox.Show("Unable to configure anonymous login.", "Error");
				}
				// The dialog closes even if either step above reported an error.
				this.Close();
			}
		}

		private void cancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void fullfile_CheckedChanged(object sender, System.EventArgs e)
		{
			if(fullfile.Checked == true)
				threshold.Enabled = false;
			else
				threshold.Enabled = true;
		}

		/// <summary>
		/// Checking Default resets the spinner to 21, so a later save writes no port line.
		/// </summary>
		private void default_port_CheckedChanged(object sender, System.EventArgs e)
		{
			if(default_port.Checked == true)
			{
				port.Value = 21;
				port.Enabled = false;
			}
			else
				port.Enabled = true;
		}

		private void exploreButton_Click(object sender, System.EventArgs e)
		{
			// Saving and restoring the working directory keeps the relative paths setup.cfg and
			// anonymous.cfg resolving to the same folder after browsing.
			string dir = Directory.GetCurrentDirectory();
			selectRoot.ShowDialog();
			// An empty selected path leaves the root text as it was.
			if(selectRoot.SelectedPath.Length != 0)
				root.Text = selectRoot.SelectedPath;
			Directory.SetCurrentDirectory(dir);
		}

		/// <summary>
		/// Shared by the root label and the root text box.
		/// </summary>
		private void root_MouseHover(object sender, System.EventArgs e)
		{
			string temp = "The root folder is the directory in which all of the home directories are relative ";
			temp += "to.  This parameter controls the location where files will be stored that are transmited ";
			temp += "from remote clients.  If left blank, the path that the program is run from will be used as ";
			temp += "the root folder.";
			help.Text = temp;
		}

		private void runatstartup_MouseHover(object sender, System.EventArgs e)
		{
			string temp = "Controls whether the server starts to accept clients immediately on being run.  If ";
			temp += "left unchecked, the user will have to manually start the server every time that the program ";
			temp += "is started.";
			help.Text = temp;
		}

		/// <summary>
		/// Shared by the threshold box, its label and the Bytes label.
		/// </summary>
		private void threshold_MouseHover(object sender, System.EventArgs e)
		{
			string temp = "When users enable overwrite protection, the server will automatically check to see if ";
			temp += "any of the prior uploads of the same name were the same file.  This process requires that the ";
			temp += "server open these files one by one and compare the contents until a difference is found.  This ";
			temp += "parameter specifies how many bytes at the begining of the file will be checked before the file ";
			temp += "is accepted.";
			help.Text = temp;

		}

		private void fullfile_MouseHover(object sender, System.EventArgs e)
		{
			string temp = "When users enable overwrite protection, the server will automatically check to see if ";
			temp += "any of the prior uploads of the same name were the same file.  This process requires that the ";
			temp += "server open these files one by one and compare the contents until a difference is found.  If ";
			temp += "this option is checked, the entire contents of the file will be compared to verify that they ";
			temp += "are indeed the same file.  It is recomended that this option be left enabled unless there is ";
			temp += "a shortage of resources, as use of another threshold could result in files being overwriten.";
			help.Text = temp;
		}

		private void port_MouseHover(object sender, System.EventArgs e)
		{
			string temp = "The TCP/IP port that the server should listen for connections on.  This is an advanced ";
			temp += "setting and should normally be left on it's default setting of port 21 (the standard for the ";
			temp += "FTP protocol).  If you have a need for the server to opperate on a non-standard port, this option ";
			temp += "is available.  Please remember that you will also have to reconfigure your clients (including ";
			temp += "cameras) to connect using this port.";
			help.Text = temp;
		}

		private void portDefault_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Use the standard FTP port setting of 21 for maximum compatibility with FTP clients.";
		}

		private void exploreButton_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Click this button to browse for a root folder.";
		}

		private void allowAnonymous_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Allow devices to log into this server anonymously.  This simplifies the setup of some devices but may reduce the security of your setup.";
		}

	}
}
