using System;
using System.Drawing;
using System.Windows.Forms;

namespace engine
{
	/// <summary>
	/// Asks for the login of the user a card is synchronized for.  username is null when cancelled.
	/// </summary>
	internal class CFSync_Login : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Label userLabel;
		private System.Windows.Forms.Label passLabel;
		private System.Windows.Forms.TextBox userBox;
		private System.Windows.Forms.TextBox passBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		public string username = null;
		public string password = null;

		public CFSync_Login() : this("The card does not name a user known to this system.  Please log in to synchronize it.")
		{
		}

		public CFSync_Login(string message)
		{
			InitializeComponent();
			messageLabel.Text = message;
		}

		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.Label();
			this.userLabel = new System.Windows.Forms.Label();
			this.passLabel = new System.Windows.Forms.Label();
			this.userBox = new System.Windows.Forms.TextBox();
			this.passBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.messageLabel.Location = new System.Drawing.Point(8, 8);
			this.messageLabel.Size = new System.Drawing.Size(296, 56);
			this.userLabel.Location = new System.Drawing.Point(8, 72);
			this.userLabel.Size = new System.Drawing.Size(72, 20);
			this.userLabel.Text = "Username:";
			this.userBox.Location = new System.Drawing.Point(88, 70);
			this.userBox.Name = "userBox";
			this.userBox.Size = new System.Drawing.Size(216, 20);
			this.passLabel.Location = new System.Drawing.Point(8, 100);
			this.passLabel.Size = new System.Drawing.Size(72, 20);
			this.passLabel.Text = "Password:";
			this.passBox.Location = new System.Drawing.Point(88, 98);
			this.passBox.Name = "passBox";
			this.passBox.PasswordChar = '*';
			this.passBox.Size = new System.Drawing.Size(216, 20);
			this.okButton.Location = new System.Drawing.Point(148, 132);
			this.okButton.Name = "okButton";
			this.okButton.Text = "Log In";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			this.cancelButton.Location = new System.Drawing.Point(229, 132);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(312, 164);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.userLabel);
			this.Controls.Add(this.userBox);
			this.Controls.Add(this.passLabel);
			this.Controls.Add(this.passBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CFSync_Login";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Card Synchronization Login";
			this.ResumeLayout(false);
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			username = userBox.Text;
			password = passBox.Text;
			this.Close();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			username = null;
			password = null;
			this.Close();
		}
	}
}
