/*
 * Presents a topmost startup dialog with three routes: activate a demo after registering through
 * RegisterALMELIX, activate a purchased licence file picked in a file dialog, or decline. A fourth
 * button opens the ProInfo slide viewer. Activation calls in KeyGen.Win2K_ActivationCode report
 * failure as a non-null error string and success as null, and a licence recheck follows each
 * success. Closing the form through Close runs the Closing handler, which deletes demo.tkn from
 * the working directory.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.IO;

using engine;


namespace engine.Register {
	public class ActivateDemo:Form {
		private System.Windows.Forms.OpenFileDialog openLicence;
		private System.Windows.Forms.Button demo;
		private System.Windows.Forms.Button licence;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.PictureBox backgroundImage;
		private System.Windows.Forms.Button moreInformation;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Adapter whose address is replaced by the licensed station address after a licence is
		/// activated; when it is null that step is skipped.
		/// </summary>
		private dhcps.virtualAddress adapter;

		public ActivateDemo(dhcps.virtualAddress addr) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			adapter = addr;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ActivateDemo));
			this.openLicence = new System.Windows.Forms.OpenFileDialog();
			this.demo = new System.Windows.Forms.Button();
			this.licence = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.backgroundImage = new System.Windows.Forms.PictureBox();
			this.moreInformation = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// openLicence
			// 
			this.openLicence.Filter = "ALMELIX Licence File|*.lic";
			this.openLicence.RestoreDirectory = true;
			this.openLicence.Title = "Activate Licence";
			// 
			// demo
			// 
			this.demo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.demo.Location = new System.Drawing.Point(320, 184);
			this.demo.Name = "demo";
			this.demo.Size = new System.Drawing.Size(256, 23);
			this.demo.TabIndex = 4;
			this.demo.Text = "Activate Demo...";
			this.demo.Click += new System.EventHandler(this.demo_Click);
			// 
			// licence
			// 
			this.licence.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.licence.Location = new System.Drawing.Point(320, 256);
			this.licence.Name = "licence";
			this.licence.Size = new System.Drawing.Size(256, 23);
			this.licence.TabIndex = 5;
			this.licence.Text = "Activate Purchased Licence...";
			this.licence.Click += new System.EventHandler(this.licence_Click);
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancel.Location = new System.Drawing.Point(320, 288);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(256, 23);
			this.cancel.TabIndex = 6;
			this.cancel.Text = "No Thanks!";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// backgroundImage
			// 
			this.backgroundImage.Image = ((System.Drawing.Image)(resources.GetObject("backgroundImage.Image")));
			this.backgroundImage.Location = new System.Drawing.Point(0, 0);
			this.backgroundImage.Name = "backgroundImage";
			this.backgroundImage.Size = new System.Drawing.Size(590, 325);
			this.backgroundImage.TabIndex = 7;
			this.backgroundImage.TabStop = false;
			// 
			// moreInformation
			// 
			this.moreInformation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.moreInformation.Location = new System.Drawing.Point(320, 224);
			this.moreInformation.Name = "moreInformation";
			this.moreInformation.Size = new System.Drawing.Size(256, 23);
			this.moreInformation.TabIndex = 8;
			this.moreInformation.Text = "More Information...";
			this.moreInformation.Click += new System.EventHandler(this.moreInformation_Click);
			// 
			// ActivateDemo
			// 
			this.AcceptButton = this.demo;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(592, 328);
			this.ControlBox = false;
			this.Controls.Add(this.moreInformation);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.licence);
			this.Controls.Add(this.demo);
			this.Controls.Add(this.backgroundImage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "ActivateDemo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ALMELIX 2.0 Professional 30-Day Demo";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ActivateDemo_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Hides this form while the registration dialog runs modally, then activates the demo with
		/// the credentials entered there; if registration did not succeed nothing is activated and
		/// the form just closes.
		/// </summary>
		private void demo_Click(object sender, System.EventArgs e) {
			Hide();

			RegisterALMELIX r = new RegisterALMELIX();
			r.ShowDialog();

			if (r.success) {
				if (r.waitforConfirmation)
					MessageBox.Show("If registration was successful, an e-mail will be sent to you.  Please follow\nthe instructions and confirm the registration in order to move on.  Press\nOK once you have done so and this process will continue.", "Please Confirm Registration");
				
				// A null return means activation went through; recheckLicence then decides between
				// the activated message and the storage-problem message.
				String error = KeyGen.Win2K_ActivationCode.activateDemo(r.Username, r.Password);
				if (error == null) {

					if (Licencing.licence.recheckLicence())
						MessageBox.Show("The 30-day demo of ALMELIX 2.0 Professional is now activated on this machine!", "Demo Activated");
					else
						MessageBox.Show("There was a problem storing the demo keys on this machine.", "Could Not Activate Demo");
				}
				else
					MessageBox.Show(error, "Could Not Activate Demo");
			}
			Close();
		}

		/// <summary>
		/// Cancelling the file dialog does nothing, so this form stays open for another choice.
		/// </summary>
		private void licence_Click(object sender, System.EventArgs e) {
			if (openLicence.ShowDialog() == DialogResult.OK) {
				String error = KeyGen.Win2K_ActivationCode.activateLicence(openLicence.FileName);
				if (error == null) {
					bool recheck = LicencingInfo.recheckLicence();
					MessageBox.Show("Your licence has been activated on this machine.  Professional features are now active!", "Success!");

					// The adapter is rewritten only when the recheck succeeds:
					// LicencingInfo.stationAddress is assigned, save and commit are called in that
					// order, and the NewAddress.tkn marker in the working directory is removed.
					if (recheck && adapter != null) {
						adapter.Address = LicencingInfo.stationAddress;
						adapter.save();
						adapter.commit();

						if (File.Exists("NewAddress.tkn"))
							File.Delete("NewAddress.tkn");
					}

					Close();
				}
				else {
					// On failure a master.lic in the working directory is deleted before the error
					// text from activateLicence is shown.
					if (File.Exists("master.lic"))
						File.Delete("master.lic");

					MessageBox.Show(error, "Activation Failed");
				}
				Close();
			}
		}

		/// <summary>
		/// Declining still offers a registration, made with RegisterALMELIX(false), and always ends
		/// with the notice that professional features are disabled.
		/// </summary>
		private void cancel_Click(object sender, System.EventArgs e) {
			Close();

			if (MessageBox.Show("Would you like to register to recieve updates\nwhen new versions become available?", "Register ALMELIX?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
				RegisterALMELIX r = new RegisterALMELIX(false);
				r.ShowDialog();
				if (r.success)
					MessageBox.Show("You have successfully registered with Zalvivex.  Please follow the directions in\nthe email that was sent to you to confirm the registration.", "Registration Complete");
			}

			MessageBox.Show("Professional features are disabled, please click the\n'Activate Demo' link on the about page if you would like to\nactivate the demo at a later time.", "ALMELIX 2.0 Standard");
		}

		/// <summary>
		/// Any error while deleting demo.tkn is swallowed, so a failed delete does not stop the
		/// form from closing.
		/// </summary>
		private void ActivateDemo_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				if (File.Exists("demo.tkn"))
					File.Delete("demo.tkn");
			}
			catch {}
		}

		/// <summary>
		/// This form is TopMost, so that flag is cleared first or the non-modal ProInfo window
		/// would stay beneath it.
		/// </summary>
		private void moreInformation_Click(object sender, System.EventArgs e) {
			TopMost = false;
			new ProInfo().Show();
		}
	}
}
