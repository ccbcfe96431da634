/*
 * The full-screen review and slideshow window. Review shows the newest image of the library that
 * passes the user filter and moves to each new one as it arrives. A slideshow takes its settings
 * from SlideShowSetup or a .ssf file and steps through the library on a timer, taking new images
 * as the settings say. Keys, a left click (next) and the right-button menu open the preview
 * dialogs and switch between the Emphasis views and the histogram.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using engine.ImageDB;

namespace engine
{
	/// <summary>
	/// Full-screen image review and slideshow.
	/// </summary>
	public class ImagePreview : Form
	{
		private enum Views {Normal, FalseColour, Blown, Highlights, Shadows};

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer showTimer;
		private System.Windows.Forms.ContextMenu menu;
		private Hashtable menuKeys = new Hashtable();

		private EventSupervisor supervisor;
		private ImageDatabase database;
		private EventSupervisor.newImageHandler newImage;
		private bool slideshow;
		private string ssfFile;

		// the shown image: its entry and index in the library, the picture as loaded and as viewed
		private ImageDB_Entry current = null;
		private int shownHandle = -1;
		private Bitmap original = null;
		private Image shown = null;
		private ImageStats stats = null;
		private Views view = Views.Normal;
		private bool showHistogram = false;
		/// <summary>Where next and previous (and the show) go on from.</summary>
		private int handle = -1;

		// ImagePreviewOptions
		private float aspectRatio = 0.0F;
		private byte shadowLevel = 15;
		private byte highlightLevel = 240;
		private byte saturationLevel = 255;
		private Screen monitor = null;

		// which images show, and how the slideshow runs (SlideShowSetup's fields)
		private string[] users = new string[0];
		private DateTime startLimit = DateTime.MinValue;
		private DateTime stopLimit = DateTime.MaxValue;
		private float delay = 10f;
		private float newDelay = 10f;
		private bool showNew = false;
		private bool showNewInOrder = false;
		private bool shuffleMode = false;
		/// <summary>Handles of new images put at the front of the queue.</summary>
		private ArrayList newQueue = new ArrayList();

		public ImagePreview(ref EventSupervisor events) : this(ref events, false, null)
		{
		}

		public ImagePreview(ref EventSupervisor events, bool slideshow) : this(ref events, slideshow, null)
		{
		}

		public ImagePreview(ref EventSupervisor events, bool slideshow, string ssfFile)
		{
			InitializeComponent();
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			string[] texts = {"Next\tRight", "Previous\tLeft", "-", "Normal\tN", "False Colour\tF", "Blown Highlights\tB",
				"Highlights\tH", "Shadows\tS", "Histogram\tG", "-", "Options...\tO", slideshow ? "Slideshow Setup...\tU" : "Users...\tU",
				"Remove Image...\tDel", "-", "Help\tF1", "False Colour Help\tF2", "-", "Close\tEsc"};
			Keys[] keys = {Keys.Right, Keys.Left, Keys.None, Keys.N, Keys.F, Keys.B, Keys.H, Keys.S, Keys.G, Keys.None, Keys.O, Keys.U,
				Keys.Delete, Keys.None, Keys.F1, Keys.F2, Keys.None, Keys.Escape};
			for (int i = 0; i < texts.Length; i++)
			{
				MenuItem item = new MenuItem(texts[i], new EventHandler(this.menu_Click));
				menuKeys[item] = keys[i];
				menu.MenuItems.Add(item);
			}

			supervisor = events;
			database = events.database;
			this.slideshow = slideshow;
			this.ssfFile = ssfFile;
			newImage = new EventSupervisor.newImageHandler(newImageAdded);
			database.SubscribeNewImage(newImage);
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.showTimer = new System.Windows.Forms.Timer(this.components);
			this.menu = new System.Windows.Forms.ContextMenu();
			// 
			// showTimer
			// 
			this.showTimer.Tick += new System.EventHandler(this.showTimer_Tick);
			// 
			// ImagePreview
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.ContextMenu = this.menu;
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "ImagePreview";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Image Review";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImagePreview_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ImagePreview_MouseDown);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ImagePreview_Paint);
			this.Load += new System.EventHandler(this.ImagePreview_Load);
			this.Closed += new System.EventHandler(this.ImagePreview_Closed);
		}
		#endregion

		#region Window events
		private void ImagePreview_Load(object sender, System.EventArgs e)
		{
			placeWindow();
			if (slideshow)
			{
				// A .ssf file that cannot be read falls back to the dialog; Cancel there closes.
				if ((ssfFile == null || !loadSettings(ssfFile)) && !setupShow())
				{
					Close();
					return;
				}
				startShow();
			}
			else
			{
				showNewest();
			}
		}

		private void ImagePreview_Closed(object sender, System.EventArgs e)
		{
			showTimer.Stop();
			database.UnsubscribeNewImage(newImage);
			showImage(null, -1);
		}

		private void ImagePreview_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			doKey(e.KeyCode);
		}

		private void ImagePreview_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				doKey(Keys.Right);
		}

		private void menu_Click(object sender, System.EventArgs e)
		{
			doKey((Keys)menuKeys[sender]);
		}

		private void doKey(Keys key)
		{
			switch (key)
			{
				case Keys.Escape:
					Close();
					break;
				case Keys.Right:
				case Keys.Space:
				case Keys.PageDown:
					move(true);
					break;
				case Keys.Left:
				case Keys.Back:
				case Keys.PageUp:
					move(false);
					break;
				case Keys.N:
					setView(Views.Normal);
					break;
				case Keys.F:
					setView(Views.FalseColour);
					break;
				case Keys.B:
					setView(Views.Blown);
					break;
				case Keys.H:
					setView(Views.Highlights);
					break;
				case Keys.S:
					setView(Views.Shadows);
					break;
				case Keys.G:
					showHistogram = !showHistogram;
					render();
					break;
				case Keys.O:
					options();
					break;
				case Keys.U:
					if (!slideshow)
						chooseUsers();
					else if (setupShow())
						startShow();
					break;
				case Keys.Delete:
					remove();
					break;
				case Keys.F1:
					showDialog(new previewHelp());
					break;
				case Keys.F2:
					showDialog(new falseColourHelp());
					break;
			}
		}

		/// <summary>
		/// Fills the window with black and draws the image as large as it fits, its width corrected
		/// for the screen's aspect ratio when one is set; the histogram goes in the bottom left corner.
		/// </summary>
		private void ImagePreview_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(Color.Black);
			if (ClientSize.Width == 0 || ClientSize.Height == 0)
				return;
			if (shown == null)
			{
				g.DrawString(slideshow ? "No images to show." : "Waiting for images.", Font, Brushes.Gray, 10, 10);
				return;
			}
			float w = shown.Width;
			float h = shown.Height;
			// aspectRatio is the screen's physical width over its height
			if (aspectRatio > 0.0F)
				w = w * ClientSize.Width / ClientSize.Height / aspectRatio;
			float scale = Math.Min(ClientSize.Width / w, ClientSize.Height / h);
			w *= scale;
			h *= scale;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.DrawImage(shown, (ClientSize.Width - w) / 2, (ClientSize.Height - h) / 2, w, h);

			if (stats != null)
			{
				RectangleF box = new RectangleF(10, ClientSize.Height - 110, 256, 100);
				using (Brush back = new SolidBrush(Color.FromArgb(160, Color.Black)))
					g.FillRectangle(back, box);
				Color[] colours = {Color.Red, Color.Lime, Color.Blue};
				ChannelSelect[] channels = {ChannelSelect.Red, ChannelSelect.Green, ChannelSelect.Blue};
				for (int i = 0; i < 3; i++)
				{
					PointF[] points = stats.HistogramPlot(channels[i], box.Width, box.Height);
					for (int p = 0; p < points.Length; p++)
						points[p] = new PointF(points[p].X + box.X, points[p].Y + box.Y);
					using (Brush fill = new SolidBrush(Color.FromArgb(96, colours[i])))
						g.FillPolygon(fill, points);
				}
				g.DrawRectangle(Pens.Gray, box.X, box.Y, box.Width, box.Height);
			}
		}

		private void showTimer_Tick(object sender, System.EventArgs e)
		{
			showTimer.Stop();
			ImageDB_Entry queued = null;
			int h = -1;
			if (newQueue.Count > 0)
			{
				h = (int)newQueue[0];
				newQueue.RemoveAt(0);
				queued = database.getCurrent(ref h);
			}
			if (queued != null && !queued.hidden)
			{
				showImage(queued, h);
				showTimer.Interval = milliseconds(newDelay);
			}
			else
			{
				step(true);
				showTimer.Interval = milliseconds(delay);
			}
			showTimer.Start();
		}
		#endregion

		#region New images
		/// <summary>
		/// The library's new-image event, on a worker thread: handed to the window's thread.
		/// </summary>
		private void newImageAdded(ImageDB_Entry image)
		{
			try
			{
				if (IsHandleCreated && !IsDisposed)
					BeginInvoke(new EventSupervisor.newImageHandler(newImageArrived), new object[] {image});
			}
			catch (InvalidOperationException)
			{
				// the window was closed meanwhile
			}
		}

		private void newImageArrived(ImageDB_Entry image)
		{
			if (IsDisposed)
				return;
			// The newest image that passes the filters is this one only when this one passes them.
			int h = -1;
			if (database.getLast(ref h, startLimit, stopLimit, users) != image)
				return;
			if (!slideshow)
			{
				handle = h;
				showImage(image, h);
			}
			else if (showNew)
			{
				showImage(image, h);
				showTimer.Stop();
				showTimer.Interval = milliseconds(newDelay);
				showTimer.Start();
			}
			else if (showNewInOrder)
			{
				newQueue.Add(h);
			}
		}
		#endregion

		#region Showing images
		private void showNewest()
		{
			int h = -1;
			ImageDB_Entry last = database.getLast(ref h, startLimit, stopLimit, users);
			handle = h;
			showImage(last, h);
		}

		private void startShow()
		{
			showTimer.Stop();
			newQueue.Clear();
			handle = -1;
			if (!step(true))
				showNewest();
			showTimer.Interval = milliseconds(delay);
			showTimer.Start();
		}

		/// <summary>
		/// Shows the next (shuffled in a shuffled show) or the previous image that passes the filters;
		/// false when there is none.
		/// </summary>
		private bool step(bool forward)
		{
			int h = handle;
			ImageDB_Entry entry;
			if (forward && slideshow && shuffleMode)
				entry = database.getRandom(ref h, startLimit, stopLimit, users);
			else if (forward)
				entry = database.getNext(ref h, true, startLimit, stopLimit, users);
			else
				entry = database.getPrevious(ref h, true, startLimit, stopLimit, users);
			if (entry == null)
				return false;
			handle = h;
			showImage(entry, h);
			return true;
		}

		/// <summary>
		/// Next or previous by hand: a running show then waits its full delay again.
		/// </summary>
		private void move(bool forward)
		{
			step(forward);
			if (showTimer.Enabled)
			{
				showTimer.Stop();
				showTimer.Interval = milliseconds(delay);
				showTimer.Start();
			}
		}

		private void showImage(ImageDB_Entry entry, int h)
		{
			if (shown != null && shown != original)
				shown.Dispose();
			if (original != null)
				original.Dispose();
			shown = original = null;
			current = entry;
			shownHandle = h;
			if (entry != null)
			{
				// a copy, so that the file is not held open and can be deleted
				Image image = entry.getImage();
				if (image != null)
				{
					original = new Bitmap(image);
					image.Dispose();
				}
			}
			render();
		}

		private void setView(Views newView)
		{
			view = newView;
			render();
		}

		private void render()
		{
			if (shown != null && shown != original)
				shown.Dispose();
			shown = original;
			stats = null;
			if (original != null)
			{
				if (view == Views.FalseColour)
					shown = Emphasis.FalseColour(original, shadowLevel, highlightLevel);
				else if (view == Views.Blown)
					shown = Emphasis.InvertBlown(original, saturationLevel);
				else if (view == Views.Highlights)
					shown = Emphasis.Highlights(original);
				else if (view == Views.Shadows)
					shown = Emphasis.Shadows(original);
				if (showHistogram)
					stats = new ImageStats(original);
			}
			Invalidate();
		}

		private void placeWindow()
		{
			Screen screen = monitor != null ? monitor : Screen.PrimaryScreen;
			Bounds = screen.Bounds;
		}

		private static int milliseconds(float seconds)
		{
			return (int)(seconds * 1000);
		}
		#endregion

		#region Dialogs
		/// <summary>
		/// A running show waits while a dialog is open.
		/// </summary>
		private void showDialog(Form dialog)
		{
			bool running = showTimer.Enabled;
			showTimer.Stop();
			dialog.ShowDialog();
			if (running)
				showTimer.Start();
		}

		private void options()
		{
			ImagePreviewOptions dialog = new ImagePreviewOptions(aspectRatio, shadowLevel, highlightLevel, saturationLevel, monitor);
			showDialog(dialog);
			if (!dialog.valid)
				return;
			aspectRatio = dialog.aspectRatio;
			shadowLevel = dialog.shadowLevel;
			highlightLevel = dialog.highlightLevel;
			saturationLevel = dialog.saturationLevel;
			if (dialog.selectedMonitor != null)
				monitor = dialog.selectedMonitor;
			placeWindow();
			render();
		}

		private void chooseUsers()
		{
			IP_MonitoredUsers dialog = new IP_MonitoredUsers(users);
			showDialog(dialog);
			if (!dialog.valid)
				return;
			users = dialog.users;
			showNewest();
		}

		private bool setupShow()
		{
			SlideShowSetup dialog = new SlideShowSetup(delay, newDelay, showNew, shuffleMode, startLimit, stopLimit, users);
			showDialog(dialog);
			if (!dialog.valid)
				return false;
			delay = dialog.delay;
			newDelay = dialog.newDelay;
			showNew = dialog.showNew;
			showNewInOrder = dialog.showNewInOrder;
			shuffleMode = dialog.shuffleMode;
			startLimit = dialog.startLimit;
			stopLimit = dialog.stopLimit;
			users = dialog.userLimit;
			return true;
		}

		/// <summary>
		/// Temp hides the image until the library is loaded again; perminant also leaves it out of the
		/// saved library; delete removes the file, which the library then leaves out.
		/// </summary>
		private void remove()
		{
			if (current == null)
				return;
			ImageDB_Entry entry = current;
			int h = shownHandle;
			RemoveImage dialog = new RemoveImage();
			showDialog(dialog);
			if (dialog.result == RemoveImage.deleteTypes.none)
				return;
			database.Hide(ref h);
			if (dialog.result == RemoveImage.deleteTypes.perminant)
			{
				database.setTemp(ref h);
			}
			else if (dialog.result == RemoveImage.deleteTypes.delete)
			{
				try
				{
					File.Delete(entry.filename);
				}
				catch (Exception ex)
				{
					MessageBox.Show("The image file could not be deleted: " + ex.Message, "Delete Image");
				}
			}
			if (dialog.result != RemoveImage.deleteTypes.temp)
				supervisor.Save();
			if (entry == current && !step(true) && !step(false))
				showImage(null, -1);
		}

		/// <summary>
		/// Reads a .ssf file as SlideShowSetup writes it: key=value lines, times in ticks, one line
		/// per user; delays outside 3..600 seconds become 3, as in the dialog.
		/// </summary>
		private bool loadSettings(string filename)
		{
			try
			{
				StreamReader input = new StreamReader(filename, System.Text.Encoding.ASCII);
				ArrayList names = new ArrayList();
				string line;
				while ((line = input.ReadLine()) != null)
				{
					int split = line.IndexOf('=');
					if (split < 0)
						continue;
					string key = line.Substring(0, split).ToUpper();
					string value = line.Substring(split + 1);
					if (key == "FRAMETIME")
						delay = limitDelay(Single.Parse(value));
					else if (key == "NEWIMAGETIME")
					{
						newDelay = limitDelay(Single.Parse(value));
						showNew = true;
					}
					else if (key == "NEWIMAGEINORDER")
						showNewInOrder = value == "1";
					else if (key == "SHUFFLEMODE")
						shuffleMode = value == "1";
					else if (key == "STARTTIME")
						startLimit = new DateTime(Int64.Parse(value));
					else if (key == "STOPTIME")
						stopLimit = new DateTime(Int64.Parse(value));
					else if (key == "USER")
						names.Add(value);
				}
				input.Close();
				// front of the queue is written together with its new-image time
				if (showNewInOrder)
					showNew = false;
				users = (string[])names.ToArray(typeof(string));
				return true;
			}
			catch
			{
				return false;
			}
		}

		private static float limitDelay(float seconds)
		{
			return seconds >= 3 && seconds <= 600 ? seconds : 3;
		}
		#endregion
	}
}
