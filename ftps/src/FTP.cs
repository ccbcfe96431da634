using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ftps
{

	public class ftp_server
	{
		//Public Facing Data
		public string error;
		public ArrayList clientlist;

		//Events
		public delegate void ClientChange();

		public delegate void ImageRecieved(string filename, string username);

		public delegate void ErrorEncountered(string context, string message);

		//private data

		private int queue_limit;
		private int portno = 21;
		private IPAddress listenIP;
		private LocalFileSystem fs;

		private int status;
		private Mutex statusflag;
		private ManualResetEvent userlist_lock;
		private System.Net.Sockets.Socket sock;
		
		//constructor
		public ftp_server()
		{
			queue_limit = 10;
			listenIP = IPAddress.Any;
			status = 0;
			error = "";
			sock = null;

			statusflag = new Mutex();
			fs = new LocalFileSystem();
			clientlist = ArrayList.Synchronized(new ArrayList());
			userlist_lock = new ManualResetEvent(true);
		}

		public ftp_server(int clients)
		{
			queue_limit = clients;
			listenIP = IPAddress.Any;
			status = 0;
			error = "";
			sock = null;

			statusflag = new Mutex();
			fs = new LocalFileSystem();
			clientlist = ArrayList.Synchronized(new ArrayList());
			userlist_lock = new ManualResetEvent(true);
		}

		public ftp_server(int clients, IPAddress adapter)
		{
			queue_limit = clients;
			listenIP = adapter;
			status = 0;
			error = "";
			sock = null;

			statusflag = new Mutex();
			fs = new LocalFileSystem();
			clientlist = ArrayList.Synchronized(new ArrayList());
			userlist_lock = new ManualResetEvent(true);
		}

		public static ftp_server spawn()
		{
			ftp_server newinst = new ftp_server();
			newinst.start_parallel();				
			return newinst;
		}

		public static ftp_server spawn(int port)
		{
			ftp_server newinst = new ftp_server();
			newinst.setPort(port);
			newinst.start_parallel();				
			return newinst;
		}

		//new methods
		public void setFileSystem(LocalFileSystem newfs)
		{
			fs = newfs;
		}

		public void setPort(int port)
		{
			if (this.getstatus() == 0)
			{
				portno = port;
			}	
		}

		public int getPort()
		{
			return portno;
		}

		public void start_parallel()
		{
			try
			{
				System.Threading.Thread thrd = new System.Threading.Thread(new ThreadStart(this.start)); 
				thrd.Start();
			}
			catch(Exception e)
			{
				error = e.Source+":"+e.Message + " - Error creating server thread!";
			}
		}

		public void start()
		{
			try
			{
				sock = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork,System.Net.Sockets.SocketType.Stream,System.Net.Sockets.ProtocolType.Tcp);
				IPEndPoint myEp = new IPEndPoint(listenIP,portno);
				sock.Bind(myEp);
				sock.Listen(queue_limit);
			}
			catch(System.Net.Sockets.SocketException e)
			{
				error += "Could not establish ftp connection :" + e.Message;
				signalError("Could not bind to desired socket - another server may already be running!",e.Message);
				return;
			}

			statusflag.WaitOne(); 
				status = 1; //start
			statusflag.ReleaseMutex();

			int stat = 1;
			while (stat == 1) // while (we havent been ordered to go down)
			{
				userlist_lock.WaitOne(); 
					clientlist.Add(new ftp_session(sock,this.fs,this));
				statusflag.WaitOne();
					stat = this.status;					
				statusflag.ReleaseMutex();
				signalClientChange();
			}
			try
			{
				sock.Close();
			}
			catch
			{
			}
			statusflag.WaitOne();
			this.status = 0;
			statusflag.ReleaseMutex();
		}

		public int getstatus()
		{
			int stat = 0;
			statusflag.WaitOne(); 
				stat = stat + status;
			statusflag.ReleaseMutex(); 

			if (stat == -1 && this.clientlist.Count == 0)
			{
				statusflag.WaitOne();
				status = 0;
				statusflag.ReleaseMutex();
				return 0;
			}
			return stat;
		}

		public void kill()
		{
			statusflag.WaitOne(); 
				this.status = -1; // order server to go down nicely
			statusflag.ReleaseMutex();

			try
			{
				Socket s = new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
				s.Connect(new IPEndPoint(listenIP.Equals(IPAddress.Any) ? IPAddress.Loopback : listenIP,portno));
				s.Close();
			}
			catch {}// connect to local socket to bounce out of the infinite wait listening to the inbound queue
			
		}
		public void hardkill()
		{
			kill(); //and then 
			killclient();
			statusflag.WaitOne();
				this.status =0;
			statusflag.ReleaseMutex();
		}

		public void removeclient(ftp_session session)
		{
			this.userlist_lock.WaitOne(); 
				try
				{			
					this.clientlist.Remove(session);
				}
				catch 
				{
					// clean up operator. Do nothing and hope another object reference droped.
				}
			signalClientChange();
		}

		public void killclient(ftp_session session)
		{
			this.userlist_lock.WaitOne(); 
			
				session.kill();
				try
				{
					this.clientlist.Remove(session);
				}
				catch
				{
					// do nothing if not there - user object will have dropped in another thread
				}

		}

		public void killclient()
		{
			
			IEnumerator thelist = clientlist.GetEnumerator();
			while (thelist.MoveNext())
			{
				killclient((ftp_session) thelist.Current);
				thelist = clientlist.GetEnumerator();
			}
		}

		public ftp_server_info getinfo()
		{
			ftp_session_info[] sessions = new ftp_session_info[clientlist.Count];
			
			userlist_lock.Reset(); // raise our lock
			try
			{
				IEnumerator i = this.clientlist.GetEnumerator();
				int x = 0;

				while (i.MoveNext())
				{
					sessions[x] = ((ftp_session) i.Current).getinfo();
					x++;
				}
			}
			catch
			{
			// failed to enumerate - other thread modified list - no longer entirely critical - another object will have signalled the update
			}		
			userlist_lock.Set(); // release our lock
			return new ftp_server_info(sessions,this,listenIP,portno);
		}
		//Events

		public event ClientChange ClientChangeEvent;
		
		private void signalClientChange()
		{
			//Signal all subscribers that there has been a change in the connection list
			if (ClientChangeEvent != null)
			{
				ClientChangeEvent();
			}
		}

		public void signalLogin()
		{
			signalClientChange();
		}

		public void subscribeClientChange(ClientChange subscriber)
		{
			ClientChangeEvent = ClientChangeEvent + subscriber;
		}

//--------------------------------------------// image recieved


		public event ImageRecieved ImageRecievedEvent;

		internal void signalImageRecieved(string filename, string username)
		{
			//Signal all subscribers that a file has been received
			if (ImageRecievedEvent != null)
			{
				ImageRecievedEvent(filename,username);
			}
		}
//--------------------------------------------// Error encountered


		public event ErrorEncountered ErrorEncounteredEvent;

		internal void signalError(string context, string message)
		{
			//Signal all subscribers that an error has occurred
			if (ErrorEncounteredEvent != null)
			{
				ErrorEncounteredEvent(context,message);
			}
		}
	}

	public class ftp_server_info //container for single snapshot of the state of the server
	{	// event handled items inherited from owner first
		public ftp_session_info[] clientlist;
		public ftp_server owner;
		public IPAddress ipaddress;
		public int socketno;
		private ftp_server.ClientChange subscription;

		//constructor
		public ftp_server_info(ftp_session_info[] clientlistv, ftp_server ownr, IPAddress ipa, int port)
		{
			clientlist = clientlistv;
			owner = ownr;
			ipaddress = ipa;
			socketno = port;
			subscription = null;
		}

		public void getupdate()	// calls upon server object to update itself (2 step update process like .net datagrid objects.
								// big servers with big data trees would lag if it was all automatic....
		{
			ftp_server_info me = owner.getinfo();	// could implement with a return value, but this way same as ftp_session_info
			clientlist = me.clientlist;
		}

		public void getautoupdate() // used internally to update everything in the hierarchy automatically
		{
			for (int i=0; i<clientlist.Length;i++)
			{
				clientlist[i].stopupdate();
			}
			this.getupdate();
			for (int x=0;x<clientlist.Length;x++)
			{
				clientlist[x].autoupdate();
			}
			signalServerChange();
		}

		public void autoupdate() //call whenever a server information object is recieved, sets up automatic event handling
		{
			subscription = new ftp_server.ClientChange(getautoupdate);
			owner.subscribeClientChange(subscription);	
			for (int x=0;x<clientlist.Length;x++)
			{
				clientlist[x].autoupdate();
			}
		}

		public void stopupdate()	// will never get automatic updates for this object until another instance is allocated
									// or a call to autoupdate is made
		{
			if (subscription != null)
			{
				owner.ClientChangeEvent -= subscription;
			}
			subscription = null;
			for (int i=0; i<clientlist.Length;i++)
			{
				clientlist[i].stopupdate();
			}
		}

		//Event definitions after are on this object
		public delegate void ServerChange();
		public event ServerChange ServerChangeEvent;

		// signaller 
		private void signalServerChange()
		{
			//Signal all subscribers that there has been a change
			if (ServerChangeEvent != null)
			{
				ServerChangeEvent();
			}
		}

		public void subscribeServerChange(ServerChange subscriber)
		{
			ServerChangeEvent = ServerChangeEvent + subscriber;
			autoupdate(); // correct behaivior - event is server changed if there is a subscriber, this signals *this* to
						  // update automatically
		}

		public void unsubscribeServerChange(ServerChange subscriber)
		{
			ServerChangeEvent = ServerChangeEvent - subscriber;
		}

		public void CancelAllUpdates()
		{
			// removes all subscribers
			ServerChangeEvent = null;
		}

	}

}
