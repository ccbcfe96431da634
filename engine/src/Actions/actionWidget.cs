/*
 * A user control that configures one processing step: an external program to run on each incoming
 * image, optionally after the image is copied to a renamed file. Two check boxes gate the rest.
 * The CheckedChanged handlers enable the program field, the browse button and the copy option only
 * while processing is checked, and the copy fields only while the copy option is both checked and
 * enabled. loadSettings fills the controls from saved Copy and Trigger actions, and getActions
 * turns the current state back into a list of actions. Hovering over a control raises
 * helpRequested with a description of that control.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace engine.Actions
{
	public class actionWidget : System.Windows.Forms.UserControl
	{
		#region Widget Definitions
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox step1Process;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.TextBox postfix;
		private System.Windows.Forms.TextBox newPath;
		private System.Windows.Forms.TextBox prefix;
		private System.Windows.Forms.CheckBox copyEnable;
		private System.Windows.Forms.TextBox action;
		private System.Windows.Forms.Label stepName;
		private System.Windows.Forms.Label originalFilename;
		private System.Windows.Forms.Label extension;
		private System.Windows.Forms.Label directoryDelimiter;
		private System.Windows.Forms.OpenFileDialog openAction;
		private System.ComponentModel.Container components = null;
		#endregion

		/// <summary>
		/// Signature of helpRequested handlers, which receive the text to show.
		/// </summary>
		public delegate void helpMessage(string message);

		public actionWidget()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the heading text shown above the panel.
		/// </summary>
		public string name
		{
			set
			{
				stepName.Text = value;
			}
			get
			{
				return stepName.Text;
			}
		}

		/// <summary>
		/// Reads true only for TopRight; any other alignment, including one set elsewhere, reads
		/// false.
		/// </summary>
		public bool rightAlign
		{
			set
			{
				if(value)
					stepName.TextAlign = ContentAlignment.TopRight; 
				else
					stepName.TextAlign = ContentAlignment.TopLeft;
			}
			get
			{
				return stepName.TextAlign == ContentAlignment.TopRight;
			}
		}

		/// <summary>
		/// Clearing the check boxes fires their CheckedChanged handlers, which disable the
		/// dependent fields again.
		/// </summary>
		public void reset() 
		{
			newPath.Text = "";
			prefix.Text = "";
			postfix.Text = "";
			copyEnable.Checked = false;
			action.Text = "";
			step1Process.Checked = false;
		}

		/// <summary>
		/// Types are compared exactly, so a Move, though derived from Copy, fills nothing, and
		/// other item types are ignored. Setting Checked raises CheckedChanged, which enables the
		/// fields being filled.
		/// </summary>
		public void loadSettings(ActionFileItem item)
		{
			if(item.GetType() == typeof(Trigger))
			{
				Trigger thisItem = (Trigger)item;
				step1Process.Checked = true;
				action.Text = thisItem.actionPath;
			}
			else if(item.GetType() == typeof(Copy))
			{
				Copy thisItem = (Copy)item;
				copyEnable.Checked = true;
				newPath.Text = thisItem.addPath;
				prefix.Text = thisItem.prefix;
				postfix.Text = thisItem.postfix;
			}
		}

		/// <summary>
		/// Returns an empty list when processing is off; the copy fields are ignored unless the
		/// copy option is checked.
		/// </summary>
		internal ArrayList getActions()
		{
			ArrayList returnItems = new ArrayList();
			if(!step1Process.Checked)
				return returnItems;

			if(copyEnable.Checked)				
				returnItems.Add(new Copy(newPath.Text, prefix.Text, postfix.Text, true));
			
			returnItems.Add(new Trigger(action.Text));

			return returnItems;
		}

		#region Winforms generated code for the Designer -- do not modify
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.stepName = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.step1Process = new System.Windows.Forms.CheckBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.postfix = new System.Windows.Forms.TextBox();
			this.originalFilename = new System.Windows.Forms.Label();
			this.extension = new System.Windows.Forms.Label();
			this.newPath = new System.Windows.Forms.TextBox();
			this.directoryDelimiter = new System.Windows.Forms.Label();
			this.prefix = new System.Windows.Forms.TextBox();
			this.copyEnable = new System.Windows.Forms.CheckBox();
			this.action = new System.Windows.Forms.TextBox();
			this.openAction = new System.Windows.Forms.OpenFileDialog();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// stepName
			// 
			this.stepName.BackColor = System.Drawing.Color.Transparent;
			this.stepName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.stepName.ForeColor = System.Drawing.Color.White;
			this.stepName.Location = new System.Drawing.Point(0, 0);
			this.stepName.Name = "stepName";
			this.stepName.Size = new System.Drawing.Size(352, 23);
			this.stepName.TabIndex = 21;
			this.stepName.Text = "Step 1";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panel1.Controls.Add(this.browseButton);
			this.panel1.Controls.Add(this.postfix);
			this.panel1.Controls.Add(this.originalFilename);
			this.panel1.Controls.Add(this.extension);
			this.panel1.Controls.Add(this.newPath);
			this.panel1.Controls.Add(this.directoryDelimiter);
			this.panel1.Controls.Add(this.prefix);
			this.panel1.Controls.Add(this.copyEnable);
			this.panel1.Controls.Add(this.action);
			this.panel1.Controls.Add(this.step1Process);
			this.panel1.Location = new System.Drawing.Point(8, 24);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(344, 96);
			this.panel1.TabIndex = 22;
			// 
			// step1Process
			// 
			this.step1Process.BackColor = System.Drawing.SystemColors.ControlLight;
			this.step1Process.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.step1Process.Location = new System.Drawing.Point(8, 4);
			this.step1Process.Name = "step1Process";
			this.step1Process.Size = new System.Drawing.Size(256, 24);
			this.step1Process.TabIndex = 30;
			this.step1Process.Text = "Process the image with the following program:";
			this.step1Process.MouseHover += new System.EventHandler(this.helpRequest_MouseHover);
			this.step1Process.CheckedChanged += new System.EventHandler(this.step1Process_CheckedChanged);
			// 
			// browseButton
			// 
			this.browseButton.Enabled = false;
			this.browseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.browseButton.Location = new System.Drawing.Point(272, 24);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(56, 20);
			this.browseButton.TabIndex = 29;
			this.browseButton.Text = "Browse";
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			this.browseButton.MouseHover += new System.EventHandler(this.helpRequest_MouseHover);
			// 
			// postfix
			// 
			this.postfix.Enabled = false;
			this.postfix.Location = new System.Drawing.Point(256, 68);
			this.postfix.Name = "postfix";
			this.postfix.Size = new System.Drawing.Size(48, 20);
			this.postfix.TabIndex = 25;
			this.postfix.Text = "";
			this.postfix.MouseHover += new System.EventHandler(this.helpRequest_MouseHover);
			// 
			// originalFilename
			// 
			this.originalFilename.Location = new System.Drawing.Point(200, 72);
			this.originalFilename.Name = "originalFilename";
			this.originalFilename.Size = new System.Drawing.Size(64, 16);
			this.originalFilename.TabIndex = 24;
			this.originalFilename.Text = "DSC_0001";
			// 
			// extension
			// 
			this.extension.BackColor = System.Drawing.Color.Transparent;
			this.extension.Location = new System.Drawing.Point(304, 72);
			this.extension.Name = "extension";
			this.extension.Size = new System.Drawing.Size(32, 16);
			this.extension.TabIndex = 26;
			this.extension.Text = ".JPG";
			// 
			// newPath
			// 
			this.newPath.Enabled = false;
			this.newPath.Location = new System.Drawing.Point(40, 68);
			this.newPath.Name = "newPath";
			this.newPath.Size = new System.Drawing.Size(104, 20);
			this.newPath.TabIndex = 21;
			this.newPath.Text = "";
			this.newPath.MouseHover += new System.EventHandler(this.helpRequest_MouseHover);
			// 
			// directoryDelimiter
			// 
			this.directoryDelimiter.Location = new System.Drawing.Point(144, 72);
			this.directoryDelimiter.Name = "directoryDelimiter";
			this.directoryDelimiter.Size = new System.Drawing.Size(8, 16);
			this.directoryDelimiter.TabIndex = 22;
			this.directoryDelimiter.Text = "/";
			// 
			// prefix
			// 
			this.prefix.Enabled = false;
			this.prefix.Location = new System.Drawing.Point(152, 68);
			this.prefix.Name = "prefix";
			this.prefix.Size = new System.Drawing.Size(48, 20);
			this.prefix.TabIndex = 23;
			this.prefix.Text = "";
			this.prefix.MouseHover += new System.EventHandler(this.helpRequest_MouseHover);
			// 
			// copyEnable
			// 
			this.copyEnable.Enabled = false;
			this.copyEnable.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.copyEnable.Location = new System.Drawing.Point(24, 48);
			this.copyEnable.Name = "copyEnable";
			this.copyEnable.Size = new System.Drawing.Size(240, 24);
			this.copyEnable.TabIndex = 27;
			this.copyEnable.Text = "Leave original in place and process a copy:";
			this.copyEnable.MouseHover += new System.EventHandler(this.helpRequest_MouseHover);
			this.copyEnable.CheckedChanged += new System.EventHandler(this.copyEnable_CheckedChanged);
			// 
			// action
			// 
			this.action.Enabled = false;
			this.action.Location = new System.Drawing.Point(24, 24);
			this.action.Name = "action";
			this.action.Size = new System.Drawing.Size(240, 20);
			this.action.TabIndex = 28;
			this.action.Text = "";
			this.action.MouseHover += new System.EventHandler(this.helpRequest_MouseHover);
			// 
			// openAction
			// 
			this.openAction.DefaultExt = "exe";
			this.openAction.Filter = "Photoshop Droplet|*.exe|Other Program|*.exe|Batch File|*.bat";
			this.openAction.RestoreDirectory = true;
			// 
			// actionWidget
			// 
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.stepName);
			this.Name = "actionWidget";
			this.Size = new System.Drawing.Size(360, 128);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		/// <summary>
		/// Requiring both flags means a checked copy option inside a disabled step leaves its
		/// fields disabled.
		/// </summary>
		private void copyEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			newPath.Enabled = prefix.Enabled = postfix.Enabled = copyEnable.Checked && copyEnable.Enabled;
		}

		private void step1Process_CheckedChanged(object sender, System.EventArgs e)
		{
			action.Enabled = browseButton.Enabled = copyEnable.Enabled = step1Process.Checked && step1Process.Enabled;
			// copyEnable.Enabled may have just changed without its Checked value changing, so the
			// copy fields are recomputed explicitly.
			copyEnable_CheckedChanged(null, null);
		}

		#region Process Help messages
		public event helpMessage helpRequested;

		/// <summary>
		/// With no subscribers the message is dropped.
		/// </summary>
		private void sendHelpMessage(string message)
		{
			if(helpRequested != null)
				helpRequested(message);
		}

		/// <summary>
		/// The sender is matched by reference; controls not listed, such as the labels, send
		/// nothing.
		/// </summary>
		private void helpRequest_MouseHover(object sender, EventArgs e)
		{
			if(sender == step1Process)
				sendHelpMessage("When checked, the selected program will be run whenever a new image of the specified type comes through ALMELIX.  This allows you to run image processing steps you perform on every image (eg. IPTC caption, attaching ICC profiles, USM, etc.) automatically as soon as files are recieved, so you are ready to go as soon as you return to your computer.");
			else if(sender == action)
				sendHelpMessage("In this field, enter the path to the program (such as a Photoshop Droplet) that you would like ALMELIX to run on reciept of this type of image.  The file will be passed to the program using command line arguments, so please make sure the program you are using can handle this.");
			else if(sender == browseButton)
				sendHelpMessage("This button allows you to browse through your system to find the program you would like to use in the action.");
			else if(sender == copyEnable)
				sendHelpMessage("When checked, ALMELIX will make a copy of the image and rename it (as specified below) prior to performing the above action.  This leaves the original image untouched and performs the processing on a new file.");
			else if(sender == newPath)
				sendHelpMessage("The new location you would like to place the copy in.  If left blank, the file will be placed in the same directory - otherwise the new file will be placed alongside the original.  This path may be specified in either absolute (eg D:\\Images\\) or relative (eg \\Processed\\) manners.");
			else if(sender == prefix)
				sendHelpMessage("This field allows you to specify a string that will be added to the begining of the new filename.  For instance, if the uploaded image was 'DSC_0001.JPG' and you entered 'PROCESSED_' here, the copy would be called 'PROCESSED_DSC_0001.JPG'.");
			else if(sender == postfix)
				sendHelpMessage("This field allows you to specify a string that will be added to the end of the new filename.  For instance, if the uploaded image was 'DSC_0001.JPG' and you entered '_PROCESSED' here, the copy would be called 'DSC_0001_PROCESSED.JPG'.");
		}
		#endregion

		/// <summary>
		/// The chosen program path goes into the action field, which getActions uses as the Trigger
		/// path.
		/// </summary>
		private void browseButton_Click(object sender, System.EventArgs e)
		{
			openAction.ShowDialog();
			action.Text = openAction.FileName;
		}
	}
}
