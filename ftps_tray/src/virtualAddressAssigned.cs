/*
 * Asks the user whether to move a managed virtual address onto the station address that the
 * licence assigns. requestAddressChange shows the prompt only for Professional licences whose serial
 * number is not ulong.MaxValue, and it shows it without blocking. Choosing Yes writes the licence
 * address into the virtualAddress, saves and commits it, and deletes a marker file. AddressChange
 * makes the same switch without asking and without touching that file.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using dhcps;
using engine;
namespace ftps_tray
{
	/// <summary>
	/// Summary description for virtualAddressAssigned.
	/// </summary>
	public class virtualAddressAssigned : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label message;
		private System.Windows.Forms.Button yesButton;
		private System.Windows.Forms.Button noButton;
		/// <summary>
		/// The entry that Yes rewrites, and the licence address read once in the constructor, so
		/// the address shown in the text and buttons is the one applied.
		/// </summary>
		private virtualAddress managed;
		private System.Net.IPAddress address;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public virtualAddressAssigned ( virtualAddress addr ) {
			InitializeComponent();
			managed = addr;
			address = LicencingInfo.stationAddress;
			string msg = "In order to reduce conflicts your licence has assigned you a unique IP Address (" + address.ToString() + ").  You are currently still using an address assigned in the demo stage which may conflict with other users.  Would you like to switch to the new address?\n\n";
			msg += "Note: If you change the address used by ALMELIX, you will need to reconfigure your camera to use the new address.";
			message.Text = msg;
			yesButton.Text = "Use New Address (" + address.ToString() + ")";
			// The No button shows the address the entry holds now, taken from the caller's object
			// rather than from the licence.
			noButton.Text = "Use Existing Address (" + addr.Address.ToString() + ")";
		}

		/// <summary>
		/// Show is non-modal, so the caller carries on at once and the choice is applied later,
		/// from the button handlers.
		/// </summary>
		public static void requestAddressChange ( virtualAddress addr ) {
			if ( LicencingInfo.Edition == LicencingInfo.ALMELIXVersion.Professional &&
				LicencingInfo.serialNumber != ulong.MaxValue )
				new virtualAddressAssigned(addr).Show();
		}

		/// <summary>
		/// Writes the new address, then calls save before commit, the same order the Yes button
		/// uses.
		/// </summary>
		public static void AddressChange ( virtualAddress addr ) {
			addr.Address = LicencingInfo.stationAddress;
			addr.save();
			addr.commit();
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
		private void InitializeComponent()
		{
			this.message = new System.Windows.Forms.Label();
			this.yesButton = new System.Windows.Forms.Button();
			this.noButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// message
			// 
			this.message.Location = new System.Drawing.Point(8, 8);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(280, 136);
			this.message.TabIndex = 0;
			this.message.Text = "In order to reduce conflicts your licence assigns you a unique IP Address.  You are currently still  using the address assigned in the demo stage.  Would you like to switch to the new address?";
			// 
			// yesButton
			// 
			this.yesButton.Location = new System.Drawing.Point(40, 152);
			this.yesButton.Name = "yesButton";
			this.yesButton.Size = new System.Drawing.Size(216, 23);
			this.yesButton.TabIndex = 1;
			this.yesButton.Text = "Use New Address";
			this.yesButton.Click += new System.EventHandler(this.yesButton_Click);
			// 
			// noButton
			// 
			this.noButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.noButton.Location = new System.Drawing.Point(40, 184);
			this.noButton.Name = "noButton";
			this.noButton.Size = new System.Drawing.Size(216, 23);
			this.noButton.TabIndex = 2;
			this.noButton.Text = "Use Existing Address";
			this.noButton.Click += new System.EventHandler(this.noButton_Click);
			// 
			// virtualAddressAssigned
			// 
			this.AcceptButton = this.yesButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.noButton;
			this.ClientSize = new System.Drawing.Size(292, 212);
			this.ControlBox = false;
			this.Controls.Add(this.noButton);
			this.Controls.Add(this.yesButton);
			this.Controls.Add(this.message);
			this.Name = "virtualAddressAssigned";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Change Managed Address?";
			this.ResumeLayout(false);

		}
		#endregion

		private void yesButton_Click(object sender, System.EventArgs e)
		{
			managed.Address = address;
			managed.save();
			managed.commit();
			// The path is relative, so the marker file is looked up in the process's current
			// directory.
			if ( System.IO.File.Exists("NewAddress.tkn") )
				System.IO.File.Delete("NewAddress.tkn");
			Close();
		}

		private void noButton_Click(object sender, System.EventArgs e) {
			// noButton is also the form's CancelButton and the form has no control box, so the
			// buttons are the only normal way to close it.
			Close();
		}
	}
}
