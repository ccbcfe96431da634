/*
 * Asks the user where received images should be stored and saves the choice as a single "root="
 * line in setup.cfg, in the folder passed to the constructor. Choosing "Other" enables the path
 * box and the Browse button. Browse shows its folder dialog on a separate STA thread and passes
 * the chosen path back to the form's thread. Skip closes the form without writing anything.
 */
using System;
using System.Drawing;
using System.IO;
using System.Timers;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

using wt1c;

namespace install_itpsetup
{
	/// <summary>
	/// Lets the user choose where received images are stored.
	/// </summary>
	public class selectRoot : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label message;
		private System.Windows.Forms.ComboBox predefinedLocations;
		private System.Windows.Forms.TextBox manual;
		private System.Windows.Forms.Button browse;
		private System.Windows.Forms.Panel helpPanel;
		private System.Windows.Forms.Label note;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button continueButton;
		private System.Windows.Forms.FolderBrowserDialog folderBrowse;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Folder prefix for setup.cfg. It is joined to the file name with no separator, so it must
		/// end in one.
		/// </summary>
		private string settingsPath = "";

		public selectRoot(string newpath)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Setting the index fires the change handler, which keeps the manual box and Browse
			// disabled for the default choice.
			predefinedLocations.SelectedIndex = 0;
			settingsPath = newpath;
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
			this.message = new System.Windows.Forms.Label();
			this.predefinedLocations = new System.Windows.Forms.ComboBox();
			this.manual = new System.Windows.Forms.TextBox();
			this.browse = new System.Windows.Forms.Button();
			this.helpPanel = new System.Windows.Forms.Panel();
			this.note = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.continueButton = new System.Windows.Forms.Button();
			this.folderBrowse = new System.Windows.Forms.FolderBrowserDialog();
			this.helpPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// message
			// 
			this.message.Location = new System.Drawing.Point(8, 8);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(320, 64);
			this.message.TabIndex = 0;
			this.message.Text = "Please select the location where you would like images recieved by the server to be stored on your computer.  Any files that come in via FTP or the synchronization feature will be placed in this directory (or a subdirectory specified in a user account).";
			// 
			// predefinedLocations
			// 
			this.predefinedLocations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.predefinedLocations.Items.AddRange(new object[] {
																	 "My Pictures",
																	 "My Documents",
																	 "ALMELIX Program Directory",
																	 "Other (Specify)"});
			this.predefinedLocations.Location = new System.Drawing.Point(8, 80);
			this.predefinedLocations.Name = "predefinedLocations";
			this.predefinedLocations.Size = new System.Drawing.Size(320, 21);
			this.predefinedLocations.TabIndex = 1;
			this.predefinedLocations.SelectedIndexChanged += new System.EventHandler(this.predefinedLocations_SelectedIndexChanged);
			// 
			// manual
			// 
			this.manual.Enabled = false;
			this.manual.Location = new System.Drawing.Point(24, 104);
			this.manual.Name = "manual";
			this.manual.Size = new System.Drawing.Size(240, 20);
			this.manual.TabIndex = 2;
			this.manual.Text = "";
			// 
			// browse
			// 
			this.browse.Enabled = false;
			this.browse.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.browse.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.browse.Location = new System.Drawing.Point(272, 104);
			this.browse.Name = "browse";
			this.browse.Size = new System.Drawing.Size(48, 20);
			this.browse.TabIndex = 3;
			this.browse.Text = "Browse";
			this.browse.Click += new System.EventHandler(this.browse_Click);
			// 
			// helpPanel
			// 
			this.helpPanel.BackColor = System.Drawing.Color.Black;
			this.helpPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.note});
			this.helpPanel.Location = new System.Drawing.Point(0, 160);
			this.helpPanel.Name = "helpPanel";
			this.helpPanel.Size = new System.Drawing.Size(336, 56);
			this.helpPanel.TabIndex = 6;
			// 
			// note
			// 
			this.note.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.note.ForeColor = System.Drawing.Color.White;
			this.note.Location = new System.Drawing.Point(8, 8);
			this.note.Name = "note";
			this.note.Size = new System.Drawing.Size(320, 40);
			this.note.TabIndex = 0;
			this.note.Text = "This step configures the root folder setting in ALMELIX server.  If you would like to" +
				" modify this in the future, select \'Configuration\' in the ALMELIX tray menu.";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancelButton.Location = new System.Drawing.Point(112, 128);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Skip";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// continueButton
			// 
			this.continueButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.continueButton.Location = new System.Drawing.Point(192, 128);
			this.continueButton.Name = "continueButton";
			this.continueButton.Size = new System.Drawing.Size(136, 23);
			this.continueButton.TabIndex = 7;
			this.continueButton.Text = "Continue...";
			this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
			// 
			// folderBrowse
			// 
			this.folderBrowse.Description = "Please select the location where you would like recieved images to be placed.";
			// 
			// selectRoot
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(336, 212);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cancelButton,
																		  this.continueButton,
																		  this.helpPanel,
																		  this.browse,
																		  this.manual,
																		  this.predefinedLocations,
																		  this.message});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "selectRoot";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ALMELIX 2.0 Installer - Select Storage Location";
			this.helpPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void predefinedLocations_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 3 is "Other (Specify)", the only choice that uses a typed or browsed path.
			bool state = (predefinedLocations.SelectedIndex == 3) ? true : false;
			manual.Enabled = state;
			browse.Enabled = state;
		}

		private void browse_Click(object sender, System.EventArgs e)
		{
			System.Threading.Thread browseThread = new System.Threading.Thread(
				new ThreadStart(browse_Execute));
			// FolderBrowserDialog needs a single-threaded apartment, so the worker thread is set
			// to STA before it starts.
			browseThread.SetApartmentState(ApartmentState.STA);
			browseThread.Start();
		}

		private void browse_Execute()
		{
			//Keep the current directory so the dialog cannot change it.
			string currentDirectory = Environment.CurrentDirectory;

			//Gather input; the text box is filled in on the form's own thread
			if(folderBrowse.ShowDialog() == DialogResult.OK)
			{
				// The text box belongs to the form's thread, so the path is set there through
				// BeginInvoke rather than from this worker thread.
				manual.BeginInvoke(new MethodInvoker(browse_Selected));
			}
			Environment.CurrentDirectory = currentDirectory;
		}

		private void browse_Selected()
		{
			manual.Text = folderBrowse.SelectedPath;
		}
		
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void continueButton_Click(object sender, System.EventArgs e)
		{
			//Switchyard.
			string selected = "";
			// Index 2 matches no branch, so it writes "root=" with an empty value. The percent
			// tokens are written as they stand.
			if(predefinedLocations.SelectedIndex == 3)
			{
				selected = manual.Text;
			}
			else if(predefinedLocations.SelectedIndex == 0)
			{
				selected = "%mypictures%";
			}
			else if(predefinedLocations.SelectedIndex == 1)
			{
				selected = "%mydocuments%";
			}

			try{
				StreamWriter outTo = new StreamWriter(settingsPath + "setup.cfg", false, System.Text.Encoding.ASCII);
				outTo.WriteLine("root=" + selected);
				outTo.Close();
			}catch{}
			this.Close();
		}
	}
}
