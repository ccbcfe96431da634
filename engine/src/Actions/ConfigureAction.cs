/*
 * Windows Forms dialog that edits a user's automatic image-processing steps, kept in an ActionFile
 * as two lists: generic steps for JPEG/TIFF images, filled from the jpeg1 widget, and RAW steps,
 * filled from the Raw1 and Raw2 widgets. The constructor builds the controls, creates the
 * ActionFile, routes widget help text to the help panel and then loads any saved steps back into
 * the widgets and dropdowns. The Save button only rebuilds the two lists in memory and closes the
 * form; writing to disk happens when a caller invokes saveResults. In both lists a Register step
 * marks which stage feeds the preview/slideshow, and loadSettings reads its position back.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace engine.Actions
{
	public class ConfigureAction : System.Windows.Forms.Form
	{
        /// <summary>
        /// Shared by loadSettings, which reads genericSteps and rawSteps, and saveButton_Click,
        /// which clears and refills them.
        /// </summary>
        private ActionFile actions;
        private System.Windows.Forms.GroupBox helpBox;
        private System.Windows.Forms.Label helpMessage;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.PictureBox nextIcon;
        private System.Windows.Forms.PictureBox rawStartIcon;
        private System.Windows.Forms.Label rawTitle;
        private System.Windows.Forms.Label jpegTitle;
        private System.Windows.Forms.PictureBox jpegStartIcon;
        private System.Windows.Forms.ComboBox RAWPreview;
        private System.Windows.Forms.ComboBox jpegPreview;
        private System.Windows.Forms.Label previewLabel;
        private System.Windows.Forms.Label previewLabel2;
        private System.Windows.Forms.Panel previewPannel;
        private System.Windows.Forms.Panel previewPanel2;
        private System.Windows.Forms.Panel rawPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox cameraIcon;
        private System.Windows.Forms.Panel topPanel;
        private System.Windows.Forms.Label usernameField;
        private System.Windows.Forms.Label quickGuide;
        private System.Windows.Forms.Label label1;
        private actionWidget jpeg1;
        private actionWidget Raw1;
        private actionWidget Raw2;
        private System.Windows.Forms.Button cancelButton;
		private System.ComponentModel.Container components = null;

		public ConfigureAction(string username)
		{
			InitializeComponent();
            // A null username still gets an ActionFile, but the constructor skips loadSettings for
            // it.
            actions = new ActionFile(username);
            
          //Set Username Field
            if(username != null) usernameField.Text = username;
            else usernameField.Text = "New User";
            
            // These run after InitializeComponent, so they replace the designer's "Step 1" names
            // and its rightAlign = false on jpeg1.
            jpeg1.name = "Step 1 - Process";
            jpeg1.rightAlign = true;
            Raw1.name = "Step 1 - Convert";
            Raw2.name = "Step 2 - Process";

          //Cycle slightly to make sure the display is consistent
            if(RAWPreview.Items.Count > 0) RAWPreview.SelectedIndex = 0;
            // This gives RAW "None" and JPEG "Original File" as defaults; loadSettings may change
            // them afterwards.
            if(jpegPreview.Items.Count > 0) jpegPreview.SelectedIndex = 0;

            // Each widget's help text goes to the same helpMessage label through
            // changeHelpMessage.
            Raw1.helpRequested += new actionWidget.helpMessage(changeHelpMessage);
            Raw2.helpRequested += new actionWidget.helpMessage(changeHelpMessage);
            jpeg1.helpRequested += new actionWidget.helpMessage(changeHelpMessage);

          //Load any existing settings...
            if(username != null && actions != null) loadSettings();
		}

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

		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfigureAction));
            this.helpBox = new System.Windows.Forms.GroupBox();
            this.helpMessage = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.nextIcon = new System.Windows.Forms.PictureBox();
            this.rawStartIcon = new System.Windows.Forms.PictureBox();
            this.jpegStartIcon = new System.Windows.Forms.PictureBox();
            this.rawTitle = new System.Windows.Forms.Label();
            this.jpegTitle = new System.Windows.Forms.Label();
            this.previewPannel = new System.Windows.Forms.Panel();
            this.RAWPreview = new System.Windows.Forms.ComboBox();
            this.previewLabel = new System.Windows.Forms.Label();
            this.previewPanel2 = new System.Windows.Forms.Panel();
            this.jpegPreview = new System.Windows.Forms.ComboBox();
            this.previewLabel2 = new System.Windows.Forms.Label();
            this.rawPanel = new System.Windows.Forms.Panel();
            this.Raw1 = new engine.Actions.actionWidget();
            this.Raw2 = new engine.Actions.actionWidget();
            this.panel1 = new System.Windows.Forms.Panel();
            this.jpeg1 = new engine.Actions.actionWidget();
            this.cameraIcon = new System.Windows.Forms.PictureBox();
            this.topPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.quickGuide = new System.Windows.Forms.Label();
            this.usernameField = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.helpBox.SuspendLayout();
            this.previewPannel.SuspendLayout();
            this.previewPanel2.SuspendLayout();
            this.rawPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // helpBox
            // 
            this.helpBox.Controls.Add(this.helpMessage);
            this.helpBox.Location = new System.Drawing.Point(384, 284);
            this.helpBox.Name = "helpBox";
            this.helpBox.Size = new System.Drawing.Size(368, 128);
            this.helpBox.TabIndex = 17;
            this.helpBox.TabStop = false;
            this.helpBox.Text = "Help";
            // 
            // helpMessage
            // 
            this.helpMessage.Location = new System.Drawing.Point(8, 16);
            this.helpMessage.Name = "helpMessage";
            this.helpMessage.Size = new System.Drawing.Size(352, 104);
            this.helpMessage.TabIndex = 0;
            this.helpMessage.Text = "Hover your mouse over any field for a detailed explaination in this help panel.  The ALMELIX actions system allows you to have ALMELIX automatically run programs like Photoshop Droplets immediately on receipt of an image.  This allows you to automatically apply repetitive image processing steps so that you can save time when you get back to your computer.";
            this.helpMessage.MouseHover += new System.EventHandler(this.HoverHelp);
            // 
            // saveButton
            // 
            this.saveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.saveButton.Location = new System.Drawing.Point(664, 416);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(88, 23);
            this.saveButton.TabIndex = 18;
            this.saveButton.Text = "Save";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // nextIcon
            // 
            this.nextIcon.Image = ((System.Drawing.Image)(resources.GetObject("nextIcon.Image")));
            this.nextIcon.Location = new System.Drawing.Point(312, 168);
            this.nextIcon.Name = "nextIcon";
            this.nextIcon.Size = new System.Drawing.Size(32, 20);
            this.nextIcon.TabIndex = 21;
            this.nextIcon.TabStop = false;
            // 
            // rawStartIcon
            // 
            this.rawStartIcon.Image = ((System.Drawing.Image)(resources.GetObject("rawStartIcon.Image")));
            this.rawStartIcon.Location = new System.Drawing.Point(304, 32);
            this.rawStartIcon.Name = "rawStartIcon";
            this.rawStartIcon.Size = new System.Drawing.Size(32, 20);
            this.rawStartIcon.TabIndex = 22;
            this.rawStartIcon.TabStop = false;
            // 
            // jpegStartIcon
            // 
            this.jpegStartIcon.Image = ((System.Drawing.Image)(resources.GetObject("jpegStartIcon.Image")));
            this.jpegStartIcon.Location = new System.Drawing.Point(40, 32);
            this.jpegStartIcon.Name = "jpegStartIcon";
            this.jpegStartIcon.Size = new System.Drawing.Size(32, 20);
            this.jpegStartIcon.TabIndex = 23;
            this.jpegStartIcon.TabStop = false;
            // 
            // rawTitle
            // 
            this.rawTitle.BackColor = System.Drawing.Color.Black;
            this.rawTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.rawTitle.ForeColor = System.Drawing.Color.White;
            this.rawTitle.Location = new System.Drawing.Point(8, 8);
            this.rawTitle.Name = "rawTitle";
            this.rawTitle.Size = new System.Drawing.Size(360, 24);
            this.rawTitle.TabIndex = 0;
            this.rawTitle.Text = "RAW Images  ";
            this.rawTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // jpegTitle
            // 
            this.jpegTitle.BackColor = System.Drawing.Color.Black;
            this.jpegTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.jpegTitle.ForeColor = System.Drawing.Color.White;
            this.jpegTitle.Location = new System.Drawing.Point(8, 8);
            this.jpegTitle.Name = "jpegTitle";
            this.jpegTitle.Size = new System.Drawing.Size(360, 24);
            this.jpegTitle.TabIndex = 1;
            this.jpegTitle.Text = "JPEG/TIFF Images";
            this.jpegTitle.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // previewPannel
            // 
            this.previewPannel.BackColor = System.Drawing.Color.Black;
            this.previewPannel.Controls.Add(this.RAWPreview);
            this.previewPannel.Controls.Add(this.previewLabel);
            this.previewPannel.Location = new System.Drawing.Point(8, 312);
            this.previewPannel.Name = "previewPannel";
            this.previewPannel.Size = new System.Drawing.Size(360, 36);
            this.previewPannel.TabIndex = 24;
            // 
            // RAWPreview
            // 
            this.RAWPreview.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.RAWPreview.Items.AddRange(new object[] {
            "None",
            "Result of Step 2",
            "Result of Step 1"});
            this.RAWPreview.Location = new System.Drawing.Point(152, 8);
            this.RAWPreview.Name = "RAWPreview";
            this.RAWPreview.Size = new System.Drawing.Size(200, 21);
            this.RAWPreview.TabIndex = 1;
            this.RAWPreview.MouseHover += new System.EventHandler(this.HoverHelp);
            // 
            // previewLabel
            // 
            this.previewLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.previewLabel.ForeColor = System.Drawing.Color.White;
            this.previewLabel.Location = new System.Drawing.Point(8, 12);
            this.previewLabel.Name = "previewLabel";
            this.previewLabel.Size = new System.Drawing.Size(144, 16);
            this.previewLabel.TabIndex = 0;
            this.previewLabel.Text = "Add to Preview/Slideshow:";
            // 
            // previewPanel2
            // 
            this.previewPanel2.BackColor = System.Drawing.Color.Black;
            this.previewPanel2.Controls.Add(this.jpegPreview);
            this.previewPanel2.Controls.Add(this.previewLabel2);
            this.previewPanel2.Location = new System.Drawing.Point(8, 176);
            this.previewPanel2.Name = "previewPanel2";
            this.previewPanel2.Size = new System.Drawing.Size(360, 36);
            this.previewPanel2.TabIndex = 25;
            // 
            // jpegPreview
            // 
            this.jpegPreview.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.jpegPreview.Items.AddRange(new object[] {
            "Original File",
            "Result of Step 1"});
            this.jpegPreview.Location = new System.Drawing.Point(152, 8);
            this.jpegPreview.Name = "jpegPreview";
            this.jpegPreview.Size = new System.Drawing.Size(200, 21);
            this.jpegPreview.TabIndex = 1;
            this.jpegPreview.MouseHover += new System.EventHandler(this.HoverHelp);
            // 
            // previewLabel2
            // 
            this.previewLabel2.ForeColor = System.Drawing.Color.White;
            this.previewLabel2.Location = new System.Drawing.Point(8, 12);
            this.previewLabel2.Name = "previewLabel2";
            this.previewLabel2.Size = new System.Drawing.Size(144, 23);
            this.previewLabel2.TabIndex = 0;
            this.previewLabel2.Text = "Add to Preview/Slideshow:";
            // 
            // rawPanel
            // 
            this.rawPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
            this.rawPanel.Controls.Add(this.rawStartIcon);
            this.rawPanel.Controls.Add(this.nextIcon);
            this.rawPanel.Controls.Add(this.previewPannel);
            this.rawPanel.Controls.Add(this.rawTitle);
            this.rawPanel.Controls.Add(this.Raw1);
            this.rawPanel.Controls.Add(this.Raw2);
            this.rawPanel.Location = new System.Drawing.Point(0, 56);
            this.rawPanel.Name = "rawPanel";
            this.rawPanel.Size = new System.Drawing.Size(376, 356);
            this.rawPanel.TabIndex = 26;
            // 
            // Raw1
            // 
            this.Raw1.BackColor = System.Drawing.Color.Black;
            this.Raw1.Location = new System.Drawing.Point(8, 40);
            this.Raw1.name = "Step 1";
            this.Raw1.Name = "Raw1";
            this.Raw1.rightAlign = false;
            this.Raw1.Size = new System.Drawing.Size(360, 128);
            this.Raw1.TabIndex = 25;
            // 
            // Raw2
            // 
            this.Raw2.BackColor = System.Drawing.Color.Black;
            this.Raw2.Location = new System.Drawing.Point(8, 176);
            this.Raw2.name = "Step 1";
            this.Raw2.Name = "Raw2";
            this.Raw2.rightAlign = false;
            this.Raw2.Size = new System.Drawing.Size(360, 128);
            this.Raw2.TabIndex = 26;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
            this.panel1.Controls.Add(this.jpegStartIcon);
            this.panel1.Controls.Add(this.previewPanel2);
            this.panel1.Controls.Add(this.jpegTitle);
            this.panel1.Controls.Add(this.jpeg1);
            this.panel1.Location = new System.Drawing.Point(376, 56);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(376, 220);
            this.panel1.TabIndex = 27;
            // 
            // jpeg1
            // 
            this.jpeg1.BackColor = System.Drawing.Color.Black;
            this.jpeg1.Location = new System.Drawing.Point(8, 40);
            this.jpeg1.name = "Step 1";
            this.jpeg1.Name = "jpeg1";
            this.jpeg1.rightAlign = false;
            this.jpeg1.Size = new System.Drawing.Size(360, 128);
            this.jpeg1.TabIndex = 26;
            // 
            // cameraIcon
            // 
            this.cameraIcon.Image = ((System.Drawing.Image)(resources.GetObject("cameraIcon.Image")));
            this.cameraIcon.Location = new System.Drawing.Point(312, 8);
            this.cameraIcon.Name = "cameraIcon";
            this.cameraIcon.Size = new System.Drawing.Size(128, 48);
            this.cameraIcon.TabIndex = 28;
            this.cameraIcon.TabStop = false;
            // 
            // topPanel
            // 
            this.topPanel.BackColor = System.Drawing.Color.White;
            this.topPanel.Controls.Add(this.label1);
            this.topPanel.Controls.Add(this.quickGuide);
            this.topPanel.Controls.Add(this.usernameField);
            this.topPanel.Controls.Add(this.cameraIcon);
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(752, 56);
            this.topPanel.TabIndex = 29;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(480, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(264, 32);
            this.label1.TabIndex = 31;
            this.label1.Text = "If desired, ALMELIX can automatically run programs like Photoshop droplets on receipt" +
                " of an image.  Use this window to enable and configure this functionality.";
            // 
            // quickGuide
            // 
            this.quickGuide.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.quickGuide.Location = new System.Drawing.Point(16, 32);
            this.quickGuide.Name = "quickGuide";
            this.quickGuide.Size = new System.Drawing.Size(280, 16);
            this.quickGuide.TabIndex = 30;
            this.quickGuide.Text = "Configure automatic processing of images";
            // 
            // usernameField
            // 
            this.usernameField.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.usernameField.Location = new System.Drawing.Point(8, 8);
            this.usernameField.Name = "usernameField";
            this.usernameField.Size = new System.Drawing.Size(232, 23);
            this.usernameField.TabIndex = 29;
            this.usernameField.Text = "Username";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(584, 416);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.TabIndex = 30;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // ConfigureAction
            // 
            this.AcceptButton = this.saveButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(754, 446);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.helpBox);
            this.Controls.Add(this.rawPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigureAction";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configure Actions";
            this.helpBox.ResumeLayout(false);
            this.previewPannel.ResumeLayout(false);
            this.previewPanel2.ResumeLayout(false);
            this.rawPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Action Handlers
        // **********************************
        //   Handler: changeHelpMessage
        // -------------------------
        /// <summary>
        /// This function is called whenever an action widget's
        /// helpRequested event occurs.  It redirects that
        /// information to our helpMessage label.
        /// </summary>
        private void changeHelpMessage(string message)
        { helpMessage.Text = message; }


        /// <summary>
        /// The two dropdowns and the help label share this handler, and it compares sender by
        /// reference; hovering the help label puts the introductory text back.
        /// </summary>
        private void HoverHelp(object sender, System.EventArgs e)
        {
            if(sender == RAWPreview) changeHelpMessage("The preview/screenshot system will only show one copy of each image - this dropdown allows you to select which stage you would like to be used there.  If, for instance, your Process step downsamples the images for web use - you can tell ALMELIX to use the full-resolution output of the Convert stage on screen.");
            else if(sender == jpegPreview) changeHelpMessage("The preview/screenshot system will only show one copy of each image - this dropdown allows you to select which stage you would like to be used there.  If, for instance, your action downsamples the images for the web, this allows you to use the original high-resolution picture for the slideshow system.");
            else if(sender == helpMessage) changeHelpMessage("Hover your mouse over any field for a detailed explaination in this help panel.  The ALMELIX actions system allows you to have ALMELIX automatically run programs like Photoshop Droplets immediately on reciept of an image.  This allows you to automatically apply repetitive image processing steps so that you can save time when you get back to your computer.");
            
        }
        // **********************************
        //   Handler: cancelButton_Click
        // -------------------------
        /// <summary>
        /// This function is called whenever the user clicks
        /// the Cancel button.  
        /// </summary>
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        // **********************************
        //   Handler: saveButton_Click
        // -------------------------
        /// <summary>
        /// This function is called whenever the user clicks
        /// the Save button.  It rebuilds the step lists
        /// from the current configuration.
        /// </summary>
        private void saveButton_Click(object sender, System.EventArgs e)
        {
            // Any exception while rebuilding, for example from a widget's getActions, shows the
            // message and returns without closing, so the user can correct the widgets. Both lists
            // have already been cleared by then and may be partly refilled.
            try
            {
              //Construct the generic process
                actions.genericSteps.Clear();
                actions.rawSteps.Clear();

                // Where Register sits decides the preview image: index 0 ("Original File") puts it
                // before jpeg1's actions, index 1 after them. Two actions a, b with index 1 give
                // [a, b, Register].
                if(jpegPreview.SelectedIndex == 0) actions.genericSteps.Add(new Register());
                actions.genericSteps.AddRange(jpeg1.getActions());
                if(jpegPreview.SelectedIndex == 1) actions.genericSteps.Add(new Register());
          
                
                // The dropdown lists None, Step 2, Step 1, so the indices run against step order:
                // 2 puts Register between Raw1 and Raw2, 1 puts it at the end, and 0 adds none.
                actions.rawSteps.AddRange(Raw1.getActions());
                if(RAWPreview.SelectedIndex == 2) actions.rawSteps.Add(new Register());
                actions.rawSteps.AddRange(Raw2.getActions());
                if(RAWPreview.SelectedIndex == 1) actions.rawSteps.Add(new Register());
            }
            catch(Exception)
            {
                MessageBox.Show("Please adjust your settings and try again.","Error Generating Script!");
                return;
            }
            this.Close();
        }
        #endregion
        #region Utility Functions
        // **********************************
        //   Function: loadSettings
        // -------------------------
        /// <summary>
        /// Loads the saved steps into the widgets
        /// and preview selectors.
        /// </summary>
        private void loadSettings()
        {
            // triggerDetected turns true once Raw1's Trigger has been read; later Copy and Trigger
            // steps then go to Raw2. trigger2Detected turns true after Raw2's Trigger.
            bool triggerDetected = false;
            bool trigger2Detected = false;

        //Deal with the raw steps first...
            ArrayList currentSteps = actions.rawSteps;

            // Stays "None" if the list holds no Register.
            RAWPreview.SelectedIndex = 0;
            foreach(ActionFileItem step in currentSteps)
            {
                // Reverses the save order. For [Copy, Trigger, Register, Copy, Trigger], Raw1 gets
                // the first Copy and Trigger, the index becomes 2, and Raw2 gets the rest; with
                // Register last instead, the index becomes 1. Steps of any other type are skipped
                // in this loop.
                if(!trigger2Detected && step.GetType() == typeof(Register)) RAWPreview.SelectedIndex = 2;
                else if(trigger2Detected && step.GetType() == typeof(Register)) RAWPreview.SelectedIndex = 1;
                else if(!triggerDetected && step.GetType() == typeof(Copy)) Raw1.loadSettings(step);
                else if(!triggerDetected && step.GetType() == typeof(Trigger)) { Raw1.loadSettings(step); triggerDetected = true; }
                else if(triggerDetected && step.GetType() == typeof(Copy)) Raw2.loadSettings(step);
                else if(triggerDetected && step.GetType() == typeof(Trigger)) { Raw2.loadSettings(step); trigger2Detected = true; }
            }


        //Next, the Generic steps
            currentSteps = actions.genericSteps;
            // Only triggerDetected matters for generic steps, since there is just one widget.
            triggerDetected = false;

            foreach(ActionFileItem step in currentSteps)
            {
                // A Register before the first Trigger selects index 0, one after it selects 1;
                // every other step goes to jpeg1, even steps after the Trigger. With no Register,
                // the constructor's choice stays.
                if(!triggerDetected && step.GetType() == typeof(Register)) jpegPreview.SelectedIndex = 0;
                else if(triggerDetected && step.GetType() == typeof(Register)) jpegPreview.SelectedIndex = 1;
                else if(!triggerDetected && step.GetType() == typeof(Trigger)) { jpeg1.loadSettings(step); triggerDetected = true; }
                else jpeg1.loadSettings(step);
            }
        }

        /// <summary>
        /// Saves under the label's current text, which may be "New User" or a name set later by
        /// changeUser rather than the constructor's username.
        /// </summary>
        public void saveResults()
        {
            if(actions != null) actions.Save(usernameField.Text);
        }

        private delegate void changeUserInvoker(string username);

        /// <summary>
        /// Safe to call from any thread: off the UI thread it marshals through Invoke, which waits,
        /// to ChangeUser on the form's thread. The new name is then the one saveResults uses.
        /// </summary>
        public void changeUser(string username)
        {
            if(this.InvokeRequired)
            {
                changeUserInvoker d = new changeUserInvoker(ChangeUser);
                this.Invoke(d, new object[] {username});
            }
            else ChangeUser(username);
        }
        private void ChangeUser(string username)
        {
            usernameField.Text = username;
        }
        #endregion
    }
}
