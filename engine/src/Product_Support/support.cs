/*
 * Builds a tagged text report of licence, network, DHCP client, profile and file details when the
 * dialog loads. It then posts that report, along with the user's e-mail, transmitter choice and
 * question, to the support server. Load fills one shared StringBuilder in a fixed order: software
 * and licence details, network adapters, DHCP clients, user profiles, then files by extension from
 * the current directory. Reading user profiles records each password in a table, and camera
 * profile contents later have those values replaced by numbered markers. The preview and send
 * handlers wrap the same report in an identical request header, so the preview matches what is
 * sent.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Net;
using System.IO;
using System.Net.Sockets;

namespace engine.Product_Support {
	/// <summary>
	/// The report, password map and marker counter are instance state filled during Load and read
	/// by the Details and Transmit handlers, so both handlers rely on Load having run first.
	/// </summary>
	public class productSupport : System.Windows.Forms.Form {
		private System.Windows.Forms.Label message;
		private System.Windows.Forms.Panel privacyBox;
		private System.Windows.Forms.Label privacyHead;
		private System.Windows.Forms.Label privacyNote;
		private System.Windows.Forms.TextBox request;
		private System.Windows.Forms.Button sendButton;
		private System.Windows.Forms.Button cancelButton;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.LinkLabel detailLink;

		/// <summary>
		/// Report body, built once during Load and reused unchanged by both the preview and the
		/// send handler.
		/// </summary>
		private StringBuilder sb = new StringBuilder();
		/// <summary>
		/// Maps each password value taken from a user profile to its marker number; keys are the
		/// raw values, so masking is an exact, case-sensitive text match.
		/// </summary>
		private Hashtable passwords = new Hashtable();
		/// <summary>
		/// Next marker number, shared across all profiles so each masked password gets a distinct
		/// number within one report.
		/// </summary>
		private long idCounter = 0;
		private System.Windows.Forms.TextBox emailAddress;
		private System.Windows.Forms.Label emailLabel;
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cameraType;
        private System.Windows.Forms.Label cameraTypeLabel;

		public productSupport() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Preselecting the first entry keeps SelectedItem non-null, so the Transmitter tag is
            // filled whenever the list has items.
            if (cameraType.Items.Count > 0) cameraType.SelectedIndex = 0; 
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
		private void InitializeComponent()
		{
			this.message = new System.Windows.Forms.Label();
			this.privacyBox = new System.Windows.Forms.Panel();
			this.detailLink = new System.Windows.Forms.LinkLabel();
			this.privacyNote = new System.Windows.Forms.Label();
			this.privacyHead = new System.Windows.Forms.Label();
			this.request = new System.Windows.Forms.TextBox();
			this.sendButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.emailAddress = new System.Windows.Forms.TextBox();
			this.emailLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
            this.cameraType = new System.Windows.Forms.ComboBox();
            this.cameraTypeLabel = new System.Windows.Forms.Label();
			this.privacyBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// message
			// 
			this.message.Location = new System.Drawing.Point(8, 8);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(456, 56);
			this.message.TabIndex = 0;
			this.message.Text = "This window allows you to request support from Zalvivex.  In addition to the mess" +
				"age you enter bellow, ALMELIX will also transmit the settings that are currently bei" +
				"ng used.  This allows support personnel to better understand the context of your" +
				" problem and help to get you up and running faster.";
			// 
			// privacyBox
			// 
			this.privacyBox.BackColor = System.Drawing.Color.Maroon;
			this.privacyBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.detailLink,
																					  this.privacyNote,
																					  this.privacyHead});
			this.privacyBox.Location = new System.Drawing.Point(0, 360);
			this.privacyBox.Name = "privacyBox";
			this.privacyBox.Size = new System.Drawing.Size(464, 96);
			this.privacyBox.TabIndex = 1;
			// 
			// detailLink
			// 
			this.detailLink.ActiveLinkColor = System.Drawing.Color.White;
			this.detailLink.DisabledLinkColor = System.Drawing.Color.White;
			this.detailLink.LinkColor = System.Drawing.Color.White;
			this.detailLink.Location = new System.Drawing.Point(416, 72);
			this.detailLink.Name = "detailLink";
			this.detailLink.Size = new System.Drawing.Size(40, 23);
			this.detailLink.TabIndex = 2;
			this.detailLink.TabStop = true;
			this.detailLink.Text = "Details";
			this.detailLink.VisitedLinkColor = System.Drawing.Color.White;
			this.detailLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.detailLink_LinkClicked);
			// 
			// privacyNote
			// 
			this.privacyNote.ForeColor = System.Drawing.Color.White;
			this.privacyNote.Location = new System.Drawing.Point(8, 24);
			this.privacyNote.Name = "privacyNote";
			this.privacyNote.Size = new System.Drawing.Size(456, 56);
			this.privacyNote.TabIndex = 1;
			this.privacyNote.Text = "This system will transmit the settings you have dialed into ALMELIX to Zalvivex\'s ser" +
				"vers so we can provide assistance in debugging your setup.  Some information (su" +
				"ch as passwords) will be scrambled before being transmitted for your privacy.  P" +
				"lease click the details link below to see a detailed list of information that w" +
				"ill be sent along with your request.";
			// 
			// privacyHead
			// 
			this.privacyHead.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.privacyHead.ForeColor = System.Drawing.Color.White;
			this.privacyHead.Location = new System.Drawing.Point(0, 8);
			this.privacyHead.Name = "privacyHead";
			this.privacyHead.Size = new System.Drawing.Size(100, 16);
			this.privacyHead.TabIndex = 0;
			this.privacyHead.Text = "Privacy Note:";
			// 
			// request
			// 
			this.request.Location = new System.Drawing.Point(8, 128);
			this.request.Multiline = true;
			this.request.Name = "request";
			this.request.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.request.Size = new System.Drawing.Size(440, 192);
			this.request.TabIndex = 2;
			this.request.Text = "";
			// 
			// sendButton
			// 
			this.sendButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.sendButton.Location = new System.Drawing.Point(320, 328);
			this.sendButton.Name = "sendButton";
			this.sendButton.Size = new System.Drawing.Size(128, 23);
			this.sendButton.TabIndex = 3;
			this.sendButton.Text = "Transmit Request";
			this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(240, 328);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// emailAddress
			// 
			this.emailAddress.Location = new System.Drawing.Point(8, 88);
			this.emailAddress.Name = "emailAddress";
			this.emailAddress.Size = new System.Drawing.Size(280, 20);
			this.emailAddress.TabIndex = 5;
			this.emailAddress.Text = "";
			// 
			// emailLabel
			// 
			this.emailLabel.Location = new System.Drawing.Point(8, 72);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(208, 16);
			this.emailLabel.TabIndex = 6;
			this.emailLabel.Text = "E-Mail Address (required for response):";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 112);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 7;
			this.label1.Text = "Question:";
			// 
			// cameraType
			// 
			this.cameraType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cameraType.Items.AddRange(new object[] {
                                                            "Nikon WT-2/2A",
                                                            "Nikon WT-1/1A", 
                                                            "Canon WFT-E1/1A",
                                                            "BellaVik",
                                                            "Other Transmitter",
                                                            "Other Computer"});
			this.cameraType.Location = new System.Drawing.Point(296, 88);
			this.cameraType.Name = "cameraType";
			this.cameraType.Size = new System.Drawing.Size(152, 21);
			this.cameraType.TabIndex = 8;
			// 
			// cameraTypeLabel
			// 
			this.cameraTypeLabel.Location = new System.Drawing.Point(296, 72);
			this.cameraTypeLabel.Name = "cameraTypeLabel";
			this.cameraTypeLabel.Size = new System.Drawing.Size(100, 16);
			this.cameraTypeLabel.TabIndex = 9;
			this.cameraTypeLabel.Text = "Transmitter:";
			// 
			// productSupport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(458, 454);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																			  this.cameraTypeLabel,
																			  this.cameraType,
																			  this.label1,
																			  this.emailLabel,
																			  this.emailAddress,
																			  this.cancelButton,
																			  this.sendButton,
																			  this.request,
																			  this.privacyBox,
																			  this.message});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "productSupport";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Request Support";
			this.Load += new System.EventHandler(this.productSupport_Load);
			this.privacyBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void productSupport_Load(object sender, System.EventArgs e) {
			appendInfo();
			appendAdapters();
			appendClients();
			// appendUsers must run before the camera profile pass below, because only it fills the
			// passwords table that removePasswords consults; with the order swapped, profiles
			// would go out unmasked.
			appendUsers();
			appendType("*.vir","Managed Adapters", false);
			appendType("*.cfg", "Configuration Files", false);
			// Only this pass passes true, so only camera profile contents go through
			// removePasswords.
			appendType("*.WT1", "Camera Profiles", true);
            appendType("*.log", "Log Files", false);
		}

		private void appendInfo() {
			sb.Append("<Info>\r\n<Software>\r\n<Package>ALMELIX</Package>\r\n<Licence>"+LicencingInfo.Edition.ToString()+"</Licence>\r\n<Version><Major>"+RevisionInfo.major.ToString()+"</Major><Minor>"+RevisionInfo.minor.ToString()+"</Minor><Build>"+RevisionInfo.build.ToString()+"</Build></Version>\r\n</Software>\r\n");
			sb.Append("<Owner>" + LicencingInfo.firstName + " " + LicencingInfo.lastName + " ("+LicencingInfo.company+")</Owner>\r\n");
			sb.Append("<Product Key>" + LicencingInfo.productKey + "</Product Key>\r\n");
			sb.Append("<Serial Number>" + LicencingInfo.serialNumber.ToString() + "</Serial Number>\r\n");
			sb.Append("<Expiry>" + LicencingInfo.Expiry.ToLongDateString() + " " + LicencingInfo.Expiry.ToLongTimeString() + "</Expiry>\r\n");

			// A serial of ulong.MaxValue is the case the send handler reports as DEMO; activation
			// keys are added for any other serial, or for the Professional edition regardless of
			// serial.
			if (LicencingInfo.Edition == LicencingInfo.ALMELIXVersion.Professional || LicencingInfo.serialNumber != ulong.MaxValue) {
				engine.KeyGen.Win2K_ActivationCode act = new engine.KeyGen.Win2K_ActivationCode();
				act.generateActivationKey();
				sb.Append("<AKey>" + act.getKeyString() +"</AKey>\r\n");
				// getKeyString is read again after getActivationKey, and the second key is written
				// only when that call returns true.
				if (act.getActivationKey())
					sb.Append("<AKey2>"+act.getKeyString()+"</AKey2>\r\n");
			}

			sb.Append("<Platform>" + Environment.OSVersion.Platform.ToString() + " v" + Environment.OSVersion.Version.ToString()+"</Platform>\r\n");
			// Every later file search uses the relative path ".", so this names the folder whose
			// files are attached.
			sb.Append("<Location>" + System.IO.Directory.GetCurrentDirectory() + "</Location>\r\n</Info>\r\n\r\n");
		}

		private void appendAdapters() {
			// Each gateway, DHCP server and DNS server below also triggers an RTT and hop count
			// lookup while the form loads, so the dialog appears only after those calls return.
			wt1c.network_adapter[] adapters = wt1c.iphelper.getAdapters();
			sb.Append("<Network Adapters>\r\n");

			foreach (wt1c.network_adapter adapter in adapters) {
				sb.Append("<Adapter>\r\n<Description>"+adapter.Description+"</Description>\r\n");
				sb.Append("<Name>"+adapter.Name+"</Name>\r\n");
				sb.Append("<MAC>"+(string)adapter.Mac+"</MAC>\r\n");

				foreach (wt1c.IP_Interface ip in adapter.Addresses)
					sb.Append("<IP><Address>" + ip.address + "</Address><Subnet>" + ip.subnet + "</Subnet></IP>\r\n");
				
				foreach (wt1c.IP_Interface gateway in adapter.Gateways)
					sb.Append("<Gateway><Address>" + gateway.address + "</Address><RTT>" + wt1c.iphelper.getrtt(gateway.address) + "ms</RTT><Hops>"+wt1c.iphelper.gethopcount(gateway.address)+"</Hops></Gateway>\r\n");

				foreach (wt1c.IP_Interface dhcp in adapter.DHCPServer)
					sb.Append("<DHCP Server><Address>" + dhcp.address + "</Address><RTT>" + wt1c.iphelper.getrtt(dhcp.address) + "ms</RTT><Hops>" + wt1c.iphelper.gethopcount(dhcp.address) + "</Hops></DHCP Server>\r\n");

				// Only the date part of the lease expiry is written.
				sb.Append("<DHCP Lease>" + adapter.LeaseExpires.ToLongDateString() + "</DHCP Lease>\r\n</Adapter>\r\n");
			}

			wt1c.fixedinfo info = wt1c.iphelper.getFixedInfo();
			sb.Append("<Fixed Info>\r\n");

			foreach (IPAddress server in info.DnsServers)
				sb.Append("<DNS><Address>" + server.ToString() + "</Address><RTT>" + wt1c.iphelper.getrtt(server) + "ms</RTT><Hops>" + wt1c.iphelper.gethopcount(server) + "</Hops></DNS>\r\n");

			sb.Append("<Domain Name>" + info.DomainName + "</Domain Name>\r\n");
			sb.Append("<Host Name>" + info.HostName + "</Host Name>\r\n</Fixed Info>\r\n");
			sb.Append("</Network Adapters>\r\n\r\n");

		}

		private void appendClients() {
			try {
				// Any failure reading the DHCP client table is swallowed so the remaining sections
				// still get built.
				Hashtable clients = Licencing.network.getDDHCPTable();
				sb.Append("<DHCP Clients>\r\n");

				foreach (System.Net.IPAddress address in clients.Keys) {
					byte[] mac = (byte[]) clients[address];
					string mac_string = "";

					// Bytes become two-digit upper-case hex joined by colons with no trailing
					// colon: bytes 0x00, 0x1A, 0xFF give 00:1A:FF, and an empty array gives an
					// empty string.
					for (int i=0; i<mac.Length; i++)
						if (i<mac.Length-1)
							mac_string += mac[i].ToString("X2") + ":";
						else mac_string += mac[i].ToString("X2");
				
					sb.Append("<Client><Address>" + address.ToString() + "</Address><MAC>" + mac_string + "</MAC></Client>\r\n");
				}
				sb.Append("</DHCP Clients>\r\n\r\n");
			}
			catch { }
		}

		/// <summary>
		/// Wraps each matching file from the current directory in File, Filename and Contents tags;
		/// if opening or reading throws, the empty catch moves on to the next file.
		/// </summary>
		private void appendType(string filter, string header, bool removePassword) {
			string[] files = Directory.GetFiles(".", filter);
			sb.Append("<" + header + ">\r\n");

			foreach (string file in files) {
				try {
					StreamReader reader = new StreamReader(file);

					sb.Append("<File><Filename>" + file + "</Filename>\r\n<Contents>\r\n");

					if (removePassword)
						sb.Append(removePasswords(reader.ReadToEnd()));
					else sb.Append(reader.ReadToEnd());

					reader.Close();
					sb.Append("</Contents>\r\n</File>\r\n");
				}
				catch { }
			}
			sb.Append("</" + header + ">\r\n\r\n");
		}

		/// <summary>
		/// Copies user profiles line by line, replacing each password line with a numbered marker
		/// and recording the value for later masking. Example: Password=abc1 stores abc1 under the
		/// current counter, say 0, and writes password=**0**. The prefix test ignores case, but the
		/// stored value keeps its case.
		/// </summary>
		private void appendUsers() {
			string[] profileList = Directory.GetFiles(".", "*.usr");

			sb.Append("<User Profiles>\r\n");

			foreach (string profile in profileList) {
				StreamReader reader = null;
				try {
					reader = new StreamReader(profile);
					sb.Append("<File><Filename>" + profile + "</Filename>\r\n<Contents>\r\n");

					string str;

					while ((str = reader.ReadLine()) != null) {
						// Requiring length above 9 means at least one character must follow the
						// nine-character prefix, so a bare password= line is copied unchanged and
						// adds no entry.
						if (str.ToLower().StartsWith("password=") && str.Length > 9) {
							if (!passwords.ContainsKey(str.Substring(9)))
								passwords.Add(str.Substring(9), idCounter);
							sb.Append("password=**"+idCounter.ToString()+"**\r\n");
							idCounter++;
						}
						else sb.Append(str + "\r\n");
					}

					reader.Close();
					sb.Append("</Contents>\r\n</File>\r\n");
				}
				catch {
					if (reader != null)
						reader.Close();
				}
			}

			sb.Append("</User Profiles>\r\n\r\n");
		}

		/// <summary>
		/// Replaces every occurrence of each recorded password with its marker, one key at a time.
		/// Example: with abc1 mapped to 0, key=abc1 becomes key=**0**. With an empty table the
		/// input comes back unchanged.
		/// </summary>
		private string removePasswords(string input) {
			string result = input;

			foreach (string str in passwords.Keys)
				result = result.Replace(str, "**" + ((long)passwords[str]).ToString() + "**");

			return result;
		}

		private void detailLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			// Builds the same request wrapper as sendButton_Click; the two expressions must stay
			// identical for the preview to match the transmitted text.
			string comment = "<Request>\r\n<EMail>" + emailAddress.Text + "</EMail>\r\n<Transmitter>" + (string)cameraType.SelectedItem +
				"</Transmitter>\r\n<Message>\r\n" + this.request.Text + "</Message>\r\n</Request>\r\n\r\n<Configuration>\r\n" + sb.ToString() + "\r\n</Configuration>";
			supportDisclosure sd = new supportDisclosure(comment);
			// ShowDialog blocks until the preview closes; nothing from it flows back into the
			// request.
			sd.ShowDialog();
		}

		private void cancelButton_Click(object sender, System.EventArgs e) {
			// Closes without sending, and the collected report goes with the form.
			Close();
		}

		private void sendButton_Click(object sender, System.EventArgs e) {
			this.Cursor = Cursors.WaitCursor;
			string comment, serial_string;
			byte[] postData;
			bool success;

            comment = "<Request>\r\n<EMail>" + emailAddress.Text + "</EMail>\r\n<Transmitter>" + (string)cameraType.SelectedItem +
				"</Transmitter>\r\n<Message>\r\n" + this.request.Text + "</Message>\r\n</Request>\r\n\r\n<Configuration>\r\n" + sb.ToString() + "\r\n</Configuration>";

			// grab the serial number and build the client string.
			if (LicencingInfo.serialNumber != ulong.MaxValue)
				serial_string = LicencingInfo.serialNumber.ToString();
			else serial_string = " DEMO";

			// Field names and values are passed as parallel arrays to encodeParameters, and its
			// result is sent as UTF-8 bytes.
			postData = System.Text.Encoding.UTF8.GetBytes(
                wt1c.BellaVik.webhelper.encodeParameters(
                    new string [] {"serialNumber", "message"}, 
                    new string [] {serial_string, comment }) );

			success = false;

			// try to send this information the support servers as a POST request.
			WebRequest request = null;
			Stream submit = null;
			WebResponse result = null;
			StreamReader reader = null;

			try {
				request = WebRequest.Create(ServerSetting.url("https://www.zalvivex.com/almelix20_automatic/support.php"));
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				// The extra byte accounts for the newline written after the body; the declared
				// length and the bytes written must agree.
				request.ContentLength = postData.Length + 1;

				submit = request.GetRequestStream();
                submit.Write(postData, 0, postData.Length);
                submit.WriteByte((byte) '\n');
				submit.Close();

				result = request.GetResponse();

				reader = new StreamReader(result.GetResponseStream(), System.Text.Encoding.ASCII);
				// Only a response body equal to Success counts as delivered; any other text,
				// including an empty body, shows the retry message.
				if (reader.ReadToEnd().CompareTo("Success") == 0) {
					MessageBox.Show("Your support request has been sent successfully!  We will\nget back to you as soon as possible.", "Success!");
					success = true;
				}
				else MessageBox.Show("The server could not deliver your message, please try again.", "Error");

			} catch (UriFormatException) {
				MessageBox.Show("The system could not connect to the server's URL!", "Error");
			} catch (System.Net.WebException ex) {
				// Each listed WebException status gets its own message; any other status gets the
				// generic one.
				if (ex.Status == WebExceptionStatus.ProtocolError)
					MessageBox.Show("Server returned an error code!", "Error");
				else if (ex.Status == WebExceptionStatus.NameResolutionFailure)
					MessageBox.Show("Could not resolve domain name.", "Error");
				else if (ex.Status == WebExceptionStatus.ConnectFailure)
					MessageBox.Show("Could not connect to server.", "Error");
				else if (ex.Status == WebExceptionStatus.Timeout)
					MessageBox.Show("Request timed out, could not connect to server.", "Error");
				else MessageBox.Show("Could not connect to server!", "Error");
			} catch(Exception) {
				MessageBox.Show("ALMELIX Experienced an error connecting to the server!");
			} finally {
				// result is non-null only when GetResponse succeeded, so that is the only case
				// that closes it here.
				if (result != null)
					result.Close();
			}

			// Every exception is caught above, so the wait cursor is restored on every path.
			this.Cursor = Cursors.Default;
			
			// After a failure the dialog stays open, so the user can retry with the entered text
			// intact.
			if (success) Close();
		}
        	
	}

    /// <summary>
    /// Modal dialog displayed when the user presses details on the warning
    /// dialog before requesting support.
    /// </summary>
	public class supportDisclosure : System.Windows.Forms.Form {
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.Label message;
		private System.Windows.Forms.TextBox information;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The full request text appears in a read-only, non-wrapping box with both scroll bars.
		/// </summary>
		public supportDisclosure(string info) {
			InitializeComponent();
			information.Text = info;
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
		private void InitializeComponent()
		{
			this.closeButton = new System.Windows.Forms.Button();
			this.message = new System.Windows.Forms.Label();
			this.information = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.closeButton.Location = new System.Drawing.Point(352, 368);
			this.closeButton.Name = "closeButton";
			this.closeButton.TabIndex = 1;
			this.closeButton.Text = "Close";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// message
			// 
			this.message.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.message.Location = new System.Drawing.Point(8, 8);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(416, 40);
			this.message.TabIndex = 2;
			this.message.Text = "The following information will be transmitted to Zalvivex when you send in your s" +
				"upport request.  It provides our support staff with detailed information about y" +
				"our setup and helps us to isolate your problem quickly.";
			// 
			// information
			// 
			this.information.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.information.Location = new System.Drawing.Point(8, 56);
			this.information.Multiline = true;
			this.information.Name = "information";
			this.information.ReadOnly = true;
			this.information.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.information.Size = new System.Drawing.Size(416, 304);
			this.information.TabIndex = 3;
			this.information.Text = "";
			this.information.WordWrap = false;
			// 
			// supportDisclosure
			// 
			this.AcceptButton = this.closeButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(432, 396);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.message,
																		  this.closeButton,
																		  this.information});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "supportDisclosure";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Support Information";
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Enter also triggers this handler because closeButton is the form's AcceptButton.
        /// </summary>
        private void closeButton_Click(object sender, System.EventArgs e) {
			Close();
		}
	}
}
