using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using ftps;
using wt1c;

namespace engine
{
	internal partial class CFSync_Dialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox optionGroup;
		private System.Windows.Forms.GroupBox helpBox;
		private System.Windows.Forms.GroupBox sourceBox;
		private System.Windows.Forms.ListView sources;
		private System.Windows.Forms.GroupBox infoBox;
		private System.Windows.Forms.Label dataCount;
		private System.Windows.Forms.Label dataUnit;
		private System.Windows.Forms.Button startButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox transRAW;
		private System.Windows.Forms.Label RAWLabel;
		private System.Windows.Forms.ComboBox waitRAW;
		private System.Windows.Forms.ComboBox otherRAW;
		private System.Windows.Forms.ComboBox otherJPEG;
		private System.Windows.Forms.ComboBox otherWAV;
		private System.Windows.Forms.Label help;
		private System.Windows.Forms.CheckBox deleteWhenDone;
		private System.Windows.Forms.CheckBox autoLoad;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.PictureBox headerImg;
		private System.Windows.Forms.PictureBox headerImgSmall;
		private System.Windows.Forms.CheckBox acousticFeedback;
		private bool downloadNEFs = true;											// Toggles whether or not NEF files will be downloaded from the selected device.
		private bool downloadSentNEFs = false;										// If NEFs are being downloaded, then this toggles whether or not the NEFs associated with already sent files will be downloaded or just the NEF associated with things that wait to be sent.
		private bool downloadOtherNEFs = false;										// When toggled on, the system will go through the rest of the card and retrieve all NEFs that are not associated with sent or waiting files.
		private bool downloadOtherJPGs = false;										// When toggled on, the system will go through the rest of the card and retrieve all JPGs that are not associated with sent or waiting files.
		private bool downloadOtherWAVs = false;										// When toggled on, the system will go through the rest of the card and retrieve all WAVs that are not associated with sent or waiting files.
		private string username = null;												// The current username (from settings file or from login dialog)
		private string password = null;												// Password for above username
		private CFSync[] syncObjects = null;										// This array will be set if the user presses start.  It will list all of the syncObjects that are currently selected - they need to be verified and passed off to the syncing thread afterwards.
		private Mutex syncObjectsLock = new Mutex();								// Ensures a proper hand off so that syncObjects is used safely.
		private System.ComponentModel.Container components = null;
		public CFSync_Dialog(char[] busyDrives)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			transRAW.SelectedIndex = 0;
			waitRAW.SelectedIndex = 0;
			otherRAW.SelectedIndex = 1;
			otherJPEG.SelectedIndex = 1;
			otherWAV.SelectedIndex = 1;
			syncObjectsLock.WaitOne();												// Gain exclusive control of syncObject array.
			this.Cursor = Cursors.WaitCursor;
			string[] drives = CardDetect.drives();
			string driveCaption;
			CFSync source;
			ListViewItem item;
			long Size;
			long totalSize = 0;
			char firstCard = ' ';
			bool found = false;
			foreach (string drive in drives)
			{
				if ((!drive.ToUpper().StartsWith("A")) && (!drive.ToUpper().StartsWith("B")))					// Floppy drives are not supported by the image transfer system.
				{
					found = false;
					foreach (char busySlot in busyDrives)
					{
						if (busySlot == drive[0])
						{
							found = true;
						}
					}
					if ((!found) && (CFSync.isQueuePresent(drive.ToUpper()[0])))							// If no syncObject is registered as using this drive and there is a queue file on this drive, then allow the user to use it.
					{
						source = new CFSync(drive);
						Size = source.Size();
						driveCaption = drive[0] + " [" + (Size / 1024).ToString() + "KB Pending]";
						item = new ListViewItem(driveCaption);
						item.Tag = source;
						if (Size > 0)
						{
							item.Checked = true;
							totalSize += Size;
							if ((firstCard == ' ') && (drive.Length > 1))
							{
								firstCard = drive[0];
							}
						}
						sources.Items.Add(item);
					}
				}
			}
			dataCount.Text = (totalSize / 1024).ToString();
			if (sources.Items.Count == 0)
			{
				startButton.Enabled = false;
			}
			if (firstCard != ' ')
			{
				loadSettingsFromCard(firstCard);
			}
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// This starts the GUI system in a userfriendly way.  It will pass execution to the progress dialog once
		/// a syncronization is beginning.
		/// </summary>
		public static void Start()
		{
			CFSync_Dialog dialog = new CFSync_Dialog();
			dialog.ShowDialog();
			CFSync[] objects = dialog.getSources();
			if (objects != null)
			{
				CFSync_Bar prog = new CFSync_Bar(objects);
				prog.Show();
			}
		}
		/// <summary>
		/// This method allows the user to sync an individual volume.  Only the specific volume will be shown;
		/// it will automatically be selected and this means that the source will never be modified.
		/// </summary>
		/// <param name="volume"></param>
		public CFSync_Dialog(CFSync volume)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			transRAW.SelectedIndex = 0;
			waitRAW.SelectedIndex = 0;
			otherRAW.SelectedIndex = 1;
			otherJPEG.SelectedIndex = 1;
			otherWAV.SelectedIndex = 1;
			this.Width = 416;
			this.Height = 398;
			this.Text = "Synchronization Settings for " + volume.volume + ":\\";
			headerImg.Visible = false;
			headerImgSmall.Visible = true;
			sources.Enabled = false;
			if (volume != null)
			{
				this.Cursor = Cursors.WaitCursor;
				syncObjectsLock.WaitOne();											// Obtain exclusive power over syncObjects
				long Size = volume.Size();
				string driveCaption = volume.volume + " [" + (Size / 1024).ToString() + "KB Pending]";
				ListViewItem item = new ListViewItem(driveCaption);
				item.Checked = true;
				item.Tag = volume;
				sources.Items.Add(item);
				loadSettingsFromCard(volume.volume);
				startButton.Enabled = true;
				this.Cursor = Cursors.Default;
			}
			else
			{
				this.Close();
			}
		}
		/// <summary>
		/// This method allows us to call the constructor after we can be sure that the drive actually exists.
		/// </summary>
		/// <param name="driveletter"></param>
		/// <returns></returns>
		public static CFSync_Dialog ProcessVolume(char driveletter)
		{
			if (!CFSync.isQueuePresent(driveletter))
			{
				return null;
			}
			CFSync volume = new CFSync(driveletter.ToString().ToUpper() + ":\\");
			return new CFSync_Dialog(volume);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components!=null))
			{
				components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CFSync_Dialog));
			this.optionGroup = new System.Windows.Forms.GroupBox();
			this.acousticFeedback = new System.Windows.Forms.CheckBox();
			this.autoLoad = new System.Windows.Forms.CheckBox();
			this.deleteWhenDone = new System.Windows.Forms.CheckBox();
			this.otherWAV = new System.Windows.Forms.ComboBox();
			this.otherJPEG = new System.Windows.Forms.ComboBox();
			this.otherRAW = new System.Windows.Forms.ComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.waitRAW = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.RAWLabel = new System.Windows.Forms.Label();
			this.transRAW = new System.Windows.Forms.ComboBox();
			this.helpBox = new System.Windows.Forms.GroupBox();
			this.help = new System.Windows.Forms.Label();
			this.sourceBox = new System.Windows.Forms.GroupBox();
			this.sources = new System.Windows.Forms.ListView();
			this.infoBox = new System.Windows.Forms.GroupBox();
			this.dataUnit = new System.Windows.Forms.Label();
			this.dataCount = new System.Windows.Forms.Label();
			this.startButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.saveButton = new System.Windows.Forms.Button();
			this.headerImg = new System.Windows.Forms.PictureBox();
			this.headerImgSmall = new System.Windows.Forms.PictureBox();
			this.optionGroup.SuspendLayout();
			this.helpBox.SuspendLayout();
			this.sourceBox.SuspendLayout();
			this.infoBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// optionGroup
			// 
			this.optionGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.optionGroup.Controls.Add(this.acousticFeedback);
			this.optionGroup.Controls.Add(this.autoLoad);
			this.optionGroup.Controls.Add(this.deleteWhenDone);
			this.optionGroup.Controls.Add(this.otherWAV);
			this.optionGroup.Controls.Add(this.otherJPEG);
			this.optionGroup.Controls.Add(this.otherRAW);
			this.optionGroup.Controls.Add(this.label10);
			this.optionGroup.Controls.Add(this.label7);
			this.optionGroup.Controls.Add(this.label8);
			this.optionGroup.Controls.Add(this.label9);
			this.optionGroup.Controls.Add(this.label6);
			this.optionGroup.Controls.Add(this.label5);
			this.optionGroup.Controls.Add(this.label4);
			this.optionGroup.Controls.Add(this.waitRAW);
			this.optionGroup.Controls.Add(this.label3);
			this.optionGroup.Controls.Add(this.label2);
			this.optionGroup.Controls.Add(this.RAWLabel);
			this.optionGroup.Controls.Add(this.transRAW);
			this.optionGroup.Location = new System.Drawing.Point(184, 64);
			this.optionGroup.Name = "optionGroup";
			this.optionGroup.Size = new System.Drawing.Size(408, 172);
			this.optionGroup.TabIndex = 0;
			this.optionGroup.TabStop = false;
			this.optionGroup.Text = "Synchronization Actions:";
			// 
			// acousticFeedback
			// 
			this.acousticFeedback.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.acousticFeedback.Location = new System.Drawing.Point(16, 144);
			this.acousticFeedback.Name = "acousticFeedback";
			this.acousticFeedback.Size = new System.Drawing.Size(328, 24);
			this.acousticFeedback.TabIndex = 13;
			this.acousticFeedback.Text = "Provide accoustic feedback to report synchronization status.";
			this.acousticFeedback.MouseHover += new System.EventHandler(this.acousticFeedback_MouseHover);
			// 
			// autoLoad
			// 
			this.autoLoad.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.autoLoad.Location = new System.Drawing.Point(16, 124);
			this.autoLoad.Name = "autoLoad";
			this.autoLoad.Size = new System.Drawing.Size(376, 24);
			this.autoLoad.TabIndex = 6;
			this.autoLoad.Text = "Automatically begin synchronization when this card is inserted.";
			this.autoLoad.MouseHover += new System.EventHandler(this.autoLoad_MouseHover);
			// 
			// deleteWhenDone
			// 
			this.deleteWhenDone.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.deleteWhenDone.Location = new System.Drawing.Point(16, 104);
			this.deleteWhenDone.Name = "deleteWhenDone";
			this.deleteWhenDone.Size = new System.Drawing.Size(288, 24);
			this.deleteWhenDone.TabIndex = 5;
			this.deleteWhenDone.Text = "Delete files from card once they have been retrieved.";
			this.deleteWhenDone.MouseHover += new System.EventHandler(this.deleteWhenDone_MouseHover);
			this.deleteWhenDone.CheckedChanged += new System.EventHandler(this.deleteWhenDone_CheckedChanged);
			// 
			// otherWAV
			// 
			this.otherWAV.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.otherWAV.Items.AddRange(new object[] {
														  "Retrieve Now",
														  "Leave on Card"});
			this.otherWAV.Location = new System.Drawing.Point(288, 80);
			this.otherWAV.Name = "otherWAV";
			this.otherWAV.Size = new System.Drawing.Size(112, 21);
			this.otherWAV.TabIndex = 4;
			this.otherWAV.MouseHover += new System.EventHandler(this.otherWAV_MouseHover);
			this.otherWAV.SelectedIndexChanged += new System.EventHandler(this.otherWAV_SelectedIndexChanged);
			// 
			// otherJPEG
			// 
			this.otherJPEG.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.otherJPEG.Items.AddRange(new object[] {
														   "Retrieve Now",
														   "Leave on Card"});
			this.otherJPEG.Location = new System.Drawing.Point(288, 56);
			this.otherJPEG.Name = "otherJPEG";
			this.otherJPEG.Size = new System.Drawing.Size(112, 21);
			this.otherJPEG.TabIndex = 3;
			this.otherJPEG.MouseHover += new System.EventHandler(this.otherJPEG_MouseHover);
			this.otherJPEG.SelectedIndexChanged += new System.EventHandler(this.otherJPEG_SelectedIndexChanged);
			// 
			// otherRAW
			// 
			this.otherRAW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.otherRAW.Items.AddRange(new object[] {
														  "Retrieve Now",
														  "Leave on Card"});
			this.otherRAW.Location = new System.Drawing.Point(288, 32);
			this.otherRAW.Name = "otherRAW";
			this.otherRAW.Size = new System.Drawing.Size(112, 21);
			this.otherRAW.TabIndex = 2;
			this.otherRAW.MouseHover += new System.EventHandler(this.otherRAW_MouseHover);
			this.otherRAW.SelectedIndexChanged += new System.EventHandler(this.otherRAW_SelectedIndexChanged);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(288, 16);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(104, 16);
			this.label10.TabIndex = 12;
			this.label10.Text = "Other Images";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(168, 84);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(96, 16);
			this.label7.TabIndex = 11;
			this.label7.Text = "Retrieve Now";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(48, 84);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(96, 16);
			this.label8.TabIndex = 10;
			this.label8.Text = "Already Uploaded";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 84);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(40, 16);
			this.label9.TabIndex = 9;
			this.label9.Text = "WAV:";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(168, 60);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(96, 16);
			this.label6.TabIndex = 8;
			this.label6.Text = "Retrieve Now";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(48, 60);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(96, 16);
			this.label5.TabIndex = 7;
			this.label5.Text = "Already Uploaded";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 60);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "JPEG:";
			// 
			// waitRAW
			// 
			this.waitRAW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.waitRAW.Items.AddRange(new object[] {
														 "Retrieve Now",
														 "Leave on Card"});
			this.waitRAW.Location = new System.Drawing.Point(168, 32);
			this.waitRAW.Name = "waitRAW";
			this.waitRAW.Size = new System.Drawing.Size(112, 21);
			this.waitRAW.TabIndex = 1;
			this.waitRAW.MouseHover += new System.EventHandler(this.waitRAW_MouseHover);
			this.waitRAW.SelectedIndexChanged += new System.EventHandler(this.waitRAW_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(168, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Waiting Images";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(48, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(104, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Transmitted Images";
			// 
			// RAWLabel
			// 
			this.RAWLabel.Location = new System.Drawing.Point(8, 36);
			this.RAWLabel.Name = "RAWLabel";
			this.RAWLabel.Size = new System.Drawing.Size(40, 16);
			this.RAWLabel.TabIndex = 1;
			this.RAWLabel.Text = "RAW:";
			// 
			// transRAW
			// 
			this.transRAW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.transRAW.Items.AddRange(new object[] {
														  "Already Uploaded",
														  "Retrieve Now"});
			this.transRAW.Location = new System.Drawing.Point(48, 32);
			this.transRAW.Name = "transRAW";
			this.transRAW.Size = new System.Drawing.Size(112, 21);
			this.transRAW.TabIndex = 0;
			this.transRAW.MouseHover += new System.EventHandler(this.transRAW_MouseHover);
			this.transRAW.SelectedIndexChanged += new System.EventHandler(this.transRAW_SelectedIndexChanged);
			// 
			// helpBox
			// 
			this.helpBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.helpBox.Controls.Add(this.help);
			this.helpBox.Location = new System.Drawing.Point(184, 236);
			this.helpBox.Name = "helpBox";
			this.helpBox.Size = new System.Drawing.Size(408, 104);
			this.helpBox.TabIndex = 2;
			this.helpBox.TabStop = false;
			this.helpBox.Text = "Help";
			// 
			// help
			// 
			this.help.Location = new System.Drawing.Point(16, 24);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(384, 72);
			this.help.TabIndex = 0;
			this.help.Text = "Hold your mouse over a setting to get a brief description.";
			this.help.MouseHover += new System.EventHandler(this.help_MouseHover);
			// 
			// sourceBox
			// 
			this.sourceBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.sourceBox.Controls.Add(this.sources);
			this.sourceBox.Location = new System.Drawing.Point(0, 64);
			this.sourceBox.Name = "sourceBox";
			this.sourceBox.Size = new System.Drawing.Size(176, 248);
			this.sourceBox.TabIndex = 3;
			this.sourceBox.TabStop = false;
			this.sourceBox.Text = "Source";
			// 
			// sources
			// 
			this.sources.CheckBoxes = true;
			this.sources.Location = new System.Drawing.Point(8, 16);
			this.sources.Name = "sources";
			this.sources.Size = new System.Drawing.Size(160, 224);
			this.sources.TabIndex = 7;
			this.sources.View = System.Windows.Forms.View.SmallIcon;
			this.sources.DoubleClick += new System.EventHandler(this.sources_DoubleClick);
			this.sources.MouseHover += new System.EventHandler(this.sources_MouseHover);
			this.sources.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.sources_ItemCheck);
			// 
			// infoBox
			// 
			this.infoBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.infoBox.Controls.Add(this.dataUnit);
			this.infoBox.Controls.Add(this.dataCount);
			this.infoBox.Location = new System.Drawing.Point(0, 312);
			this.infoBox.Name = "infoBox";
			this.infoBox.Size = new System.Drawing.Size(176, 56);
			this.infoBox.TabIndex = 4;
			this.infoBox.TabStop = false;
			this.infoBox.Text = "Total Selected Data:";
			// 
			// dataUnit
			// 
			this.dataUnit.Location = new System.Drawing.Point(144, 24);
			this.dataUnit.Name = "dataUnit";
			this.dataUnit.Size = new System.Drawing.Size(24, 16);
			this.dataUnit.TabIndex = 2;
			this.dataUnit.Text = "KB";
			// 
			// dataCount
			// 
			this.dataCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dataCount.Location = new System.Drawing.Point(8, 24);
			this.dataCount.Name = "dataCount";
			this.dataCount.Size = new System.Drawing.Size(128, 16);
			this.dataCount.TabIndex = 0;
			this.dataCount.Text = "0";
			this.dataCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.dataCount.MouseHover += new System.EventHandler(this.dataCount_MouseHover);
			// 
			// startButton
			// 
			this.startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.startButton.Location = new System.Drawing.Point(480, 344);
			this.startButton.Name = "startButton";
			this.startButton.Size = new System.Drawing.Size(104, 24);
			this.startButton.TabIndex = 8;
			this.startButton.Text = "Synchronize";
			this.startButton.Click += new System.EventHandler(this.startButton_Click);
			this.startButton.MouseHover += new System.EventHandler(this.startButton_MouseHover);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(320, 344);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(56, 24);
			this.cancelButton.TabIndex = 10;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// saveButton
			// 
			this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.saveButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.saveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.saveButton.Location = new System.Drawing.Point(384, 344);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(88, 24);
			this.saveButton.TabIndex = 9;
			this.saveButton.Text = "Save Settings";
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			this.saveButton.MouseHover += new System.EventHandler(this.saveButton_MouseHover);
			// 
			// headerImg
			// 
			this.headerImg.Image = ((System.Drawing.Image)(resources.GetObject("headerImg.Image")));
			this.headerImg.Location = new System.Drawing.Point(0, 0);
			this.headerImg.Name = "headerImg";
			this.headerImg.Size = new System.Drawing.Size(592, 64);
			this.headerImg.TabIndex = 8;
			this.headerImg.TabStop = false;
			// 
			// headerImgSmall
			// 
			this.headerImgSmall.Image = ((System.Drawing.Image)(resources.GetObject("headerImgSmall.Image")));
			this.headerImgSmall.Location = new System.Drawing.Point(0, 0);
			this.headerImgSmall.Name = "headerImgSmall";
			this.headerImgSmall.Size = new System.Drawing.Size(416, 64);
			this.headerImgSmall.TabIndex = 9;
			this.headerImgSmall.TabStop = false;
			this.headerImgSmall.Visible = false;
			// 
			// CFSync_Dialog
			// 
			this.AcceptButton = this.startButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(592, 372);
			this.ControlBox = false;
			this.Controls.Add(this.headerImg);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.startButton);
			this.Controls.Add(this.infoBox);
			this.Controls.Add(this.sourceBox);
			this.Controls.Add(this.helpBox);
			this.Controls.Add(this.optionGroup);
			this.Controls.Add(this.headerImgSmall);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CFSync_Dialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Synchronize CF Card";
			this.optionGroup.ResumeLayout(false);
			this.helpBox.ResumeLayout(false);
			this.sourceBox.ResumeLayout(false);
			this.infoBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// This method is called every time the data requirements of the system are changed.  It forces the system
		/// to go through all of the sources and determine their minimum transmission requirements at the given
		/// settings.
		/// </summary>
		private void correctData()
		{
			CFSync source;
			long Size;
			long totalSize = 0;
			sources.BeginUpdate();
			for (int i = 0; i < sources.Items.Count; i++)
			{
				source = (CFSync) sources.Items[i].Tag;
				source.NEFs = downloadNEFs;
				source.sentNEFs = downloadSentNEFs;
				source.otherNEFs = downloadOtherNEFs;
				source.otherJPGs = downloadOtherJPGs;
				source.otherWAVs = downloadOtherWAVs;
				Size = source.Size();
				sources.Items[i].Text = sources.Items[i].Text[0] + " [" + (Size / 1024).ToString() + "KB Pending]";
				if (sources.Items[i].Checked)
				{
					totalSize += Size;
				}
			}
			sources.EndUpdate();
			dataCount.Text = (totalSize / 1024).ToString();
		}
		/// <summary>
		/// Toggles which images are sent and handles data updates.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void transRAW_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (transRAW.SelectedIndex == 0)
			{
				downloadSentNEFs = false;
			}
			else
			{
				downloadSentNEFs = true;
			}
			correctData();
		}
		/// <summary>
		/// Toggles which waiting images are sent, if any and handles data updates.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void waitRAW_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (waitRAW.SelectedIndex == 0)
			{
				downloadNEFs = true;
			}
			else
			{
				downloadNEFs = false;
			}
			correctData();
		}
		/// <summary>
		/// Toggles whether or not to send NEFs beyond the local queue.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void otherRAW_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (otherRAW.SelectedIndex == 0)
			{
				downloadOtherNEFs = true;
			}
			else
			{
				downloadOtherNEFs = false;
			}
			correctData();
		}
		/// <summary>
		/// Toggles whether or not to send JPGs beyond the local queue.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void otherJPEG_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (otherJPEG.SelectedIndex == 0)
			{
				downloadOtherJPGs = true;
			}
			else
			{
				downloadOtherJPGs = false;
			}
			correctData();
		}
		/// <summary>
		/// Toggles whether or not to send WAVs beyond the local queue.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void otherWAV_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (otherWAV.SelectedIndex == 0)
			{
				downloadOtherWAVs = true;
			}
			else
			{
				downloadOtherWAVs = false;
			}
			correctData();
		}
		/// <summary>
		/// Whenever a new suggested source is checked (to receive stuff) or unchecked, potentially this
		/// method is called to update the data total.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void sources_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			long totalSize = 0;
			for (int i = 0; i < sources.Items.Count; i++)
			{
				if (e.Index == i)
				{
					if (!sources.Items[i].Checked)										// This means that this item was just checked.  Since all items are checked when this methods runs, we have to adjust for that change.
					{
						totalSize += ((CFSync) sources.Items[i].Tag).Size();
					}
				}
				else
				{
					if (sources.Items[i].Checked)
					{
						totalSize += ((CFSync) sources.Items[i].Tag).Size();
					}
				}
			}
			dataCount.Text = (totalSize / 1024).ToString();
		}
		/// <summary>
		/// The dialog was confirmed:  the start button was pushed.  Load up syncObects with a list of cards
		/// that will be synced and save to the files if they are selected.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void startButton_Click(object sender, System.EventArgs e)
		{
			ArrayList List = new ArrayList();
			bool autoLoad = this.autoLoad.Checked;
			bool deleteWhenDone = this.deleteWhenDone.Checked;
			int transRAW = (this.transRAW.SelectedIndex == 1) ? 1 : 0;
			int waitRAW = (this.waitRAW.SelectedIndex == 0) ? 1 : 0;
			int otherRAW = (this.otherRAW.SelectedIndex == 0) ? 1 : 0;
			int otherJPEG = (this.otherJPEG.SelectedIndex == 0) ? 1 : 0;
			int otherWAV = (this.otherWAV.SelectedIndex == 0) ? 1 : 0;
			CFSync_File file = new CFSync_File(autoLoad, deleteWhenDone, (transRAW == 1), (waitRAW == 1), (otherRAW == 1), (otherJPEG == 1), (otherWAV == 1));
			file.username = username;
			file.password = password;
			if (this.acousticFeedback.Checked)
			{
				file.sounds = true;
			}
			// This should cause all known settings to be loaded in all important values and unspecified settings to 
			// be maintained if possible, otherwise use defaults (false).
			CFSync source;
			CFSync_File temp;
			CFSync_Login loginDialog;
			foreach (ListViewItem item in sources.Items)
			{
				if (item.Checked)
				{
					source = (CFSync) item.Tag;
					source.loadSettings(file);
					if (source.validProfile())
					{
						List.Add(source);
						temp = source.getSettings();
						file.username = temp.username;
						file.password = temp.password;
					}
					else
					{
						if ((username != null) && (source.loadUser(username, password)))
						{
							List.Add(source);
						}
						else
						{
							loginDialog = new CFSync_Login();
							loginDialog.ShowDialog();
							if (loginDialog.username != null && source.loadUser(loginDialog.username, loginDialog.password))
							{
								username = loginDialog.username;
								password = loginDialog.password;
								file.username = username;
								file.password = password;
								source.loadSettings(file);
								List.Add(source);
							}
						}
					}
					file.Save(source.volume);
				}
			}
			syncObjects = (CFSync[]) List.ToArray(typeof(CFSync));
			syncObjectsLock.ReleaseMutex();
			this.Close();
		}
		/// <summary>
		/// The dialog was cancelled:  the cancel button was pushed.  Nothing from this dialog matters; keep
		/// everything the same and close.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			syncObjectsLock.ReleaseMutex();
			this.Close();
		}
		/// <summary>
		/// When deleteWhenDone is checked this means that we want to go through each data source in sources and deleted
		/// the queue file when sync is over.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void deleteWhenDone_CheckedChanged(object sender, System.EventArgs e)
		{
			foreach (ListViewItem item in sources.Items)
			{
				((CFSync) item.Tag).deleteFinished = deleteWhenDone.Checked;
			}
		}
		/// <summary>
		/// This method causes the current settings on the dialog to be written to the cards that are currently
		/// selected by the user as sources (and are on the machine).  These settings will then be applied to
		/// all future synchronization processes that use these cards.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void saveButton_Click(object sender, System.EventArgs e)
		{
			bool autoLoad = this.autoLoad.Checked;
			bool deleteWhenDone = this.deleteWhenDone.Checked;
			int transRAW = (this.transRAW.SelectedIndex == 1) ? 1 : 0;
			int waitRAW = (this.waitRAW.SelectedIndex == 0) ? 1 : 0;
			int otherRAW = (this.otherRAW.SelectedIndex == 0) ? 1 : 0;
			int otherJPEG = (this.otherJPEG.SelectedIndex == 0) ? 1 : 0;
			int otherWAV = (this.otherWAV.SelectedIndex == 0) ? 1 : 0;
			CFSync_File baseFile = new CFSync_File(autoLoad, deleteWhenDone, (transRAW == 1), (waitRAW == 1), (otherRAW == 1), (otherJPEG == 1), (otherWAV == 1));
			if (this.acousticFeedback.Checked)
			{
				baseFile.sounds = true;
			}
			// This should cause all used values to be saved on the cards that are selected and maintain username and password if possible.
			CFSync_File settings;
			foreach (ListViewItem item in sources.Items)
			{
				if (item.Checked)
				{
					settings = ((CFSync) item.Tag).getSettings();
					baseFile.username = settings.username;
					baseFile.password = settings.password;
					baseFile.Save(((CFSync) item.Tag).volume);
				}
			}
			System.Windows.Forms.MessageBox.Show("These settings have been successfully saved on the selected cards.", "Settings successfully saved!");
		}
		/// <summary>
		/// Ensures that the user gets a reliable syncObject array - the only way to get this list is to get it from
		/// one of these method calls.
		/// </summary>
		/// <returns></returns>
		public CFSync[] getSources()
		{
			syncObjectsLock.WaitOne();
			CFSync[] sources = syncObjects;
			syncObjectsLock.ReleaseMutex();
			return sources;
		}
		/// <summary>
		/// The following methods deal with help descriptions of the many components of the dialog.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void acousticFeedback_MouseHover(object sender, System.EventArgs e)
		{
			string helpString = "When enabled, ALMELIX will generate beeps at various times durring the synchronization ";
			helpString += "process.  This accoustic feedback allows the user to use the synchronization system without ";
			helpString += "using the monitor.";
			help.Text = helpString;
		}
		private void autoLoad_MouseHover(object sender, System.EventArgs e)
		{
			string helpString = "When enabled, the selected cards will initiate synchronization automatically when ";
			helpString += "they are inserted into the computer.  The settings listed above will be saved to the card ";
			helpString += "so that they can be automatically used by the system.";
			help.Text = helpString;
		}
		private void deleteWhenDone_MouseHover(object sender, System.EventArgs e)
		{
			string helpString = "When enabled, images that were successfully retrieved to the system will be automatically ";
			helpString += "deleted from the card.  This includes the images retrieved by the synchronization process as well ";
			helpString += "as the ones transmitted wirelessly.  When disabled the files are left as-is.";
			help.Text = helpString;
		}
		private void transRAW_MouseHover(object sender, System.EventArgs e)
		{
			string helpString = "This field specifies what the synchronization process should do with RAW files associated ";
			helpString += "with images that have already been transmitted.  Use 'Retrieve Now' when your camera is configured ";
			helpString += "only JPEG images - this will extract the raw files that the camera left on the card.";
			help.Text = helpString;
		}
		private void waitRAW_MouseHover(object sender, System.EventArgs e)
		{
			string helpString = "This field specifies what the synchronization process should do with RAW files associated ";
			helpString += "with images still waiting for transmission.  When 'Leave on Card' is selected, RAW files will NOT ";
			helpString += "be copied to this machine.";
			help.Text = helpString;
		}
		private void otherRAW_MouseHover(object sender, System.EventArgs e)
		{
			string helpString = "This field specifies what the synchronization process should do with RAW files that are not ";
			helpString += "tagged for transmission.  These are images that would have not been transferred by the camera, but ";
			helpString += "are available from the compactflash card.";
			help.Text = helpString;
		}
		private void otherJPEG_MouseHover(object sender, System.EventArgs e)
		{
			string helpString = "This field specifies what the synchronization process should do with JPEG files that are not ";
			helpString += "tagged for transmission.  These are images that would have not been transferred by the camera, but ";
			helpString += "are available from the compactflash card.";
			help.Text = helpString;
		}
		private void otherWAV_MouseHover(object sender, System.EventArgs e)
		{
			string helpString = "This field specifies what the synchronization process should do with WAV files that are not ";
			helpString += "tagged for transmission.  These are images that would have not been transferred by the camera, but ";
			helpString += "are available from the compactflash card.";
			help.Text = helpString;
		}
		private void dataCount_MouseHover(object sender, System.EventArgs e)
		{
			string helpString = "Given the current settings and selections, this field indicates the total ammount of data that ";
			helpString += "would be transferred in the synchronization process if it were initiated at this moment.  As you make ";
			helpString += "changes to the settings above this field will be updated to reflect the new total.";
			help.Text = helpString;
		}
		private void sources_MouseHover(object sender, System.EventArgs e)
		{
			string helpString = "This field is a list of cards that currently have the files necessary for synchronization to ";
			helpString += "begin.  Please note that in order to synchronize a card, the card must contain an image queue created ";
			helpString += "by a wireless transmitter on the camera.";
			help.Text = helpString;
		}
		private void startButton_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Immediately begin the synchronization process using the settings listed above.";
		}
		private void saveButton_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Save the above settings to the selected cards for future use.";
		}
		private void help_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Hold your mouse over a setting to get a brief description.";
		}
		/// <summary>
		/// The user can double click on one of the sources in the source box.  In this case, the source will be loaded with the
		/// settings of the card - if they are available - and the source will be marked for re-synchronization.  No other source
		/// in the source box will be checked though regardless of which settings were loaded (the sources checkboxes are preserved).
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void sources_DoubleClick(object sender, System.EventArgs e)
		{
			if (sources.SelectedItems.Count == 1)
			{
				loadSettingsFromCard(((CFSync) sources.SelectedItems[0].Tag).volume);
				sources.BeginUpdate();
				foreach (ListViewItem item in sources.Items)
				{
					if (item == sources.SelectedItems[0])
					{
						item.Checked = true;
					}
					else
					{
						item.Checked = false;
					}
				}
				sources.EndUpdate();
			}
		}
		/// <summary>
		/// This method causes all settings to be pulled from the card into this dialog - assuming those settings are available.
		/// </summary>
		private void loadSettingsFromCard(char card)
		{
			CFSync_File settings = new CFSync_File(card);
			autoLoad.Checked = settings.autoload;
			deleteWhenDone.Checked = settings.deleteWhenDone;
			acousticFeedback.Checked = settings.sounds;
			transRAW.SelectedIndex = (settings.sendTransmittedRaw) ? 1 : 0;
			waitRAW.SelectedIndex = (settings.sendWaitingRaw) ? 0 : 1;
			otherRAW.SelectedIndex = (settings.sendOtherRaw) ? 0 : 1;
			otherJPEG.SelectedIndex = (settings.sendOtherJpeg) ? 0 : 1;
			otherWAV.SelectedIndex = (settings.sendOtherWav) ? 0 : 1;
			if (settings.username != null)
			{
				username = settings.username;
				password = settings.password;
			}
		}
	}
}
