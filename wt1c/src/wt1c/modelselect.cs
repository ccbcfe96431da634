/*
 * Modal dialog that asks which WT-1 model the user has and reports whether the WT-1A/WFT-E1A
 * button was pressed. Both buttons share okay_Click, which records the choice by comparing the
 * sender and then hides the form, ending ShowDialog. select then reads the flag and disposes the
 * form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace wt1c
{
	/// <summary>
	/// Summary description for modelselect.
	/// </summary>
	public class modelselect : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label model_label;
		private System.Windows.Forms.Button wt1a;
		private System.Windows.Forms.Button wt1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Stays false unless wt1a is the button clicked, so the other button leaves it false.
		/// </summary>
		protected bool wt1a_selected = false;
		
		public modelselect(string title, string message) {

			// Required designer code
			InitializeComponent();
		
			Text = title;
			model_label.Text = message;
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
			this.model_label = new System.Windows.Forms.Label();
			this.wt1a = new System.Windows.Forms.Button();
			this.wt1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// model_label
			// 
			this.model_label.Location = new System.Drawing.Point(8, 8);
			this.model_label.Name = "model_label";
			this.model_label.Size = new System.Drawing.Size(288, 104);
			this.model_label.TabIndex = 0;
			this.model_label.Text = "Please note that channels 11 through 13 are not available in all countries.  If y" +
				"ou are using the WT-1A (North America) you will only be able to use channels 1 t" +
				"hrough 11.  Please select the type of WT-1 that you have bellow (check the origin" +
				"al packaging).  This decission will be remembered for future sessions.";
			// 
			// wt1a
			// 
			this.wt1a.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.wt1a.Location = new System.Drawing.Point(152, 112);
			this.wt1a.Name = "wt1a";
			this.wt1a.Size = new System.Drawing.Size(136, 23);
			this.wt1a.TabIndex = 3;
			this.wt1a.Text = "WT-1&A/WFT-E1A";
			this.wt1a.Click += new System.EventHandler(okay_Click);
			// 
			// wt1
			// 
			this.wt1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.wt1.Location = new System.Drawing.Point(8, 112);
			this.wt1.Name = "wt1";
			this.wt1.Size = new System.Drawing.Size(136, 23);
			this.wt1.TabIndex = 4;
			this.wt1.Text = "WT-&1/WFT-E1";
			this.wt1.Click += new System.EventHandler(okay_Click);
			// 
			// modelselect
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(304, 142);
			this.ControlBox = false;
			this.Controls.Add(this.wt1);
			this.Controls.Add(this.wt1a);
			this.Controls.Add(this.model_label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "modelselect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select Location";
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Blocks until a button hides the form. The flag is read before Dispose.
		/// </summary>
		public static bool select(string title, string message) {
			modelselect form = new modelselect(title, message);
			form.ShowDialog();
			bool selected = form.wt1a_selected;
			form.Dispose();
			return selected;
		}
		
		private void okay_Click(object sender, System.EventArgs e) {
			if (sender == wt1a) wt1a_selected = true;
			this.Hide();
		}
	}
}
