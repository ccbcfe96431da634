/*
 * Lets the user choose the network adapter for the virtual address named "default" and whether a
 * DHCP server runs on it, then creates or updates that entry and maps the adapter to it. The
 * constructor keeps the caller's list and finds any existing "default" entry. Load fills the
 * drop-down and preselects that entry's adapter and DHCP setting. A static mutex and field allow
 * only one such dialog at a time: a second one closes itself on load, and Closing frees the slot.
 * Save builds a new entry or changes the existing one, saves it, then saves the adapter mapping.
 */
namespace ftps_tray
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Threading;
	using System.Collections;
	using wt1c;
	using dhcps;
	using System.Net;
	using engine;

	public class virtualAddressSetup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label message;
		private System.Windows.Forms.Panel buttonPanel;
		private System.Windows.Forms.LinkLabel AdvancedLink;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.CheckBox dhcpEnable;
		private System.Windows.Forms.ComboBox adapterList;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds the caller's list object, so entries added here also appear in the caller's list.
		/// </summary>
		private ArrayList Virtuals;
		private virtualAddress defaultAddress = null;
		/// <summary>
		/// Stays empty until Load fills it; adapterList items are added in the same order, so a
		/// selected index is also an index into this array.
		/// </summary>
		private wt1c.network_adapter[] adapters = new wt1c.network_adapter[0];
		private static Mutex dialogLock = new Mutex();
		/// <summary>
		/// The dialog that currently holds the single-instance slot; read and written only while
		/// dialogLock is held.
		/// </summary>
		private static Form openDialog = null;

		public virtualAddressSetup(ref ArrayList virtuals)
		{
			InitializeComponent();
			// The link to the advanced window is shown only in the Professional edition.
			if(LicencingInfo.Edition != LicencingInfo.ALMELIXVersion.Professional)
			{
				this.AdvancedLink.Visible = false;
			}
			Virtuals = virtuals;
			foreach(virtualAddress v in Virtuals)
			{
				// If several entries are named "default", the last one found is used.
				if(v.Name == "default")
				{
					defaultAddress = v;
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.adapterList = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.message = new System.Windows.Forms.Label();
			this.dhcpEnable = new System.Windows.Forms.CheckBox();
			this.buttonPanel = new System.Windows.Forms.Panel();
			this.AdvancedLink = new System.Windows.Forms.LinkLabel();
			this.saveButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// adapterList
			// 
			this.adapterList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.adapterList.Location = new System.Drawing.Point(8, 80);
			this.adapterList.Name = "adapterList";
			this.adapterList.Size = new System.Drawing.Size(304, 21);
			this.adapterList.TabIndex = 0;
			this.adapterList.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.adapterList_HelpRequested);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(192, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Select Wireless Adapter:";
			// 
			// message
			// 
			this.message.Location = new System.Drawing.Point(8, 8);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(304, 56);
			this.message.TabIndex = 2;
			this.message.Text = "Please select the adapter that will be used by your wireless transmitter to conne" +
				"ct to this computer.  This adapter will be configured to simplify setup procedur" +
				"es.";
			// 
			// dhcpEnable
			// 
			this.dhcpEnable.Checked = true;
			this.dhcpEnable.CheckState = System.Windows.Forms.CheckState.Checked;
			this.dhcpEnable.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.dhcpEnable.Location = new System.Drawing.Point(24, 104);
			this.dhcpEnable.Name = "dhcpEnable";
			this.dhcpEnable.Size = new System.Drawing.Size(184, 24);
			this.dhcpEnable.TabIndex = 3;
			this.dhcpEnable.Text = "Enable DHCP Server";
			this.dhcpEnable.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.dhcpEnable_HelpRequested);
			// 
			// buttonPanel
			// 
			this.buttonPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonPanel.BackColor = System.Drawing.Color.Black;
			this.buttonPanel.Controls.Add(this.AdvancedLink);
			this.buttonPanel.Location = new System.Drawing.Point(0, 170);
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(320, 24);
			this.buttonPanel.TabIndex = 4;
			// 
			// AdvancedLink
			// 
			this.AdvancedLink.ActiveLinkColor = System.Drawing.Color.White;
			this.AdvancedLink.DisabledLinkColor = System.Drawing.Color.White;
			this.AdvancedLink.ForeColor = System.Drawing.Color.White;
			this.AdvancedLink.LinkColor = System.Drawing.Color.White;
			this.AdvancedLink.Location = new System.Drawing.Point(176, 4);
			this.AdvancedLink.Name = "AdvancedLink";
			this.AdvancedLink.Size = new System.Drawing.Size(136, 16);
			this.AdvancedLink.TabIndex = 0;
			this.AdvancedLink.TabStop = true;
			this.AdvancedLink.Text = "Configure other adapters";
			this.AdvancedLink.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.AdvancedLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AdvancedLink_LinkClicked);
			this.AdvancedLink.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AdvancedLink_HelpRequested);
			// 
			// saveButton
			// 
			this.saveButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.saveButton.Location = new System.Drawing.Point(208, 136);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(104, 23);
			this.saveButton.TabIndex = 5;
			this.saveButton.Text = "Save";
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			this.saveButton.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.saveButton_HelpRequested);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancelButton.Location = new System.Drawing.Point(128, 136);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// virtualAddressSetup
			// 
			this.AcceptButton = this.saveButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(320, 190);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.buttonPanel);
			this.Controls.Add(this.dhcpEnable);
			this.Controls.Add(this.message);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.adapterList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "virtualAddressSetup";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Configure Adapter";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.virtualAddressSetup_Closing);
			this.Load += new System.EventHandler(this.virtualAddressSetup_Load);
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void virtualAddressSetup_Load(object sender, System.EventArgs e)
		{
			dialogLock.WaitOne();
			// Another dialog already holds the slot, so this one closes and brings that one
			// forward instead.
			if(openDialog != null)
			{
				dialogLock.ReleaseMutex();
				this.Close();
				openDialog.BringToFront();
			}
			else
			{
				openDialog = this;
				dialogLock.ReleaseMutex();
				adapters = iphelper.getAdapters();
				foreach(network_adapter a in adapters)
				{
					adapterList.Items.Add(a.Description);
				}
				if(adapterList.Items.Count > 0)
					adapterList.SelectedIndex = 0;

				if(defaultAddress != null)
				{
					// There is no break, so the last adapter with a matching Index wins; if none
					// match, the first adapter stays selected.
					for(int i=0; i<adapters.Length; i++)
					{
						if(adapters[i].Index == defaultAddress.Adapter.Index)
							adapterList.SelectedIndex = i;
					}
					dhcpEnable.Checked = defaultAddress.dhcp;
				}
			}
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void virtualAddressSetup_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			dialogLock.WaitOne();
			// Only the dialog holding the slot clears it, so a duplicate that closes itself on
			// load leaves the first dialog registered.
			if(openDialog == this)
				openDialog = null;
			dialogLock.ReleaseMutex();
		}

		private void saveButton_Click(object sender, System.EventArgs e)
		{
			int index = 1;
			IPAddress testAddress;
			virtualList vl;
			network_adapter na;

			if(adapterList.SelectedIndex == -1)
			{
				MessageBox.Show("You must select an adapter from the list.","Please select an adapter!");
				return;
			}


			// Professional edition with a serial number other than ulong.MaxValue: uses the
			// station address from the licence with mask 255.0.0.0.
			if(defaultAddress == null && LicencingInfo.Edition == LicencingInfo.ALMELIXVersion.Professional && LicencingInfo.serialNumber != ulong.MaxValue)
			{
				defaultAddress = new virtualAddress("default", LicencingInfo.stationAddress, System.Net.IPAddress.Parse("255.0.0.0"), adapters[adapterList.SelectedIndex], this.dhcpEnable.Checked, true);
				Virtuals.Add(defaultAddress);
				defaultAddress.save();
			}
			else if(defaultAddress == null)
			{
				testAddress = IPAddress.Parse("169.254.0.1");
				while(iphelper.devicePresent(testAddress))
				{
					testAddress = IPAddress.Parse("169.254." + index/256 + "." + (index++)%256);
					if((index%256)==0 || (index%256)==255) { index++; }
					if(index == 1) { break; }
				}
				defaultAddress = new virtualAddress("default", testAddress, System.Net.IPAddress.Parse("255.255.0.0"), adapters[adapterList.SelectedIndex], this.dhcpEnable.Checked, true);
				Virtuals.Add(defaultAddress);
				defaultAddress.save();
			}
			else
			{
				// An existing entry is changed in place and commit is called before save; new
				// entries are only saved.
				defaultAddress.Adapter = adapters[adapterList.SelectedIndex];
				defaultAddress.dhcp = dhcpEnable.Checked;
				defaultAddress.commit();
				defaultAddress.save();
			}

			vl = new virtualList();
			na = adapters[adapterList.SelectedIndex];
			// Whether or not the adapter name is already a key, the result is a single mapping
			// from that name to "default".
			if(!vl.list.ContainsKey(na.Name))
			{
				vl.list.Add(na.Name, "default");
			}
			else
			{
				vl.list.Remove(na.Name);
				vl.list.Add(na.Name, "default");
			}
			vl.save();
			
			this.Close();
		}

		private void AdvancedLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The advanced window gets the same list; closing this dialog frees the slot, so the
			// setup dialog can be opened again later.
			new virtualAddressControl(ref Virtuals).Show();
			this.Close();
		}

		private void adapterList_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			MessageBox.Show("Use this field to select the network adapter that will primarilly be used\nfor your wireless transmitter to connect to the server.  This adapter will\nbe configured with a secondary IP address so that you do not need to\nadjust the network settings outside of ALMELIX.", "Select Adapter");		
		}

		private void dhcpEnable_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			MessageBox.Show("When checked off, ALMELIX will act as a DHCP server on this adapter.  This\nallows ALMELIX to automatically assign network settings to devices that appear\non the network.  If another DHCP server is present on this network, ALMELIX\nwill cede control to it by providing a delayed response.", "DHCP Enable");
		}

		private void AdvancedLink_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			MessageBox.Show("This link provides you with a more complex configuration window that will\nallow you to configure other network adapters like you do the primary one.\nAs such, you can create additional virtual addresses and DHCP servers for\nmore complex configurations.\n\nPlease note that this is an advanced option and should be left as-is unless\nyou have a specific reason to make use of it.", "Configure other Adapters");
		}


		private void saveButton_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			MessageBox.Show("Commit the settings that have been entered above.  Doing this will apply the\nnew configuration immediately as well as save these settings to disk.", "Save Settings");
		}
	}
}
