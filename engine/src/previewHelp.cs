/*
 * Shows a fixed-size help window whose content is a picture loaded from the form's resources as
 * its background image; the only control, Done, closes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace engine
{
	/// <summary>
	/// Summary description for previewHelp.
	/// </summary>
	public class previewHelp : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button doneButton;
		private System.ComponentModel.Container components = null;
		
		public previewHelp()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(previewHelp));
			this.doneButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// doneButton
			// 
			this.doneButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.doneButton.Location = new System.Drawing.Point(608, 472);
			this.doneButton.Name = "doneButton";
			this.doneButton.Size = new System.Drawing.Size(184, 23);
			this.doneButton.TabIndex = 0;
			this.doneButton.Text = "Done";
			this.doneButton.Click += new System.EventHandler(this.doneButton_Click);
			// 
			// previewHelp
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(800, 502);
			this.ControlBox = false;
			this.Controls.Add(this.doneButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "previewHelp";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Review/Slideshow Help";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Closing is the only action; nothing is reported back to the caller.
		/// </summary>
		private void doneButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
