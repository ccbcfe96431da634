/*
 * Covers a chosen monitor with a borderless, partly transparent red topmost window for about a
 * second to show which screen was picked. The constructor sizes the form to the screen and shows
 * it at once; Load starts the one-second timer, and its first tick, a click or a key press all
 * close the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace engine
{
	/// <summary>
	/// Summary description for monitorSelectIndicator.
	/// </summary>
	public class MonitorSelectIndicator : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer shutdownTimer;
		private System.ComponentModel.IContainer components;

		public MonitorSelectIndicator(Screen SelectMonitor): base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Inset by one pixel on every side, so a 1920×1080 screen at the origin gets a
			// 1918×1078 window at (1,1).
			this.Left = SelectMonitor.Bounds.Left+1;
			this.Top = SelectMonitor.Bounds.Top+1;
			this.Width = SelectMonitor.Bounds.Width-2;
			this.Height = SelectMonitor.Bounds.Height-2;
			this.Show();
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
			this.shutdownTimer = new System.Windows.Forms.Timer(this.components);
			// 
			// shutdownTimer
			// 
			this.shutdownTimer.Interval = 1000;
			this.shutdownTimer.Tick += new System.EventHandler(this.shutdownTimer_Tick);
			// 
			// MonitorSelectIndicator
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Red;
			this.ClientSize = new System.Drawing.Size(292, 272);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MonitorSelectIndicator";
			this.Opacity = 0.33;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "MonitorSelectIndicator";
			this.TopMost = true;
			this.Click += new System.EventHandler(this.MonitorSelectIndicator_Click);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MonitorSelectIndicator_KeyPress);
			this.Load += new System.EventHandler(this.MonitorSelectIndicator_Load);
		}
		#endregion

		private void MonitorSelectIndicator_Load(object sender, System.EventArgs e)
		{
			this.shutdownTimer.Start();
		}

		private void shutdownTimer_Tick(object sender, System.EventArgs e)
		{
			this.MonitorSelectIndicator_Click(null,null);
		}

		private void MonitorSelectIndicator_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			this.MonitorSelectIndicator_Click(null,null);
		}

		private void MonitorSelectIndicator_Click(object sender, System.EventArgs e)
		{
			// Stopping first keeps the timer from ticking again after the form closes.
			this.shutdownTimer.Stop();
			this.Close();
		}
	}
}
