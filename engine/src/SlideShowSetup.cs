/*
 * Collects slideshow settings from the user: how long each frame shows, how newly received images
 * are handled, shuffle order, a start/stop time window and a set of users to show images from. The
 * constructors fill the controls from defaults or passed values, clamping both delays to the 3–600
 * second range that the numeric boxes accept. updateUsers rebuilds the checked user list from
 * files in the current working directory. The check-box and radio handlers enable or disable the
 * controls that depend on them. Save and Load write and read the same state as a plain key=value
 * ASCII file, with one setting per line.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

#endregion

namespace engine
{
    /// <summary>
    /// Configuration form for slideshow.
    /// </summary>
    internal partial class SlideShowSetup : System.Windows.Forms.Form
    {
        #region Member Variables

        private System.Windows.Forms.GroupBox newImageGroup;
        private System.Windows.Forms.Label newImageTimePrefix;
        private System.Windows.Forms.NumericUpDown newImageTime;
        private System.Windows.Forms.Label newImageTimePostfix;
        private System.Windows.Forms.GroupBox timingFrame;
        private System.Windows.Forms.Label frameTimeLabel;
        private System.Windows.Forms.NumericUpDown frameTime;
        private System.Windows.Forms.RadioButton inOrder;
        private System.Windows.Forms.RadioButton randomOrder;
        private System.Windows.Forms.GroupBox sequenceBox;
        private System.Windows.Forms.Label FrameTimeUnits;
        private System.Windows.Forms.LinkLabel timingHelp;
        private System.Windows.Forms.LinkLabel sequenceHelp;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.DateTimePicker startDate;
        private System.Windows.Forms.NumericUpDown startHour;
        private System.Windows.Forms.NumericUpDown startMinute;
        /// <summary>
        /// Despite the name, this and stopTimeLabel are check boxes; their handlers enable or
        /// disable the matching date, hour and minute controls.
        /// </summary>
        private System.Windows.Forms.CheckBox startTimeLabel;
        private System.Windows.Forms.CheckBox stopTimeLabel;
        private System.Windows.Forms.NumericUpDown stopMinute;
        private System.Windows.Forms.NumericUpDown stopHour;
        private System.Windows.Forms.DateTimePicker stopDate;
        private System.Windows.Forms.CheckBox userLimits;
        private System.Windows.Forms.CheckedListBox userList;
        private System.Windows.Forms.LinkLabel imageLibraryHelp;
        private System.Windows.Forms.Label startSeperator;
        private System.Windows.Forms.Label stopSeperator;
        private System.Windows.Forms.GroupBox profileBox;
        private System.Windows.Forms.Button loadButton;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.OpenFileDialog loadFileDialog;
        private System.Windows.Forms.LinkLabel CFHelpLink;
        /// <summary>
        /// These three radio buttons sit in newImageGroup, so they form one exclusive choice. Only
        /// newInOrder's CheckedChanged is wired to a handler, and that is enough: newInOrder
        /// changes state whenever the choice moves to or from it, and the other two options both
        /// need the time box enabled.
        /// </summary>
        private System.Windows.Forms.RadioButton newInOrder;
        private System.Windows.Forms.RadioButton newFrontOfQueue;
        private System.Windows.Forms.RadioButton newImageEnable;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion

        #region Public Member Variables

        /// <summary>
        /// How long to display each frame.
        /// </summary>
	    public float delay = 10f;
        /// <summary>
        /// Should newly recieved frames be displayed without waiting?
        /// </summary>
	    public bool showNew = false;
        /// <summary>
        /// How long to display new frames before moving on to the next frame in queue.
        /// </summary>
	    public float newDelay = 10f;
        /// <summary>
        /// Is ALMELIX shuffling order of displayed photos.
        /// </summary>
	    public bool shuffleMode = false;
        /// <summary>
        /// Place new images at the front of the queue?
        /// </summary>
	    public bool showNewInOrder = false;
        /// <summary>
        /// Start of time frame for images to be displayed.
        /// </summary>
	    public DateTime startLimit = DateTime.MinValue;
        /// <summary>
        /// End of time frame for images to be displayed.
        /// </summary>
	    public DateTime stopLimit = DateTime.MaxValue;
        /// <summary>
        /// List of users to limit image display too.
        /// </summary>
	    public string[] userLimit = new string[0];
        /// <summary>
        /// Form completion success.
        /// </summary>
	    public bool valid = false;
        #endregion

        #region Constructors

        /// <summary>
        /// Level form, default values.
        /// </summary>
        public SlideShowSetup()
        {
            // InitializeComponent must run first, because every control used below is created
            // there.
            InitializeComponent();
            DateTime Now = DateTime.Now;
            // Both windows start with the current hour and minute; for example, at 14:37 all four
            // numeric boxes show 14 and 37.
            this.startHour.Value = stopHour.Value = Now.Hour;
            this.startMinute.Value = stopMinute.Value = Now.Minute;
            // Subtracting TimeOfDay leaves midnight of today, so the start picker holds today and
            // the stop picker tomorrow, while the separate hour/minute boxes keep the clock time.
            Now = Now.Subtract(Now.TimeOfDay);
            this.startDate.Value = Now;
            this.stopDate.Value = Now.AddDays(1);
            // An empty list leaves the user filter off and checks every discovered user.
            updateUsers(new string[0]);
        }

        /// <summary>
        /// Level form with values to start.
        /// </summary>
        /// <param name="Delay">Time to delay before showing next frame.</param>
        /// <param name="NewDelay">Time to wait before displaying newly recieved images.</param>
        /// <param name="NewShow">Display new images as they are recieved?</param>
        /// <param name="ShuffleMode">Display the images in random order?</param>
        public SlideShowSetup(float Delay, float NewDelay, bool NewShow, bool ShuffleMode)
        {
            InitializeComponent();
            // NumericUpDown throws when Value falls outside Minimum/Maximum (3–600), so
            // out-of-range input falls back to 3 rather than the designer's 10; for example, 2.5
            // becomes 3 and 700 becomes 3.
            if (NewDelay >= 3 && NewDelay <= 600)
                this.newImageTime.Value = (decimal)NewDelay;
            else
                this.newImageTime.Value = 3;
            if (Delay >= 3 && Delay <= 600)
                this.frameTime.Value = (decimal)Delay;
            else
                this.frameTime.Value = 3;
            // Checking a radio button clears its siblings, so true selects "Display immediately"
            // and false selects "Show in order"; this constructor never selects the front-of-queue
            // option.
            if (NewShow)
                this.newImageEnable.Checked = true;
            else
                this.newInOrder.Checked = true;
            // Passing false leaves the designer's default, inOrder, checked.
            this.randomOrder.Checked = ShuffleMode;
            DateTime Now = DateTime.Now;
            this.startHour.Value = stopHour.Value = Now.Hour;
            this.startMinute.Value = stopMinute.Value = Now.Minute;
            Now = Now.Subtract(Now.TimeOfDay);
            this.startDate.Value = Now;
            this.stopDate.Value = Now.AddDays(1);
            updateUsers(new string[0]);
        }

        /// <summary>
        /// Displays a level form that has values applied.
        /// </summary>
        /// <param name="Delay">Time to delay before showing next frame.</param>
        /// <param name="NewDelay">Time to wait before displaying newly recieved images.</param>
        /// <param name="NewShow">Display new images as they are recieved?</param>
        /// <param name="ShuffleMode">Display the images in random order?</param>
        /// <param name="sDate">The start date and time.</param>
        /// <param name="spDate">The stop date and time.</param>
        /// <param name="userlist">List of users to limit to.</param>
        public SlideShowSetup(float Delay, float NewDelay, bool NewShow, bool ShuffleMode, DateTime sDate, DateTime spDate, string[] userlist)
        {
            InitializeComponent();
            // Same 3–600 clamp as the shorter constructor, for the same reason.
            if (NewDelay >= 3 && NewDelay <= 600)
                this.newImageTime.Value = (decimal)NewDelay;
            else
                this.newImageTime.Value = 3;
            if (Delay >= 3 && Delay <= 600)
                this.frameTime.Value = (decimal)Delay;
            else
                this.frameTime.Value = 3;
            if (NewShow)
                this.newImageEnable.Checked = true;
            else
                this.newInOrder.Checked = true;
            this.randomOrder.Checked = ShuffleMode;
            // DateTime.MinValue marks "no start limit": the box is unchecked, which disables the
            // fields through its handler, and the pickers get the current time only as a
            // placeholder.
            if (sDate == DateTime.MinValue)
            {
                this.startTimeLabel.Checked = false;
                this.startDate.Value = DateTime.Now;
                this.startHour.Value = DateTime.Now.Hour;
                this.startMinute.Value = DateTime.Now.Minute;
            }
            else
            {
                this.startTimeLabel.Checked = true;
                // The picker receives the whole value, but hour and minute are shown and later
                // read from the separate numeric boxes.
                this.startDate.Value = sDate;
                this.startHour.Value = sDate.Hour;
                this.startMinute.Value = sDate.Minute;
            }
            // DateTime.MaxValue marks "no stop limit", with tomorrow at the current clock time as
            // the placeholder.
            if (spDate == DateTime.MaxValue)
            {
                this.stopTimeLabel.Checked = false;
                this.stopDate.Value = DateTime.Now.AddDays(1);
                this.stopHour.Value = DateTime.Now.Hour;
                this.stopMinute.Value = DateTime.Now.Minute;
            }
            else
            {
                this.stopTimeLabel.Checked = true;
                this.stopDate.Value = spDate;
                this.stopHour.Value = spDate.Hour;
                this.stopMinute.Value = spDate.Minute;
            }
            // Checks exactly the listed users, or all of them when the list is empty.
            updateUsers(userlist);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Displays a list of users to show photos from.
        /// </summary>
        /// <param name="userlist">Users to display as checked.</param>
        private void updateUsers(string[] userlist)
        {
            // The list is rebuilt from scratch on each call, so earlier entries and check states
            // are discarded.
            this.userList.Items.Clear();
            // Setting userLimits fires userLimits_CheckedChanged, which enables or disables the
            // list to match.
            if (userlist.Length != 0)
                this.userLimits.Checked = true;
            else
                this.userLimits.Checked = false;
            // The "anonymous" entry appears only when anonymous.cfg exists in the current working
            // directory.
            if (File.Exists("anonymous.cfg"))
            {
                // With an empty filter every entry starts checked; otherwise only exact,
                // case-sensitive matches are checked.
                bool check = true;
                if (userlist.Length != 0)
                {
                    check = false;
                    for (int i = 0; i < userlist.Length; i++)
                    {
                        if (userlist[i] == "anonymous")
                        {
                            check = true;
                            break;
                        }
                    }
                }
                this.userList.Items.Add("anonymous", check);
            }
            // The relative path "." means the lookup depends on the process working directory,
            // which is why the file-dialog handlers restore it.
            string[] files = Directory.GetFiles(".", "*.usr");
            foreach (string file in files)
            {
                string name = (new FileInfo(file)).Name;
                // Names no longer than the extension, such as ".usr", would strip to nothing, so
                // they are skipped; "photo1.usr" yields "photo1".
                if (name.Length <= 4)
                    continue;
                name = name.Substring(0, name.Length - 4); // strip the .usr extension
                bool check = true;
                if (userlist.Length != 0)
                {
                    check = false;
                    for (int i = 0; i < userlist.Length; i++)
                    {
                        if (name == userlist[i])
                        {
                            check = true;
                            break;
                        }
                    }
                }
                this.userList.Items.Add(name, check);
            }
        }
        #endregion

        #region Designer Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released when disposing is true; the base class handles
            // the form's own controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support, built by win wizard.
        /// </summary>
        private void InitializeComponent()
        {
            this.newImageGroup = new System.Windows.Forms.GroupBox();
            this.newImageEnable = new System.Windows.Forms.RadioButton();
            this.newFrontOfQueue = new System.Windows.Forms.RadioButton();
            this.newInOrder = new System.Windows.Forms.RadioButton();
            this.newImageTimePostfix = new System.Windows.Forms.Label();
            this.newImageTime = new System.Windows.Forms.NumericUpDown();
            this.newImageTimePrefix = new System.Windows.Forms.Label();
            this.timingFrame = new System.Windows.Forms.GroupBox();
            this.timingHelp = new System.Windows.Forms.LinkLabel();
            this.frameTime = new System.Windows.Forms.NumericUpDown();
            this.frameTimeLabel = new System.Windows.Forms.Label();
            this.FrameTimeUnits = new System.Windows.Forms.Label();
            this.inOrder = new System.Windows.Forms.RadioButton();
            this.randomOrder = new System.Windows.Forms.RadioButton();
            this.sequenceBox = new System.Windows.Forms.GroupBox();
            this.sequenceHelp = new System.Windows.Forms.LinkLabel();
            this.startButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.stopSeperator = new System.Windows.Forms.Label();
            this.startSeperator = new System.Windows.Forms.Label();
            this.imageLibraryHelp = new System.Windows.Forms.LinkLabel();
            this.userList = new System.Windows.Forms.CheckedListBox();
            this.userLimits = new System.Windows.Forms.CheckBox();
            this.stopTimeLabel = new System.Windows.Forms.CheckBox();
            this.stopMinute = new System.Windows.Forms.NumericUpDown();
            this.stopHour = new System.Windows.Forms.NumericUpDown();
            this.stopDate = new System.Windows.Forms.DateTimePicker();
            this.startTimeLabel = new System.Windows.Forms.CheckBox();
            this.startMinute = new System.Windows.Forms.NumericUpDown();
            this.startHour = new System.Windows.Forms.NumericUpDown();
            this.startDate = new System.Windows.Forms.DateTimePicker();
            this.profileBox = new System.Windows.Forms.GroupBox();
            this.CFHelpLink = new System.Windows.Forms.LinkLabel();
            this.saveButton = new System.Windows.Forms.Button();
            this.loadButton = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.loadFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.newImageGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.newImageTime)).BeginInit();
            this.timingFrame.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.frameTime)).BeginInit();
            this.sequenceBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stopMinute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stopHour)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startMinute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startHour)).BeginInit();
            this.profileBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // newImageGroup
            // 
            this.newImageGroup.Controls.Add(this.newImageEnable);
            this.newImageGroup.Controls.Add(this.newFrontOfQueue);
            this.newImageGroup.Controls.Add(this.newInOrder);
            this.newImageGroup.Controls.Add(this.newImageTimePostfix);
            this.newImageGroup.Controls.Add(this.newImageTime);
            this.newImageGroup.Controls.Add(this.newImageTimePrefix);
            this.newImageGroup.Location = new System.Drawing.Point(8, 40);
            this.newImageGroup.Name = "newImageGroup";
            this.newImageGroup.Size = new System.Drawing.Size(200, 112);
            this.newImageGroup.TabIndex = 0;
            this.newImageGroup.TabStop = false;
            this.newImageGroup.Text = "New Images";
            // 
            // newImageEnable
            // 
            this.newImageEnable.BackColor = System.Drawing.Color.Transparent;
            this.newImageEnable.Location = new System.Drawing.Point(8, 56);
            this.newImageEnable.Name = "newImageEnable";
            this.newImageEnable.Size = new System.Drawing.Size(136, 24);
            this.newImageEnable.TabIndex = 6;
            this.newImageEnable.Text = "Display immediately.";
            // 
            // newFrontOfQueue
            // 
            this.newFrontOfQueue.BackColor = System.Drawing.Color.Transparent;
            this.newFrontOfQueue.Location = new System.Drawing.Point(8, 36);
            this.newFrontOfQueue.Name = "newFrontOfQueue";
            this.newFrontOfQueue.Size = new System.Drawing.Size(144, 24);
            this.newFrontOfQueue.TabIndex = 5;
            this.newFrontOfQueue.Text = "Place at front of queue.";
            // 
            // newInOrder
            // 
            this.newInOrder.BackColor = System.Drawing.Color.Transparent;
            this.newInOrder.Checked = true;
            this.newInOrder.Location = new System.Drawing.Point(8, 16);
            this.newInOrder.Name = "newInOrder";
            this.newInOrder.TabIndex = 4;
            this.newInOrder.TabStop = true;
            this.newInOrder.Text = "Show in order.";
            this.newInOrder.CheckedChanged += new System.EventHandler(this.newImageEnable_CheckedChanged);
            // 
            // newImageTimePostfix
            // 
            this.newImageTimePostfix.BackColor = System.Drawing.Color.Transparent;
            this.newImageTimePostfix.Location = new System.Drawing.Point(136, 84);
            this.newImageTimePostfix.Name = "newImageTimePostfix";
            this.newImageTimePostfix.Size = new System.Drawing.Size(56, 16);
            this.newImageTimePostfix.TabIndex = 3;
            this.newImageTimePostfix.Text = "seconds.";
            // 
            // newImageTime
            // 
            this.newImageTime.BackColor = System.Drawing.Color.Black;
            this.newImageTime.Enabled = false;
            this.newImageTime.ForeColor = System.Drawing.Color.White;
            this.newImageTime.Location = new System.Drawing.Point(80, 80);
            this.newImageTime.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            this.newImageTime.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.newImageTime.Name = "newImageTime";
            this.newImageTime.Size = new System.Drawing.Size(56, 20);
            this.newImageTime.TabIndex = 2;
            this.newImageTime.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // newImageTimePrefix
            // 
            this.newImageTimePrefix.Location = new System.Drawing.Point(32, 84);
            this.newImageTimePrefix.Name = "newImageTimePrefix";
            this.newImageTimePrefix.Size = new System.Drawing.Size(56, 16);
            this.newImageTimePrefix.TabIndex = 1;
            this.newImageTimePrefix.Text = "Show for ";
            // 
            // timingFrame
            // 
            this.timingFrame.Controls.Add(this.timingHelp);
            this.timingFrame.Controls.Add(this.frameTime);
            this.timingFrame.Controls.Add(this.frameTimeLabel);
            this.timingFrame.Controls.Add(this.newImageGroup);
            this.timingFrame.Controls.Add(this.FrameTimeUnits);
            this.timingFrame.Location = new System.Drawing.Point(8, 56);
            this.timingFrame.Name = "timingFrame";
            this.timingFrame.Size = new System.Drawing.Size(216, 168);
            this.timingFrame.TabIndex = 1;
            this.timingFrame.TabStop = false;
            this.timingFrame.Text = "Timing";
            // 
            // timingHelp
            // 
            this.timingHelp.BackColor = System.Drawing.Color.Transparent;
            this.timingHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.timingHelp.LinkColor = System.Drawing.Color.White;
            this.timingHelp.Location = new System.Drawing.Point(184, 152);
            this.timingHelp.Name = "timingHelp";
            this.timingHelp.Size = new System.Drawing.Size(32, 16);
            this.timingHelp.TabIndex = 13;
            this.timingHelp.TabStop = true;
            this.timingHelp.Text = "Help";
            this.timingHelp.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.timingHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.timingHelp_LinkClicked);
            // 
            // frameTime
            // 
            this.frameTime.BackColor = System.Drawing.Color.Black;
            this.frameTime.ForeColor = System.Drawing.Color.White;
            this.frameTime.Location = new System.Drawing.Point(128, 20);
            this.frameTime.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            this.frameTime.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.frameTime.Name = "frameTime";
            this.frameTime.Size = new System.Drawing.Size(56, 20);
            this.frameTime.TabIndex = 1;
            this.frameTime.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // frameTimeLabel
            // 
            this.frameTimeLabel.Location = new System.Drawing.Point(8, 24);
            this.frameTimeLabel.Name = "frameTimeLabel";
            this.frameTimeLabel.Size = new System.Drawing.Size(120, 16);
            this.frameTimeLabel.TabIndex = 0;
            this.frameTimeLabel.Text = "Display each frame for:";
            // 
            // FrameTimeUnits
            // 
            this.FrameTimeUnits.BackColor = System.Drawing.Color.Transparent;
            this.FrameTimeUnits.Location = new System.Drawing.Point(184, 24);
            this.FrameTimeUnits.Name = "FrameTimeUnits";
            this.FrameTimeUnits.Size = new System.Drawing.Size(32, 16);
            this.FrameTimeUnits.TabIndex = 5;
            this.FrameTimeUnits.Text = "sec.";
            // 
            // inOrder
            // 
            this.inOrder.Checked = true;
            this.inOrder.Location = new System.Drawing.Point(8, 16);
            this.inOrder.Name = "inOrder";
            this.inOrder.Size = new System.Drawing.Size(184, 24);
            this.inOrder.TabIndex = 2;
            this.inOrder.TabStop = true;
            this.inOrder.Text = "In the order they were received.";
            // 
            // randomOrder
            // 
            this.randomOrder.Location = new System.Drawing.Point(8, 40);
            this.randomOrder.Name = "randomOrder";
            this.randomOrder.Size = new System.Drawing.Size(184, 20);
            this.randomOrder.TabIndex = 3;
            this.randomOrder.Text = "Random sequence.";
            // 
            // sequenceBox
            // 
            this.sequenceBox.Controls.Add(this.sequenceHelp);
            this.sequenceBox.Controls.Add(this.inOrder);
            this.sequenceBox.Controls.Add(this.randomOrder);
            this.sequenceBox.Location = new System.Drawing.Point(8, 224);
            this.sequenceBox.Name = "sequenceBox";
            this.sequenceBox.Size = new System.Drawing.Size(216, 72);
            this.sequenceBox.TabIndex = 4;
            this.sequenceBox.TabStop = false;
            this.sequenceBox.Text = "Sequence";
            // 
            // sequenceHelp
            // 
            this.sequenceHelp.BackColor = System.Drawing.Color.Transparent;
            this.sequenceHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.sequenceHelp.LinkColor = System.Drawing.Color.White;
            this.sequenceHelp.Location = new System.Drawing.Point(184, 56);
            this.sequenceHelp.Name = "sequenceHelp";
            this.sequenceHelp.Size = new System.Drawing.Size(32, 16);
            this.sequenceHelp.TabIndex = 13;
            this.sequenceHelp.TabStop = true;
            this.sequenceHelp.Text = "Help";
            this.sequenceHelp.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.sequenceHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.sequenceHelp_LinkClicked);
            // 
            // startButton
            // 
            this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.startButton.Location = new System.Drawing.Point(368, 304);
            this.startButton.Name = "startButton";
            this.startButton.TabIndex = 5;
            this.startButton.Text = "Start";
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(304, 304);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(56, 23);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.stopSeperator);
            this.groupBox1.Controls.Add(this.startSeperator);
            this.groupBox1.Controls.Add(this.imageLibraryHelp);
            this.groupBox1.Controls.Add(this.userList);
            this.groupBox1.Controls.Add(this.userLimits);
            this.groupBox1.Controls.Add(this.stopTimeLabel);
            this.groupBox1.Controls.Add(this.stopMinute);
            this.groupBox1.Controls.Add(this.stopHour);
            this.groupBox1.Controls.Add(this.stopDate);
            this.groupBox1.Controls.Add(this.startTimeLabel);
            this.groupBox1.Controls.Add(this.startMinute);
            this.groupBox1.Controls.Add(this.startHour);
            this.groupBox1.Controls.Add(this.startDate);
            this.groupBox1.Location = new System.Drawing.Point(232, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(208, 296);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Image Library";
            // 
            // stopSeperator
            // 
            this.stopSeperator.BackColor = System.Drawing.Color.Transparent;
            this.stopSeperator.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.stopSeperator.Location = new System.Drawing.Point(152, 90);
            this.stopSeperator.Name = "stopSeperator";
            this.stopSeperator.Size = new System.Drawing.Size(8, 16);
            this.stopSeperator.TabIndex = 16;
            this.stopSeperator.Text = ":";
            // 
            // startSeperator
            // 
            this.startSeperator.BackColor = System.Drawing.Color.Transparent;
            this.startSeperator.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.startSeperator.Location = new System.Drawing.Point(152, 42);
            this.startSeperator.Name = "startSeperator";
            this.startSeperator.Size = new System.Drawing.Size(8, 16);
            this.startSeperator.TabIndex = 15;
            this.startSeperator.Text = ":";
            // 
            // imageLibraryHelp
            // 
            this.imageLibraryHelp.BackColor = System.Drawing.Color.Transparent;
            this.imageLibraryHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.imageLibraryHelp.LinkColor = System.Drawing.Color.White;
            this.imageLibraryHelp.Location = new System.Drawing.Point(176, 280);
            this.imageLibraryHelp.Name = "imageLibraryHelp";
            this.imageLibraryHelp.Size = new System.Drawing.Size(32, 16);
            this.imageLibraryHelp.TabIndex = 14;
            this.imageLibraryHelp.TabStop = true;
            this.imageLibraryHelp.Text = "Help";
            this.imageLibraryHelp.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.imageLibraryHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.imageLibraryHelp_LinkClicked);
            // 
            // userList
            // 
            this.userList.BackColor = System.Drawing.Color.Black;
            this.userList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.userList.CheckOnClick = true;
            this.userList.Enabled = false;
            this.userList.ForeColor = System.Drawing.Color.White;
            this.userList.Location = new System.Drawing.Point(16, 144);
            this.userList.Name = "userList";
            this.userList.Size = new System.Drawing.Size(184, 135);
            this.userList.TabIndex = 9;
            this.userList.ThreeDCheckBoxes = true;
            // 
            // userLimits
            // 
            this.userLimits.BackColor = System.Drawing.Color.Transparent;
            this.userLimits.Location = new System.Drawing.Point(8, 120);
            this.userLimits.Name = "userLimits";
            this.userLimits.Size = new System.Drawing.Size(208, 24);
            this.userLimits.TabIndex = 8;
            this.userLimits.Text = "Only show images from these users:";
            this.userLimits.CheckedChanged += new System.EventHandler(this.userLimits_CheckedChanged);
            // 
            // stopTimeLabel
            // 
            this.stopTimeLabel.BackColor = System.Drawing.Color.Transparent;
            this.stopTimeLabel.Location = new System.Drawing.Point(8, 64);
            this.stopTimeLabel.Name = "stopTimeLabel";
            this.stopTimeLabel.Size = new System.Drawing.Size(216, 24);
            this.stopTimeLabel.TabIndex = 7;
            this.stopTimeLabel.Text = "Don\'t show images received after:";
            this.stopTimeLabel.CheckedChanged += new System.EventHandler(this.stopTimeLabel_CheckedChanged);
            // 
            // stopMinute
            // 
            this.stopMinute.Enabled = false;
            this.stopMinute.Location = new System.Drawing.Point(160, 88);
            this.stopMinute.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.stopMinute.Name = "stopMinute";
            this.stopMinute.Size = new System.Drawing.Size(40, 20);
            this.stopMinute.TabIndex = 6;
            this.stopMinute.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // stopHour
            // 
            this.stopHour.Enabled = false;
            this.stopHour.Location = new System.Drawing.Point(112, 88);
            this.stopHour.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.stopHour.Name = "stopHour";
            this.stopHour.Size = new System.Drawing.Size(40, 20);
            this.stopHour.TabIndex = 5;
            this.stopHour.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // stopDate
            // 
            this.stopDate.Enabled = false;
            this.stopDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.stopDate.Location = new System.Drawing.Point(16, 88);
            this.stopDate.Name = "stopDate";
            this.stopDate.Size = new System.Drawing.Size(88, 20);
            this.stopDate.TabIndex = 4;
            // 
            // startTimeLabel
            // 
            this.startTimeLabel.BackColor = System.Drawing.Color.Transparent;
            this.startTimeLabel.Checked = true;
            this.startTimeLabel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.startTimeLabel.Location = new System.Drawing.Point(8, 16);
            this.startTimeLabel.Name = "startTimeLabel";
            this.startTimeLabel.Size = new System.Drawing.Size(216, 24);
            this.startTimeLabel.TabIndex = 3;
            this.startTimeLabel.Text = "Don\'t show images received before:";
            this.startTimeLabel.CheckedChanged += new System.EventHandler(this.startTimeLabel_CheckedChanged);
            // 
            // startMinute
            // 
            this.startMinute.Location = new System.Drawing.Point(160, 40);
            this.startMinute.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.startMinute.Name = "startMinute";
            this.startMinute.Size = new System.Drawing.Size(40, 20);
            this.startMinute.TabIndex = 2;
            this.startMinute.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // startHour
            // 
            this.startHour.Location = new System.Drawing.Point(112, 40);
            this.startHour.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.startHour.Name = "startHour";
            this.startHour.Size = new System.Drawing.Size(40, 20);
            this.startHour.TabIndex = 1;
            this.startHour.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // startDate
            // 
            this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDate.Location = new System.Drawing.Point(16, 40);
            this.startDate.Name = "startDate";
            this.startDate.Size = new System.Drawing.Size(88, 20);
            this.startDate.TabIndex = 0;
            // 
            // profileBox
            // 
            this.profileBox.Controls.Add(this.CFHelpLink);
            this.profileBox.Controls.Add(this.saveButton);
            this.profileBox.Controls.Add(this.loadButton);
            this.profileBox.Location = new System.Drawing.Point(8, 0);
            this.profileBox.Name = "profileBox";
            this.profileBox.Size = new System.Drawing.Size(216, 56);
            this.profileBox.TabIndex = 8;
            this.profileBox.TabStop = false;
            this.profileBox.Text = "Configuration Files";
            // 
            // CFHelpLink
            // 
            this.CFHelpLink.BackColor = System.Drawing.Color.Transparent;
            this.CFHelpLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.CFHelpLink.LinkColor = System.Drawing.Color.White;
            this.CFHelpLink.Location = new System.Drawing.Point(184, 40);
            this.CFHelpLink.Name = "CFHelpLink";
            this.CFHelpLink.Size = new System.Drawing.Size(32, 16);
            this.CFHelpLink.TabIndex = 14;
            this.CFHelpLink.TabStop = true;
            this.CFHelpLink.Text = "Help";
            this.CFHelpLink.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.CFHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CFHelpLink_LinkClicked);
            // 
            // saveButton
            // 
            this.saveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.saveButton.Location = new System.Drawing.Point(112, 16);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(96, 23);
            this.saveButton.TabIndex = 1;
            this.saveButton.Text = "Save";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // loadButton
            // 
            this.loadButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.loadButton.Location = new System.Drawing.Point(8, 16);
            this.loadButton.Name = "loadButton";
            this.loadButton.Size = new System.Drawing.Size(96, 23);
            this.loadButton.TabIndex = 0;
            this.loadButton.Text = "Load";
            this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "ssf";
            this.saveFileDialog.Filter = "Slideshow Settings|*.ssf";
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.Title = "Save Slideshow Settings";
            // 
            // loadFileDialog
            // 
            this.loadFileDialog.DefaultExt = "ssf";
            this.loadFileDialog.Filter = "Slideshow Settings File|*.ssf";
            this.loadFileDialog.RestoreDirectory = true;
            this.loadFileDialog.Title = "Load Settings File";
            // 
            // SlideShowSetup
            // 
            this.AcceptButton = this.startButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.Black;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(450, 334);
            this.ControlBox = false;
            this.Controls.Add(this.profileBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.sequenceBox);
            this.Controls.Add(this.timingFrame);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SlideShowSetup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Setup Slideshow";
            this.TopMost = true;
            this.newImageGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.newImageTime)).EndInit();
            this.timingFrame.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.frameTime)).EndInit();
            this.sequenceBox.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.stopMinute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stopHour)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startMinute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startHour)).EndInit();
            this.profileBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

        #endregion

        #region Events

        private void newImageEnable_CheckedChanged(object sender, System.EventArgs e)
        {
            // True for both the display-immediately and front-of-queue options, the two cases that
            // use a new-image display time.
            this.newImageTime.Enabled = (this.newImageEnable.Checked || this.newFrontOfQueue.Checked) ? true : false;
        }

        private void timingHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("This section allows you to control the ammount of time that ALMELIX will display each frame for before moving on to the next.  The 'New Images' section allows you to specify how new images should be handled:\n\n- The 'Display immediately' option will show new images the moment they are recieved.\n- 'Place at front of queue' will show new images at the next frame change.\n- 'Show in order' shows new images only when they come up in the normal slideshow sequence.", "Timing Options");
        }

        private void sequenceHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("This section allows you to control the order in which images are displayed.  In random mode, images will appear in a random sequence with no consideration for when they were shot.  When set to 'In the order they were recieved' the slideshow will progress through the images in the sequence they were sent to the server.", "Sequence Options");
        }

        /// <summary>
        /// cancelButton also carries DialogResult.Cancel, so a caller using ShowDialog sees Cancel
        /// as well as valid being false.
        /// </summary>
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            this.valid = false;
            this.Close();
        }

        private void userLimits_CheckedChanged(object sender, System.EventArgs e)
        {
            // Disabling the list only clears the selection highlight; check marks stay, but
            // saveSettings ignores them while the filter is off.
            this.userList.Enabled = this.userLimits.Checked;
            if (!this.userLimits.Checked)
                this.userList.SelectedIndex = -1;
        }

        private void imageLibraryHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("These settings allow you to specify which images will be shown in the slideshow.  ALMELIX tracks all images that were uploaded or synchronized through it, so it is often necessary to narrow that range down in the slideshow.  The date and time fields allow you to specify the range of time from which you would like to see images from, whereas the users list allows you to specify which photographer's images you would like to see.", "Image Library");
        }

        private void startTimeLabel_CheckedChanged(object sender, System.EventArgs e)
        {
            // Chained assignment gives all three start controls the check box's state.
            this.startDate.Enabled = this.startHour.Enabled = this.startMinute.Enabled = this.startTimeLabel.Checked;
        }

        private void stopTimeLabel_CheckedChanged(object sender, System.EventArgs e)
        {
            this.stopDate.Enabled = this.stopHour.Enabled = this.stopMinute.Enabled = this.stopTimeLabel.Checked;
        }

        private void saveButton_Click(object sender, System.EventArgs e)
        {
            // A file dialog can change the process working directory; restoring it keeps the
            // relative lookups in updateUsers pointing at the same folder.
            string oldPath = Directory.GetCurrentDirectory();
            DialogResult dr = this.saveFileDialog.ShowDialog();
            Directory.SetCurrentDirectory(oldPath);
            if (dr == DialogResult.OK)
            {
                // The result comes from saveSettings, which reports any exception as false.
                if (saveSettings(saveFileDialog.FileName))
                    MessageBox.Show("Your settings were saved successfully.", "Success");
                else
                    MessageBox.Show("There was an error saving the settings to disk.", "Error");
            }
        }

        private bool saveSettings(string filename)
        {
            // Stays true unless an exception reaches the catch below.
            bool retVal = true;
            StreamWriter outputFile = null;
            try
            {
                // Passing false overwrites any existing file instead of appending to it.
                outputFile = new StreamWriter(filename, false, System.Text.Encoding.ASCII);
                outputFile.WriteLine("FrameTime=" + this.frameTime.Value.ToString());
                // NewImageTime is written only for the two options that use it; "Show in order"
                // writes no new-image key at all.
                if (this.newImageEnable.Checked || this.newFrontOfQueue.Checked)
                    outputFile.WriteLine("NewImageTime=" + this.newImageTime.Value.ToString());
                // The front-of-queue option writes both NewImageTime and this flag. loadSettings
                // relies on that order: NewImageTime first selects "Display immediately", then
                // this line moves the choice to front of queue.
                if (this.newFrontOfQueue.Checked)
                    outputFile.WriteLine("NewImageInOrder=1");
                if (this.randomOrder.Checked)
                    outputFile.WriteLine("ShuffleMode=1");
                if (this.startTimeLabel.Checked)
                {
                    // The date comes from the picker and the time from the numeric boxes, with
                    // seconds set to zero; the result is stored as a raw tick count.
                    DateTime start = new DateTime(startDate.Value.Year, startDate.Value.Month, startDate.Value.Day, (int)startHour.Value, (int)startMinute.Value, 0);
                    outputFile.WriteLine("StartTime=" + start.Ticks);
                }
                if (this.stopTimeLabel.Checked)
                {
                    DateTime stop = new DateTime(stopDate.Value.Year, stopDate.Value.Month, stopDate.Value.Day, (int)stopHour.Value, (int)stopMinute.Value, 0);
                    outputFile.WriteLine("StopTime=" + stop.Ticks);
                }
                if (this.userLimits.Checked)
                {
                    // CheckedItems holds the display strings added in updateUsers, one User= line
                    // per checked name.
                    foreach (string name in this.userList.CheckedItems)
                        outputFile.WriteLine("User=" + name);
                }
                outputFile.Close();
            }
            catch
            {
                // Any failure, such as an inaccessible path, closes the writer if it was opened
                // and returns false; a failure on Close is swallowed.
                if (outputFile != null)
                    try { outputFile.Close(); } catch { }
                retVal = false;
            }
            return retVal;
        }

        private void loadButton_Click(object sender, System.EventArgs e)
        {
            // Same working-directory restore as in saveButton_Click.
            string oldPath = Directory.GetCurrentDirectory();
            DialogResult dr = this.loadFileDialog.ShowDialog();
            Directory.SetCurrentDirectory(oldPath);
            if (dr == DialogResult.OK)
            {
                if (loadSettings(loadFileDialog.FileName))
                    MessageBox.Show("Settings have been successfully loaded from disk.", "Success");
                else
                    MessageBox.Show("There was an error writing the settings to disk.", "Error");
            }
        }

        private bool loadSettings(string filename)
        {
            // Becomes false only if an exception escapes the per-line handlers, for example when
            // the file cannot be opened.
            bool retVal = true;
            StreamReader inputFile;
            string line;
            try
            {
                inputFile = new StreamReader(filename, System.Text.Encoding.ASCII);
                // Every optional flag is cleared first, so a key missing from the file means that
                // option is off; clearing the time check boxes also disables their fields.
                this.newImageEnable.Checked = this.newFrontOfQueue.Checked = this.randomOrder.Checked = this.startTimeLabel.Checked = this.stopTimeLabel.Checked = this.userLimits.Checked = false;
                ArrayList users = new ArrayList();
                // Keys are matched by an upper-cased prefix, so "frametime=5" works; a line
                // matching no key is ignored.
                while ((line = inputFile.ReadLine()) != null)
                {
                    // "FRAMETIME=" is 10 characters, so the length check requires at least one
                    // value character before Substring.
                    if (line.ToUpper().StartsWith("FRAMETIME=") && line.Length > 10)
                    {
                        try
                        {
                            // An unparsable value throws and is swallowed, keeping the previous
                            // value; a parsed value outside 3–600 becomes 3, for example 1000
                            // becomes 3.
                            decimal temp = Decimal.Parse(line.Substring(10));
                            if (temp >= 3 && temp <= 600) this.frameTime.Value = temp;
                            else this.frameTime.Value = 3;
                        }
                        catch { }
                    }
                    else if (line.ToUpper().StartsWith("NEWIMAGETIME=") && line.Length > 13)
                    {
                        try
                        {
                            decimal temp = Decimal.Parse(line.Substring(13));
                            if (temp >= 3 && temp <= 600) this.newImageTime.Value = temp;
                            else this.newImageTime.Value = 3;
                            // A NewImageTime line implies a non-in-order option; a later
                            // NewImageInOrder=1 line can still switch the choice to front of
                            // queue.
                            this.newImageEnable.Checked = true;
                        }
                        catch { }
                    }
                    else if (line.ToUpper().StartsWith("NEWIMAGEINORDER=1")) this.newFrontOfQueue.Checked = true;
                    else if (line.ToUpper().StartsWith("SHUFFLEMODE=1")) this.randomOrder.Checked = true;
                    else if (line.ToUpper().StartsWith("STARTTIME=") && line.Length > 10)
                    {
                        try
                        {
                            // The tick count written by saveSettings becomes a DateTime again; an
                            // invalid count throws and the line is skipped.
                            DateTime temp = new DateTime(Int64.Parse(line.Substring(10)));
                            this.startTimeLabel.Checked = true;
                            // Only the date part goes into the picker; hour and minute go to their
                            // own boxes, and seconds are dropped.
                            this.startDate.Value = new DateTime(temp.Year, temp.Month, temp.Day, 0, 0, 0);
                            this.startHour.Value = temp.Hour;
                            this.startMinute.Value = temp.Minute;
                        }
                        catch { }
                    }
                    else if (line.ToUpper().StartsWith("STOPTIME=") && line.Length > 9)
                    {
                        try
                        {
                            DateTime temp = new DateTime(Int64.Parse(line.Substring(9)));
                            this.stopTimeLabel.Checked = true;
                            this.stopDate.Value = new DateTime(temp.Year, temp.Month, temp.Day, 0, 0, 0);
                            this.stopHour.Value = temp.Hour;
                            this.stopMinute.Value = temp.Minute;
                        }
                        catch { }
                    }
                    else if (line.ToUpper().StartsWith("USER=") && line.Length > 5)
                        users.Add(line.Substring(5));
                }
                // Without User lines, the filter stays off from the reset above and the existing
                // check marks are left alone.
                if (users.Count > 0)
                {
                    this.userLimits.Checked = true;
                    for (int i = 0; i < this.userList.Items.Count; i++)
                    {
                        // Only names already in the list can be checked; saved names with no
                        // matching entry are dropped, and ArrayList.Contains compares
                        // case-sensitively.
                        if (users.Contains(this.userList.Items[i]))
                            this.userList.SetItemCheckState(i, CheckState.Checked);
                        else
                            this.userList.SetItemCheckState(i, CheckState.Unchecked);
                    }
                }
                inputFile.Close();
            }
            catch
            {
                // Controls changed before the failure keep their new values; nothing is rolled
                // back.
                retVal = false;
            }
            return retVal;
        }

        private void CFHelpLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("Using these buttons you can save or load the settings in this dialog box.  This allows you to setup a slideshow ahead of time and call it up rapidly when it is needed.", "Configuration File Help");
        }

        #endregion
    }
}
