/*
 * Shows the licence details held by LicencingInfo in a borderless, centred window and offers the
 * licence and demo activation actions. The constructor fills the labels and picks the link
 * captions from two inputs: the serial number, where ulong.MaxValue means no serial, and the
 * edition. The two link handlers call Win2K_ActivationCode and then LicencingInfo.recheckLicence,
 * and close the form on success. They also read, copy, move and delete licence.akf, demo.akf and
 * master.lic by relative path, so they depend on the process's current directory.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using engine;
using engine.KeyGen;

namespace ftps_tray
{
	public class about : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label expires;
		private System.Windows.Forms.Label expiresLabel;
		private System.Windows.Forms.Label companyLabel;
		private System.Windows.Forms.Label company;
		private System.Windows.Forms.Label ownerLabel;
		private System.Windows.Forms.Label owner;
		private System.Windows.Forms.Label betaTag;
		private System.Windows.Forms.Label productKey;
		private System.Windows.Forms.Label versionNumber;
		private System.Windows.Forms.Label serialNumberLabel;
		private System.Windows.Forms.Label productKeyLabel;
		private System.Windows.Forms.Label serialNumber;
		private System.Windows.Forms.PictureBox proImage;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.LinkLabel licenceControl;
		private System.Windows.Forms.OpenFileDialog licenceFile;
		private System.Windows.Forms.LinkLabel activateDemo;
		private System.Windows.Forms.SaveFileDialog saveManualActivations;
		private System.Windows.Forms.OpenFileDialog activationFile;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public about()
		{
			// Must run first, because every label and link field stays null until
			// InitializeComponent creates it.
			InitializeComponent();

			ulong serNum = LicencingInfo.serialNumber;
			// No serial on a Professional edition is shown as DEMO. No serial on any other edition
			// is shown as n/a. Any other value is printed in decimal, for example 123456 shows as
			// "123456".
			if ( serNum == ulong.MaxValue && LicencingInfo.Edition == LicencingInfo.ALMELIXVersion.Professional )
			{
				this.serialNumber.Text = "DEMO";
			}
			else if ( serNum == ulong.MaxValue )
			{
				this.serialNumber.Text = "n/a";
			}
			else
			{
				this.serialNumber.Text = serNum.ToString();
			}

			DateTime expiry = LicencingInfo.Expiry;
			// Both DateTime extremes mean there is no expiry date. A real date is formatted with
			// the current culture's long date pattern.
			if ( expiry == DateTime.MaxValue || expiry == DateTime.MinValue )
			{
				this.expires.Text = "n/a";
			} 
			else
			{
				this.expires.Text = expiry.ToLongDateString();
			}

			// proImage fills the whole 600x405 panel from (0,0), so every edition except Basic
			// gets the full professional background.
			if ( LicencingInfo.Edition == LicencingInfo.ALMELIXVersion.Basic )
			{
				proImage.Visible = false;
			} 
			else
			{
				proImage.Visible = true;
			}

			// When both names are empty, the label holds a single space.
			this.owner.Text = LicencingInfo.firstName + " " + LicencingInfo.lastName;
			this.company.Text = LicencingInfo.company;

			string productKey = LicencingInfo.productKey;
			// An empty key shows n/a rather than a blank field.
			if ( productKey.Length > 0 )
			{
				this.productKey.Text = productKey;
			} 
			else
			{
				this.productKey.Text = "n/a";
			}

			// And last, but definitely not least, update the licence control button...
			if ( serNum == ulong.MaxValue )
			{
				// We've got an unprotected installtion!  Enable Licence Activation...
				licenceControl.Text = "Activate Licence";
			} 
			else if ( LicencingInfo.Edition == LicencingInfo.ALMELIXVersion.Basic )
			{
				// Turn on pro features acgain...
				licenceControl.Text = "Activate Pro Features";
			} 
			else
			{
				// Disable pro features from being displayed...
				licenceControl.Text = "Disable Pro Features";
			}

			// Show the demo button if we're ready to do so...
			if ( serNum == ulong.MaxValue && LicencingInfo.Edition == LicencingInfo.ALMELIXVersion.Basic )
			{
				// The link starts hidden in InitializeComponent, so this is the only state in
				// which it appears: no serial and Basic edition.
				activateDemo.Visible = true;
			}

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit Dispose, not during finalization.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(about));
			this.panel1 = new System.Windows.Forms.Panel();
			this.activateDemo = new System.Windows.Forms.LinkLabel();
			this.licenceControl = new System.Windows.Forms.LinkLabel();
			this.expires = new System.Windows.Forms.Label();
			this.expiresLabel = new System.Windows.Forms.Label();
			this.companyLabel = new System.Windows.Forms.Label();
			this.company = new System.Windows.Forms.Label();
			this.ownerLabel = new System.Windows.Forms.Label();
			this.owner = new System.Windows.Forms.Label();
			this.betaTag = new System.Windows.Forms.Label();
			this.productKey = new System.Windows.Forms.Label();
			this.versionNumber = new System.Windows.Forms.Label();
			this.serialNumberLabel = new System.Windows.Forms.Label();
			this.productKeyLabel = new System.Windows.Forms.Label();
			this.serialNumber = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.Button();
			this.proImage = new System.Windows.Forms.PictureBox();
			this.licenceFile = new System.Windows.Forms.OpenFileDialog();
			this.saveManualActivations = new System.Windows.Forms.SaveFileDialog();
			this.activationFile = new System.Windows.Forms.OpenFileDialog();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.activateDemo);
			this.panel1.Controls.Add(this.licenceControl);
			this.panel1.Controls.Add(this.expires);
			this.panel1.Controls.Add(this.expiresLabel);
			this.panel1.Controls.Add(this.companyLabel);
			this.panel1.Controls.Add(this.company);
			this.panel1.Controls.Add(this.ownerLabel);
			this.panel1.Controls.Add(this.owner);
			this.panel1.Controls.Add(this.betaTag);
			this.panel1.Controls.Add(this.productKey);
			this.panel1.Controls.Add(this.versionNumber);
			this.panel1.Controls.Add(this.serialNumberLabel);
			this.panel1.Controls.Add(this.productKeyLabel);
			this.panel1.Controls.Add(this.serialNumber);
			this.panel1.Controls.Add(this.closeButton);
			this.panel1.Controls.Add(this.proImage);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(600, 405);
			this.panel1.TabIndex = 17;
			// 
			// activateDemo
			// 
			this.activateDemo.ActiveLinkColor = System.Drawing.Color.Black;
			this.activateDemo.DisabledLinkColor = System.Drawing.Color.Silver;
			this.activateDemo.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.activateDemo.LinkColor = System.Drawing.Color.Black;
			this.activateDemo.Location = new System.Drawing.Point(20, 356);
			this.activateDemo.Name = "activateDemo";
			this.activateDemo.Size = new System.Drawing.Size(208, 12);
			this.activateDemo.TabIndex = 32;
			this.activateDemo.TabStop = true;
			this.activateDemo.Text = "Activate Demo";
			this.activateDemo.Visible = false;
			this.activateDemo.VisitedLinkColor = System.Drawing.Color.Black;
			this.activateDemo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.activateDemo_LinkClicked);
			// 
			// licenceControl
			// 
			this.licenceControl.ActiveLinkColor = System.Drawing.Color.Black;
			this.licenceControl.DisabledLinkColor = System.Drawing.Color.Silver;
			this.licenceControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.licenceControl.LinkColor = System.Drawing.Color.Black;
			this.licenceControl.Location = new System.Drawing.Point(20, 368);
			this.licenceControl.Name = "licenceControl";
			this.licenceControl.Size = new System.Drawing.Size(208, 16);
			this.licenceControl.TabIndex = 31;
			this.licenceControl.TabStop = true;
			this.licenceControl.Text = "Activate Licence";
			this.licenceControl.VisitedLinkColor = System.Drawing.Color.Black;
			this.licenceControl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.licenceControl_LinkClicked);
			// 
			// expires
			// 
			this.expires.BackColor = System.Drawing.Color.White;
			this.expires.Location = new System.Drawing.Point(128, 328);
			this.expires.Name = "expires";
			this.expires.Size = new System.Drawing.Size(376, 16);
			this.expires.TabIndex = 30;
			// 
			// expiresLabel
			// 
			this.expiresLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.expiresLabel.Location = new System.Drawing.Point(16, 328);
			this.expiresLabel.Name = "expiresLabel";
			this.expiresLabel.Size = new System.Drawing.Size(100, 16);
			this.expiresLabel.TabIndex = 29;
			this.expiresLabel.Text = "Expires:";
			// 
			// companyLabel
			// 
			this.companyLabel.BackColor = System.Drawing.Color.White;
			this.companyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.companyLabel.Location = new System.Drawing.Point(16, 272);
			this.companyLabel.Name = "companyLabel";
			this.companyLabel.Size = new System.Drawing.Size(100, 16);
			this.companyLabel.TabIndex = 26;
			this.companyLabel.Text = "Company:";
			// 
			// company
			// 
			this.company.BackColor = System.Drawing.Color.White;
			this.company.Location = new System.Drawing.Point(128, 272);
			this.company.Name = "company";
			this.company.Size = new System.Drawing.Size(376, 16);
			this.company.TabIndex = 27;
			// 
			// ownerLabel
			// 
			this.ownerLabel.BackColor = System.Drawing.Color.White;
			this.ownerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ownerLabel.Location = new System.Drawing.Point(16, 256);
			this.ownerLabel.Name = "ownerLabel";
			this.ownerLabel.Size = new System.Drawing.Size(100, 16);
			this.ownerLabel.TabIndex = 24;
			this.ownerLabel.Text = "Owner Name:";
			// 
			// owner
			// 
			this.owner.BackColor = System.Drawing.Color.White;
			this.owner.Location = new System.Drawing.Point(128, 256);
			this.owner.Name = "owner";
			this.owner.Size = new System.Drawing.Size(376, 16);
			this.owner.TabIndex = 25;
			// 
			// betaTag
			// 
			this.betaTag.BackColor = System.Drawing.Color.White;
			this.betaTag.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.betaTag.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
			this.betaTag.Location = new System.Drawing.Point(424, 8);
			this.betaTag.Name = "betaTag";
			this.betaTag.Size = new System.Drawing.Size(112, 16);
			this.betaTag.TabIndex = 19;
			// 
			// productKey
			// 
			this.productKey.BackColor = System.Drawing.Color.White;
			this.productKey.Location = new System.Drawing.Point(128, 304);
			this.productKey.Name = "productKey";
			this.productKey.Size = new System.Drawing.Size(448, 16);
			this.productKey.TabIndex = 23;
			// 
			// versionNumber
			// 
			this.versionNumber.BackColor = System.Drawing.Color.White;
			this.versionNumber.Location = new System.Drawing.Point(536, 8);
			this.versionNumber.Name = "versionNumber";
			this.versionNumber.Size = new System.Drawing.Size(56, 16);
			this.versionNumber.TabIndex = 18;
			this.versionNumber.Text = "2.0.0 F";
			// 
			// serialNumberLabel
			// 
			this.serialNumberLabel.BackColor = System.Drawing.Color.White;
			this.serialNumberLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.serialNumberLabel.Location = new System.Drawing.Point(16, 288);
			this.serialNumberLabel.Name = "serialNumberLabel";
			this.serialNumberLabel.Size = new System.Drawing.Size(100, 16);
			this.serialNumberLabel.TabIndex = 20;
			this.serialNumberLabel.Text = "Serial Number:";
			// 
			// productKeyLabel
			// 
			this.productKeyLabel.BackColor = System.Drawing.Color.White;
			this.productKeyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.productKeyLabel.Location = new System.Drawing.Point(16, 304);
			this.productKeyLabel.Name = "productKeyLabel";
			this.productKeyLabel.Size = new System.Drawing.Size(100, 16);
			this.productKeyLabel.TabIndex = 22;
			this.productKeyLabel.Text = "Product Key:";
			// 
			// serialNumber
			// 
			this.serialNumber.BackColor = System.Drawing.Color.White;
			this.serialNumber.Location = new System.Drawing.Point(128, 288);
			this.serialNumber.Name = "serialNumber";
			this.serialNumber.Size = new System.Drawing.Size(376, 16);
			this.serialNumber.TabIndex = 21;
			// 
			// closeButton
			// 
			this.closeButton.BackColor = System.Drawing.Color.White;
			this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.closeButton.Location = new System.Drawing.Point(424, 360);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(168, 23);
			this.closeButton.TabIndex = 17;
			this.closeButton.Text = "&Close";
			this.closeButton.Click += new System.EventHandler(this.button1_Click);
			// 
			// proImage
			// 
			this.proImage.Image = ((System.Drawing.Image)(resources.GetObject("proImage.Image")));
			this.proImage.Location = new System.Drawing.Point(0, 0);
			this.proImage.Name = "proImage";
			this.proImage.Size = new System.Drawing.Size(600, 405);
			this.proImage.TabIndex = 28;
			this.proImage.TabStop = false;
			// 
			// licenceFile
			// 
			this.licenceFile.Filter = "ALMELIX Licence File|*.lic";
			this.licenceFile.RestoreDirectory = true;
			this.licenceFile.Title = "Select Licence File";
			// 
			// saveManualActivations
			// 
			this.saveManualActivations.DefaultExt = "akf";
			this.saveManualActivations.Filter = "Activation Key|*.akf";
			this.saveManualActivations.RestoreDirectory = true;
			this.saveManualActivations.Title = "Save Manual Activation Token";
			// 
			// activationFile
			// 
			this.activationFile.Filter = "ALMELIX Activation Token|*.akt";
			this.activationFile.RestoreDirectory = true;
			this.activationFile.Title = "Select Activation Token";
			// 
			// about
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(600, 405);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "about";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "about";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void licenceControl_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The same serial and edition checks as in the constructor choose the action, so the
			// link caption matches the branch taken here.
			ulong serNum = LicencingInfo.serialNumber;

			if ( serNum == ulong.MaxValue )
			{		// We need to activate the licence...

				// We tried to activate the normal way, so ask to try the manual procedure...
				if ( System.IO.File.Exists("licence.akf")
					&& MessageBox.Show("Your last activation attempt failed, would you like to\ncomplete the manual activation procedure?", "Manual Activation", MessageBoxButtons.YesNo) == DialogResult.Yes
					&& activationFile.ShowDialog() == DialogResult.OK )
				{	// We'll have to go through the process....
					// The manual path runs only when all three hold: licence.akf exists, the user
					// answers Yes, and a token file is chosen. Any other outcome falls through to
					// the normal licence file picker.
					string error = Win2K_ActivationCode.activateLicenceManual(activationFile.FileName);
					if ( error == null )
					{	// We've had a successful manual activation... Woo hoo!
						// The success message and Close happen even if the recheck fails. Only a
						// valid recheck appends an empty ASCII line to NewAddress.tkn, creating
						// the file if it is missing.
						bool valid = LicencingInfo.recheckLicence();

						if ( valid )
						{	// Tell the distro system that a new customer has started a program...
							StreamWriter sw = new StreamWriter("NewAddress.tkn", true, Encoding.ASCII);
							sw.WriteLine("");
							sw.Close();
						}

						MessageBox.Show("Professional features are now activated!", "Activation Successful");
						this.Close();
					}
					else
					{
						MessageBox.Show(error, "Manual Activation Failed");
					}
				}
				else
				{	// We'll try to do the procedure the normal way...
					if ( licenceFile.ShowDialog() == DialogResult.OK )
					{
						// A null return means success; any other string is the error text to show
						// the user.
						string error = Win2K_ActivationCode.activateLicence(licenceFile.FileName);
						if ( error == null )
						{	// We've had a successful activation... Woo hoo!
							bool valid = LicencingInfo.recheckLicence();

							if ( valid )
							{	// Tell the distro system that a new customer has started a program...
								StreamWriter sw = new StreamWriter("NewAddress.tkn", true, Encoding.ASCII);
								sw.WriteLine("");
								sw.Close();
							}

							this.Close();
						}
						else
						{
							// Ask if the user wants to initiate the manual activation procedure...
							if ( File.Exists("licence.akf") )
							{
								// This prompt appears only when licence.akf exists after the
								// failure. Without that file, the plain error box is shown
								// instead.
								if ( MessageBox.Show(error + "\n\nWould you like to try to activate this licence manually?", "Activation Failed", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes )
								{
									MessageBox.Show("You will now be prompted to save an activation token to your hard drive.  Please\ntransfer this file to a computer with internet access and send it to\nsupport@vendor.example.  You will recieve further instructions via email.", "Manual Activation");

									if ( saveManualActivations.ShowDialog() == DialogResult.OK )
									{
										try
										{
											// File.Copy does not overwrite, so picking an existing
											// file throws, and the catch reports the save error.
											// master.lic is renamed to licence.man only after the
											// copy succeeds.
											File.Copy("licence.akf", saveManualActivations.FileName);
											if ( File.Exists("master.lic") )
											{
												File.Move("master.lic", "licence.man");
											}
										}
										catch
										{
											MessageBox.Show("The activation token could not be saved to disk.  Please try again.", "Error Saving Token");
										}
									}
								}
								else
								{
									try
									{
										// Declining removes both files, ignoring any error. The
										// next click then skips the manual offers and goes
										// straight to the licence file picker.
										File.Delete("licence.akf");
										if ( File.Exists("master.lic") )
										{
											File.Delete("master.lic");
										}
									}
									catch
									{
									}
								}
							} 
							else
							{
								MessageBox.Show(error, "Activation Failed");
							}
						}
					} // Else the user changed their mind, so a good day to them...
				}

			} 
			else
			{
				// With a serial present, Basic rechecks the stored licence and closes only if it
				// is valid. Any other edition is disabled and closes at once.
				if ( LicencingInfo.Edition == LicencingInfo.ALMELIXVersion.Basic )
				{	// We've got a licence, we just have to validate it again...
					bool valid = LicencingInfo.recheckLicence();
					if ( valid )
					{
						this.Close();
					} 
					else
					{
						MessageBox.Show("The current licence could not be validated so pro features are not active!", "Invalid Licence");
					}
				}
				else
				{	// We've got a licence, but we need to disable the licence....
					LicencingInfo.disableLicence();
					this.Close();
				}		
			}
		}

		private void activateDemo_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// ShowDialog blocks until the registration dialog closes, so success,
			// waitforConfirmation, Username and Password are read after the user has finished with
			// it.
			engine.Register.RegisterALMELIX rd = new engine.Register.RegisterALMELIX();
			rd.ShowDialog();

			if ( rd.success == true ) // We've got a username now, let's get a demo!
			{
				if ( rd.waitforConfirmation == true )
				{	// To make sure that the confirmation email is sent, alert the user...
					// This box blocks until OK is pressed, which holds back activateDemo until the
					// user has confirmed the emailed registration.
					MessageBox.Show("If registration was successful, an e-mail will be sent to you.  Please follow\nthe instructions and confirm the registration in order to move on.  Press\nOK once you have done so and this process will continue.", "Please Confirm Registration");
				}

				// Sends the registration credentials. A null result means the demo keys were
				// obtained.
				string error = Win2K_ActivationCode.activateDemo(rd.Username, rd.Password);

				if ( error == null )
				{	// We've had a successful activation... Woo hoo!
					// The form closes only when the recheck accepts the stored keys. Otherwise it
					// stays open so the user can try again.
					bool valid = LicencingInfo.recheckLicence();

					if ( valid )
					{
						MessageBox.Show("The 30-day demo of ALMELIX 2.0 Professional is now activated on this machine!", "Demo Activated");
						this.Close();
					} 
					else
					{
						MessageBox.Show("There was a problem storing the demo keys on this machine.", "Could Not Activate Demo");
					}
				}
				else
				{
					// Ask if the user wants to initiate the manual activation procedure...
					if ( System.IO.File.Exists("demo.akf") )
					{
						// The manual offer needs demo.akf to exist. If the user declines, nothing
						// is deleted, unlike in the licence path.
						if ( MessageBox.Show(error + "\n\nWould you like to try to activate this demo manually?", "Demo Activation Failed", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes )
						{
							MessageBox.Show("You will now be prompted to save a demo token to your hard drive.  Please\ntransfer this file to a computer with internet access and send it to\nsupport@vendor.example.  You will recieve further instructions via email.", "Manual Demo Activation");

							if ( saveManualActivations.ShowDialog() == DialogResult.OK )
							{
								try
								{
									// Only demo.akf is copied, with no overwrite, and master.lic
									// is left alone. Choosing an existing target file shows the
									// save error.
									System.IO.File.Copy("demo.akf", saveManualActivations.FileName);
								}
								catch
								{
									MessageBox.Show("The demo token could not be saved to disk.  Please try again.", "Error Saving Demo Token");
								}
							}
						} // Otherwise, don't bother continuing...
					} 
					else
					{
						MessageBox.Show(error, "Could Not Activate Demo");
					}
				}
			}

		}
	}
}
