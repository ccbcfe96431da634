using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace wt1c.BellaVik
{
	/// <summary>
	/// Asks for the BellaVik's address (and an optional login), sends the settings
	/// of a bellavik to it and reports the result.
	/// </summary>
	public class bellavik_transmit : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label addresslabel;
		private System.Windows.Forms.TextBox address;
		private System.Windows.Forms.CheckBox uselogin;
		private System.Windows.Forms.Label userlabel;
		private System.Windows.Forms.TextBox username;
		private System.Windows.Forms.Label passwordlabel;
		private System.Windows.Forms.TextBox password;
		private System.Windows.Forms.Button send;
		private System.Windows.Forms.Button cancel;
		private bellavik unit;

		public bellavik_transmit(bellavik Unit)
		{
			InitializeComponent();
			unit = Unit;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.addresslabel = new System.Windows.Forms.Label();
			this.address = new System.Windows.Forms.TextBox();
			this.uselogin = new System.Windows.Forms.CheckBox();
			this.userlabel = new System.Windows.Forms.Label();
			this.username = new System.Windows.Forms.TextBox();
			this.passwordlabel = new System.Windows.Forms.Label();
			this.password = new System.Windows.Forms.TextBox();
			this.send = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.addresslabel.Location = new System.Drawing.Point(8, 11);
			this.addresslabel.Size = new System.Drawing.Size(96, 16);
			this.addresslabel.Text = "Device Address:";
			this.address.Location = new System.Drawing.Point(112, 8);
			this.address.Size = new System.Drawing.Size(168, 20);
			this.address.Name = "address";
			this.uselogin.Location = new System.Drawing.Point(8, 36);
			this.uselogin.Size = new System.Drawing.Size(272, 20);
			this.uselogin.Text = "The device requires a &login";
			this.uselogin.Name = "uselogin";
			this.uselogin.CheckedChanged += new System.EventHandler(this.uselogin_CheckedChanged);
			this.userlabel.Location = new System.Drawing.Point(24, 63);
			this.userlabel.Size = new System.Drawing.Size(80, 16);
			this.userlabel.Text = "User Name:";
			this.username.Enabled = false;
			this.username.Location = new System.Drawing.Point(112, 60);
			this.username.Size = new System.Drawing.Size(168, 20);
			this.username.Name = "username";
			this.passwordlabel.Location = new System.Drawing.Point(24, 89);
			this.passwordlabel.Size = new System.Drawing.Size(80, 16);
			this.passwordlabel.Text = "Password:";
			this.password.Enabled = false;
			this.password.Location = new System.Drawing.Point(112, 86);
			this.password.PasswordChar = '*';
			this.password.Size = new System.Drawing.Size(168, 20);
			this.password.Name = "password";
			this.send.Location = new System.Drawing.Point(128, 116);
			this.send.Size = new System.Drawing.Size(72, 23);
			this.send.Text = "&Send";
			this.send.Name = "send";
			this.send.Click += new System.EventHandler(this.send_Click);
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(208, 116);
			this.cancel.Size = new System.Drawing.Size(72, 23);
			this.cancel.Text = "&Cancel";
			this.AcceptButton = this.send;
			this.CancelButton = this.cancel;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 148);
			this.Controls.Add(this.addresslabel);
			this.Controls.Add(this.address);
			this.Controls.Add(this.uselogin);
			this.Controls.Add(this.userlabel);
			this.Controls.Add(this.username);
			this.Controls.Add(this.passwordlabel);
			this.Controls.Add(this.password);
			this.Controls.Add(this.send);
			this.Controls.Add(this.cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "bellavik_transmit";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Transmit Settings to BellaVik";
			this.ResumeLayout(false);
		}
		#endregion

		public static void begin(bellavik unit)
		{
			bellavik_transmit form = new bellavik_transmit(unit);
			form.ShowDialog();
			form.Dispose();
		}

		private void uselogin_CheckedChanged(object sender, System.EventArgs e)
		{
			username.Enabled = password.Enabled = uselogin.Checked;
		}

		private void send_Click(object sender, System.EventArgs e)
		{
			string addr = address.Text.Trim();
			if (addr == "")
			{
				MessageBox.Show("Please enter the address of the device.", "Device Address");
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			unit.error = false;
			unit.errorMessage = "";
			if (uselogin.Checked)
				unit.loginCredentials(username.Text, password.Text);
			IPAddress ipa = null;
			try { ipa = IPAddress.Parse(addr); } catch (FormatException) {}
			if (ipa != null && !unit.transmitLocal(ipa) && !unit.error)
			{
				unit.error = true;
				unit.errorMessage = "Could not connect to device.";
			}
			else if (ipa == null)
				unit.transmit(addr);
			this.Cursor = Cursors.Default;
			if (unit.error)
			{
				MessageBox.Show(unit.errorMessage, "Error Transmitting Settings!");
				return;
			}
			MessageBox.Show("The settings have been successfully sent to the device.", "Settings Transmitted");
			this.DialogResult = DialogResult.OK;
		}
	}
}
