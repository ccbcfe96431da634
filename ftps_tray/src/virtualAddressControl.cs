/*
 * Lets the user pick a network adapter and attach an extra managed IP address to it, with a subnet
 * mask and an optional DHCP server, or remove that management. A static mutex and a static slot
 * keep only one of these dialogs open at a time. On load the adapters come from iphelper.
 * managedAdapters maps adapter names to virtual address names, which are then looked up in the
 * virtuals list the caller passes in. Apply creates, updates or deletes virtualAddress entries and
 * keeps the map and the list in step, and the map is saved when the dialog closes.
 */
using System;
using System.Net;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using dhcps;
using wt1c;
using engine;

namespace ftps_tray {
	/// <summary>
	/// Summary description for virtualAddressControl.
	/// </summary>
	public class virtualAddressControl : System.Windows.Forms.Form {
		#region Members
		/// <summary>
		/// Shared by every instance: openDialog holds the dialog that owns the screen, and
		/// dialogLock guards reads and writes of it.
		/// </summary>
		private static Mutex dialogLock = new Mutex();
		private static Form openDialog = null;

		private System.Windows.Forms.ComboBox adapterList;
		private System.Windows.Forms.GroupBox adapterBox;
		private System.Windows.Forms.GroupBox settingsBox;
		private System.Windows.Forms.Label subnetLabel, addressLabel;
		private System.Windows.Forms.TextBox subnet, address;
		private System.Windows.Forms.GroupBox helpBox;
		private System.Windows.Forms.Button applyButton;
		private System.Windows.Forms.Button autoConfigureButton;
		private System.Windows.Forms.Label help;
		private System.Windows.Forms.Button doneButton;
		/// <summary>
		/// The caller's own list, so entries added or removed here are seen by the caller as well.
		/// </summary>
		private System.Collections.ArrayList virtuals;
		private System.Windows.Forms.CheckBox manageAdapter, dhcpEnable;
		private System.Windows.Forms.LinkLabel helpLink;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// currentAddress is the virtual entry behind the selected adapter, or null if that adapter
		/// is unmanaged. adapters is indexed in the same order as adapterList's items, and
		/// managedAdapters maps an adapter Name to a virtual address Name.
		/// </summary>
		private virtualAddress currentAddress = null;
		private wt1c.network_adapter[] adapters = null;
		private wt1c.network_adapter currentAdapter = null;
		private wt1c.virtualList managedAdapters = new wt1c.virtualList();
		#endregion
		public virtualAddressControl ( ref ArrayList Virtuals ) {
			InitializeComponent();
			virtuals = Virtuals;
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
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(virtualAddressControl));
			this.adapterBox = new System.Windows.Forms.GroupBox();
			this.manageAdapter = new System.Windows.Forms.CheckBox();
			this.adapterList = new System.Windows.Forms.ComboBox();
			this.settingsBox = new System.Windows.Forms.GroupBox();
			this.autoConfigureButton = new System.Windows.Forms.Button();
			this.address = new System.Windows.Forms.TextBox();
			this.addressLabel = new System.Windows.Forms.Label();
			this.subnetLabel = new System.Windows.Forms.Label();
			this.subnet = new System.Windows.Forms.TextBox();
			this.dhcpEnable = new System.Windows.Forms.CheckBox();
			this.applyButton = new System.Windows.Forms.Button();
			this.helpBox = new System.Windows.Forms.GroupBox();
			this.help = new System.Windows.Forms.Label();
			this.doneButton = new System.Windows.Forms.Button();
			this.helpLink = new System.Windows.Forms.LinkLabel();
			this.adapterBox.SuspendLayout();
			this.settingsBox.SuspendLayout();
			this.helpBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// adapterBox
			// 
			this.adapterBox.Controls.Add(this.manageAdapter);
			this.adapterBox.Controls.Add(this.adapterList);
			this.adapterBox.Location = new System.Drawing.Point(0, 0);
			this.adapterBox.Name = "adapterBox";
			this.adapterBox.Size = new System.Drawing.Size(296, 72);
			this.adapterBox.TabIndex = 0;
			this.adapterBox.TabStop = false;
			this.adapterBox.Text = "Select Adapter";
			// 
			// manageAdapter
			// 
			this.manageAdapter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.manageAdapter.Location = new System.Drawing.Point(24, 40);
			this.manageAdapter.Name = "manageAdapter";
			this.manageAdapter.Size = new System.Drawing.Size(184, 24);
			this.manageAdapter.TabIndex = 1;
			this.manageAdapter.Text = "Manage this adapter.";
			this.manageAdapter.MouseHover += new System.EventHandler(this.hoverhelp);
			this.manageAdapter.CheckedChanged += new System.EventHandler(this.manageAdapter_CheckedChanged);
			// 
			// adapterList
			// 
			this.adapterList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.adapterList.Location = new System.Drawing.Point(8, 16);
			this.adapterList.Name = "adapterList";
			this.adapterList.Size = new System.Drawing.Size(280, 21);
			this.adapterList.TabIndex = 0;
			this.adapterList.MouseHover += new System.EventHandler(this.hoverhelp);
			this.adapterList.SelectedIndexChanged += new System.EventHandler(this.adapterList_SelectedIndexChanged);
			// 
			// settingsBox
			// 
			this.settingsBox.Controls.Add(this.autoConfigureButton);
			this.settingsBox.Controls.Add(this.address);
			this.settingsBox.Controls.Add(this.addressLabel);
			this.settingsBox.Controls.Add(this.subnetLabel);
			this.settingsBox.Controls.Add(this.subnet);
			this.settingsBox.Controls.Add(this.dhcpEnable);
			this.settingsBox.Controls.Add(this.applyButton);
			this.settingsBox.Location = new System.Drawing.Point(0, 72);
			this.settingsBox.Name = "settingsBox";
			this.settingsBox.Size = new System.Drawing.Size(296, 136);
			this.settingsBox.TabIndex = 1;
			this.settingsBox.TabStop = false;
			this.settingsBox.Text = "Settings";
			// 
			// autoConfigureButton
			// 
			this.autoConfigureButton.Enabled = false;
			this.autoConfigureButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.autoConfigureButton.Location = new System.Drawing.Point(40, 104);
			this.autoConfigureButton.Name = "autoConfigureButton";
			this.autoConfigureButton.Size = new System.Drawing.Size(104, 23);
			this.autoConfigureButton.TabIndex = 12;
			this.autoConfigureButton.Text = "Autoconfigure";
			this.autoConfigureButton.Click += new System.EventHandler(this.autoConfigureButton_Click);
			this.autoConfigureButton.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// address
			// 
			this.address.Enabled = false;
			this.address.Location = new System.Drawing.Point(112, 24);
			this.address.Name = "address";
			this.address.Size = new System.Drawing.Size(152, 20);
			this.address.TabIndex = 6;
			this.address.Text = "";
			this.address.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// addressLabel
			// 
			this.addressLabel.Location = new System.Drawing.Point(8, 28);
			this.addressLabel.Name = "addressLabel";
			this.addressLabel.Size = new System.Drawing.Size(72, 16);
			this.addressLabel.TabIndex = 7;
			this.addressLabel.Text = "IP Address:";
			// 
			// subnetLabel
			// 
			this.subnetLabel.Location = new System.Drawing.Point(8, 52);
			this.subnetLabel.Name = "subnetLabel";
			this.subnetLabel.Size = new System.Drawing.Size(96, 16);
			this.subnetLabel.TabIndex = 8;
			this.subnetLabel.Text = "Subnet Mask:";
			// 
			// subnet
			// 
			this.subnet.Enabled = false;
			this.subnet.Location = new System.Drawing.Point(112, 48);
			this.subnet.Name = "subnet";
			this.subnet.Size = new System.Drawing.Size(152, 20);
			this.subnet.TabIndex = 9;
			this.subnet.Text = "";
			this.subnet.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// dhcpEnable
			// 
			this.dhcpEnable.Enabled = false;
			this.dhcpEnable.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.dhcpEnable.Location = new System.Drawing.Point(24, 72);
			this.dhcpEnable.Name = "dhcpEnable";
			this.dhcpEnable.Size = new System.Drawing.Size(240, 16);
			this.dhcpEnable.TabIndex = 10;
			this.dhcpEnable.Text = "Enable DHCP server on this adapter.";
			this.dhcpEnable.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// applyButton
			// 
			this.applyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.applyButton.Location = new System.Drawing.Point(152, 104);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new System.Drawing.Size(104, 23);
			this.applyButton.TabIndex = 11;
			this.applyButton.Text = "Apply";
			this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
			this.applyButton.MouseHover += new System.EventHandler(this.hoverhelp);
			// 
			// helpBox
			// 
			this.helpBox.Controls.Add(this.help);
			this.helpBox.Location = new System.Drawing.Point(0, 208);
			this.helpBox.Name = "helpBox";
			this.helpBox.Size = new System.Drawing.Size(296, 128);
			this.helpBox.TabIndex = 2;
			this.helpBox.TabStop = false;
			this.helpBox.Text = "Help";
			// 
			// help
			// 
			this.help.Location = new System.Drawing.Point(8, 16);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(280, 104);
			this.help.TabIndex = 0;
			this.help.Text = "Hover your mouse over any of the above controls to get a detailed description of " +
				"its operation in this panel.";
			// 
			// doneButton
			// 
			this.doneButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.doneButton.Location = new System.Drawing.Point(216, 344);
			this.doneButton.Name = "doneButton";
			this.doneButton.TabIndex = 3;
			this.doneButton.Text = "Done";
			this.doneButton.Click += new System.EventHandler(this.doneButton_Click);
			// 
			// helpLink
			// 
			this.helpLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.helpLink.LinkColor = System.Drawing.Color.Black;
			this.helpLink.Location = new System.Drawing.Point(0, 336);
			this.helpLink.Name = "helpLink";
			this.helpLink.Size = new System.Drawing.Size(100, 16);
			this.helpLink.TabIndex = 4;
			this.helpLink.TabStop = true;
			this.helpLink.Text = "What is this?";
			this.helpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpLink_LinkClicked);
			// 
			// virtualAddressControl
			// 
			this.AcceptButton = this.doneButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 370);
			this.Controls.Add(this.helpLink);
			this.Controls.Add(this.doneButton);
			this.Controls.Add(this.helpBox);
			this.Controls.Add(this.settingsBox);
			this.Controls.Add(this.adapterBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "virtualAddressControl";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Configure Adapters";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.virtualAddressControl_Closing);
			this.Load += new System.EventHandler(this.virtualAddressControl_Load);
			this.adapterBox.ResumeLayout(false);
			this.settingsBox.ResumeLayout(false);
			this.helpBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event handling
		private void virtualAddressControl_Load(object sender, System.EventArgs e)
		{
			// If another dialog is already registered, this one closes itself and raises the
			// existing one. The mutex is released before Close so the Closing handler can take it
			// again.
			dialogLock.WaitOne();
			if ( openDialog != null ) {
				dialogLock.ReleaseMutex();
				Close();
				openDialog.BringToFront();
				return;
			} else
				openDialog = this;
			dialogLock.ReleaseMutex();
			// Items are added in array order, so a combo box index can be used directly as an
			// index into adapters.
			adapters = wt1c.iphelper.getAdapters();
			foreach ( wt1c.network_adapter adapter in adapters )
				adapterList.Items.Add(adapter.Description);
			if ( adapterList.Items.Count != 0 )
				adapterList.SelectedIndex = 0;
		}

		private void loadSettings ( virtualAddress vAdapter ) {
			currentAddress = vAdapter;
			address.Text = vAdapter.Address.ToString();
			subnet.Text = vAdapter.Subnet.ToString();
			dhcpEnable.Checked = vAdapter.dhcp;
		}

		/// <summary>
		/// Matches by Name against the shared list. If nothing matches, the fields and
		/// currentAddress are left as they were.
		/// </summary>
		private void loadSettings ( string vName ) {
			foreach ( virtualAddress vAdapter in virtuals )
				if ( vAdapter.Name == vName ) {
					loadSettings(vAdapter);
					break;
				}
		}

		private void autoConfigure () {
			autoConfigure(true);
		}

		/// <summary>
		/// Suggests an address and only fills the text boxes; nothing is applied until Apply is
		/// pressed. When verbose is false, failures return silently.
		/// </summary>
		private void autoConfigure ( bool verbose ) {
			if ( currentAdapter == null ) {
				if ( verbose )
					MessageBox.Show("You must select an adapter from the list for autoconfiguration to work.","No Adapter Selected!");
				return;
			}
			if ( currentAddress != null && currentAddress.Name == "default" ) {
				int subAddr = 1;
				System.Net.IPAddress newAddr = System.Net.IPAddress.Parse("169.254.0.1");
				while ( iphelper.devicePresent(newAddr) ) {
					// The counter's high byte becomes the third octet and its low byte the fourth,
					// so a subAddr of 300 gives 169.254.1.44.
					newAddr = System.Net.IPAddress.Parse("169.254." + (subAddr/256) + "." + subAddr++ % 256);
					if ( subAddr % 256 == 0 || subAddr % 256 == 255 )
						subAddr++;
					if ( subAddr == 1 ) {
						if ( verbose )
							MessageBox.Show("All addresses on the 169.254.0.0 subnet are in use!","All Addresses Used!");
						return;
					}
				}
				address.Text = newAddr.ToString();
				subnet.Text = "255.255.0.0";
				dhcpEnable.Checked = true;
				return;
			}
			int subnetAddr = 64;
			System.Net.IPAddress testAddr = System.Net.IPAddress.Parse("192.168." + subnetAddr + ".1");
			System.Net.IPAddress testMask = System.Net.IPAddress.Parse("255.255.255.0");
			while ( iphelper.isSubnetUsed(testAddr,testMask,currentAdapter) ) {
				testAddr = System.Net.IPAddress.Parse("192.168." + ++subnetAddr + ".1");
				if ( subnetAddr == 64 ) {
					if ( verbose )
						MessageBox.Show("Please remove some bindings to allow this system to function!","All Subnets Used!");
					return;
				}
			}
			// Within the chosen subnet, tries .1 and then .2 through .254. When deviceAddr reaches
			// 255 it is reset to 1, which ends the search as "all used".
			int deviceAddr = 2;
			while ( iphelper.devicePresent(testAddr) ) {
				testAddr = System.Net.IPAddress.Parse("192.168." + subnetAddr + "." + deviceAddr++);
				if ( deviceAddr == 255 )
					deviceAddr = 1;
				if ( deviceAddr == 1 ) {
					if ( verbose )
						MessageBox.Show("All addresses on the 192.168." + subnetAddr + ".0 subnet are currently in use!","All Addresses Used!");
					return;
				}
			}
			address.Text = testAddr.ToString();
			subnet.Text = testMask.ToString();
			// DHCP is offered only when the adapter does not already get its address by DHCP.
			dhcpEnable.Checked = !currentAdapter.DHCPEnabled;
		}

		private void adapterList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( adapterList.SelectedIndex != -1 ) {
				if ( !manageAdapter.Enabled )
					manageAdapter.Enabled = true;
				// Safe to index because SelectedIndex is not -1 here and the items mirror
				// adapters.
				currentAdapter = adapters[adapterList.SelectedIndex];
				string managed = null;
				// A map hit means the adapter is managed; its virtual entry is then looked up by
				// name. Setting Checked fires manageAdapter_CheckedChanged.
				if ( managedAdapters.list.ContainsKey(currentAdapter.Name) )
					managed = (string)managedAdapters.list[currentAdapter.Name];
				if ( managed == null ) {
					currentAddress = null;
					manageAdapter.Checked = false;
				} else {
					manageAdapter.Checked = true;
					loadSettings(managed);
				}
			} else {
				currentAdapter = null;
				manageAdapter.Checked = false;
				manageAdapter.Enabled = false;
			}
		}

		private void manageAdapter_CheckedChanged(object sender, System.EventArgs e)
		{
			// The edit controls follow the checkbox.
			address.Enabled = subnet.Enabled = dhcpEnable.Enabled = autoConfigureButton.Enabled = manageAdapter.Checked;
			// For an adapter with no entry, a quiet suggestion is filled in so the fields are not
			// left blank.
			if ( currentAddress == null )
				autoConfigure(false);
		}

		private void applyButton_Click(object sender, System.EventArgs e)
		{
			if ( currentAdapter == null ) {
				MessageBox.Show("Please select an adapter from the list prior to applying the settings!","No Adapter Selected!");
				return;
			}
			// Unchecking a managed adapter removes it from the map and the list and deletes the
			// entry. The "default" entry needs a Yes to the warning first.
			if ( !manageAdapter.Checked && currentAddress != null ) {
				if ( currentAddress.Name == "default" && MessageBox.Show("You have instructed the system to disable management of the default wireless adapter - are you sure you want to continue?","Warning!",MessageBoxButtons.YesNo) == DialogResult.No )
					return;
				network_adapter testAdapter = adapters[adapterList.SelectedIndex];
				if ( managedAdapters.list.ContainsKey(testAdapter.Name) )
					managedAdapters.list.Remove(testAdapter.Name);
				if ( virtuals.Contains(currentAddress) )
					virtuals.Remove(currentAddress);
				currentAddress.delete();
				currentAddress = null;
				MessageBox.Show("Management of the selected adapter has successfully been disabled!","Management Disabled");
			} else {
				// IPAddress.Parse throws a FormatException on text that is not a valid address,
				// which is reported and nothing is applied. If the box is unchecked and nothing is
				// managed, only this validation and the subnet check run.
				System.Net.IPAddress testAddr, testMask;
				try {
					testAddr = System.Net.IPAddress.Parse(address.Text);
					testMask = System.Net.IPAddress.Parse(subnet.Text);
				} catch ( FormatException ) {
					MessageBox.Show("Please enter a valid IP Address and subnet mask.","Invalid Address!");
					return;
				}
				if ( iphelper.isSubnetUsed(testAddr,testMask,currentAdapter) ) {
					MessageBox.Show("Another adapter is currently using an address on the same subnetwork, please select an address on another subnet.","Duplicate Network!");
					return;
				}
				if ( manageAdapter.Checked && currentAddress != null ) {
					// Names other than "default" follow the address text, in the entry and in the
					// map, which keeps them in line with the new-entry branch, where the name is the
					// address. The entry is committed first and then saved.
					if ( currentAddress.Name != "default" ) {
						currentAddress.Name = address.Text;
						managedAdapters.list[currentAdapter.Name] = currentAddress.Name;
					}
					currentAddress.Address = testAddr;
					currentAddress.Subnet = testMask;
					currentAddress.dhcp = dhcpEnable.Checked;
					currentAddress.commit();
					currentAddress.save();
					MessageBox.Show("The specified changes have been applied to the selected adapter.","Success!");
				} else if ( manageAdapter.Checked ) {
					virtualAddress addr = null;
					// An existing "<address>.vir" file is taken to mean that the address already
					// belongs to another adapter.
					if ( !System.IO.File.Exists(address.Text + ".vir") ) {
						addr = new virtualAddress(address.Text, testAddr, testMask, currentAdapter, dhcpEnable.Checked, true);
						addr.save();
					} else {
						MessageBox.Show("The address that you selected is in use by another adapter, please select a different IP Address.","Address Conflict");
						return;
					}
					// The entry is recorded in the caller's list and in the map so that selecting
					// this adapter again reloads it.
					virtuals.Add(addr);
					managedAdapters.list.Add(currentAdapter.Name,addr.Name);
					currentAddress = addr;
					MessageBox.Show("The selected adapter is now managed by ALMELIX using the provided settings!","Success!");
				}
			}
		}
		#endregion

		private void autoConfigureButton_Click(object sender, System.EventArgs e)
		{
			autoConfigure();
		}

		private void doneButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void virtualAddressControl_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The map is persisted on every close, and the single-dialog slot is then freed if
			// this dialog holds it.
			managedAdapters.save();
			dialogLock.WaitOne();
			if ( openDialog == this )
				openDialog = null;
			dialogLock.ReleaseMutex();
		}

		/// <summary>
		/// Shared MouseHover handler that shows the help text for whichever control sent the event.
		/// </summary>
		private void hoverhelp(object sender, System.EventArgs e)
		{
			if ( sender == adapterList )
				help.Text = "Select the adapter that you would like to configure from this list.  Once selected, the existing settings will be displayed and you can modify the settings as desired.";
			else if ( sender == manageAdapter )
				help.Text = "When checked off, ALMELIX will manage this adapter by adding a secondary IP address and running an optional DHCP server.  This simplifies the configuration process and allows your existing settings to remain in place.";
			else if ( sender == address )
				help.Text = "Specify the IP Address that you would like to add to this adapter - this is the address that your transmitters will use to connect to ALMELIX when configured to use this adapter.";
			else if ( sender == subnet )
				help.Text = "Specify the subnet mask that you would like to use with the provided IP Address.  This will be dictated by the address that you supplied above:\n\nFor 192.168.x.x addresses, use 255.255.255.0.\nFor 169.254.x.x addresses, use 255.255.0.0.\nFor 10.x.x.x addresses, use 255.0.0.0.";
			else if ( sender == dhcpEnable )
				help.Text = "When checked off, ALMELIX will automatically assign IP Addresses to devices that connect to this adapter.  This can simplify the configuration of ad-hoc networks with some newer transmitters.";
			else if ( sender == autoConfigureButton )
				help.Text = "Allow ALMELIX to examine your current configuration and suggest an IP Address and subnet value that will work for this adapter.";
			else if ( sender == applyButton )
				help.Text = "Apply the changes that you have made to the system and save them for later use.";
		}

		private void helpLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			MessageBox.Show("ALMELIX can create what are called virtual IP Addresses - these are\nadditional addresses added to adapters.  Since the existing address\nis left as-is, this means that your prior setup will not be disturbed.\nThese added addresses simplify the setup procedure as they provide a\nstatic configuration that your transmitter can use.  This means that\nyour computer will be able to seamlessly switch between different\nenvironments without the need for manual modification of settings.\n\nAdapter management also optionally enables a DHCP service that helps\nto configure the devices connected to this computer.  This is particularly\nuseful with new transmitters that offer configuration wizards - it allows\nthe camera to retrieve addressing information from ALMELIX directly.  Asside\nfrom making the process simpler, this also removes a common source of\nerror.\n\nPlease note that these settings are only in force while ALMELIX is\nrunning.  When the program is closed, the settings will be removed\nfrom the system.","Adapter Management");
		}
	}
}
