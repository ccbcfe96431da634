/*
 * Shows the progress of one CFSync transfer inside the bar. The constructor subscribes to the
 * source's copy-starting, copy-finished and transfer-completed events, which record file names and
 * byte counts under dataLock and then use Invoke to redraw labels on the control's own thread.
 * start must be called to run the transfer, and only its first call does anything. On completion
 * the volume label turns green or red, the handlers are unsubscribed, complete fires at once and
 * completeDelayed fires after a 5 s or 20 s timer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace engine
{
	internal class CFSync_Control : System.Windows.Forms.UserControl {
		private System.Windows.Forms.ProgressBar progress;
		private System.Windows.Forms.Label currentFile;
		private System.Windows.Forms.Label datarate;
		private System.Windows.Forms.Label datarateUnits;
		private System.Windows.Forms.Label timeRemaining;
		private System.Windows.Forms.Label volumename;
		private string currentFilename = "";
		private string errorMessage = "";
		private long transferred = 0;
		private long total = 0;
		private bool done = false;
		private bool started = false;
		private System.Threading.Mutex dataLock = new System.Threading.Mutex();
		private System.DateTime startTime = new DateTime();
		private System.DateTime endTime;
		private System.Windows.Forms.Timer closeTimer;
		private System.Windows.Forms.ContextMenu syncMenu;
		private System.Windows.Forms.MenuItem abortMenu;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem showErrorMenu;
		private CFSync managed = null;
		/// <summary>
		/// These keep the exact delegate instances added in the constructor, so updateComplete can
		/// remove the same handlers with -=.
		/// </summary>
		private CFSync.ImageCopied startHdl = null;
		private CFSync.ImageCopied endHdl = null;
		private CFSync.Status completeHdl = null;
		
		// delegate used to tell the form to initiate closing
		public event completeHandler complete = null;
		/// <summary>
		/// Raised by closeTimer_Tick, not by completion itself; CFSync_Bar hooks this one to remove
		/// and dispose the control.
		/// </summary>
		public event completeHandler completeDelayed = null;
		
		public CFSync_Control() 
		{
			InitializeComponent();
			startTime = System.DateTime.Now;
		}
		
		public CFSync_Control(CFSync sync) : this()
		{
			sync.ImageCopyStarting += startHdl = new CFSync.ImageCopied(startImageCopy);
			sync.ImageCopiedEvent += endHdl = new CFSync.ImageCopied(endImageCopy);
			sync.TransferCompleted += completeHdl = new CFSync.Status(completed);
			
			managed = sync;
			
			// total is read once here, and every later percentage and time estimate is relative to
			// it.
			total = sync.Size();
			volumename.Text = sync.volume.ToString().ToUpper();
		}
		
		internal bool isDone
		{
			get 
			{
				dataLock.WaitOne();
				bool ret = done;
				dataLock.ReleaseMutex();
				return ret;
			}
		}
		
		/// <summary>
		/// The started flag is tested and set under dataLock, so two calls cannot both reach
		/// managed.Transfer.
		/// </summary>
		internal void start()
		{
			// only start once
			bool runTransfer = false;
			dataLock.WaitOne();
			if (!started)
			{
				startTime = System.DateTime.Now;
				started = true;
				runTransfer = true;
			}
			dataLock.ReleaseMutex();
			
			if (!runTransfer)
				return;
				
			managed.Transfer();
		}
		
		/// <summary>
		/// After completion '_' is returned, so the busy-volume checks in CFSync_Bar.BeginSync no
		/// longer match this card while the finished control waits for its close timer.
		/// </summary>
		public char volume
		{
			get 
			{
				if (!done)
					return managed.volume;
				else
					return '_';
			}
		}

		// whether the synchronization's thread still runs
		internal bool running
		{
			get { return managed.running; }
		}

		// sets the current object to the abort state
		public void Abort()
		{
			managed.aborted = true;
			// The colour change goes through Invoke, so the label is only touched on its own
			// thread even when Abort is called by CFSync_Bar.StopAll.
			volumename.Invoke(new RapidEvent(this.AbortHandler), null);
		}
		
		// makes the background yellow to indicate abortion
		private void AbortHandler()
		{
			volumename.BackColor = System.Drawing.Color.Gold;
		}

		#region Windows Form Designer generated code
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
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.progress = new System.Windows.Forms.ProgressBar();
			this.currentFile = new System.Windows.Forms.Label();
			this.datarate = new System.Windows.Forms.Label();
			this.datarateUnits = new System.Windows.Forms.Label();
			this.timeRemaining = new System.Windows.Forms.Label();
			this.volumename = new System.Windows.Forms.Label();
			this.closeTimer = new System.Windows.Forms.Timer(this.components);
			this.syncMenu = new System.Windows.Forms.ContextMenu();
			this.abortMenu = new System.Windows.Forms.MenuItem();
			this.showErrorMenu = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// progress
			// 
			this.progress.Location = new System.Drawing.Point(32, 16);
			this.progress.Name = "progress";
			this.progress.Size = new System.Drawing.Size(128, 16);
			this.progress.TabIndex = 0;
			// 
			// currentFile
			// 
			this.currentFile.Location = new System.Drawing.Point(24, 0);
			this.currentFile.Name = "currentFile";
			this.currentFile.Size = new System.Drawing.Size(144, 16);
			this.currentFile.TabIndex = 1;
			this.currentFile.Text = "Setting Up...";
			// 
			// datarate
			// 
			this.datarate.Location = new System.Drawing.Point(24, 32);
			this.datarate.Name = "datarate";
			this.datarate.Size = new System.Drawing.Size(40, 16);
			this.datarate.TabIndex = 2;
			this.datarate.Text = "0";
			this.datarate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// datarateUnits
			// 
			this.datarateUnits.Location = new System.Drawing.Point(64, 32);
			this.datarateUnits.Name = "datarateUnits";
			this.datarateUnits.Size = new System.Drawing.Size(32, 16);
			this.datarateUnits.TabIndex = 3;
			this.datarateUnits.Text = "MB/s";
			// 
			// timeRemaining
			// 
			this.timeRemaining.Location = new System.Drawing.Point(96, 32);
			this.timeRemaining.Name = "timeRemaining";
			this.timeRemaining.Size = new System.Drawing.Size(64, 16);
			this.timeRemaining.TabIndex = 4;
			this.timeRemaining.Text = "00m 00s";
			this.timeRemaining.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// volumename
			// 
			this.volumename.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.volumename.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
			this.volumename.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.volumename.Location = new System.Drawing.Point(0, 0);
			this.volumename.Name = "volumename";
			this.volumename.Size = new System.Drawing.Size(24, 48);
			this.volumename.TabIndex = 5;
			this.volumename.Text = "D";
			// 
			// closeTimer
			// 
			this.closeTimer.Tick += new System.EventHandler(this.closeTimer_Tick);
			// 
			// syncMenu
			// 
			this.syncMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.abortMenu,
																					 this.showErrorMenu});
			// 
			// abortMenu
			// 
			this.abortMenu.Index = 0;
			this.abortMenu.Text = "Abort";
			this.abortMenu.Click += new System.EventHandler(this.abortMenu_Click);
			// 
			// showErrorMenu
			// 
			this.showErrorMenu.Index = 1;
			this.showErrorMenu.Text = "Show Errors...";
			this.showErrorMenu.Visible = false;
			this.showErrorMenu.Click += new System.EventHandler(this.showErrorMenu_Click);
			// 
			// CFSync_Control
			// 
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ContextMenu = this.syncMenu;
			this.Controls.Add(this.volumename);
			this.Controls.Add(this.timeRemaining);
			this.Controls.Add(this.datarateUnits);
			this.Controls.Add(this.datarate);
			this.Controls.Add(this.currentFile);
			this.Controls.Add(this.progress);
			this.Name = "CFSync_Control";
			this.Size = new System.Drawing.Size(168, 48);
			this.ResumeLayout(false);

		}
		#endregion
		
		private void startImageCopy(string filename, string username)
		{
			dataLock.WaitOne();
			currentFilename = filename;
			dataLock.ReleaseMutex();
			
			// Invoke runs the label update on the control's thread and waits for it to finish.
			Invoke(new updateHandler(this.updateFilename), null);
		}
		
		private void endImageCopy(string filename, string username)
		{
			dataLock.WaitOne();
			// The running total grows by each copied file's size on disk.
			transferred += new FileInfo(filename).Length;
			dataLock.ReleaseMutex();
			
			Invoke(new updateHandler(this.updatePerformance), null);
		}

		private void completed(CFSync caller, long bytecount, string errors)
		{
			dataLock.WaitOne();
			
			endTime = System.DateTime.Now;
			// The count reported by the source replaces the running sum built in endImageCopy.
			transferred = bytecount;
			errorMessage = errors;
			
			dataLock.ReleaseMutex();
			
			Invoke(new updateHandler(this.updateComplete), null);
		}

		private delegate void RapidEvent();
		
		public delegate void updateHandler();
		
		public delegate void completeHandler(CFSync_Control source);
		
		
		private void updateFilename()
		{
			dataLock.WaitOne();
			// The first seven characters of the path are dropped; a name shorter than seven
			// characters makes Substring throw.
			currentFile.Text = currentFilename.Substring(7);
			dataLock.ReleaseMutex();
		}
		
		private void updatePerformance()
		{
			float elapsed;
			
			dataLock.WaitOne();
			
			// Example: 30 MB copied in 10 s gives a rate of 3.0; with a total of 90 MB, 60 MB
			// remain, so 60 / 3 = 20 s and the label reads "0m 20s". With a rate of 0, the
			// remaining megabytes are shown as seconds.
			elapsed = (float)(System.DateTime.Now.Subtract(startTime).TotalMilliseconds / 1000);
			float rate;
			if (elapsed != 0)
				rate = (float)transferred/1024/1024/elapsed;
			else
				rate = 0;
			
			datarate.Text = rate.ToString("F1");
			
			float time;
			
			if (rate != 0)
				time = (float)(total-transferred)/1024/1024/rate;
			else
				time = (float)(total-transferred)/1024/1024;
			
			TimeSpan duration = System.TimeSpan.FromSeconds(time);
			timeRemaining.Text = ((int)duration.TotalMinutes).ToString() + "m " + duration.Seconds.ToString() + "s";
			
			// The product is computed in long before dividing, e.g. 45 MB of 90 MB gives 50.
			if (transferred > 0 && total > 0)
				progress.Value = (int)(transferred * 100 / total);
			else
				progress.Value = 0;

			dataLock.ReleaseMutex();
		}

		private void updateComplete()
		{
			dataLock.WaitOne();
			
			// change the background color of the object to indicate
			//  status
			if (errorMessage.Length == 0)
				volumename.BackColor = Color.DarkGreen;
			else 
				volumename.BackColor = Color.DarkRed;
						
			// change the text status
			float elapsed = (float)(endTime.Subtract(startTime).TotalSeconds);
			// Unlike updatePerformance, the final rate is shown without F1 formatting.
			if (elapsed != 0)
				datarate.Text = (((float)transferred/1024/1024)/elapsed).ToString();
			else
				datarate.Text = "---";
			
			if (errorMessage.Length == 0)
			{
				timeRemaining.Text = "DONE";
				currentFile.Text = "Synchronized";
			}
			else
			{
				timeRemaining.Text = "ERR";
				currentFile.Text = "Errors Encountered";
				showErrorMenu.Visible = true;
			}

			// complete the progress bar if we have one
			if (total == 0)
				progress.Value = 100;
				
			done = true;
			dataLock.ReleaseMutex();
			
			// Unsubscribing stops further source events from reaching this control after it is
			// removed and disposed.
			if (managed != null)
			{
				managed.ImageCopyStarting -= startHdl;
				managed.ImageCopiedEvent -= endHdl;
				managed.TransferCompleted -= completeHdl;
			}
			abortMenu.Enabled = false;
			
			// complete fires at once, while removal from the bar waits for completeDelayed.
			if (complete != null)
				complete(this);
			
			// start a timer to close the form here if there
			//  is no error message
			if (errorMessage.Length == 0)
				closeTimer.Interval = 5000;
			else
				closeTimer.Interval = 20000;
			closeTimer.Start();
		}
		
		private void closeTimer_Tick(object sender, System.EventArgs e)
		{
			// Stopping the timer first makes completeDelayed fire only once.
			closeTimer.Stop();
			
			if (completeDelayed != null)
				completeDelayed(this);
		}
		
		private void abortMenu_Click(object sender, System.EventArgs e)
		{
			Abort();
		}
		
		// shows a message box with the error messages returned by the
		//  system
		private void showErrorMenu_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(errorMessage, "Synchronization Errors");
		}
	}
}
