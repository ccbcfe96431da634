/*
 * Shows a borderless window that steps through five embedded feature images, whose navigation
 * controls are drawn into the images themselves. The mouse handlers hit-test fixed pixel regions
 * through processPossition to find the close box, the five numbered slide buttons and the previous
 * and next arrows. An action fires only when the press and the release land on the same region.
 * loadSlide clamps any index to 1–5, swaps in the matching manifest resource and records it in
 * current, which the mouse, cursor and keyboard handlers all read.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Reflection;

namespace engine.Register {
	public class ProInfo : System.Windows.Forms.Form {
		private System.Windows.Forms.PictureBox currentSlide;

		public ProInfo() : this(1) {}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Index of the slide on screen, 1 to 5.
		/// </summary>
		private int current = 1;

		public ProInfo(int i) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Because current already equals 1, this call leaves the image loaded by
			// InitializeComponent on screen.
			loadSlide(1);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProInfo));
			this.currentSlide = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// currentSlide
			// 
			this.currentSlide.Image = ((System.Drawing.Image)(resources.GetObject("currentSlide.Image")));
			this.currentSlide.Location = new System.Drawing.Point(1, 1);
			this.currentSlide.Name = "currentSlide";
			this.currentSlide.Size = new System.Drawing.Size(800, 564);
			this.currentSlide.TabIndex = 0;
			this.currentSlide.TabStop = false;
			this.currentSlide.MouseUp += new System.Windows.Forms.MouseEventHandler(this.currentSlide_MouseUp);
			this.currentSlide.MouseMove += new System.Windows.Forms.MouseEventHandler(this.currentSlide_MouseMove);
			this.currentSlide.MouseDown += new System.Windows.Forms.MouseEventHandler(this.currentSlide_MouseDown);
			// 
			// ProInfo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(802, 566);
			this.Controls.Add(this.currentSlide);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ProInfo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ProInfo";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ProInfo_KeyUp);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Out-of-range indexes are clamped, not rejected: next on slide 5 asks for 6, which
		/// becomes 5, equals current and changes nothing.
		/// </summary>
		private void loadSlide(int idx) {
			if (idx <= 0)
				idx = 1;
			else if (idx >= 5)
				idx = 5;

			if (idx != current) {
				Image old = currentSlide.Image;
				if (idx == 1)
					currentSlide.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("engine.Register.ProInfo.feature1_synch.jpg"));
				else if (idx == 2)
					currentSlide.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("engine.Register.ProInfo.feature2_slide.jpg"));
				else if (idx == 3)
					currentSlide.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("engine.Register.ProInfo.feature3_analysis.jpg"));
				else if (idx == 4)
					currentSlide.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("engine.Register.ProInfo.feature4_automation.jpg"));
				else if (idx == 5)
					currentSlide.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("engine.Register.ProInfo.feature5_support.jpg"));

				// The replaced bitmap is disposed only after the new one is assigned, so the
				// picture box never shows a disposed image.
				if (old != null)
					old.Dispose();
				current = idx;
			}
		}

		/// <summary>
		/// Region under the last mouse press, compared on release to decide whether a click
		/// happened.
		/// </summary>
		private buttonTypes lastButton = buttonTypes.none;

		private void currentSlide_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			lastButton = processPossition(e);
		}

		private void currentSlide_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Releasing over a different region does nothing, and the next press overwrites
			// lastButton. For one to five the enum value is the slide number, so the cast loads
			// that slide directly.
			if (processPossition(e) == lastButton) {
				if (lastButton == buttonTypes.close)
					Close();
				else if (lastButton == buttonTypes.next)
					loadSlide(current+1);
				else if (lastButton == buttonTypes.prev)
					loadSlide(current-1);
				else if (lastButton != buttonTypes.none)
					loadSlide((int)lastButton);

				lastButton = buttonTypes.none;
			}
		}

		/// <summary>
		/// Maps a point in picture-box coordinates to a region: the close box sits in the top-right
		/// corner, and every other region lies in the band Y 545–561.
		/// </summary>
		private buttonTypes processPossition(System.Windows.Forms.MouseEventArgs e) {
			buttonTypes type = buttonTypes.none;
			if (e.X >= 783 && e.X <= 796 && e.Y >= 3 && e.Y <= 17)
				type = buttonTypes.close;
			else if (e.Y >= 545 && e.Y <= 561) {
				// Neighbouring ranges share their edge pixels and the first test wins, so X = 17
				// is one and X = 755 is prev, while everything right of 755 is next.
				if (e.X >= 4 && e.X <= 17)
					type = buttonTypes.one;
				else if (e.X >= 17 && e.X <= 33)
					type = buttonTypes.two;
				else if (e.X >= 33 && e.X <= 48)
					type = buttonTypes.three;
				else if (e.X >= 48 && e.X <= 64)
					type = buttonTypes.four;
				else if (e.X >= 64 && e.X <= 80)
					type = buttonTypes.five;
				else if (e.X >= 683 && e.X <= 755)
					type = buttonTypes.prev;
				else if (e.X >= 755)
					type = buttonTypes.next;
			}
			return type;
		}

		private void currentSlide_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			buttonTypes type = processPossition(e);
			// A hand cursor marks a live region; prev on slide 1 and next on slide 5 keep the
			// default cursor because loadSlide would leave the slide unchanged.
			if (type == buttonTypes.none || (type == buttonTypes.prev && current == 1) || (type == buttonTypes.next && current == 5))
				Cursor = Cursors.Default;
			else
				Cursor = Cursors.Hand;
		}

		/// <summary>
		/// Left and Up step back and Right, Down and Space step forward, each clamped by loadSlide;
		/// Escape closes the window.
		/// </summary>
		private void ProInfo_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up)
				loadSlide(current-1);
			else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down || e.KeyCode == Keys.Space)
				loadSlide(current+1);
			else if (e.KeyCode == Keys.Escape)
				Close();
		}

		/// <summary>
		/// Values one to five must equal their slide indexes for the cast in currentSlide_MouseUp;
		/// close, next, prev and none are handled before that cast.
		/// </summary>
		enum buttonTypes {
			close = 0,
			one = 1,
			two = 2,
			three = 3,
			four = 4,
			five = 5,
			next = 6,
			prev = 7,
			none = 8
		}
	}
}
