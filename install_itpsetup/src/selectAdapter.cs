using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.IO;

namespace install_itpsetup
{
	public class selectAdapter : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button continueButton;
		private System.Windows.Forms.ComboBox networkAdapters;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label note;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Starts as an empty array so that the array is never null.
		/// </summary>
		wt1c.network_adapter[] adapters = new wt1c.network_adapter[0];

		public selectAdapter()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// get our adapters
			adapters = wt1c.iphelper.getAdapters();

			//build our dropdown
			networkAdapters.BeginUpdate();
			foreach(wt1c.network_adapter adapter in adapters)
			{
				networkAdapters.Items.Add(adapter.Description + " (" + adapter.Name + ")");
			}
			// Preselecting the first adapter lets Continue proceed without user input; with no
			// adapters, SelectedIndex stays -1.
			if(networkAdapters.Items.Count > 0)
			{
				networkAdapters.SelectedIndex = 0;
			}
			networkAdapters.EndUpdate();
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
			this.networkAdapters = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.continueButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.note = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// networkAdapters
			// 
			this.networkAdapters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.networkAdapters.Location = new System.Drawing.Point(8, 88);
			this.networkAdapters.Name = "networkAdapters";
			this.networkAdapters.Size = new System.Drawing.Size(320, 21);
			this.networkAdapters.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Select Wireless Adapter:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(320, 56);
			this.label2.TabIndex = 2;
			this.label2.Text = "Please select the wireless network card that will be used by this system to commu" +
				"nicate with the transmitters.  After being selected, ALMELIX will perform some initi" +
				"al setup tasks that will simplify further configuration steps.";
			// 
			// continueButton
			// 
			this.continueButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.continueButton.Location = new System.Drawing.Point(192, 120);
			this.continueButton.Name = "continueButton";
			this.continueButton.Size = new System.Drawing.Size(136, 23);
			this.continueButton.TabIndex = 3;
			this.continueButton.Text = "Continue...";
			this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancelButton.Location = new System.Drawing.Point(112, 120);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Skip";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Black;
			this.panel1.Controls.Add(this.note);
			this.panel1.Location = new System.Drawing.Point(0, 152);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(336, 56);
			this.panel1.TabIndex = 5;
			// 
			// note
			// 
			this.note.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.note.ForeColor = System.Drawing.Color.White;
			this.note.Location = new System.Drawing.Point(8, 8);
			this.note.Name = "note";
			this.note.Size = new System.Drawing.Size(320, 40);
			this.note.TabIndex = 0;
			this.note.Text = "This step will create a virtual IP Address on this adapter.  This allows you to us" +
				"e a single configuration for your transmitter regardless of what network your co" +
				"mputer is connected to.";
			// 
			// selectAdapter
			// 
			this.AcceptButton = this.continueButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(336, 204);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.continueButton);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.networkAdapters);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "selectAdapter";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ALMELIX 2.0 Installer - Select Wireless Adapter";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void continueButton_Click(object sender, System.EventArgs e)
		{
			// find an unused ip addr
			int i=1;
			IPAddress newip = IPAddress.Parse("169.254.0.1");
			while(wt1c.iphelper.devicePresent(newip) == true)
			{
				// Candidates are 169.254.(i/256).(i%256); the first pass retests 0.1, and when the
				// incremented i ends in 0 or 255 it is bumped once more, e.g. after 0.254 i
				// becomes 255, then 256, giving 1.0 next.
				newip = IPAddress.Parse("169.254." + (i/256) + "." + (i++ % 256));
				if(((i % 256) == 0) || ((i % 256) == 255))
					i++;
				
				if(i == 1) // we wrapped around back to zero - no old device can exist
				{
					break;
				}
			}

			// no adapter to configure
			if(networkAdapters.SelectedIndex < 0)
			{
				this.Close();
				return;
			}

			// The index is valid here because the combo items were added in the same order as
			// adapters.
			wt1c.network_adapter adapter = adapters[networkAdapters.SelectedIndex];

			// save our virtual ipaddr
			try
			{
				dhcps.virtualAddress newVirtual = new dhcps.virtualAddress("default", newip, IPAddress.Parse("255.255.0.0"), adapter, true, false);
				newVirtual.save();
			}
			catch{}

			// save our txfail line in wt1.cfg, then add it to the virtual list
			try
			{
				// Resolves against the current directory set by Install; an existing wt1.cfg is
				// left untouched.
				if(File.Exists("wt1.cfg") == false)
				{
					StreamWriter txfail = new StreamWriter("wt1.cfg");
					txfail.WriteLine("adapter=" + newip + " (" + adapter.Description + ")");
					txfail.Close();
				}

				wt1c.virtualList vlist = new wt1c.virtualList();
				// Any existing entry for this adapter is replaced, so the adapter ends up mapped
				// only to "default".
				if(vlist.list.ContainsKey(adapter.Name))
				{
					vlist.list.Remove(adapter.Name);
					vlist.list.Add(adapter.Name, "default");
				}
				else
				{
					vlist.list.Add(adapter.Name, "default");
				}
				vlist.save(); // yippie!
			}
			catch{}

			this.Close();
		}
	}
}
