/*
 * A fixed-size, always-on-top dialog that shows a colour legend image with text explaining the
 * false colour view. It is built in InitializeComponent and closed with the Done button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace engine
{
	internal class falseColourHelp : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label falseColourExplain;
		private System.Windows.Forms.PictureBox legend;
		private System.Windows.Forms.Button doneButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public falseColourHelp()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The text is set after InitializeComponent because the label exists only once that
			// has run.
			falseColourExplain.Text = "In false colour mode, your image is encoded to assist in making a rapid evaluation of its exposure.  Any pixel where all three colours are within the nominal range of values will be displayed in green.  Pixels with colour channels near saturation are displayed in a scale between yellow and red - red being the most severely blown out.  Pixels with colour channels in deep shadow are displayed in blue.\n\nUsing this image it is easy to rapidly determine where problems may occur and adjust exposure as necessary.  See our written documentation for further details on using this mode.";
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
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(falseColourHelp));
			this.legend = new System.Windows.Forms.PictureBox();
			this.falseColourExplain = new System.Windows.Forms.Label();
			this.doneButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// legend
			// 
			this.legend.Image = ((System.Drawing.Image)(resources.GetObject("legend.Image")));
			this.legend.Location = new System.Drawing.Point(0, 0);
			this.legend.Name = "legend";
			this.legend.Size = new System.Drawing.Size(256, 74);
			this.legend.TabIndex = 0;
			this.legend.TabStop = false;
			// 
			// falseColourExplain
			// 
			this.falseColourExplain.ForeColor = System.Drawing.Color.White;
			this.falseColourExplain.Location = new System.Drawing.Point(8, 80);
			this.falseColourExplain.Name = "falseColourExplain";
			this.falseColourExplain.Size = new System.Drawing.Size(240, 208);
			this.falseColourExplain.TabIndex = 1;
			// 
			// doneButton
			// 
			this.doneButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.doneButton.ForeColor = System.Drawing.Color.White;
			this.doneButton.Location = new System.Drawing.Point(176, 296);
			this.doneButton.Name = "doneButton";
			this.doneButton.TabIndex = 2;
			this.doneButton.Text = "Done";
			this.doneButton.Click += new System.EventHandler(this.doneButton_Click);
			// 
			// falseColourHelp
			// 
			this.AcceptButton = this.doneButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(256, 324);
			this.ControlBox = false;
			this.Controls.Add(this.doneButton);
			this.Controls.Add(this.falseColourExplain);
			this.Controls.Add(this.legend);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "falseColourHelp";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "False Colour Mode";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The control box is turned off, so this button, which Enter also triggers as the
		/// AcceptButton, is the form's own way to close.
		/// </summary>
		private void doneButton_Click(object sender, System.EventArgs e) {
			this.Close();
		}
	}
}
