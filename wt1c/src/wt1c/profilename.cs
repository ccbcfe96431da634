/*
 * Modal prompt for a replacement name when an imported profile's name is already taken. Clicking
 * Ok copies the text box into newname and closes the form. The box accepts at most eight
 * characters, and newname stays empty if it is left blank.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace wt1c
{
	/// <summary>
	/// Summary description for profilename.
	/// </summary>
	public class profilename : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label message;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button button1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The caller reads this after the dialog closes; it stays empty until Ok is clicked.
		/// </summary>
		public string newname = "";

		public profilename()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// message
			// 
			this.message.Location = new System.Drawing.Point(8, 8);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(280, 48);
			this.message.TabIndex = 0;
			this.message.Text = "The name of the profile you are attempting to import is the same as one al" +
				"ready in the library, please enter a new name for this configuration profile.";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(16, 56);
			this.textBox1.MaxLength = 8;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(256, 20);
			this.textBox1.TabIndex = 1;
			this.textBox1.Text = "";
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(104, 88);
			this.button1.Name = "button1";
			this.button1.TabIndex = 2;
			this.button1.Text = "&Ok";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// profilename
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 118);
			this.ControlBox = false;
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.message);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "profilename";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Importing Profile";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Replaces the explanation text that InitializeComponent sets.
		/// </summary>
		public void setMessage(string msg) {
			message.Text = msg;
		}

		private void button1_Click(object sender, System.EventArgs e) {
			newname = textBox1.Text;
			this.Close();
		}
	}
}
