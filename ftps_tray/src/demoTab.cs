/*
 * Shows a borderless banner that slides up at the right end of the screen's working area, rests
 * there, then slides down and closes itself. riseTimer moves the form by distance pixels every 50
 * ms. closeTimer fires 12 s after load, turns distance from upward to downward and restarts
 * riseTimer. Clicking the picture opens a purchase page.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace ftps_tray
{
	/// <summary>
	/// Summary description for demoTab.
	/// </summary>
	public class demoTab : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox zalvivexLogo;
		private System.Windows.Forms.Timer closeTimer;
		private System.Windows.Forms.Timer riseTimer;
		/// <summary>
		/// Pixels moved per riseTimer tick: -6 rises, and closeTimer sets 3 to sink.
		/// </summary>
		private int distance=-6;
		private System.ComponentModel.IContainer components;

		public demoTab()
		{
			InitializeComponent();
			// The form starts flush right with its top at the working-area bottom, so it is fully
			// hidden.
			Rectangle workingArea =Screen.GetWorkingArea(this);
			Left = workingArea.Right - Width;
			Top=workingArea.Bottom;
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(demoTab));
			this.zalvivexLogo = new System.Windows.Forms.PictureBox();
			this.closeTimer = new System.Windows.Forms.Timer(this.components);
			this.riseTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// zalvivexLogo
			// 
			this.zalvivexLogo.Image = ((System.Drawing.Image)(resources.GetObject("zalvivexLogo.Image")));
			this.zalvivexLogo.Location = new System.Drawing.Point(0, 0);
			this.zalvivexLogo.Name = "zalvivexLogo";
			this.zalvivexLogo.Size = new System.Drawing.Size(203, 48);
			this.zalvivexLogo.TabIndex = 0;
			this.zalvivexLogo.TabStop = false;
			this.zalvivexLogo.Click += new System.EventHandler(this.zalvivexLogo_Click);
			// 
			// closeTimer
			// 
			this.closeTimer.Interval = 12000;
			this.closeTimer.Tick += new System.EventHandler(this.closeTimer_Tick);
			// 
			// riseTimer
			// 
			this.riseTimer.Interval = 50;
			this.riseTimer.Tick += new System.EventHandler(this.riseTimer_Tick);
			// 
			// demoTab
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(203, 48);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.zalvivexLogo});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "demoTab";
			this.ShowInTaskbar = false;
			this.Text = "ALMELIX 2.0 Demo";
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.Fuchsia;
			this.Load += new System.EventHandler(this.demoTab_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void demoTab_Load(object sender, System.EventArgs e)
		{
			// TopMost stays off while the banner moves and is set only when it comes to rest.
			TopMost = false;
			closeTimer.Start();
			riseTimer.Start();
		}

		private void closeTimer_Tick(object sender, System.EventArgs e)
		{
			closeTimer.Stop();
			TopMost = false;
			distance = 3;
			riseTimer.Start();
		}

		private void riseTimer_Tick(object sender, System.EventArgs e)
		{
			// With a height of 48 the rise takes 8 ticks: the eighth step would reach the resting
			// top, so the last branch sets Top to it and stops. When sinking by 3, the form closes
			// on the tick after its top passes the working-area bottom.
			int formTop = Top + distance;
			int workingBottom = Screen.GetWorkingArea(this).Bottom - Height;

			if (Top > Screen.GetWorkingArea(this).Bottom)
			{
				riseTimer.Stop();
				this.Close();
			}
			else if (formTop > workingBottom)
			{
				Top = formTop;
				riseTimer.Start();
			}
			else
			{
				riseTimer.Stop();
				TopMost = true;
				Top=workingBottom;
			}
		}

		private void zalvivexLogo_Click(object sender, System.EventArgs e)
		{
			Process.Start("iexplore.exe","http://www.vendor.example/almelix20/buynow.html");
		}
	}
}
