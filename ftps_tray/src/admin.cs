/*
 * Shows a live view of the server passed to the constructor. The constructor attaches to the
 * server's info object and loads the tree icons. admin_Load fills in the address, port and client
 * count, builds the client tree once and subscribes updateClientList to server changes. Every
 * session shown is subscribed to updateClientList_minor, so a server change rebuilds the tree only
 * when the client count differs, while a session change always rebuilds it. Tree and label changes
 * from the callbacks go to the UI thread through Invoke or BeginInvoke, and admin_Closing cancels
 * every subscription made here.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ftps;

namespace ftps_tray
{
	/// <summary>
	/// Summary description for admin.
	/// </summary>
	public class admin : System.Windows.Forms.Form
	{
		/// <summary>
		/// Null after a failed attach in the constructor; admin_Load and admin_Closing test it
		/// before using serverinfo.
		/// </summary>
		private ftp_server server;
		private ftp_server_info serverinfo;
		/// <summary>
		/// Holds the node being added, because addnode takes no arguments; updateclientlist sets it
		/// just before the synchronous Invoke of addnode.
		/// </summary>
		private TreeNode tn;
		/// <summary>
		/// Delegate shapes used to run tree and label work on the UI thread through Invoke or
		/// BeginInvoke.
		/// </summary>
		private delegate void nodeupdate();
		private delegate void textupdate(string msg);
		private delegate void treeupdate(TreeNode[] tnl);

		private System.Windows.Forms.TreeView onlinelist;
		private System.Windows.Forms.GroupBox srv_info;
		private System.Windows.Forms.GroupBox srv_clientgroup;
		private System.Windows.Forms.Label ipa_label;
		private System.Windows.Forms.ComboBox ipalist;
		private System.Windows.Forms.Label sock_label;
		private System.Windows.Forms.Label socket;
		private System.Windows.Forms.Label clientcount;
		private System.Windows.Forms.Label clientcountlabel;
		private System.Windows.Forms.GroupBox adminbox;
		private System.Windows.Forms.Button userbutton;
		private System.Windows.Forms.Button hostsbutton;
		private System.Windows.Forms.Button configbutton;
		private System.Windows.Forms.GroupBox helpbox;
		private System.Windows.Forms.Label help;
		private System.Windows.Forms.Button dropall;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public admin(ftp_server srv)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			System.Resources.ResourceManager resourcemanager = 
				new System.Resources.ResourceManager("ftps_tray.iconlist",this.GetType().Assembly);

			// The order of the Images.Add calls fixes the image indexes the tree nodes use: 0
			// host, 1 user, 2 path, 3 file, 4 drop, 5 socket, 6 start.
			onlinelist.ImageList=new ImageList();
			this.onlinelist.ImageList.ImageSize = new System.Drawing.Size(16,16);
			this.onlinelist.ImageList.Images.Add((Icon)(resourcemanager.GetObject("hosticon")));
			this.onlinelist.ImageList.Images.Add((Icon)(resourcemanager.GetObject("usericon")));
			this.onlinelist.ImageList.Images.Add((Icon)(resourcemanager.GetObject("pathicon")));
			this.onlinelist.ImageList.Images.Add((Icon)(resourcemanager.GetObject("fileicon")));
			this.onlinelist.ImageList.Images.Add((Icon)(resourcemanager.GetObject("dropicon")));
			this.onlinelist.ImageList.Images.Add((Icon)(resourcemanager.GetObject("socketicon")));
			this.onlinelist.ImageList.Images.Add((Icon)(resourcemanager.GetObject("starticon")));

			// Any failure while attaching leaves both server and serverinfo null, which makes
			// admin_Load close the form straight away.
			try
			{
				server=srv;
				socket.Text = server.getPort().ToString();
				serverinfo = server.getinfo();
				serverinfo.autoupdate();
			}
			catch
			{
				server = null;
				serverinfo = null;
				MessageBox.Show("It is recommended that you shutdown and restart ALMELIX! (Error:admin.cnst.001)","Error attaching to server thread!");
			}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(admin));
			this.onlinelist = new System.Windows.Forms.TreeView();
			this.srv_info = new System.Windows.Forms.GroupBox();
			this.clientcount = new System.Windows.Forms.Label();
			this.clientcountlabel = new System.Windows.Forms.Label();
			this.socket = new System.Windows.Forms.Label();
			this.sock_label = new System.Windows.Forms.Label();
			this.ipalist = new System.Windows.Forms.ComboBox();
			this.ipa_label = new System.Windows.Forms.Label();
			this.srv_clientgroup = new System.Windows.Forms.GroupBox();
			this.dropall = new System.Windows.Forms.Button();
			this.adminbox = new System.Windows.Forms.GroupBox();
			this.configbutton = new System.Windows.Forms.Button();
			this.hostsbutton = new System.Windows.Forms.Button();
			this.userbutton = new System.Windows.Forms.Button();
			this.helpbox = new System.Windows.Forms.GroupBox();
			this.help = new System.Windows.Forms.Label();
			this.srv_info.SuspendLayout();
			this.srv_clientgroup.SuspendLayout();
			this.adminbox.SuspendLayout();
			this.helpbox.SuspendLayout();
			this.SuspendLayout();
			// 
			// onlinelist
			// 
			this.onlinelist.FullRowSelect = true;
			this.onlinelist.ImageIndex = -1;
			this.onlinelist.Location = new System.Drawing.Point(8, 16);
			this.onlinelist.Name = "onlinelist";
			this.onlinelist.SelectedImageIndex = -1;
			this.onlinelist.ShowPlusMinus = false;
			this.onlinelist.Size = new System.Drawing.Size(272, 312);
			this.onlinelist.TabIndex = 0;
			this.onlinelist.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.onlinelist_AfterSelect);
			this.onlinelist.MouseHover += new System.EventHandler(this.onlinelist_MouseHover);
			// 
			// srv_info
			// 
			this.srv_info.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.clientcount,
																				   this.clientcountlabel,
																				   this.socket,
																				   this.sock_label,
																				   this.ipalist,
																				   this.ipa_label});
			this.srv_info.Location = new System.Drawing.Point(8, 8);
			this.srv_info.Name = "srv_info";
			this.srv_info.Size = new System.Drawing.Size(224, 96);
			this.srv_info.TabIndex = 1;
			this.srv_info.TabStop = false;
			this.srv_info.Text = "Information";
			// 
			// clientcount
			// 
			this.clientcount.Location = new System.Drawing.Point(72, 16);
			this.clientcount.Name = "clientcount";
			this.clientcount.Size = new System.Drawing.Size(144, 23);
			this.clientcount.TabIndex = 7;
			this.clientcount.Text = "0";
			this.clientcount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.clientcount.MouseHover += new System.EventHandler(this.clientcount_MouseHover);
			// 
			// clientcountlabel
			// 
			this.clientcountlabel.Location = new System.Drawing.Point(8, 16);
			this.clientcountlabel.Name = "clientcountlabel";
			this.clientcountlabel.Size = new System.Drawing.Size(56, 23);
			this.clientcountlabel.TabIndex = 6;
			this.clientcountlabel.Text = "Clients:";
			this.clientcountlabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.clientcountlabel.MouseHover += new System.EventHandler(this.clientcount_MouseHover);
			// 
			// socket
			// 
			this.socket.Location = new System.Drawing.Point(72, 64);
			this.socket.Name = "socket";
			this.socket.Size = new System.Drawing.Size(56, 23);
			this.socket.TabIndex = 3;
			this.socket.Text = "21";
			this.socket.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.socket.MouseHover += new System.EventHandler(this.socket_MouseHover);
			// 
			// sock_label
			// 
			this.sock_label.Location = new System.Drawing.Point(8, 64);
			this.sock_label.Name = "sock_label";
			this.sock_label.Size = new System.Drawing.Size(56, 23);
			this.sock_label.TabIndex = 2;
			this.sock_label.Text = "Socket:";
			this.sock_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.sock_label.MouseHover += new System.EventHandler(this.socket_MouseHover);
			// 
			// ipalist
			// 
			this.ipalist.Location = new System.Drawing.Point(72, 40);
			this.ipalist.Name = "ipalist";
			this.ipalist.Size = new System.Drawing.Size(144, 21);
			this.ipalist.TabIndex = 1;
			this.ipalist.TabStop = false;
			this.ipalist.MouseHover += new System.EventHandler(this.ipalist_MouseHover);
			// 
			// ipa_label
			// 
			this.ipa_label.Location = new System.Drawing.Point(8, 40);
			this.ipa_label.Name = "ipa_label";
			this.ipa_label.Size = new System.Drawing.Size(64, 23);
			this.ipa_label.TabIndex = 0;
			this.ipa_label.Text = "IP Address:";
			this.ipa_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ipa_label.MouseHover += new System.EventHandler(this.ipalist_MouseHover);
			// 
			// srv_clientgroup
			// 
			this.srv_clientgroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.dropall,
																						  this.onlinelist});
			this.srv_clientgroup.Location = new System.Drawing.Point(232, 8);
			this.srv_clientgroup.Name = "srv_clientgroup";
			this.srv_clientgroup.Size = new System.Drawing.Size(288, 360);
			this.srv_clientgroup.TabIndex = 2;
			this.srv_clientgroup.TabStop = false;
			this.srv_clientgroup.Text = "Connected Clients";
			// 
			// dropall
			// 
			this.dropall.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.dropall.Location = new System.Drawing.Point(8, 328);
			this.dropall.Name = "dropall";
			this.dropall.Size = new System.Drawing.Size(272, 23);
			this.dropall.TabIndex = 1;
			this.dropall.Text = "Drop &All Clients";
			this.dropall.Click += new System.EventHandler(this.dropall_Click);
			this.dropall.MouseHover += new System.EventHandler(this.dropall_MouseHover);
			// 
			// adminbox
			// 
			this.adminbox.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.configbutton,
																				   this.hostsbutton,
																				   this.userbutton});
			this.adminbox.Location = new System.Drawing.Point(8, 104);
			this.adminbox.Name = "adminbox";
			this.adminbox.Size = new System.Drawing.Size(224, 120);
			this.adminbox.TabIndex = 3;
			this.adminbox.TabStop = false;
			this.adminbox.Text = "Administration";
			// 
			// configbutton
			// 
			this.configbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.configbutton.Location = new System.Drawing.Point(8, 88);
			this.configbutton.Name = "configbutton";
			this.configbutton.Size = new System.Drawing.Size(208, 23);
			this.configbutton.TabIndex = 4;
			this.configbutton.Text = "Edit Server &Configuration...";
			this.configbutton.Click += new System.EventHandler(this.configbutton_Click);
			this.configbutton.MouseHover += new System.EventHandler(this.configbutton_MouseHover);
			// 
			// hostsbutton
			// 
			this.hostsbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.hostsbutton.Location = new System.Drawing.Point(8, 48);
			this.hostsbutton.Name = "hostsbutton";
			this.hostsbutton.Size = new System.Drawing.Size(208, 23);
			this.hostsbutton.TabIndex = 3;
			this.hostsbutton.Text = "Edit Local &Hosts List...";
			this.hostsbutton.Click += new System.EventHandler(this.hostsbutton_Click);
			this.hostsbutton.MouseHover += new System.EventHandler(this.hostsbutton_MouseHover);
			// 
			// userbutton
			// 
			this.userbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.userbutton.Location = new System.Drawing.Point(8, 24);
			this.userbutton.Name = "userbutton";
			this.userbutton.Size = new System.Drawing.Size(208, 23);
			this.userbutton.TabIndex = 2;
			this.userbutton.Text = "Edit &User Profiles...";
			this.userbutton.Click += new System.EventHandler(this.userbutton_Click);
			this.userbutton.MouseHover += new System.EventHandler(this.userbutton_MouseHover);
			// 
			// helpbox
			// 
			this.helpbox.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.help});
			this.helpbox.Location = new System.Drawing.Point(8, 224);
			this.helpbox.Name = "helpbox";
			this.helpbox.Size = new System.Drawing.Size(224, 144);
			this.helpbox.TabIndex = 4;
			this.helpbox.TabStop = false;
			this.helpbox.Text = "Help";
			// 
			// help
			// 
			this.help.Location = new System.Drawing.Point(8, 16);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(208, 120);
			this.help.TabIndex = 0;
			this.help.Text = "Hold your mouse over a control for a detailed description.";
			this.help.MouseHover += new System.EventHandler(this.help_MouseHover);
			// 
			// admin
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(522, 374);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.helpbox,
																		  this.adminbox,
																		  this.srv_clientgroup,
																		  this.srv_info});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "admin";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Server Status";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.admin_Closing);
			this.Load += new System.EventHandler(this.admin_Load);
			this.srv_info.ResumeLayout(false);
			this.srv_clientgroup.ResumeLayout(false);
			this.adminbox.ResumeLayout(false);
			this.helpbox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void admin_Load(object sender, System.EventArgs e)
		{
			// A failed attach leaves server null, so the form closes before serverinfo is touched.
			if (server==null)
			{
				Close();
				return;
			}

			System.Net.IPAddress srvaddr = serverinfo.ipaddress;

			if (srvaddr != System.Net.IPAddress.Any)
			{
				ipalist.Text = srvaddr.ToString();
			}
			else
			{
				// Every address of the local host name is listed and the first one is shown; an
				// empty address list leaves the box blank.
				System.Net.IPHostEntry ipent = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName());
				
				if (ipent.AddressList.Length>0)
				{
					ipalist.Text = ipent.AddressList[0].ToString();

					for (int i=0;i<ipent.AddressList.Length;i++)
					{
						ipalist.Items.Add(ipent.AddressList[i].ToString());
					}
				}
			}

			socket.Text = serverinfo.socketno.ToString();
			clientcount.Text = serverinfo.clientlist.Length.ToString();
			updateclientlist();
			try
			{
				// Earlier subscriptions are cancelled before updateClientList is subscribed; a
				// failure here is swallowed, and the window then gets no server-driven refreshes.
				serverinfo.CancelAllUpdates();
				serverinfo.subscribeServerChange(new ftps.ftp_server_info.ServerChange(updateClientList));
			}
			catch
			{}
		}
		/// <summary>
		/// Rebuilds the nodes only when the node count differs from the client count. For example,
		/// 2 nodes and 3 clients clear and rebuild all three, while 3 and 3 leave the nodes as they
		/// are. In both cases each session is re-subscribed to updateClientList_minor and its file
		/// monitoring restarted.
		/// </summary>
		private void updateclientlist()
		{
			try
			{
				int prevcount = onlinelist.Nodes.Count;

				if (prevcount != serverinfo.clientlist.Length)
				{
					// BeginUpdate and EndUpdate bracket the clear and the adds so the tree
					// repaints once; both sit behind the same count test so they stay paired.
					onlinelist.Invoke(new nodeupdate(beginupdate));
					onlinelist.Invoke(new nodeupdate(clearnodes));
				}

				TreeNode newitem;

				foreach (ftps.ftp_session_info item in serverinfo.clientlist)
				{
					if (prevcount != serverinfo.clientlist.Length)
					{
						tn = new TreeNode(item.username+" ["+item.remotehost+"]");
								
						tn.Tag = item;
						
						newitem = new TreeNode("User: "+item.username,1,1);
						tn.Nodes.Add(newitem);
						newitem = new TreeNode("Path: ~/"+item.path,2,2);
						tn.Nodes.Add(newitem);
						newitem = new TreeNode("IP Address: "+item.remotehost.Substring(0,item.remotehost.IndexOf(":")),6,6);
						tn.Nodes.Add(newitem);
						newitem = new TreeNode("Socket: "+item.remotehost.Substring(item.remotehost.IndexOf(":")+1),5,5);
						tn.Nodes.Add(newitem);
						newitem = new TreeNode("Last File Transfered: "+item.getlastfile(),3,3);
						tn.Nodes.Add(newitem);
						newitem = new TreeNode("Drop User",4,4);
						tn.Nodes.Add(newitem);
						tn.Expand();
						// Invoke blocks until addnode has run, so tn is in the tree before the
						// next pass replaces it.
						onlinelist.Invoke(new nodeupdate(addnode));
					}

					item.CancelAllUpdates();
					item.subscribeUpdate(new ftp_session_info.InfoUpdate(updateClientList_minor));
					item.monitorfiles();
				}

				if (prevcount != serverinfo.clientlist.Length)
				{
					onlinelist.Invoke(new nodeupdate(endupdate));
				}
			}
			catch {serverinfo.CancelAllUpdates();}
		}
		private void addnode()
		{
			onlinelist.Nodes.Add(tn);
		}
		private void endupdate()
		{
			onlinelist.EndUpdate();
		}
		private void beginupdate()
		{
			onlinelist.BeginUpdate();
		}
		private void clearnodes()
		{
			onlinelist.Nodes.Clear();
		}
		private void clientupdate(string msg)
		{
			clientcount.Text = msg;
		}

		/// <summary>
		/// Builds one top-level node per session, labelled with the user and remote host and
		/// holding the session in Tag, followed by six children in a fixed order; the last child,
		/// "Drop User", is the one onlinelist_AfterSelect reacts to.
		/// </summary>
		private TreeNode[] buildTree(ftp_session_info[] sessionlist)
		{
			TreeNode[] tnl = new TreeNode[sessionlist.Length];
			int index=0;
			TreeNode newitem;

			foreach (ftp_session_info item in sessionlist)
			{
				tnl[index] = new TreeNode(item.username+" ["+item.remotehost+"]");
								
				tnl[index].Tag = item;
						
				newitem = new TreeNode("User: "+item.username,1,1);
				tnl[index].Nodes.Add(newitem);
				newitem = new TreeNode("Path: ~/"+item.path,2,2);
				tnl[index].Nodes.Add(newitem);
				newitem = new TreeNode("IP Address: "+item.remotehost.Substring(0,item.remotehost.IndexOf(":")),6,6);
				tnl[index].Nodes.Add(newitem);
				newitem = new TreeNode("Socket: "+item.remotehost.Substring(item.remotehost.IndexOf(":")+1),5,5);
				tnl[index].Nodes.Add(newitem);
				newitem = new TreeNode("Last File Transfered: "+item.getlastfile(),3,3);
				tnl[index].Nodes.Add(newitem);
				newitem = new TreeNode("Drop User",4,4);
				tnl[index].Nodes.Add(newitem);
				tnl[index].Expand();
				index++;
			}
			return tnl;
		}

		/// <summary>
		/// Used for session changes: it builds fresh nodes and leaves every subscription as it is.
		/// </summary>
		private TreeNode[] buildTree_sessionupdate()
		{
			ftp_session_info[] sessionlist = serverinfo.clientlist;
			return buildTree(sessionlist);
		}

		/// <summary>
		/// Used for server changes: it stops updates on every session that has a node now, builds
		/// nodes for the current client list, then re-subscribes each current session and restarts
		/// its file monitoring, so sessions that have gone are no longer watched.
		/// </summary>
		private TreeNode[] buildTree_serverupdate()
		{
			ftp_session_info[] sessionlist = serverinfo.clientlist;	

			TreeNode[] tmplist;
			TreeNode[] olist = new TreeNode[onlinelist.Nodes.Count];
			onlinelist.Nodes.CopyTo(olist,0);

			foreach (TreeNode node in olist)
			{
				((ftp_session_info)node.Tag).CancelAllUpdates();
				((ftp_session_info)node.Tag).stopupdate();
			}
						
			tmplist = buildTree(sessionlist);

			foreach (ftp_session_info item in sessionlist)
			{
				item.CancelAllUpdates();
				item.subscribeUpdate(new ftp_session_info.InfoUpdate(updateClientList_minor));
				item.monitorfiles();
			}
			return tmplist;
		}
		private void updateUI(TreeNode[] tnl)
		{
			updateUI(tnl,false);
		}
		/// <summary>
		/// Runs on the caller's thread and posts work with BeginInvoke. A count change posts both
		/// the label and the tree reload. With equal counts only forceupdate reloads the tree, so a
		/// server change that keeps 3 clients at 3 redraws nothing.
		/// </summary>
		private void updateUI(TreeNode[] tnl, bool forceupdate)
		{
			// BeginInvoke takes its arguments as an object array, so the node array is wrapped as
			// the single element.
			object[] tmpcont = new object[]{tnl};

			if (tnl.Length != onlinelist.Nodes.Count)
			{
				clientcount.BeginInvoke(new treeupdate(loadCount), tmpcont);
				onlinelist.BeginInvoke(new treeupdate(loadTree), tmpcont);
			}
			else if (forceupdate==true)
			{
				onlinelist.BeginInvoke(new treeupdate(loadTree), tmpcont);
			}
		}

		/// <summary>
		/// Replaces all nodes in one pass between BeginUpdate and EndUpdate.
		/// </summary>
		private void loadTree(TreeNode[] tnl)
		{
			onlinelist.BeginUpdate();
			onlinelist.Nodes.Clear();
			onlinelist.Nodes.AddRange(tnl);
			onlinelist.EndUpdate();
		}

		private void loadCount(TreeNode[] tnl)
		{
			clientcount.Text = tnl.Length.ToString();
		}

		/// <summary>
		/// Callback for server changes; any failure cancels the server subscription, which stops
		/// further server-driven refreshes.
		/// </summary>
		private void updateClientList()
		{
			try
			{			
				updateUI(buildTree_serverupdate());
			}
			catch
			{
				serverinfo.CancelAllUpdates();
				return;
			}

		}

		/// <summary>
		/// Callback for session changes; it always reloads the tree so detail lines such as path
		/// and last file stay current.
		/// </summary>
		private void updateClientList_minor()
		{
			try
			{
				updateUI(buildTree_sessionupdate(),true);
			}
			catch
			{
				serverinfo.CancelAllUpdates();
				return;
			}
		}

		/// <summary>
		/// A failed attach means nothing was subscribed. Otherwise the server callback is
		/// cancelled, and every session shown is cancelled and stopped through the session held in
		/// each top-level node's Tag.
		/// </summary>
		private void admin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (server==null)
				return;
			else
				serverinfo.CancelAllUpdates();

			foreach (TreeNode node in onlinelist.Nodes)
			{
				((ftp_session_info)node.Tag).CancelAllUpdates();
				((ftp_session_info)node.Tag).stopupdate();
			}
		}

		/// <summary>
		/// Only the "Drop User" child acts: its parent is the client node, and after confirmation
		/// the session in its Tag is ended through inst.kill. Selecting any other node does
		/// nothing.
		/// </summary>
		private void onlinelist_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (onlinelist.SelectedNode.Text=="Drop User")
				if (MessageBox.Show("Do you really wish to drop user "+onlinelist.SelectedNode.Parent.Text+"?","Drop User",MessageBoxButtons.YesNo) ==  DialogResult.Yes)
					((ftp_session_info)onlinelist.SelectedNode.Parent.Tag).inst.kill();
		}

		private void userbutton_Click(object sender, System.EventArgs e)
		{
			userlist user = new userlist();
			user.ShowDialog();
		}

		private void hostsbutton_Click(object sender, System.EventArgs e)
		{
			// The host list editor gets a fresh info object from the server, not the serverinfo
			// field.
			hostlist hlist = new hostlist(server.getinfo());
			hlist.ShowDialog();
		}

		private void dropall_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show("Do you really wish to drop all current users?","Drop All Users",MessageBoxButtons.YesNo) ==  DialogResult.Yes)
			{
				// The tree and the client count are emptied at once.
				server.killclient();
				onlinelist.BeginUpdate();
                onlinelist.Nodes.Clear();
				onlinelist.EndUpdate();
				clientcount.Text = "0";
			}
		}

		private void onlinelist_MouseHover(object sender, System.EventArgs e)
		{
			string helpmsg;
			helpmsg = "List of users currently connected to the server.  This pane will automatically update ";
			helpmsg+= "itself as the relavant information changes.  To drop a specific user, click on the 'Drop User' ";
			helpmsg+= "item at the base of its detail list.";
			help.Text=helpmsg;
		}

		private void dropall_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Drop all users that are currently connected.";
		}

		private void clientcount_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "The total number of users currently connected to the server.";
		}

		private void ipalist_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "The IP Addresses that the server is listening on.";
		}

		private void socket_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "The TCP/IP port number that the server is listening on.";
		}

		private void userbutton_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Edit the list of users that can access the FTP server.";
		}

		private void hostsbutton_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Edit the list of local hostname to IP Address mappings.";
		}

		private void configbutton_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Configure central server parameters.  Note that changing these settings will require a server restart.";
		}

		private void help_MouseHover(object sender, System.EventArgs e)
		{
			help.Text = "Provides context sensitive help for the item that the mouse is hovering over.";
		}

		private void configbutton_Click(object sender, System.EventArgs e)
		{
			serverconfig srvconf = new serverconfig(server);
			srvconf.ShowDialog();
		}
	}
}
