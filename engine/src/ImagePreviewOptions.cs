/*
 * Modal options dialog that collects aspect-ratio correction, false-colour shadow and highlight
 * thresholds, a saturation limit and a target monitor. The constructors copy the caller's current
 * values into the controls. Apply checks the input, copies it into the public fields, sets valid
 * and closes the dialog. Cancel clears valid and closes. The caller reads the public fields once
 * the dialog has closed, and they are meaningful only when valid is true. The monitor-change
 * handler stays silent until Load, so that selections made in the constructors do not make a
 * monitor flash.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace engine
{
	/// <summary>
	/// Summary description for ImagePreviewOptions.
	/// </summary>
	public class ImagePreviewOptions : Form
	{
   
 		/// <summary>
 		/// Stays null unless the designer creates it; Dispose checks for that before disposing.
 		/// </summary>
 		private System.ComponentModel.Container components = null;
    	private GroupBox aspectRatioGroup;
    	private RadioButton physicalSize;
    	private Label dimentionSeperator;
    	private RadioButton commonRatios;
    	private ComboBox commonRatioList;
    	private RadioButton disableARC;
    	private Label aspectRatioMessage;
    	private Button doneButton;
    	private TextBox widthV;
    	private TextBox heightV;
    	private GroupBox falseColourGroup;
    	private NumericUpDown ShadowRegion;
    	private NumericUpDown HighlightRegion;
    	private Label ShadowRegionLabel;
    	private Label HighlightRegionLabel;
    	private Label falseColourLabel;
    	private GroupBox saturationLimitGroup;
    	private NumericUpDown saturationLimit;
    	private Label saturationLimitLabel;
    	private Label saturationLimitMessage;
    	private LinkLabel ARCHelp;
    	private LinkLabel FCMHelp;
    	private LinkLabel SLHelp;
    	private GroupBox monitorBox;
    	private ComboBox monitorSelect;
    	private LinkLabel monitorHelp;
    	private Button cancelButton;
    	/// <summary>
    	/// 0 means correction is disabled; any other value is width divided by height.
    	/// </summary>
    	public float aspectRatio = 0.0F;
    	/// <summary>
    	/// These defaults match the designer's starting values of 15, 240 and 255, so the fields
    	/// and the controls agree before Apply runs.
    	/// </summary>
    	public byte shadowLevel = 15;
    	public byte highlightLevel = 240;
		public byte saturationLevel = 255;
		/// <summary>
		/// Assigned only by Apply when the monitor list is enabled, so with a single display it
		/// keeps its initial value.
		/// </summary>
		public Screen selectedMonitor = null;
		/// <summary>
		/// Becomes true only at the end of a successful Apply.
		/// </summary>
		public bool valid = false;
		/// <summary>
		/// Element i matches item i of monitorSelect.
		/// </summary>
		private Screen[] monitors = new Screen[0];
		/// <summary>
		/// True until Load, so constructor assignments to SelectedIndex skip the flash indicator.
		/// </summary>
		private bool supressMSI = true;
		/// <summary>
		/// The explanatory message is shown only once per dialog instance.
		/// </summary>
		private bool firstMSI = true;

		public ImagePreviewOptions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		
			System.Windows.Forms.Cursor.Show();

			// The designer adds four entries, so index 0 is "3x2".
			if (commonRatioList.Items.Count > 0) commonRatioList.SelectedIndex = 0; // pre-select the first entry

			// get a list of available monitors
			monitors = Screen.AllScreens;

			for (int i = 0; i < monitors.Length; i++)
			{
				// For example, "Monitor 2 (1920x1080)"; the item index equals the array index.
				monitorSelect.Items.Add("Monitor " + (i+1)  + " (" + monitors[i].Bounds.Width + "x" + monitors[i].Bounds.Height + ")");
				if (monitors[i].Primary) monitorSelect.SelectedIndex = i;
			}

			// if less than 2 monitors are available disable this control
			if (monitors.Length < 2) monitorSelect.Enabled = false;
		}
		
		/// <summary>
		/// A nonzero ratio is shown as physical size ratio x 1. For example, 1.6 appears as "1.6" x
		/// "1", and Apply turns it back into 1.6 / 1. The Common Ratios option is never preselected
		/// here.
		/// </summary>
		public ImagePreviewOptions(float aspectRatio, byte shadow, byte highlight, byte saturation, Screen currentMonitor) : this()
		{
			if (aspectRatio != 0.0F)
			{
				physicalSize.Checked = true;
				widthV.Text = aspectRatio.ToString();
				heightV.Text = "1";
			}
			else disableARC.Checked = true;
			
			// NumericUpDown.Value throws if the value is outside Minimum..Maximum. That range is
			// 0..255 here, so any byte fits.
			ShadowRegion.Value = shadow;
			HighlightRegion.Value = highlight;
			saturationLimit.Value = saturation;

			// If nothing matches, the primary monitor chosen by the parameterless constructor
			// stays selected.
			if (currentMonitor != null)
			{
				for (int i = 0; i < monitors.Length; i++)
				{
					if (monitors[i] == currentMonitor)
					{
						monitorSelect.SelectedIndex = i;
						break;
					}
				}
			}
		}

		public ImagePreviewOptions(float aspectRatio, byte shadow, byte highlight, byte saturation) : this(aspectRatio, shadow, highlight, saturation, null) {}
		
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
		/// Designer-built layout. Apply is the AcceptButton, Cancel is the CancelButton, and Load
		/// is wired to enable the monitor-change handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.aspectRatioGroup = new System.Windows.Forms.GroupBox();
			this.aspectRatioMessage = new System.Windows.Forms.Label();
			this.disableARC = new System.Windows.Forms.RadioButton();
			this.commonRatioList = new System.Windows.Forms.ComboBox();
			this.commonRatios = new System.Windows.Forms.RadioButton();
			this.heightV = new System.Windows.Forms.TextBox();
			this.dimentionSeperator = new System.Windows.Forms.Label();
			this.widthV = new System.Windows.Forms.TextBox();
			this.physicalSize = new System.Windows.Forms.RadioButton();
			this.ARCHelp = new System.Windows.Forms.LinkLabel();
			this.doneButton = new System.Windows.Forms.Button();
			this.falseColourGroup = new System.Windows.Forms.GroupBox();
			this.FCMHelp = new System.Windows.Forms.LinkLabel();
			this.falseColourLabel = new System.Windows.Forms.Label();
			this.HighlightRegionLabel = new System.Windows.Forms.Label();
			this.ShadowRegionLabel = new System.Windows.Forms.Label();
			this.HighlightRegion = new System.Windows.Forms.NumericUpDown();
			this.ShadowRegion = new System.Windows.Forms.NumericUpDown();
			this.saturationLimitGroup = new System.Windows.Forms.GroupBox();
			this.SLHelp = new System.Windows.Forms.LinkLabel();
			this.saturationLimitMessage = new System.Windows.Forms.Label();
			this.saturationLimitLabel = new System.Windows.Forms.Label();
			this.saturationLimit = new System.Windows.Forms.NumericUpDown();
			this.monitorBox = new System.Windows.Forms.GroupBox();
			this.monitorSelect = new System.Windows.Forms.ComboBox();
			this.monitorHelp = new System.Windows.Forms.LinkLabel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.aspectRatioGroup.SuspendLayout();
			this.falseColourGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.HighlightRegion)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ShadowRegion)).BeginInit();
			this.saturationLimitGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.saturationLimit)).BeginInit();
			this.monitorBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// aspectRatioGroup
			// 
			this.aspectRatioGroup.Controls.Add(this.aspectRatioMessage);
			this.aspectRatioGroup.Controls.Add(this.disableARC);
			this.aspectRatioGroup.Controls.Add(this.commonRatioList);
			this.aspectRatioGroup.Controls.Add(this.commonRatios);
			this.aspectRatioGroup.Controls.Add(this.heightV);
			this.aspectRatioGroup.Controls.Add(this.dimentionSeperator);
			this.aspectRatioGroup.Controls.Add(this.widthV);
			this.aspectRatioGroup.Controls.Add(this.physicalSize);
			this.aspectRatioGroup.Controls.Add(this.ARCHelp);
			this.aspectRatioGroup.ForeColor = System.Drawing.Color.White;
			this.aspectRatioGroup.Location = new System.Drawing.Point(4, 0);
			this.aspectRatioGroup.Name = "aspectRatioGroup";
			this.aspectRatioGroup.Size = new System.Drawing.Size(188, 232);
			this.aspectRatioGroup.TabIndex = 0;
			this.aspectRatioGroup.TabStop = false;
			this.aspectRatioGroup.Text = "Aspect Ratio Correction";
			// 
			// aspectRatioMessage
			// 
			this.aspectRatioMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.aspectRatioMessage.Location = new System.Drawing.Point(8, 24);
			this.aspectRatioMessage.Name = "aspectRatioMessage";
			this.aspectRatioMessage.Size = new System.Drawing.Size(176, 88);
			this.aspectRatioMessage.TabIndex = 7;
			this.aspectRatioMessage.Text = "If desired, ALMELIX can correct any disparity between the aspect ratio of your monitor and the aspect ratio of the video signal being sent to it.  See the help link below for more informati" +
				"on.";
			// 
			// disableARC
			// 
			this.disableARC.Location = new System.Drawing.Point(8, 112);
			this.disableARC.Name = "disableARC";
			this.disableARC.TabIndex = 1;
			this.disableARC.Text = "Disable";
			// 
			// commonRatioList
			// 
			this.commonRatioList.BackColor = System.Drawing.Color.Black;
			this.commonRatioList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.commonRatioList.Enabled = false;
			this.commonRatioList.ForeColor = System.Drawing.Color.White;
			this.commonRatioList.Items.AddRange(new object[] {
																 "3x2",
																 "5x4",
																 "16x9",
																 "16x10"});
			this.commonRatioList.Location = new System.Drawing.Point(24, 152);
			this.commonRatioList.Name = "commonRatioList";
			this.commonRatioList.Size = new System.Drawing.Size(152, 21);
			this.commonRatioList.TabIndex = 2;
			this.commonRatioList.TabStop = false;
			// 
			// commonRatios
			// 
			this.commonRatios.Location = new System.Drawing.Point(8, 132);
			this.commonRatios.Name = "commonRatios";
			this.commonRatios.TabIndex = 1;
			this.commonRatios.Text = "Common Ratios";
			this.commonRatios.CheckedChanged += new System.EventHandler(this.commonRatios_CheckedChanged);
			// 
			// heightV
			// 
			this.heightV.BackColor = System.Drawing.Color.Black;
			this.heightV.Enabled = true;
			this.heightV.ForeColor = System.Drawing.Color.White;
			this.heightV.Location = new System.Drawing.Point(104, 196);
			this.heightV.Name = "heightV";
			this.heightV.Size = new System.Drawing.Size(72, 20);
			this.heightV.TabIndex = 3;
			this.heightV.TabStop = false;
			this.heightV.Text = "0";
			// 
			// dimentionSeperator
			// 
			this.dimentionSeperator.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dimentionSeperator.Location = new System.Drawing.Point(96, 196);
			this.dimentionSeperator.Name = "dimentionSeperator";
			this.dimentionSeperator.Size = new System.Drawing.Size(8, 16);
			this.dimentionSeperator.TabIndex = 2;
			this.dimentionSeperator.Text = "x";
			this.dimentionSeperator.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// widthV
			// 
			this.widthV.BackColor = System.Drawing.Color.Black;
			this.widthV.Enabled = true;
			this.widthV.ForeColor = System.Drawing.Color.White;
			this.widthV.Location = new System.Drawing.Point(24, 196);
			this.widthV.Name = "widthV";
			this.widthV.Size = new System.Drawing.Size(72, 20);
			this.widthV.TabIndex = 3;
			this.widthV.TabStop = false;
			this.widthV.Text = "0";
			// 
			// physicalSize
			// 
			this.physicalSize.Checked = true;
			this.physicalSize.Location = new System.Drawing.Point(8, 176);
			this.physicalSize.Name = "physicalSize";
			this.physicalSize.TabIndex = 1;
			this.physicalSize.TabStop = true;
			this.physicalSize.Text = "Physical Size";
			this.physicalSize.CheckedChanged += new System.EventHandler(this.physicalSize_CheckedChanged);
			// 
			// ARCHelp
			// 
			this.ARCHelp.BackColor = System.Drawing.Color.Transparent;
			this.ARCHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ARCHelp.LinkColor = System.Drawing.Color.White;
			this.ARCHelp.Location = new System.Drawing.Point(152, 218);
			this.ARCHelp.Name = "ARCHelp";
			this.ARCHelp.Size = new System.Drawing.Size(32, 16);
			this.ARCHelp.TabIndex = 20;
			this.ARCHelp.TabStop = true;
			this.ARCHelp.Text = "Help";
			this.ARCHelp.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.ARCHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ARCHelp_LinkClicked);
			// 
			// doneButton
			// 
			this.doneButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.doneButton.ForeColor = System.Drawing.Color.White;
			this.doneButton.Location = new System.Drawing.Point(352, 288);
			this.doneButton.Name = "doneButton";
			this.doneButton.TabIndex = 11;
			this.doneButton.Text = "Apply";
			this.doneButton.Click += new System.EventHandler(this.doneButton_Click);
			// 
			// falseColourGroup
			// 
			this.falseColourGroup.Controls.Add(this.FCMHelp);
			this.falseColourGroup.Controls.Add(this.falseColourLabel);
			this.falseColourGroup.Controls.Add(this.HighlightRegionLabel);
			this.falseColourGroup.Controls.Add(this.ShadowRegionLabel);
			this.falseColourGroup.Controls.Add(this.HighlightRegion);
			this.falseColourGroup.Controls.Add(this.ShadowRegion);
			this.falseColourGroup.ForeColor = System.Drawing.Color.White;
			this.falseColourGroup.Location = new System.Drawing.Point(196, 0);
			this.falseColourGroup.Name = "falseColourGroup";
			this.falseColourGroup.Size = new System.Drawing.Size(228, 152);
			this.falseColourGroup.TabIndex = 6;
			this.falseColourGroup.TabStop = false;
			this.falseColourGroup.Text = "False Colour Mode";
			// 
			// FCMHelp
			// 
			this.FCMHelp.BackColor = System.Drawing.Color.Transparent;
			this.FCMHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FCMHelp.LinkColor = System.Drawing.Color.White;
			this.FCMHelp.Location = new System.Drawing.Point(196, 136);
			this.FCMHelp.Name = "FCMHelp";
			this.FCMHelp.Size = new System.Drawing.Size(32, 16);
			this.FCMHelp.TabIndex = 22;
			this.FCMHelp.TabStop = true;
			this.FCMHelp.Text = "Help";
			this.FCMHelp.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.FCMHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.FCMHelp_LinkClicked);
			// 
			// falseColourLabel
			// 
			this.falseColourLabel.Location = new System.Drawing.Point(8, 24);
			this.falseColourLabel.Name = "falseColourLabel";
			this.falseColourLabel.Size = new System.Drawing.Size(216, 56);
			this.falseColourLabel.TabIndex = 4;
			this.falseColourLabel.Text = "Use this field to enter the thresholds used in the false colour mode.  This determ" +
				"ines what regions of the images will be colour coded.";
			// 
			// HighlightRegionLabel
			// 
			this.HighlightRegionLabel.Location = new System.Drawing.Point(8, 116);
			this.HighlightRegionLabel.Name = "HighlightRegionLabel";
			this.HighlightRegionLabel.Size = new System.Drawing.Size(100, 16);
			this.HighlightRegionLabel.TabIndex = 3;
			this.HighlightRegionLabel.Text = "Highlight Region:";
			// 
			// ShadowRegionLabel
			// 
			this.ShadowRegionLabel.Location = new System.Drawing.Point(8, 92);
			this.ShadowRegionLabel.Name = "ShadowRegionLabel";
			this.ShadowRegionLabel.Size = new System.Drawing.Size(100, 16);
			this.ShadowRegionLabel.TabIndex = 2;
			this.ShadowRegionLabel.Text = "Shadow Region:";
			// 
			// HighlightRegion
			// 
			this.HighlightRegion.BackColor = System.Drawing.Color.Black;
			this.HighlightRegion.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.HighlightRegion.Location = new System.Drawing.Point(128, 112);
			this.HighlightRegion.Maximum = new System.Decimal(new int[] {
																			255,
																			0,
																			0,
																			0});
			this.HighlightRegion.Name = "HighlightRegion";
			this.HighlightRegion.Size = new System.Drawing.Size(64, 20);
			this.HighlightRegion.TabIndex = 8;
			this.HighlightRegion.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.HighlightRegion.Value = new System.Decimal(new int[] {
																		  240,
																		  0,
																		  0,
																		  0});
			// 
			// ShadowRegion
			// 
			this.ShadowRegion.BackColor = System.Drawing.Color.Black;
			this.ShadowRegion.ForeColor = System.Drawing.Color.White;
			this.ShadowRegion.Location = new System.Drawing.Point(128, 88);
			this.ShadowRegion.Maximum = new System.Decimal(new int[] {
																		 255,
																		 0,
																		 0,
																		 0});
			this.ShadowRegion.Name = "ShadowRegion";
			this.ShadowRegion.Size = new System.Drawing.Size(64, 20);
			this.ShadowRegion.TabIndex = 7;
			this.ShadowRegion.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ShadowRegion.Value = new System.Decimal(new int[] {
																	   15,
																	   0,
																	   0,
																	   0});
			// 
			// saturationLimitGroup
			// 
			this.saturationLimitGroup.Controls.Add(this.SLHelp);
			this.saturationLimitGroup.Controls.Add(this.saturationLimitMessage);
			this.saturationLimitGroup.Controls.Add(this.saturationLimitLabel);
			this.saturationLimitGroup.Controls.Add(this.saturationLimit);
			this.saturationLimitGroup.ForeColor = System.Drawing.Color.White;
			this.saturationLimitGroup.Location = new System.Drawing.Point(196, 152);
			this.saturationLimitGroup.Name = "saturationLimitGroup";
			this.saturationLimitGroup.Size = new System.Drawing.Size(228, 128);
			this.saturationLimitGroup.TabIndex = 12;
			this.saturationLimitGroup.TabStop = false;
			this.saturationLimitGroup.Text = "Saturation Limit";
			// 
			// SLHelp
			// 
			this.SLHelp.BackColor = System.Drawing.Color.Transparent;
			this.SLHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SLHelp.LinkColor = System.Drawing.Color.White;
			this.SLHelp.Location = new System.Drawing.Point(196, 112);
			this.SLHelp.Name = "SLHelp";
			this.SLHelp.Size = new System.Drawing.Size(32, 16);
			this.SLHelp.TabIndex = 23;
			this.SLHelp.TabStop = true;
			this.SLHelp.Text = "Help";
			this.SLHelp.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.SLHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SLHelp_LinkClicked);
			// 
			// saturationLimitMessage
			// 
			this.saturationLimitMessage.Location = new System.Drawing.Point(8, 24);
			this.saturationLimitMessage.Name = "saturationLimitMessage";
			this.saturationLimitMessage.Size = new System.Drawing.Size(216, 56);
			this.saturationLimitMessage.TabIndex = 2;
			this.saturationLimitMessage.Text = "This field specifies the intensity of a pixel to be considered saturated in the bl" +
				"own highlights mode.  Any value at or over this will be inverted to indicate satu" +
				"ration.";
			// 
			// saturationLimitLabel
			// 
			this.saturationLimitLabel.Location = new System.Drawing.Point(8, 92);
			this.saturationLimitLabel.Name = "saturationLimitLabel";
			this.saturationLimitLabel.Size = new System.Drawing.Size(100, 16);
			this.saturationLimitLabel.TabIndex = 1;
			this.saturationLimitLabel.Text = "Saturation Limit:";
			// 
			// saturationLimit
			// 
			this.saturationLimit.BackColor = System.Drawing.Color.Black;
			this.saturationLimit.ForeColor = System.Drawing.Color.White;
			this.saturationLimit.Location = new System.Drawing.Point(128, 88);
			this.saturationLimit.Maximum = new System.Decimal(new int[] {
																			255,
																			0,
																			0,
																			0});
			this.saturationLimit.Name = "saturationLimit";
			this.saturationLimit.Size = new System.Drawing.Size(64, 20);
			this.saturationLimit.TabIndex = 9;
			this.saturationLimit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.saturationLimit.Value = new System.Decimal(new int[] {
																		  255,
																		  0,
																		  0,
																		  0});
			// 
			// monitorBox
			// 
			this.monitorBox.Controls.Add(this.monitorSelect);
			this.monitorBox.Controls.Add(this.monitorHelp);
			this.monitorBox.ForeColor = System.Drawing.Color.White;
			this.monitorBox.Location = new System.Drawing.Point(4, 232);
			this.monitorBox.Name = "monitorBox";
			this.monitorBox.Size = new System.Drawing.Size(188, 48);
			this.monitorBox.TabIndex = 4;
			this.monitorBox.TabStop = false;
			this.monitorBox.Text = "Select Monitor";
			// 
			// monitorSelect
			// 
			this.monitorSelect.BackColor = System.Drawing.Color.Black;
			this.monitorSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.monitorSelect.ForeColor = System.Drawing.Color.White;
			this.monitorSelect.Location = new System.Drawing.Point(8, 16);
			this.monitorSelect.Name = "monitorSelect";
			this.monitorSelect.Size = new System.Drawing.Size(152, 21);
			this.monitorSelect.TabIndex = 5;
			this.monitorSelect.SelectedIndexChanged += new System.EventHandler(this.monitorSelect_SelectedIndexChanged);
			// 
			// monitorHelp
			// 
			this.monitorHelp.BackColor = System.Drawing.Color.Transparent;
			this.monitorHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.monitorHelp.LinkColor = System.Drawing.Color.White;
			this.monitorHelp.Location = new System.Drawing.Point(152, 32);
			this.monitorHelp.Name = "monitorHelp";
			this.monitorHelp.Size = new System.Drawing.Size(32, 16);
			this.monitorHelp.TabIndex = 21;
			this.monitorHelp.TabStop = true;
			this.monitorHelp.Text = "Help";
			this.monitorHelp.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.monitorHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.monitorHelp_LinkClicked);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.ForeColor = System.Drawing.Color.White;
			this.cancelButton.Location = new System.Drawing.Point(288, 288);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(56, 23);
			this.cancelButton.TabIndex = 10;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// ImagePreviewOptions
			// 
			this.AcceptButton = this.doneButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(430, 318);
			this.ControlBox = false;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.monitorBox);
			this.Controls.Add(this.saturationLimitGroup);
			this.Controls.Add(this.falseColourGroup);
			this.Controls.Add(this.doneButton);
			this.Controls.Add(this.aspectRatioGroup);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImagePreviewOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.ImagePreviewOptions_Load);
			this.aspectRatioGroup.ResumeLayout(false);
			this.falseColourGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.HighlightRegion)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ShadowRegion)).EndInit();
			this.saturationLimitGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.saturationLimit)).EndInit();
			this.monitorBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		/// <summary>
		/// Each failed check shows a message and returns, so the dialog stays open and valid is not
		/// changed.
		/// </summary>
		private void doneButton_Click(object sender, System.EventArgs e)
		{
			if (disableARC.Checked)
			{
				aspectRatio = 0.0F;
			}
			else if (commonRatios.Checked)
			{
				// The indices follow the designer's list order; for example, index 2 (16x9) gives
				// 1.777….
				if (commonRatioList.SelectedIndex == 0) aspectRatio = 3F/2F;
				else if (commonRatioList.SelectedIndex == 1) aspectRatio = 5F/4F;
				else if (commonRatioList.SelectedIndex == 2) aspectRatio = 16F/9F;
				else if (commonRatioList.SelectedIndex == 3) aspectRatio = 16F/10F;
				else
				{
					MessageBox.Show("Please select an aspect ratio from the list.", "Illegal Selection");
					return;
				}
			}
			
			else if (physicalSize.Checked)
			{
				try
				{
					// Single.Parse uses the current culture and throws on empty or non-numeric
					// text; the catch below handles that.
					float width = Single.Parse(widthV.Text);
					float height = Single.Parse(heightV.Text);

					// A zero height would divide by zero, and a zero width would produce 0, which
					// means "disabled".
					if (width == 0.0F || height == 0.0F)
					{
						MessageBox.Show("The physical width and height cannot be zero - please enter a valid number.", "Invalid Physical Measurement!");
						return;
					}

					// For example, 16 and 9 give 1.777…, and 47.6 and 26.8 give about 1.776.
					aspectRatio = width / height;
				}
				catch
				{
					MessageBox.Show("Please enter only numeric values into these fields.\nUnits should not be specified.", "Invalid Width/Height Value");
					return;
				}
			}
			// Equal values are rejected too, so shadow must be strictly below highlight.
			if(ShadowRegion.Value >= HighlightRegion.Value) {
				MessageBox.Show("The shadow limit cannot exceed the highlight limit!", "Shadow/Highlight Levels");
				return;
			}
			// The casts fit in a byte because each control is limited to 0..255.
			shadowLevel = (byte)ShadowRegion.Value;
			highlightLevel =	(byte)HighlightRegion.Value;
			saturationLevel = (byte)saturationLimit.Value;

			// The list is disabled when fewer than two monitors exist; in that case
			// selectedMonitor is left as it was.
			if(monitorSelect.Enabled) selectedMonitor = monitors[monitorSelect.SelectedIndex];
		
			valid = true;
			Close();
		}
		
		private void cancelButton_Click(object sender, EventArgs e)
		{
			// Cancel, Escape and Cancel's DialogResult all end here with valid false.
			valid = false;
			Close();
		}

		private void commonRatios_CheckedChanged(object sender, EventArgs e)
		{
			// The ratio list is usable only while its radio button is checked.
			commonRatioList.Enabled = commonRatios.Checked;
		}

		private void physicalSize_CheckedChanged(object sender, EventArgs e)
		{
			// Both text boxes follow the Physical Size radio button.
			widthV.Enabled = heightV.Enabled = physicalSize.Checked;
		}

		/// <summary>
		/// The help links only show fixed text and change no state.
		/// </summary>
		private void ARCHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MessageBox.Show("When using a display with an aspect ratio different from the image being generated by your computer, your images will be unnaturally stretched.  For instance, if you were using a display resolution of 1024x728 (4:3) and displaying that image on a wide-screen HDTV (16:9) everything will be 33% wider than it normally is.  By entering the aspect ratio or physical dimentions of the image on your screen here, ALMELIX will automatically correct for any distortions to the image and present the image in its natural proportions.", "Aspect Ratio Correction");
		}

		private void FCMHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MessageBox.Show("In false colour mode, ALMELIX displays the image in a special manner that allows you to rapidly see extreme highlights and shadows.  These settings allow you to determine the thresholds used by this mode to colour in the image.  Any tone that is at or bellow the value in the shadow region box will be displayed in tones of blue, any tone above or equal to the value in the highlight region will be displayed in yellow through red.  Any value between these two entries will be shown in green to indicate it is within the nominal range.  The default values will generally work for most circumstances, however if you need to modify them this field allows you to do so.", "False Colour Mode");
		}

		private void SLHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MessageBox.Show("This field allows you to control what ALMELIX considers as a blown highlight.  Any pixel in the image containing a tone at or above this value will be inverted when in the Blown Highlights mode.  By default, this setting is configured to only show pixels with one or more colours that are fully saturated, however you can adjust it to your liking.", "Saturation Limit");
		}

		private void monitorHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MessageBox.Show("If this computer is equipped with multiple monitors, you can select the one you would like ALMELIX to display previews on.  This allows previews/slideshows to run on a secondary monitor (or television) while you perform other tasks on the primary display.  When you select an entry on this list, the associated monitor will flash red for a second to help verify the correct one is being selected.\n\nNote that if your machine only has one display output, this control will be disabled.", "Select Monitor");
		}

		private void monitorSelect_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Changes made before Load come from the constructors, not from the user.
			if (!supressMSI)
			{
				if (firstMSI)
				{
					MessageBox.Show("When you dismiss this window the selected monitor will flash red to indicate your selection.  Please verify that this is the correct monitor before applying your settings!", "Monitor Selection Changed");
					firstMSI = false;
				}
				// The range check skips index -1, which occurs when nothing is selected. The new
				// indicator is not stored; constructing it is the entire action.
				if (monitorSelect.SelectedIndex >= 0 && monitorSelect.SelectedIndex < monitors.Length)
					new MonitorSelectIndicator(monitors[monitorSelect.SelectedIndex]);	
			}
		}

		private void ImagePreviewOptions_Load(object sender, EventArgs e)
		{
			// Runs after both constructors have finished setting the selection, so from here on
			// only user changes trigger the indicator.
			supressMSI = false;
		}
	}
}
