using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace wt1c
{
	/// <summary>
	/// Asks for the root of the camera's card.  On this platform a card is a folder
	/// (the card reader's mount point); the user types or browses for it.
	/// </summary>
	public class driveselect : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label message;
		private System.Windows.Forms.TextBox folder;
		private System.Windows.Forms.Button browse;
		private System.Windows.Forms.Button okay;
		private System.Windows.Forms.Button cancel;

		public driveselect()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.message = new System.Windows.Forms.Label();
			this.folder = new System.Windows.Forms.TextBox();
			this.browse = new System.Windows.Forms.Button();
			this.okay = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.message.Location = new System.Drawing.Point(8, 8);
			this.message.Size = new System.Drawing.Size(280, 32);
			this.message.Text = "Please select the CF card (the folder where the card is mounted):";
			this.folder.Location = new System.Drawing.Point(8, 44);
			this.folder.Size = new System.Drawing.Size(200, 20);
			this.folder.Name = "folder";
			this.browse.Location = new System.Drawing.Point(216, 43);
			this.browse.Size = new System.Drawing.Size(72, 23);
			this.browse.Text = "&Browse...";
			this.browse.Click += new System.EventHandler(this.browse_Click);
			this.okay.Location = new System.Drawing.Point(136, 76);
			this.okay.Size = new System.Drawing.Size(72, 23);
			this.okay.Text = "&Ok";
			this.okay.Name = "okay";
			this.okay.Click += new System.EventHandler(this.okay_Click);
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(216, 76);
			this.cancel.Size = new System.Drawing.Size(72, 23);
			this.cancel.Text = "&Cancel";
			this.AcceptButton = this.okay;
			this.CancelButton = this.cancel;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 108);
			this.Controls.Add(this.message);
			this.Controls.Add(this.folder);
			this.Controls.Add(this.browse);
			this.Controls.Add(this.okay);
			this.Controls.Add(this.cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "driveselect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select CF Card";
			this.ResumeLayout(false);
		}
		#endregion

		// the root of the chosen card with a trailing separator, null on cancel
		public static string go()
		{
			return go(null);
		}

		public static string go(string previous)
		{
			driveselect form = new driveselect();
			if (previous != null) form.folder.Text = previous;
			string output = null;
			if (form.ShowDialog() == DialogResult.OK)
			{
				output = form.folder.Text;
				if (!output.EndsWith(Path.DirectorySeparatorChar.ToString()))
					output += Path.DirectorySeparatorChar;
			}
			form.Dispose();
			return output;
		}

		private void browse_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog fbd = new FolderBrowserDialog();
			fbd.SelectedPath = folder.Text;
			if (fbd.ShowDialog() == DialogResult.OK) folder.Text = fbd.SelectedPath;
		}

		private void okay_Click(object sender, System.EventArgs e)
		{
			if (!Directory.Exists(folder.Text))
			{
				MessageBox.Show("The selected card could not be found, please check that it is inserted.", "Card not found");
				return;
			}
			this.DialogResult = DialogResult.OK;
		}
	}
}
