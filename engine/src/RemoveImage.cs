/*
 * Asks how an image should be removed and reports the choice through result. Combo box indices 0,
 * 1 and 2 map to temp, perminant and delete in remove_Click, in currentSetting and in the
 * help-text handler, so reordering the list items changes all three. result stays none unless
 * Remove is pressed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace engine
{
	/// <summary>
	/// Summary description for removeImage.
	/// </summary>
	internal class RemoveImage : System.Windows.Forms.Form
	{
		/// <summary>
		/// none means no choice was made, including Cancel or the Escape key.
		/// </summary>
		public enum deleteTypes {none,temp,perminant,delete};

		private System.Windows.Forms.Button remove;
		private System.Windows.Forms.Label instructions;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label help;
		private System.Windows.Forms.ComboBox deleteType;
		private System.ComponentModel.Container components=null;
		public deleteTypes result = deleteTypes.none;

		public RemoveImage()
		{
			InitializeComponent();
			// Must follow InitializeComponent; choosing the first item raises
			// SelectedIndexChanged, which fills the help text before the form is shown.
			deleteType.SelectedIndex = 0;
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
			this.remove = new System.Windows.Forms.Button();
			this.instructions = new System.Windows.Forms.Label();
			this.cancel = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.help = new System.Windows.Forms.Label();
			this.deleteType = new System.Windows.Forms.ComboBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// remove
			// 
			this.remove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.remove.Location = new System.Drawing.Point(72, 88);
			this.remove.Name = "remove";
			this.remove.Size = new System.Drawing.Size(104, 24);
			this.remove.TabIndex = 1;
			this.remove.Text = "Remove";
			this.remove.Click += new System.EventHandler(this.remove_Click);
			// 
			// instructions
			// 
			this.instructions.Location = new System.Drawing.Point(8, 8);
			this.instructions.Name = "instructions";
			this.instructions.Size = new System.Drawing.Size(256, 40);
			this.instructions.TabIndex = 3;
			this.instructions.Text = "You have elected to remove this image from the database.  Please select the manne" +
				"r in which you would like to do this.";
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancel.Location = new System.Drawing.Point(184, 88);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(72, 24);
			this.cancel.TabIndex = 2;
			this.cancel.Text = "Cancel";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Black;
			this.panel1.Controls.Add(this.help);
			this.panel1.Location = new System.Drawing.Point(0, 120);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(272, 72);
			this.panel1.TabIndex = 5;
			// 
			// help
			// 
			this.help.ForeColor = System.Drawing.Color.White;
			this.help.Location = new System.Drawing.Point(8, 8);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(248, 56);
			this.help.TabIndex = 0;
			// 
			// deleteType
			// 
			this.deleteType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.deleteType.Items.AddRange(new object[] {
															"Remove Temporarilly",
															"Remove Perminantly",
															"Delete Image"});
			this.deleteType.Location = new System.Drawing.Point(8, 56);
			this.deleteType.Name = "deleteType";
			this.deleteType.Size = new System.Drawing.Size(248, 21);
			this.deleteType.TabIndex = 0;
			this.deleteType.SelectedIndexChanged += new System.EventHandler(this.deleteType_SelectedIndexChanged);
			// 
			// RemoveImage
			// 
			this.AcceptButton = this.remove;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(266, 190);
			this.ControlBox = false;
			this.Controls.Add(this.deleteType);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.instructions);
			this.Controls.Add(this.remove);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RemoveImage";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Remove Image";
			this.TopMost = true;
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void deleteType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (deleteType.SelectedIndex == 0)
			{
				help.Text = "Temporarilly remove this image from the current show.  Next time ALMELIX is" +
					" restarted the image will be returned to the queue.";
			}
			else if (deleteType.SelectedIndex == 1)
			{
				help.Text = "Perminantly remove this image from the database.  The image will remain" +
					" on the hard drive, however it will never be shown in " +
					"the preview/slideshow.";
			}
			else if (deleteType.SelectedIndex == 2)
			{
				help.Text = "Delete the associated image file.  The file associated with this image" +
					" will be perminantly removed from the hard drive.";
			}
			else
			{
				// Reached only while no item is selected, that is SelectedIndex -1.
				help.Text = "Please select a mode from the list for an explaination.";
			}
		}

		/// <summary>
		/// Closes the form even when no mode is selected, in which case result stays none.
		/// </summary>
		private void remove_Click(object sender, System.EventArgs e)
		{
			if (deleteType.SelectedIndex == 0)
			{
				result = deleteTypes.temp;
			}
			else if (deleteType.SelectedIndex == 1)
			{
				result = deleteTypes.perminant;
			}
			else if (deleteType.SelectedIndex == 2)
			{
				result = deleteTypes.delete;
			}
			else
			{
				result = deleteTypes.none;
			}
			this.Close();
		}

		private void cancel_Click(object sender, System.EventArgs e)
		{
			result = deleteTypes.none;
			this.Close();
		}

		/// <summary>
		/// Reads the live selection, unlike result, which is set only when Remove is clicked;
		/// assigning none leaves the selection unchanged.
		/// </summary>
		public deleteTypes currentSetting
		{
			get
			{
				if (deleteType.SelectedIndex == 0)
				{
					return deleteTypes.temp;
				}
				else if (deleteType.SelectedIndex == 1)
				{
					return deleteTypes.perminant;
				}
				else if (deleteType.SelectedIndex == 2)
				{
					return deleteTypes.delete;
				}
				else
				{
					return deleteTypes.none;
				}
			}
			set
			{
				if (value == deleteTypes.temp)
				{
					deleteType.SelectedIndex = 0;
				}
				else if (value == deleteTypes.perminant)
				{
					deleteType.SelectedIndex = 1;
				}
				else if (value == deleteTypes.delete)
				{
					deleteType.SelectedIndex = 2;
				}
			}
		}
	}
}
