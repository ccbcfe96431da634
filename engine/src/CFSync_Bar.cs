using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace engine
{
	
	internal class CFSync_Bar : System.Windows.Forms.Form
	{		
		private System.Windows.Forms.PictureBox endBox;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox startBox;
		private System.ComponentModel.Container components = null;
		
		private ArrayList synchronizers = new ArrayList();
		private System.Threading.Mutex syncLock = new System.Threading.Mutex();
		
		private CardDetect cardmonitor;
		
		private bool watchCard = true;
		private System.Threading.Mutex cardmonitorLock = new System.Threading.Mutex();
		
		private int syncPos = 0;
		private int syncRow = 0;
		
		private System.Drawing.Rectangle screenArea;
		
		private bool autoHideV = true;
		private System.Threading.Mutex autoHideLock = new System.Threading.Mutex();
		
		private bool allowautoload = true;
		private System.Threading.Mutex allowautoloadLock = new System.Threading.Mutex();
		
		// this is used to propagate image recieved events from the CFSync component
		internal event EventSupervisor.incommingHandler imageRecieved = null;
		
		public CFSync_Bar()
		{			
			InitializeComponent();
			
			// setup an object to monitor card insertions
			screenArea = Screen.GetWorkingArea(this);
			this.Width = screenArea.Width;
			this.Top = screenArea.Bottom - this.Height;
			this.Left = 0;
			cardmonitor = new CardDetect(this);
			cardmonitor.CardInserted += new CardDetect.CardDetectEvent(HandleInsertion);
			cardmonitor.enabled = true;
		}

		public CFSync_Bar(CFSync[] sources) : this()
		{
			foreach(CFSync s in sources)
				add(s);
		}

		public bool autoHide
		{
			get
			{
				autoHideLock.WaitOne();
				bool ret = autoHideV;
				autoHideLock.ReleaseMutex();
				return ret;
			}
			set 
			{
				autoHideLock.WaitOne();
				autoHideV = value;
				autoHideLock.ReleaseMutex();
			}
		}
		
		public bool allowAutoload
		{
			get
			{
				allowautoloadLock.WaitOne();
				bool ret = allowautoload;
				allowautoloadLock.ReleaseMutex();
				return ret;
			}
			set 
			{
				allowautoloadLock.WaitOne();
				allowautoload = value;
				allowautoloadLock.ReleaseMutex();
			}
		}
		
		//  This property enables or disables automatically detecting, and syncing,
		//  loaded Industrial Test Pads.  This is useful when you want to provide
		//	user confirmation before actually doing the synchronization here without
		//  disabling the CFSync component entirely.  You can just call BeginSync()
		//  to start the syncing process.
		
		public bool detectInsertions
		{
			get 
			{
				cardmonitorLock.WaitOne();
				bool ret = watchCard;
				cardmonitorLock.ReleaseMutex();
				return ret;
			}
			set
			{
				cardmonitorLock.WaitOne();
				watchCard = value;
				cardmonitorLock.ReleaseMutex();
			}
		}

		// Positions a new synchronizer control in the bar.  The left-right position
		//  will be dynamically calculated.
		private void PositionEntry(ref CFSync_Control sync)
		{
			// calculate the next position
			int x = this.Width - sync.Width - syncPos;
			
			// if the x position has less than a few pixels to go... start a new line
			if ((syncRow == 0 && x <= 203 + 27) || (syncRow > 0 && x < 0))
			{
				x = this.Width - sync.Width;
				syncPos = 0;
				syncRow++;
			}

			if (syncRow == 0)
				x -= 203;
			
			// position the new control and add it to the window
			sync.Visible = false;
			sync.Left = x;
			sync.Top = 2 + syncRow * sync.Height;
			sync.Visible = true;
			sync.Refresh();
			
			syncPos += sync.Width;
		}
		
		// Recalculates the window dimensions (height).  This method is called to hide the window
		//  when there are no more synchronization processes happening, and it also adds on height
		//  to display additional synchronization contexts when more are added.
		private void RecalculateWindow()
		{
			int height;
			if (syncRow == 0 || syncPos > 0)
				height = 2 + 48 * (syncRow + 1);
			else
				height = 2 + 48 * (syncRow);
			
			if (this.Height != height)
			{
				this.Height = height;
				this.Top = screenArea.Bottom - height;
				this.Refresh();
			}
		}
		
		// delegate used to call the add method in the main thread
		private delegate void addHdl(CFSync source);
		
		public void Add(CFSync source)
		{
			addHdl h = new addHdl(this.add);
			Invoke(h, new Object[] {source});
		}
				
		private void add(CFSync source)
		{
			source.ImageCopiedEvent += new CFSync.ImageCopied(newImage);
			CFSync_Control sync = new CFSync_Control(source);
			
			// the mutex has to be inside the console object
			//  because this method is also called when a volume
			//  is inserted
			syncLock.WaitOne();
			synchronizers.Add(sync);
			syncLock.ReleaseMutex();
			
			PositionEntry(ref sync);
			RecalculateWindow();
			this.Controls.Add(sync);
			
			// attach event for completion notification
			sync.completeDelayed += new CFSync_Control.completeHandler(Remove);
			
			// show the window if we need to
			if (!this.Visible)
				this.Visible = true;
			
			sync.start();

		}
				
		// external delegate used to recalculat the bar at a different 
		//  time than you call [Add] to add a source to the bar.
		internal void Remove(CFSync_Control source)
		{
			CFSync_Control.completeHandler h = new CFSync_Control.completeHandler(remove);
			Invoke(h, new Object[] {source});
		}
				
		private void remove(CFSync_Control source)
		{
			int syncsremain = 0;
			
			// remove the finished control from the array
			syncLock.WaitOne();
			synchronizers.Remove(source);
			syncsremain = synchronizers.Count;
			syncLock.ReleaseMutex();
			
			this.Controls.Remove(source);
			source.Dispose();
			
			syncPos = 0;
			syncRow = 0;

			// recalculate the rows and row positions
			syncLock.WaitOne();
			for(int x = 0; x < synchronizers.Count; x++)
			{
				CFSync_Control current = (CFSync_Control)synchronizers[x];
				PositionEntry(ref current);
			}
			syncLock.ReleaseMutex();

			// determine if we need to recalculate the form
			//  height and display
			RecalculateWindow();
			
			// try to hide the bar if it's empty
			autoHideLock.WaitOne();			
			if ((syncsremain == 0) && (autoHideV == true))
				this.Visible = false;
			autoHideLock.ReleaseMutex();
		}

		// stops watching for cards, aborts the running synchronizations and waits for them to end
		internal void StopAll()
		{
			detectInsertions = false;
			cardmonitor.enabled = false;
			syncLock.WaitOne();
			CFSync_Control[] running = (CFSync_Control[])synchronizers.ToArray(typeof(CFSync_Control));
			syncLock.ReleaseMutex();
			foreach(CFSync_Control sync in running)
				if (sync.running)
					sync.Abort();
			DateTime limit = DateTime.Now.AddSeconds(30);
			foreach(CFSync_Control sync in running)
			{
				while (sync.running && DateTime.Now < limit)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(10);
				}
			}
		}

		public void BeginSync()
		{
			syncLock.WaitOne();
			char[] busyDrives = new char[synchronizers.Count];
			for(int x = 0; x < synchronizers.Count; x++)
				busyDrives[x] = ((CFSync_Control)synchronizers[x]).volume;
			syncLock.ReleaseMutex();
			
			CFSync_Dialog c = new CFSync_Dialog(busyDrives);
			c.ShowDialog();
			
			// we have to actually call the method after the form ends
			//  because it may present dialogs and don't work nice if
			//  they are invoked in the thread that originally created
			//  this object
			if (c.getSources() != null)
			{
				foreach(CFSync source in c.getSources())
					Add(source);
			}
		}
		
		public void BeginSync(char volume)
		{
			BeginSync(volume, true, true);
		}
		
		public void BeginSync(char volume, bool allowAutoload)
		{
			BeginSync(volume, allowAutoload, true);
		}
		
		public void BeginSync(char volume, bool allowAutoload, bool verbose)
		{
			// make sure that this volume isn't already busy
			syncLock.WaitOne();
			for(int x = 0; x < synchronizers.Count; x++)
			{
				if (volume == ((CFSync_Control)synchronizers[x]).volume)
				{
					if (verbose)
						MessageBox.Show("ALMELIX is currently working on the specified CF card, please\nwait for the current opperation to be completed.", "Card Busy...");
					syncLock.ReleaseMutex();
					return;
				}
			}
			syncLock.ReleaseMutex();
			
			// check to see if the machine has an "autoload" configured card
			CFSync_File cfg = new CFSync_File(volume);
			
			if (cfg.autoload && allowAutoload)
			{
				if (!CFSync.isQueuePresent(volume))
					return;
					
				// load the information from the ALMELIX
				CFSync source = new CFSync(volume.ToString().ToUpper() + ":\\");
				
				if (!source.validProfile())
				{
					// last resort to find a valid username / password
					//  is to fall back to a manual login dialog
					if ((cfg.username == null) || !source.loadUser(cfg.username, cfg.password))
					{
						CFSync_Login login = new CFSync_Login("The card you just inserted does not contain a username and/or password that is recognised by this system.  Please log in manually in order to continue the synchronization process.");
						login.ShowDialog();
						if (login.username == null)
							return;
						if (!source.loadUser(login.username, login.password))
							return;
						
						cfg.username = login.username;
						cfg.password = login.password;
						cfg.Save(volume);
					}
				}
				Add(source);
				return;
			}
			
			// show the sync configuration dialog for the selected ALMELIX
			CFSync_Dialog c = CFSync_Dialog.ProcessVolume(volume);
			if (c == null)
			{
				if (verbose)
					MessageBox.Show("The selected card does not contain a wireless queue so\nit can not be synchronized.", "Queue not present...");
				return;
			}

			// we have to actually call the method after the form ends
			//  because it may present dialogs and don't work nice if
			//  they are invoked in the thread that originally created
			//  this object
			c.ShowDialog();
			if (c.getSources() != null)
				foreach(CFSync source in c.getSources())
					Add(source);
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CFSync_Bar));
			this.endBox = new System.Windows.Forms.PictureBox();
			this.startBox = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// endBox
			// 
			this.endBox.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.endBox.Image = ((System.Drawing.Image) (resources.GetObject("endBox.Image")));
			this.endBox.Location = new System.Drawing.Point(400, 2);
			this.endBox.Name = "endBox";
			this.endBox.Size = new System.Drawing.Size(203, 48);
			this.endBox.TabIndex = 0;
			this.endBox.TabStop = false;
			// 
			// startBox
			// 
			this.startBox.Image = ((System.Drawing.Image) (resources.GetObject("startBox.Image")));
			this.startBox.Location = new System.Drawing.Point(0, 2);
			this.startBox.Name = "startBox";
			this.startBox.Size = new System.Drawing.Size(27, 48);
			this.startBox.TabIndex = 1;
			this.startBox.TabStop = false;
			this.startBox.Click += new System.EventHandler(this.startBox_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.panel1.BackColor = System.Drawing.Color.Black;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(600, 2);
			this.panel1.TabIndex = 2;
			// 
			// CFSync_Bar
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ClientSize = new System.Drawing.Size(600, 50);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.startBox);
			this.Controls.Add(this.endBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CFSync_Bar";
			this.Opacity = 0.66;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "CFSync_Bar";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion
				
		private void startBox_Click(object sender, System.EventArgs e)
		{
			this.Hide();
			autoHideLock.WaitOne();
			autoHideV = true;
			autoHideLock.ReleaseMutex();
		}
		
		private void HandleInsertion(char drive)
		{
			// the control needs to have detection enabled and the volume
			//   needs to contain an WTQueue file
			if (detectInsertions && Licencing.licence.ProFeatures && CFSync.isQueuePresent(drive))
			{
				BeginSync(drive, allowAutoload, false);
			}
		}
		
		private void newImage(string filename, string username)
		{
			if (imageRecieved != null)
				imageRecieved(filename, username);
		}
	}
}
