/*
 * Shows a fixed-size registration dialog that collects login details and contact information,
 * checks the required fields, and sends them to a server as sixteen paired field names and values
 * through webTransact.Request. The caller reads the public fields Username, Password, success and
 * waitforConfirmation after the dialog closes. Ticking the previous-registration box disables the
 * contact fields and the confirm-password box, and Register then closes the dialog with success
 * set, without contacting the server. Hovering over a group box swaps the text in the help panel.
 * A failed request or a reply that does not start with SUCCESS shows a message and re-shows the
 * form so the user can try again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using wt1c;

namespace engine.Register
{
	public class RegisterALMELIX:System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label usernameLabel;
		private System.Windows.Forms.GroupBox loginGroup;
		private System.Windows.Forms.TextBox username;
		private System.Windows.Forms.TextBox password;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.TextBox confirmPassword;
		private System.Windows.Forms.Label confirmPasswordLabel;
		private System.Windows.Forms.Label required1;
		private System.Windows.Forms.Label required2;
		private System.Windows.Forms.Label required3;
		private System.Windows.Forms.CheckBox previousRegistrations;
		private System.Windows.Forms.GroupBox contactBox;
		private System.Windows.Forms.ComboBox title;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.TextBox first;
		private System.Windows.Forms.TextBox last;
		private System.Windows.Forms.Label emailLabel;
		private System.Windows.Forms.TextBox email;
		private System.Windows.Forms.Label required4;
		private System.Windows.Forms.Label organizationLabel;
		private System.Windows.Forms.TextBox organization;
		private System.Windows.Forms.Label industryLabel;
		private System.Windows.Forms.ComboBox industry;
		private System.Windows.Forms.Label phoneLabel;
		private System.Windows.Forms.TextBox phone;
		private System.Windows.Forms.Label addressLabel;
		private System.Windows.Forms.TextBox address;
		private System.Windows.Forms.Label postalLabel;
		private System.Windows.Forms.TextBox postal;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.Label cityLabel;
		private System.Windows.Forms.TextBox province;
		private System.Windows.Forms.Label provinceLabel;
		private System.Windows.Forms.TextBox country;
		private System.Windows.Forms.Label countryLabel;
		private System.Windows.Forms.GroupBox registrationBox;
		private System.Windows.Forms.CheckBox notifyUpdates;
		private System.Windows.Forms.Label commentsLabel;
		private System.Windows.Forms.TextBox comments;
		private System.Windows.Forms.Button registerButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.LinkLabel privacyLink;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox helpBox;
		private System.Windows.Forms.Label help;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Filled from the text boxes only after the required-field check passes, so both stay
		/// empty strings if the dialog is cancelled or closed before that.
		/// </summary>
		public string Username = ""; 
		public string Password = "";
		/// <summary>
		/// Set to true on the previous-registration path or when the server reply starts with
		/// SUCCESS; Cancel leaves it false.
		/// </summary>
		public bool success = false;

		/// <summary>
		/// Set to the inverse of the previous-registration box when Register passes the
		/// required-field check, so it is false when the user reuses an existing account.
		/// </summary>
		public bool waitforConfirmation = true;

		/// <summary>
		/// Delegates to the bool constructor with true; the flag is not read anywhere in the
		/// constructor.
		/// </summary>
		public RegisterALMELIX() : this(true)
		{}

		public RegisterALMELIX(bool demo)
		{	
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// initialize industry list
			title.SelectedIndex = 0;
			// Must run after InitializeComponent, because the combo items are added there; index
			// 12 is the last of the 13 industry entries ("Other"), and title index 0 is "Mr.".
			industry.SelectedIndex = 12;
			
			// Replaces the help text set in InitializeComponent.
			help.Text = "This form allows you to register to recieve email updates when new versions of this product become available." +
				"  Note that a valid email address is the only field that is required, however the more information you provide the better we will be able to serve you." +
				"  See the Privacy Policy link at the bottom left of this window for details on how this information will be used.\n\n" +
				
				"NOTE: Please remember your login details as they will be required if you wish to activate the demo at a later date.";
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
			this.usernameLabel = new System.Windows.Forms.Label();
			this.loginGroup = new System.Windows.Forms.GroupBox();
			this.required3 = new System.Windows.Forms.Label();
			this.required2 = new System.Windows.Forms.Label();
			this.confirmPassword = new System.Windows.Forms.TextBox();
			this.password = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.username = new System.Windows.Forms.TextBox();
			this.confirmPasswordLabel = new System.Windows.Forms.Label();
			this.required1 = new System.Windows.Forms.Label();
			this.previousRegistrations = new System.Windows.Forms.CheckBox();
			this.contactBox = new System.Windows.Forms.GroupBox();
			this.country = new System.Windows.Forms.TextBox();
			this.countryLabel = new System.Windows.Forms.Label();
			this.province = new System.Windows.Forms.TextBox();
			this.provinceLabel = new System.Windows.Forms.Label();
			this.city = new System.Windows.Forms.TextBox();
			this.cityLabel = new System.Windows.Forms.Label();
			this.postal = new System.Windows.Forms.TextBox();
			this.postalLabel = new System.Windows.Forms.Label();
			this.address = new System.Windows.Forms.TextBox();
			this.addressLabel = new System.Windows.Forms.Label();
			this.phone = new System.Windows.Forms.TextBox();
			this.phoneLabel = new System.Windows.Forms.Label();
			this.industry = new System.Windows.Forms.ComboBox();
			this.industryLabel = new System.Windows.Forms.Label();
			this.organization = new System.Windows.Forms.TextBox();
			this.organizationLabel = new System.Windows.Forms.Label();
			this.required4 = new System.Windows.Forms.Label();
			this.email = new System.Windows.Forms.TextBox();
			this.emailLabel = new System.Windows.Forms.Label();
			this.last = new System.Windows.Forms.TextBox();
			this.first = new System.Windows.Forms.TextBox();
			this.nameLabel = new System.Windows.Forms.Label();
			this.title = new System.Windows.Forms.ComboBox();
			this.registrationBox = new System.Windows.Forms.GroupBox();
			this.comments = new System.Windows.Forms.TextBox();
			this.commentsLabel = new System.Windows.Forms.Label();
			this.notifyUpdates = new System.Windows.Forms.CheckBox();
			this.registerButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.privacyLink = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.helpBox = new System.Windows.Forms.GroupBox();
			this.help = new System.Windows.Forms.Label();
			this.loginGroup.SuspendLayout();
			this.contactBox.SuspendLayout();
			this.registrationBox.SuspendLayout();
			this.helpBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// usernameLabel
			// 
			this.usernameLabel.Location = new System.Drawing.Point(8, 20);
			this.usernameLabel.Name = "usernameLabel";
			this.usernameLabel.Size = new System.Drawing.Size(72, 16);
			this.usernameLabel.TabIndex = 0;
			this.usernameLabel.Text = "Username:";
			// 
			// loginGroup
			// 
			this.loginGroup.BackColor = System.Drawing.SystemColors.Control;
			this.loginGroup.Controls.Add(this.required3);
			this.loginGroup.Controls.Add(this.required2);
			this.loginGroup.Controls.Add(this.confirmPassword);
			this.loginGroup.Controls.Add(this.password);
			this.loginGroup.Controls.Add(this.passwordLabel);
			this.loginGroup.Controls.Add(this.username);
			this.loginGroup.Controls.Add(this.usernameLabel);
			this.loginGroup.Controls.Add(this.confirmPasswordLabel);
			this.loginGroup.Controls.Add(this.required1);
			this.loginGroup.Controls.Add(this.previousRegistrations);
			this.loginGroup.Location = new System.Drawing.Point(8, 8);
			this.loginGroup.Name = "loginGroup";
			this.loginGroup.Size = new System.Drawing.Size(368, 112);
			this.loginGroup.TabIndex = 1;
			this.loginGroup.TabStop = false;
			this.loginGroup.Text = "Login Information";
			this.loginGroup.MouseHover += new System.EventHandler(this.loginGroup_MouseHover);
			// 
			// required3
			// 
			this.required3.ForeColor = System.Drawing.Color.Red;
			this.required3.Location = new System.Drawing.Point(352, 64);
			this.required3.Name = "required3";
			this.required3.Size = new System.Drawing.Size(8, 16);
			this.required3.TabIndex = 7;
			this.required3.Text = "*";
			// 
			// required2
			// 
			this.required2.ForeColor = System.Drawing.Color.Red;
			this.required2.Location = new System.Drawing.Point(352, 40);
			this.required2.Name = "required2";
			this.required2.Size = new System.Drawing.Size(8, 23);
			this.required2.TabIndex = 6;
			this.required2.Text = "*";
			// 
			// confirmPassword
			// 
			this.confirmPassword.Location = new System.Drawing.Point(104, 62);
			this.confirmPassword.Name = "confirmPassword";
			this.confirmPassword.PasswordChar = '*';
			this.confirmPassword.Size = new System.Drawing.Size(248, 20);
			this.confirmPassword.TabIndex = 5;
			this.confirmPassword.Text = "";
			// 
			// password
			// 
			this.password.Location = new System.Drawing.Point(104, 40);
			this.password.Name = "password";
			this.password.PasswordChar = '*';
			this.password.Size = new System.Drawing.Size(248, 20);
			this.password.TabIndex = 3;
			this.password.Text = "";
			// 
			// passwordLabel
			// 
			this.passwordLabel.Location = new System.Drawing.Point(8, 44);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new System.Drawing.Size(72, 16);
			this.passwordLabel.TabIndex = 2;
			this.passwordLabel.Text = "Password:";
			// 
			// username
			// 
			this.username.Location = new System.Drawing.Point(104, 16);
			this.username.Name = "username";
			this.username.Size = new System.Drawing.Size(248, 20);
			this.username.TabIndex = 1;
			this.username.Text = "";
			// 
			// confirmPasswordLabel
			// 
			this.confirmPasswordLabel.Location = new System.Drawing.Point(8, 66);
			this.confirmPasswordLabel.Name = "confirmPasswordLabel";
			this.confirmPasswordLabel.Size = new System.Drawing.Size(104, 16);
			this.confirmPasswordLabel.TabIndex = 4;
			this.confirmPasswordLabel.Text = "Confirm Password:";
			// 
			// required1
			// 
			this.required1.ForeColor = System.Drawing.Color.Red;
			this.required1.Location = new System.Drawing.Point(352, 16);
			this.required1.Name = "required1";
			this.required1.Size = new System.Drawing.Size(8, 23);
			this.required1.TabIndex = 2;
			this.required1.Text = "*";
			// 
			// previousRegistrations
			// 
			this.previousRegistrations.Location = new System.Drawing.Point(16, 84);
			this.previousRegistrations.Name = "previousRegistrations";
			this.previousRegistrations.Size = new System.Drawing.Size(248, 24);
			this.previousRegistrations.TabIndex = 8;
			this.previousRegistrations.Text = "I\'ve already registered with Zalvivex.";
			this.previousRegistrations.CheckedChanged += new System.EventHandler(this.previousRegistrations_CheckedChanged);
			// 
			// contactBox
			// 
			this.contactBox.Controls.Add(this.country);
			this.contactBox.Controls.Add(this.countryLabel);
			this.contactBox.Controls.Add(this.province);
			this.contactBox.Controls.Add(this.provinceLabel);
			this.contactBox.Controls.Add(this.city);
			this.contactBox.Controls.Add(this.cityLabel);
			this.contactBox.Controls.Add(this.postal);
			this.contactBox.Controls.Add(this.postalLabel);
			this.contactBox.Controls.Add(this.address);
			this.contactBox.Controls.Add(this.addressLabel);
			this.contactBox.Controls.Add(this.phone);
			this.contactBox.Controls.Add(this.phoneLabel);
			this.contactBox.Controls.Add(this.industry);
			this.contactBox.Controls.Add(this.industryLabel);
			this.contactBox.Controls.Add(this.organization);
			this.contactBox.Controls.Add(this.organizationLabel);
			this.contactBox.Controls.Add(this.required4);
			this.contactBox.Controls.Add(this.email);
			this.contactBox.Controls.Add(this.emailLabel);
			this.contactBox.Controls.Add(this.last);
			this.contactBox.Controls.Add(this.first);
			this.contactBox.Controls.Add(this.nameLabel);
			this.contactBox.Controls.Add(this.title);
			this.contactBox.Location = new System.Drawing.Point(8, 120);
			this.contactBox.Name = "contactBox";
			this.contactBox.Size = new System.Drawing.Size(368, 288);
			this.contactBox.TabIndex = 2;
			this.contactBox.TabStop = false;
			this.contactBox.Text = "Contact Information";
			this.contactBox.MouseHover += new System.EventHandler(this.contactBox_MouseHover);
			// 
			// country
			// 
			this.country.Location = new System.Drawing.Point(96, 260);
			this.country.Name = "country";
			this.country.Size = new System.Drawing.Size(256, 20);
			this.country.TabIndex = 24;
			this.country.Text = "";
			// 
			// countryLabel
			// 
			this.countryLabel.Location = new System.Drawing.Point(8, 264);
			this.countryLabel.Name = "countryLabel";
			this.countryLabel.Size = new System.Drawing.Size(96, 16);
			this.countryLabel.TabIndex = 23;
			this.countryLabel.Text = "Country:";
			// 
			// province
			// 
			this.province.Location = new System.Drawing.Point(96, 236);
			this.province.Name = "province";
			this.province.Size = new System.Drawing.Size(256, 20);
			this.province.TabIndex = 22;
			this.province.Text = "";
			// 
			// provinceLabel
			// 
			this.provinceLabel.Location = new System.Drawing.Point(8, 240);
			this.provinceLabel.Name = "provinceLabel";
			this.provinceLabel.Size = new System.Drawing.Size(96, 16);
			this.provinceLabel.TabIndex = 21;
			this.provinceLabel.Text = "Province/State:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(96, 212);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(256, 20);
			this.city.TabIndex = 20;
			this.city.Text = "";
			// 
			// cityLabel
			// 
			this.cityLabel.Location = new System.Drawing.Point(8, 216);
			this.cityLabel.Name = "cityLabel";
			this.cityLabel.Size = new System.Drawing.Size(96, 16);
			this.cityLabel.TabIndex = 19;
			this.cityLabel.Text = "City:";
			// 
			// postal
			// 
			this.postal.Location = new System.Drawing.Point(96, 188);
			this.postal.Name = "postal";
			this.postal.Size = new System.Drawing.Size(256, 20);
			this.postal.TabIndex = 18;
			this.postal.Text = "";
			// 
			// postalLabel
			// 
			this.postalLabel.Location = new System.Drawing.Point(8, 192);
			this.postalLabel.Name = "postalLabel";
			this.postalLabel.Size = new System.Drawing.Size(96, 16);
			this.postalLabel.TabIndex = 17;
			this.postalLabel.Text = "Postal/ZIP Code:";
			// 
			// address
			// 
			this.address.Location = new System.Drawing.Point(96, 140);
			this.address.Multiline = true;
			this.address.Name = "address";
			this.address.Size = new System.Drawing.Size(256, 44);
			this.address.TabIndex = 16;
			this.address.Text = "";
			// 
			// addressLabel
			// 
			this.addressLabel.Location = new System.Drawing.Point(8, 144);
			this.addressLabel.Name = "addressLabel";
			this.addressLabel.Size = new System.Drawing.Size(72, 16);
			this.addressLabel.TabIndex = 15;
			this.addressLabel.Text = "Address:";
			// 
			// phone
			// 
			this.phone.Location = new System.Drawing.Point(96, 116);
			this.phone.Name = "phone";
			this.phone.Size = new System.Drawing.Size(256, 20);
			this.phone.TabIndex = 14;
			this.phone.Text = "";
			// 
			// phoneLabel
			// 
			this.phoneLabel.Location = new System.Drawing.Point(8, 120);
			this.phoneLabel.Name = "phoneLabel";
			this.phoneLabel.Size = new System.Drawing.Size(72, 16);
			this.phoneLabel.TabIndex = 13;
			this.phoneLabel.Text = "Phone:";
			// 
			// industry
			// 
			this.industry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.industry.Items.AddRange(new object[] {
														  "Photojournalism (Newspaper)",
														  "Photojournalism (Magazine)",
														  "Freelance Photojournalism",
														  "Other Editorial",
														  "Promotional",
														  "Event Photography",
														  "Wedding Photography",
														  "Studio Photography",
														  "Other Commercial",
														  "Photographic Hardware Vendor",
														  "Photographic Software Vendor",
														  "Amateur Photographer",
														  "Other"});
			this.industry.Location = new System.Drawing.Point(96, 92);
			this.industry.Name = "industry";
			this.industry.Size = new System.Drawing.Size(256, 21);
			this.industry.TabIndex = 12;
			// 
			// industryLabel
			// 
			this.industryLabel.Location = new System.Drawing.Point(8, 96);
			this.industryLabel.Name = "industryLabel";
			this.industryLabel.Size = new System.Drawing.Size(72, 16);
			this.industryLabel.TabIndex = 11;
			this.industryLabel.Text = "Industry:";
			// 
			// organization
			// 
			this.organization.Location = new System.Drawing.Point(96, 68);
			this.organization.Name = "organization";
			this.organization.Size = new System.Drawing.Size(256, 20);
			this.organization.TabIndex = 10;
			this.organization.Text = "";
			// 
			// organizationLabel
			// 
			this.organizationLabel.Location = new System.Drawing.Point(8, 72);
			this.organizationLabel.Name = "organizationLabel";
			this.organizationLabel.Size = new System.Drawing.Size(72, 16);
			this.organizationLabel.TabIndex = 9;
			this.organizationLabel.Text = "Organization:";
			// 
			// required4
			// 
			this.required4.ForeColor = System.Drawing.Color.Red;
			this.required4.Location = new System.Drawing.Point(352, 44);
			this.required4.Name = "required4";
			this.required4.Size = new System.Drawing.Size(8, 16);
			this.required4.TabIndex = 8;
			this.required4.Text = "*";
			// 
			// email
			// 
			this.email.Location = new System.Drawing.Point(96, 44);
			this.email.Name = "email";
			this.email.Size = new System.Drawing.Size(256, 20);
			this.email.TabIndex = 5;
			this.email.Text = "";
			// 
			// emailLabel
			// 
			this.emailLabel.Location = new System.Drawing.Point(8, 48);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(48, 16);
			this.emailLabel.TabIndex = 4;
			this.emailLabel.Text = "E-Mail:";
			// 
			// last
			// 
			this.last.Location = new System.Drawing.Point(256, 20);
			this.last.Name = "last";
			this.last.Size = new System.Drawing.Size(96, 20);
			this.last.TabIndex = 3;
			this.last.Text = "";
			// 
			// first
			// 
			this.first.Location = new System.Drawing.Point(160, 20);
			this.first.Name = "first";
			this.first.Size = new System.Drawing.Size(96, 20);
			this.first.TabIndex = 2;
			this.first.Text = "";
			// 
			// nameLabel
			// 
			this.nameLabel.Location = new System.Drawing.Point(8, 24);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(48, 16);
			this.nameLabel.TabIndex = 1;
			this.nameLabel.Text = "Name:";
			// 
			// title
			// 
			this.title.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.title.Items.AddRange(new object[] {
													   "Mr.",
													   "Mrs.",
													   "Ms.",
													   "Dr."});
			this.title.Location = new System.Drawing.Point(96, 20);
			this.title.Name = "title";
			this.title.Size = new System.Drawing.Size(64, 21);
			this.title.TabIndex = 0;
			// 
			// registrationBox
			// 
			this.registrationBox.Controls.Add(this.comments);
			this.registrationBox.Controls.Add(this.commentsLabel);
			this.registrationBox.Controls.Add(this.notifyUpdates);
			this.registrationBox.Location = new System.Drawing.Point(376, 208);
			this.registrationBox.Name = "registrationBox";
			this.registrationBox.Size = new System.Drawing.Size(296, 200);
			this.registrationBox.TabIndex = 3;
			this.registrationBox.TabStop = false;
			this.registrationBox.Text = "Registration Details:";
			this.registrationBox.MouseHover += new System.EventHandler(this.registrationBox_MouseHover);
			// 
			// comments
			// 
			this.comments.Location = new System.Drawing.Point(16, 56);
			this.comments.Multiline = true;
			this.comments.Name = "comments";
			this.comments.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.comments.Size = new System.Drawing.Size(272, 136);
			this.comments.TabIndex = 2;
			this.comments.Text = "";
			// 
			// commentsLabel
			// 
			this.commentsLabel.Location = new System.Drawing.Point(8, 40);
			this.commentsLabel.Name = "commentsLabel";
			this.commentsLabel.Size = new System.Drawing.Size(100, 16);
			this.commentsLabel.TabIndex = 1;
			this.commentsLabel.Text = "Comments:";
			// 
			// notifyUpdates
			// 
			this.notifyUpdates.Checked = true;
			this.notifyUpdates.CheckState = System.Windows.Forms.CheckState.Checked;
			this.notifyUpdates.Location = new System.Drawing.Point(8, 16);
			this.notifyUpdates.Name = "notifyUpdates";
			this.notifyUpdates.Size = new System.Drawing.Size(248, 24);
			this.notifyUpdates.TabIndex = 0;
			this.notifyUpdates.Text = "E-Mail me when new versions are available.";
			// 
			// registerButton
			// 
			this.registerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.registerButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.registerButton.Location = new System.Drawing.Point(556, 416);
			this.registerButton.Name = "registerButton";
			this.registerButton.Size = new System.Drawing.Size(112, 23);
			this.registerButton.TabIndex = 4;
			this.registerButton.Text = "Register ALMELIX >>";
			this.registerButton.Click += new System.EventHandler(this.registerButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(496, 416);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(56, 23);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// privacyLink
			// 
			this.privacyLink.ActiveLinkColor = System.Drawing.Color.Black;
			this.privacyLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.privacyLink.DisabledLinkColor = System.Drawing.Color.Black;
			this.privacyLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.privacyLink.LinkColor = System.Drawing.Color.Black;
			this.privacyLink.Location = new System.Drawing.Point(8, 424);
			this.privacyLink.Name = "privacyLink";
			this.privacyLink.Size = new System.Drawing.Size(100, 16);
			this.privacyLink.TabIndex = 6;
			this.privacyLink.TabStop = true;
			this.privacyLink.Text = "Privacy Policy";
			this.privacyLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.privacyLink_LinkClicked);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Location = new System.Drawing.Point(8, 408);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 7;
			this.label1.Text = "* Required Fields";
			// 
			// helpBox
			// 
			this.helpBox.Controls.Add(this.help);
			this.helpBox.Location = new System.Drawing.Point(376, 8);
			this.helpBox.Name = "helpBox";
			this.helpBox.Size = new System.Drawing.Size(296, 200);
			this.helpBox.TabIndex = 8;
			this.helpBox.TabStop = false;
			this.helpBox.Text = "Registration";
			// 
			// help
			// 
			this.help.Location = new System.Drawing.Point(8, 16);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(280, 176);
			this.help.TabIndex = 0;
			this.help.Text = @"In order to activate the demo mode you must first register with Zalvivex.  Once your registration is complete, our servers will enable the 30-day demo on this machine.   See the Privacy Policy link at the bottom left of this window for details on how this information will be used.";
			// 
			// RegisterALMELIX
			// 
			this.AcceptButton = this.registerButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(674, 446);
			this.ControlBox = false;
			this.Controls.Add(this.helpBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.privacyLink);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.registerButton);
			this.Controls.Add(this.registrationBox);
			this.Controls.Add(this.contactBox);
			this.Controls.Add(this.loginGroup);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegisterALMELIX";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Register ALMELIX 2.0";
			this.loginGroup.ResumeLayout(false);
			this.contactBox.ResumeLayout(false);
			this.registrationBox.ResumeLayout(false);
			this.helpBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A single chained assignment sets Enabled on every contact field, notifyUpdates, comments
		/// and confirmPassword to the inverse of the checkbox. Username and password stay enabled
		/// because an existing account still needs them.
		/// </summary>
		private void previousRegistrations_CheckedChanged(object sender, System.EventArgs e)
		{
			title.Enabled = first.Enabled = last.Enabled = email.Enabled 
				= organization.Enabled = industry.Enabled = phone.Enabled 
				= address.Enabled = postal.Enabled = city.Enabled 
				= province.Enabled = country.Enabled = notifyUpdates.Enabled 
				= comments.Enabled = confirmPassword.Enabled 
				= !previousRegistrations.Checked;
		}

		/// <summary>
		/// Each hover handler overwrites the help panel text, and nothing restores the previous
		/// text when the mouse leaves.
		/// </summary>
		private void loginGroup_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "The login information is required if you would like to modify this information at a later date.  If you've previously registered with Zalvivex for any of our other products, simply enter your login information and check off the 'I've already registered with Zalvivex' box and your existing info will be used.";
		}

		private void contactBox_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "The only field that is required in this box is the e-mail field as that is necessary to confirm your registration.  If desired, you may also provide us with other contact details so that we can better serve you.";
		}

		private void registrationBox_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "If you would like to volunteer as a beta tester, please indicate your interest in the comment field.  This can also be used for any information you would like to relay that doesn't fit in the provided fields.";
		}

		private void registerButton_Click(object sender, System.EventArgs e)
		{
			// Checks only for empty text, so a value made of spaces passes. This runs before the
			// previous-registration branch, so both paths require username, password and email.
			if ( username.Text.Length == 0 ||
				password.Text.Length == 0 ||
				email.Text.Length == 0)
			{
				MessageBox.Show("You must fill out the username, password and email\nfields to complete this registration!", "Required Fields");
				return;
			}

			Username = username.Text;
			Password = password.Text;

			waitforConfirmation = !previousRegistrations.Checked;

			// The existing-account path skips the confirm-password comparison (that box is
			// disabled) and the server request.
			if ( previousRegistrations.Checked )
			{
				success = true;
				Close();
				return;
			}

			if (password.Text != confirmPassword.Text)
			{
				MessageBox.Show("The password and confirm password fields do not match!  Please\nverify that you have entered the correct password.", "Check Password");
				return;
			}

			// The form is hidden while the request blocks and is shown again on each failure path
			// below.
			Visible = false;			
			
			MessageBox.Show("Press OK to begin transmitting your settings.  Please note that this\nprocess may take a few moments so please be patient!", "Registration");

			// The two arrays run in parallel: request[i] names the field whose value is
			// value_list[i], so both need 16 entries in matching order.
			string[] request = new string[16];
			string[] value_list = new string[16];


			request[0] = "username"; request[1] = "password"; request[2] = "title"; request[3] = "firstname"; request[4] = "lastname"; request[5] = "email"; request[6] = "updates"; request[7] = "organization"; request[8] = "industry"; request[9] = "comments"; request[10] = "phone"; request[11] = "address"; request[12] = "pcode"; request[13] = "city"; request[14] = "province"; request[15] = "country";
			value_list[0] = username.Text; value_list[1] = password.Text; value_list[2] = title.Text; value_list[3] = first.Text; value_list[4] = last.Text; value_list[5] = email.Text; value_list[6] = notifyUpdates.Checked ? "y" : "n"; value_list[7] = organization.Text; 				
			
			// Maps the combo index to the short code sent to the server, so this order must match
			// the Items list in InitializeComponent. For example, index 4 ("Promotional") sends
			// "PR", and index 12 falls to the else branch as "Other".
			if ( industry.SelectedIndex == 0 )
				value_list[8] = "Newspaper";
			else if ( industry.SelectedIndex == 1 )
				value_list[8] = "Magazine";
			else if ( industry.SelectedIndex == 2 )
				value_list[8] = "Freelance";
			else if ( industry.SelectedIndex == 3 )
				value_list[8] = "Editorial";
			else if ( industry.SelectedIndex == 4 )
				value_list[8] = "PR";
			else if ( industry.SelectedIndex == 5 )
				value_list[8] = "Event";
			else if ( industry.SelectedIndex == 6 )
				value_list[8] = "Wedding";
			else if ( industry.SelectedIndex == 7 )
				value_list[8] = "Studio";
			else if ( industry.SelectedIndex == 8 )
				value_list[8] = "Commercial";
			else if ( industry.SelectedIndex == 9 )
				value_list[8] = "HardwareDev";
			else if ( industry.SelectedIndex == 10 )
				value_list[8] = "SoftwareDev";
			else if ( industry.SelectedIndex == 11 )
				value_list[8] = "Ammeteur";
			else 
				value_list[8] = "Other";

			value_list[9] = comments.Text; value_list[10] = phone.Text; value_list[11] = address.Text; value_list[12] = postal.Text; value_list[13] = city.Text; value_list[14] = province.Text; value_list[15] = country.Text;
			
			
			string result = null;

			
			
			try 
			{
				// Any exception thrown by the request is reported as an unreachable server, and
				// the form returns for another attempt.
				result = webTransact.Request(ServerSetting.url("https://registration.example/almelix20_automatic/registration/200register.php"),request,value_list);
			}
			catch
			{
				success = false;
				MessageBox.Show("Could not contact server.", "Registration Error");
				Visible = true;
				return;
			}
			
			// The reply is upper-cased before the prefix test, so "success" or "Success: …" both
			// count. Any other reply is shown to the user as a username conflict.
			if ( result.ToUpper().StartsWith("SUCCESS") )
				success = true;
			else
			{
				success = false;
				MessageBox.Show("The supplied username was already used, please select another one.", "Registration Error");
				Visible = true;
				return;
			}

			// Reached only after a success reply, so the caller sees success set to true.
			Close();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// Leaves success false; the button's DialogResult property supplies the Cancel result.
			Close();
		}

		private void privacyLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{							
			// Shows the policy text in a message box; nothing is opened or navigated.
			MessageBox.Show("This information will only be used for the internal purposes of this organization and will NOT be shared\nwith outside parties.  If you opted to recieve product updates, you will be contacted as soon as new\nversions become available - otherwise, the provided contact information will be used soully for private\ncommunication.\n\nIf, at any time, you want to be removed from this database, simply send an email requesting removal\nto support@registration.example containing your username and password.  Your personal information will\nthen be removed from our server as soon as possible.", "Privacy Policy");
		}
	}
}
