/*
 * Lets the user build a template string by clicking buttons whose captions are tokens such as
 * %date% or "/", and appends each clicked caption to a text control supplied by the caller. The
 * constructors store that control in data and copy its text into a local shadow textbox. From then
 * on, button clicks append to data and refresh the shadow, while typing in the shadow writes its
 * whole text back to data. Hovering over any button replaces the help label's text with a
 * description of that token.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ftps_tray
{
	/// <summary>
	/// Advanced File Configuration Interface.  Provides a variables interface for the
	/// ftps file creation routines.
	/// </summary>
	public class variablelist : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button ipa_button; // IP Address of Connecting Client
		private System.Windows.Forms.Button host_button; // Hostname of Connecting Client
		private System.Windows.Forms.Button user_button; // Username for Connection
		private System.Windows.Forms.Button prefix_button; // Prefix variable.
		private System.Windows.Forms.Button date_button;
		private System.Windows.Forms.Button daten_button;
		private System.Windows.Forms.Button datern_button;
		private System.Windows.Forms.Button datetree_button;
		private System.Windows.Forms.Button datetreelong_button;
		private System.Windows.Forms.Button directory_button;
		/// <summary>
		/// Starts with general instructions; each hover handler overwrites it, and the last
		/// description stays until another button is hovered.
		/// </summary>
		private System.Windows.Forms.Label help;
		/// <summary>
		/// Editable mirror of the caller's control text, kept in step both ways by button_Click and
		/// shadow_textbox_TextChanged.
		/// </summary>
		private System.Windows.Forms.TextBox shadow_textbox;
		private System.Windows.Forms.Button year_button;
		private System.Windows.Forms.Button month_button;
		private System.Windows.Forms.Button monthname_button;
		private System.Windows.Forms.Button day_button;
		private System.Windows.Forms.Button dayofyear_button;
		private System.Windows.Forms.Button filetype_button;
		private System.Windows.Forms.Button wavfile_button;
		private System.Windows.Forms.Button tifffile_button;
		private System.Windows.Forms.Button jpegfile_button;
		private System.Windows.Forms.Button rawfile_button;
		/// <summary>
		/// Typed as the common base Control so both the TextBox and ComboBox constructors can store
		/// their argument here; only its Text property is read or written.
		/// </summary>
		private System.Windows.Forms.Control data; // Data to update on parent form.
		/// <summary>
		/// Nothing in this class assigns it, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Class Constructor.
		/// </summary>
		public variablelist(string fieldname,
			              ref System.Windows.Forms.TextBox updatestring)
		{
			// Must run first: it creates shadow_textbox, which the last line of this constructor
			// uses.
			InitializeComponent();		

			// Set the caption bar to match the field being edited.
			this.Text = fieldname;

			// Set the update pointer to match the entry box.
			data = updatestring;
			// The reference is stored rather than copied, so later edits land directly in the
			// caller's control. Setting this text raises shadow_textbox_TextChanged, which writes
			// the identical string back into data.
			this.shadow_textbox.Text = data.Text;
		}

		/// <summary>
		/// Class Constructor.
		/// </summary>
		public variablelist(string fieldname,
				  ref System.Windows.Forms.ComboBox updatestring)
		{
			// Same steps as the TextBox overload; for a ComboBox the Text appended to is its edit
			// text.
			InitializeComponent();		

			// Set the caption bar to match the field being edited.
			this.Text = fieldname;

			// Set the update pointer to match the entry box.
			data = updatestring;
			// As in the other constructor, this raises TextChanged, which writes the same text
			// straight back to data.
			this.shadow_textbox.Text = data.Text;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed resources are released only on an explicit Dispose (disposing true), not on
			// the finalizer path.
			if( disposing )
			{
				// Guards the call because components is never created in this class.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base Form disposes the child controls added in InitializeComponent.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Renders the screen.
		/// </summary>
		private void InitializeComponent()
		{
			this.ipa_button = new System.Windows.Forms.Button();
			this.host_button = new System.Windows.Forms.Button();
			this.user_button = new System.Windows.Forms.Button();
			this.prefix_button = new System.Windows.Forms.Button();
			this.date_button = new System.Windows.Forms.Button();
			this.daten_button = new System.Windows.Forms.Button();
			this.datern_button = new System.Windows.Forms.Button();
			this.datetree_button = new System.Windows.Forms.Button();
			this.datetreelong_button = new System.Windows.Forms.Button();
			this.directory_button = new System.Windows.Forms.Button();
			this.help = new System.Windows.Forms.Label();
			this.shadow_textbox = new System.Windows.Forms.TextBox();
			this.year_button = new System.Windows.Forms.Button();
			this.month_button = new System.Windows.Forms.Button();
			this.monthname_button = new System.Windows.Forms.Button();
			this.day_button = new System.Windows.Forms.Button();
			this.dayofyear_button = new System.Windows.Forms.Button();
			this.filetype_button = new System.Windows.Forms.Button();
			this.wavfile_button = new System.Windows.Forms.Button();
			this.tifffile_button = new System.Windows.Forms.Button();
			this.jpegfile_button = new System.Windows.Forms.Button();
			this.rawfile_button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ipa_button
			// 
			this.ipa_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ipa_button.Location = new System.Drawing.Point(104, 32);
			this.ipa_button.Name = "ipa_button";
			this.ipa_button.Size = new System.Drawing.Size(96, 23);
			this.ipa_button.TabIndex = 0;
			this.ipa_button.Text = "%ipaddress%";
			this.ipa_button.Click += new System.EventHandler(this.button_Click);
			this.ipa_button.MouseHover += new System.EventHandler(this.ipa_button_MouseHover);
			// 
			// host_button
			// 
			this.host_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.host_button.Location = new System.Drawing.Point(200, 32);
			this.host_button.Name = "host_button";
			this.host_button.Size = new System.Drawing.Size(96, 23);
			this.host_button.TabIndex = 1;
			this.host_button.Text = "%host%";
			this.host_button.Click += new System.EventHandler(this.button_Click);
			this.host_button.MouseHover += new System.EventHandler(this.host_button_MouseHover);
			// 
			// user_button
			// 
			this.user_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.user_button.Location = new System.Drawing.Point(296, 32);
			this.user_button.Name = "user_button";
			this.user_button.Size = new System.Drawing.Size(96, 23);
			this.user_button.TabIndex = 2;
			this.user_button.Text = "%user%";
			this.user_button.Click += new System.EventHandler(this.button_Click);
			this.user_button.MouseHover += new System.EventHandler(this.user_button_MouseHover);
			// 
			// prefix_button
			// 
			this.prefix_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.prefix_button.Location = new System.Drawing.Point(392, 32);
			this.prefix_button.Name = "prefix_button";
			this.prefix_button.Size = new System.Drawing.Size(96, 23);
			this.prefix_button.TabIndex = 3;
			this.prefix_button.Text = "%prefix%";
			this.prefix_button.Click += new System.EventHandler(this.button_Click);
			this.prefix_button.MouseHover += new System.EventHandler(this.prefix_button_MouseHover);
			// 
			// date_button
			// 
			this.date_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.date_button.Location = new System.Drawing.Point(8, 64);
			this.date_button.Name = "date_button";
			this.date_button.Size = new System.Drawing.Size(96, 23);
			this.date_button.TabIndex = 4;
			this.date_button.Text = "%date%";
			this.date_button.Click += new System.EventHandler(this.button_Click);
			this.date_button.MouseHover += new System.EventHandler(this.date_button_MouseHover);
			// 
			// daten_button
			// 
			this.daten_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.daten_button.Location = new System.Drawing.Point(104, 64);
			this.daten_button.Name = "daten_button";
			this.daten_button.Size = new System.Drawing.Size(96, 23);
			this.daten_button.TabIndex = 5;
			this.daten_button.Text = "%daten%";
			this.daten_button.Click += new System.EventHandler(this.button_Click);
			this.daten_button.MouseHover += new System.EventHandler(this.daten_button_MouseHover);
			// 
			// datern_button
			// 
			this.datern_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.datern_button.Location = new System.Drawing.Point(200, 64);
			this.datern_button.Name = "datern_button";
			this.datern_button.Size = new System.Drawing.Size(96, 23);
			this.datern_button.TabIndex = 6;
			this.datern_button.Text = "%datern%";
			this.datern_button.Click += new System.EventHandler(this.button_Click);
			this.datern_button.MouseHover += new System.EventHandler(this.datern_button_MouseHover);
			// 
			// datetree_button
			// 
			this.datetree_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.datetree_button.Location = new System.Drawing.Point(296, 64);
			this.datetree_button.Name = "datetree_button";
			this.datetree_button.Size = new System.Drawing.Size(96, 23);
			this.datetree_button.TabIndex = 7;
			this.datetree_button.Text = "%datetree%";
			this.datetree_button.Click += new System.EventHandler(this.button_Click);
			this.datetree_button.MouseHover += new System.EventHandler(this.datetree_button_MouseHover);
			// 
			// datetreelong_button
			// 
			this.datetreelong_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.datetreelong_button.Location = new System.Drawing.Point(392, 64);
			this.datetreelong_button.Name = "datetreelong_button";
			this.datetreelong_button.Size = new System.Drawing.Size(96, 23);
			this.datetreelong_button.TabIndex = 8;
			this.datetreelong_button.Text = "%datetreelong%";
			this.datetreelong_button.Click += new System.EventHandler(this.button_Click);
			this.datetreelong_button.MouseHover += new System.EventHandler(this.datetreelong_button_MouseHover);
			// 
			// directory_button
			// 
			this.directory_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.directory_button.Location = new System.Drawing.Point(8, 32);
			this.directory_button.Name = "directory_button";
			this.directory_button.Size = new System.Drawing.Size(96, 23);
			this.directory_button.TabIndex = 9;
			this.directory_button.Text = "/";
			this.directory_button.Click += new System.EventHandler(this.button_Click);
			this.directory_button.MouseHover += new System.EventHandler(this.directory_button_MouseHover);
			// 
			// help
			// 
			this.help.Location = new System.Drawing.Point(8, 152);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(480, 80);
			this.help.TabIndex = 10;
			this.help.Text = "Place your mouse over each variable to get a description of it\'s function." +
				"  Clicking a button will add the variable to the end of the respective entry fie" +
				"ld in the other window.";
			// 
			// shadow_textbox
			// 
			this.shadow_textbox.Location = new System.Drawing.Point(24, 8);
			this.shadow_textbox.Name = "shadow_textbox";
			this.shadow_textbox.Size = new System.Drawing.Size(440, 20);
			this.shadow_textbox.TabIndex = 11;
			this.shadow_textbox.Text = "";
			this.shadow_textbox.TextChanged += new System.EventHandler(this.shadow_textbox_TextChanged);
			// 
			// year_button
			// 
			this.year_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.year_button.Location = new System.Drawing.Point(8, 88);
			this.year_button.Name = "year_button";
			this.year_button.Size = new System.Drawing.Size(96, 23);
			this.year_button.TabIndex = 12;
			this.year_button.Text = "%year%";
			this.year_button.Click += new System.EventHandler(this.button_Click);
			this.year_button.MouseHover += new System.EventHandler(this.year_button_MouseHover);
			// 
			// month_button
			// 
			this.month_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.month_button.Location = new System.Drawing.Point(104, 88);
			this.month_button.Name = "month_button";
			this.month_button.Size = new System.Drawing.Size(96, 23);
			this.month_button.TabIndex = 13;
			this.month_button.Text = "%month%";
			this.month_button.Click += new System.EventHandler(this.button_Click);
			this.month_button.MouseHover += new System.EventHandler(this.month_button_MouseHover);
			// 
			// monthname_button
			// 
			this.monthname_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.monthname_button.Location = new System.Drawing.Point(200, 88);
			this.monthname_button.Name = "monthname_button";
			this.monthname_button.Size = new System.Drawing.Size(96, 23);
			this.monthname_button.TabIndex = 14;
			this.monthname_button.Text = "%monthname%";
			this.monthname_button.Click += new System.EventHandler(this.button_Click);
			this.monthname_button.MouseHover += new System.EventHandler(this.monthname_button_MouseHover);
			// 
			// day_button
			// 
			this.day_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.day_button.Location = new System.Drawing.Point(296, 88);
			this.day_button.Name = "day_button";
			this.day_button.Size = new System.Drawing.Size(96, 23);
			this.day_button.TabIndex = 15;
			this.day_button.Text = "%day%";
			this.day_button.Click += new System.EventHandler(this.button_Click);
			this.day_button.MouseHover += new System.EventHandler(this.day_button_MouseHover);
			// 
			// dayofyear_button
			// 
			this.dayofyear_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.dayofyear_button.Location = new System.Drawing.Point(392, 88);
			this.dayofyear_button.Name = "dayofyear_button";
			this.dayofyear_button.Size = new System.Drawing.Size(96, 23);
			this.dayofyear_button.TabIndex = 16;
			this.dayofyear_button.Text = "%dayofyear%";
			this.dayofyear_button.Click += new System.EventHandler(this.button_Click);
			this.dayofyear_button.MouseHover += new System.EventHandler(this.dayofyear_button_MouseHover);
			// 
			// filetype_button
			// 
			this.filetype_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.filetype_button.Location = new System.Drawing.Point(7, 120);
			this.filetype_button.Name = "filetype_button";
			this.filetype_button.Size = new System.Drawing.Size(96, 23);
			this.filetype_button.TabIndex = 21;
			this.filetype_button.Text = "%filetype%";
			this.filetype_button.Click += new System.EventHandler(this.button_Click);
			this.filetype_button.MouseHover += new System.EventHandler(this.filetype_button_MouseHover);
			// 
			// wavfile_button
			// 
			this.wavfile_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.wavfile_button.Location = new System.Drawing.Point(391, 120);
			this.wavfile_button.Name = "wavfile_button";
			this.wavfile_button.Size = new System.Drawing.Size(96, 23);
			this.wavfile_button.TabIndex = 20;
			this.wavfile_button.Text = "%wavfile%";
			this.wavfile_button.Click += new System.EventHandler(this.button_Click);
			this.wavfile_button.MouseHover += new System.EventHandler(this.wavfile_button_MouseHover);
			// 
			// tifffile_button
			// 
			this.tifffile_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.tifffile_button.Location = new System.Drawing.Point(295, 120);
			this.tifffile_button.Name = "tifffile_button";
			this.tifffile_button.Size = new System.Drawing.Size(96, 23);
			this.tifffile_button.TabIndex = 19;
			this.tifffile_button.Text = "%tifffile%";
			this.tifffile_button.Click += new System.EventHandler(this.button_Click);
			this.tifffile_button.MouseHover += new System.EventHandler(this.tifffile_button_MouseHover);
			// 
			// jpegfile_button
			// 
			this.jpegfile_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.jpegfile_button.Location = new System.Drawing.Point(199, 120);
			this.jpegfile_button.Name = "jpegfile_button";
			this.jpegfile_button.Size = new System.Drawing.Size(96, 23);
			this.jpegfile_button.TabIndex = 18;
			this.jpegfile_button.Text = "%jpegfile%";
			this.jpegfile_button.Click += new System.EventHandler(this.button_Click);
			this.jpegfile_button.MouseHover += new System.EventHandler(this.jpegfile_button_MouseHover);
			// 
			// rawfile_button
			// 
			this.rawfile_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rawfile_button.Location = new System.Drawing.Point(103, 120);
			this.rawfile_button.Name = "rawfile_button";
			this.rawfile_button.Size = new System.Drawing.Size(96, 23);
			this.rawfile_button.TabIndex = 17;
			this.rawfile_button.Text = "%rawfile%";
			this.rawfile_button.Click += new System.EventHandler(this.button_Click);
			this.rawfile_button.MouseHover += new System.EventHandler(this.rawfile_button_MouseHover);
			// 
			// variablelist
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(494, 238);
			this.Controls.Add(this.filetype_button);
			this.Controls.Add(this.wavfile_button);
			this.Controls.Add(this.tifffile_button);
			this.Controls.Add(this.jpegfile_button);
			this.Controls.Add(this.rawfile_button);
			this.Controls.Add(this.dayofyear_button);
			this.Controls.Add(this.day_button);
			this.Controls.Add(this.monthname_button);
			this.Controls.Add(this.month_button);
			this.Controls.Add(this.year_button);
			this.Controls.Add(this.shadow_textbox);
			this.Controls.Add(this.help);
			this.Controls.Add(this.directory_button);
			this.Controls.Add(this.datetreelong_button);
			this.Controls.Add(this.datetree_button);
			this.Controls.Add(this.datern_button);
			this.Controls.Add(this.daten_button);
			this.Controls.Add(this.date_button);
			this.Controls.Add(this.prefix_button);
			this.Controls.Add(this.user_button);
			this.Controls.Add(this.host_button);
			this.Controls.Add(this.ipa_button);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "variablelist";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Variables";
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Shared by every token button, so the inserted text is exactly the button's caption;
		/// changing a button's Text changes what it inserts. Example: data holds "uploads/" and the
		/// user clicks %datern%, so data becomes "uploads/%datern%"; the directory button appends
		/// "/". Text is always appended at the end, never at the caret.
		/// </summary>
		private void button_Click(object sender, System.EventArgs e)
		{
			// Write in the variable.
			data.Text += ((System.Windows.Forms.Button)sender).Text;
			// Keeps the shadow box showing the new token; the TextChanged it raises copies the
			// same string back to data, so no change is lost.
			this.shadow_textbox.Text = data.Text;
		}

		/// <summary>
		/// Runs on every edit in the shadow box, so the caller's control tracks each keystroke; it
		/// replaces data's whole text rather than appending to it.
		/// </summary>
		private void shadow_textbox_TextChanged(object sender, System.EventArgs e)
		{
			// Sync text to parent box.
			data.Text = this.shadow_textbox.Text;
		}

		#region descriptions
		/// <summary>
		/// Each hover handler only sets the help label; none of them touches data or the shadow
		/// box.
		/// </summary>
		private void directory_button_MouseHover(object sender, System.EventArgs e)
		{
			this.help.Text = "Enter a directory marker to the string.";
		}

		private void ipa_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			// The description is built from pieces, and each piece needs its trailing space so the
			// words do not run together in the label.
			descrip = "%ipaddress% will be replaced by the IP Address of the client that connects to ";
			descrip += "the server.  This allows several machines/cameras to log in with the same username ";
			descrip += "but still keep the files they upload seperate.";
			this.help.Text = descrip;
		}

		private void host_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			// Describes, for the user, how the server resolves %host%; this form only shows that
			// text and does no lookup itself.
			descrip = "%host% will be replaced by the hostname of the client that connects to the server.  ";
			descrip += "The program will first check the 'hosts.cfg' file for a local assignment, and then request ";
			descrip += "name resolution from a DNS server if it isn't found.  If neither results in a reply, the IP ";
			descrip += "Address will be used.  This allows several machines/cameras to log in with the same ";
			descrip += "username but still keep the files they upload seperate and do it in an elegant fashion.";
			this.help.Text = descrip;
		}

		private void user_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			descrip = "%user% will be replaced by the username that is used to enter the server.  It is recomended ";
			descrip += "that this be used instead of writing in the username as it can save in administrative work at a ";
			descrip += "later time and allow the easy use of user templates.";
			this.help.Text = descrip;
		}

		private void prefix_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			// This help text tells the user the token may end up empty; the button still inserts
			// the literal %prefix% whatever that setting is.
			descrip = "%prefix% will be replaced by the prefix set by the user.  Note that if the prefix function is ";
			descrip += "disabled this variable will be blank.";
			this.help.Text = descrip;		
		}

		private void date_button_MouseHover(object sender, System.EventArgs e)
		{
			this.help.Text = "%date% will be replaced by the full written date on which the user logged in.";
		}

		private void daten_button_MouseHover(object sender, System.EventArgs e)
		{
			this.help.Text = "%daten% will be replaced by the numeric date on which the user logged in.";
		}

		private void datern_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			// The yyyy-mm-dd order described here is why alphabetical sorting of the substituted
			// names gives chronological order.
			descrip = "%datern% will be replaced by the numeric date in reverse order (yyyy-mm-dd).  This ";
			descrip += "ensures that any directory listings in the filename that sort alphabetically will result ";
			descrip += "in a chronological sequence.  This is the recomended field for directory naming.";
			this.help.Text = descrip;
		}

		private void datetree_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			// This help text advises pairing %datetree% with the 'Create Paths' option because the
			// substituted value contains directory markers.
			descrip = "%datetree% will be replaced by the numeric date in reverse order, delimited by directory ";
			descrip += "markers (yyyy/mm/dd/).  This produces a nested directory structure based on years, months and ";
			descrip += "days for optimal structured sorting of files.  It is highly recomended that all users that make ";
			descrip += "use of this variable also enable the 'Create Paths' option.";
			this.help.Text = descrip;
		}

		private void datetreelong_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			descrip = "%datetree% will be replaced by the date in reverse order, delimited by directory markers ";
			descrip += "(yyyy/mmmm/dd/) with the month in written form.  This produces a nested directory structure based ";
			descrip += "on years, months and days for optimal structured sorting of files.  It is highly recomended that all ";
			descrip += "users that make use of this variable also enable the 'Create Paths' option.";
			this.help.Text = descrip;
		}

		private void year_button_MouseHover(object sender, System.EventArgs e)
		{
			// Single-sentence descriptions are assigned directly without a temporary string.
			this.help.Text = "%year% will be replaced by the four-digit year the image was uploaded to the server.";
		}

		private void month_button_MouseHover(object sender, System.EventArgs e)
		{
			this.help.Text = "%month% will be replaced by the month the image was uploaded in numeric format.";
		}

		private void monthname_button_MouseHover(object sender, System.EventArgs e)
		{
			this.help.Text = "%monthname% will be replaced by the name of the month the image was uploaded.";
		}

		private void day_button_MouseHover(object sender, System.EventArgs e)
		{
			this.help.Text = "%day% will be replaced by the day of the month.";
		}

		private void dayofyear_button_MouseHover(object sender, System.EventArgs e)
		{
			this.help.Text = "%dayofyear% will be replaced by the day of the year.";
		}

		private void filetype_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			descrip = "%filetype% will be replaced by a string representing the file type.  This allows you";
			descrip += "to place different types of images in different folders.";
			this.help.Text = descrip;
		}

		private void rawfile_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			// The four file-type handlers (%rawfile%, %jpegfile%, %tifffile%, %wavfile%) share the
			// same wording pattern; only the token and type string differ.
			descrip = "%rawfile% is replaced by the string RAW when dealing with a raw file from any camera.  ";
			descrip += "If the image is another type of file, then this field will be left blank and the directory not ";
			descrip += "created.  Use this when you would like RAW files to be placed in a subdirectory with all ";
			descrip += "others placed in the root.";
			this.help.Text = descrip;
		}

		private void jpegfile_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			descrip = "%jpegfile% is replaced by the string JPEG when dealing with a jpeg file from any camera.  ";
			descrip += "If the image is another type of file, then this field will be left blank and the directory not ";
			descrip += "created.  Use this when you would like jpeg files to be placed in a subdirectory with all ";
			descrip += "others placed in the root.";
			this.help.Text = descrip;
		}

		private void tifffile_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			descrip = "%tifffile% is replaced by the string TIFF when dealing with a tiff file from any camera.  ";
			descrip += "If the image is another type of file, then this field will be left blank and the directory not ";
			descrip += "created.  Use this when you would like tiff files to be placed in a subdirectory with all ";
			descrip += "others placed in the root.";

			this.help.Text = descrip;
		}

		private void wavfile_button_MouseHover(object sender, System.EventArgs e)
		{
			string descrip;

			descrip = "%wavfile% is replaced by the string WAV when dealing with a wav file from any camera.  ";
			descrip += "If the image is another type of file, then this field will be left blank and the directory not ";
			descrip += "created.  Use this when you would like wav files to be placed in a subdirectory with all ";
			descrip += "others placed in the root.";
			this.help.Text = descrip;		
		}
		#endregion
	}
}
