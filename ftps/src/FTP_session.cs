using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace ftps
{
	public class ftp_session
	{
		private const bool IMAGE_MODE = true;
		private const bool ASCII_MODE = false;
		private const byte END_OF_COMMAND = 10;
		private const int BUFFER_SIZE = 1024;

		private static long nextserialno = 0;
		private static Mutex nsn_lock = new Mutex();
		public long serialno;

		private Socket client;
		private bool mode;
		private DataChannel data;
		private string path;
				
		private ftp_server owner;
		private LocalFileSystem fs;
		
		public ftpuser user;
		public bool active;
		public string error;
		private Mutex activeflag;

		public ftp_session(Socket connection, LocalFileSystem filesys, ftp_server ownr)
		{
			nsn_lock.WaitOne();
				serialno = nextserialno++;
			nsn_lock.ReleaseMutex();

			error = "";
			mode = ASCII_MODE;
			data = null;
			user = null;
			path = "";
			fs = filesys;
			owner = ownr;
			activeflag = new Mutex();
			
			try
			{	
				client = connection.Accept();
				active = true;
				System.Threading.Thread proc = new System.Threading.Thread(new ThreadStart(this.start_thread));
				proc.Start();
			}
			catch(Exception e)
			{
				active = false;
				error = e.Message;
			}
			
		}

		private void start_thread()
		{
			try
			{
				engine();
			}
			catch(FTP_Session_Abort_Exception abort)
			{
				if (data!=null) data.kill();
				error = "Session killed by external command : " + abort.Message;
			}
			catch (SocketException e)
			{
				if (e.ErrorCode == (int)SocketError.ConnectionReset || e.ErrorCode == (int)SocketError.NetworkDown)
				{
					// Nothing to worry about - bumbed out of communications.
					if (data!=null) data.kill();
					error = "Connection to remote host lost.";
				}
			}
			catch
			{
				// do nothing - does not effect other server functions
			}
			try
			{
				client.Shutdown(SocketShutdown.Both);
				client.Close();
			}
			catch (Exception e)
			{
				error = "Couldn't close connection: " + e.Message;
			}
			this.signalchange();
			statuschange = null;
			NewFileRecieved = null;

 			owner.removeclient(this); //Called even after "kill" procedures. This only cleans up the object
									//and signals the server to drop it.
		}

		private void engine()
		{
			
			bool logged_in = login();
			if (logged_in)
				parse();
			kill(); //only happens after client finishes execution.		
		}

		public bool check_active()
		{
			activeflag.WaitOne();
			bool stat = active;
			activeflag.ReleaseMutex();
			return stat;
		}

		public void kill()
		{
			activeflag.WaitOne();
			active = false;
			activeflag.ReleaseMutex();
		}
				
		private bool login()
		{			
			string buf = null;
			send_msg("220-NOTE - This server only implements a subset of the FTP protocol.");
			send_msg("220-All functions may not be available to an end user.");
			send_msg("220----------");
			send_msg("220 Server Ready. Please give username."); 

			while (true)
			{
				if (buf != null) 
					send_err("Error durring login sequence - Issued command is not valid in this context.\nIssued Command:\t" + buf + "\n","530 Please login with USER and PASS.");
				
				buf = recv_msg(END_OF_COMMAND,BUFFER_SIZE); //wait for login

				if(buf.ToUpper().StartsWith("QUIT")) return false;
					
				if(buf.ToUpper().StartsWith("SYST")) 
				{
					send_msg("215 UNIX"); //Test for compatability
					buf = null;
				}

				if (buf != null) //by here we still havent got it right.
				{
					if(buf.ToUpper().StartsWith("USER ")) // act on incorrectly placed password
					{
						string tmpname="";
						string tmppassword="";			
						tmpname = buf.Substring(5);
						send_msg("331 Username Okay.  Please provide password.");
						buf = null;
						while(buf == null || !buf.ToUpper().StartsWith("PASS ")) // if incorrect command or no buffer next
						{
							if (buf != null) 
							{
								send_err("Error durring login sequence - Issued command is not valid in this context.\nIssued Command:\t" + buf + "\n","530 Please login with USER and PASS.");
							}
			
							buf = recv_msg(END_OF_COMMAND,BUFFER_SIZE);	//get password

							if(buf.ToUpper().StartsWith("QUIT")) return false;
							if(buf.ToUpper().StartsWith("SYST"))
							{
								send_msg("215 UNIX"); //Test for compatability
								buf = null;
							}
						}
						tmppassword = buf.Substring(5);

						this.user = new ftpuser(tmpname,tmppassword);
						if (!this.user.authenticated)
						{
							send_err("Error durring login sequence - incorrect username and/or password.\n\n\tSupplied Username:\t\"" + tmpname + "\"\n","530 Invalid Login");
							buf = null;																		
						}
						if (this.user.authenticated) break; // get out of WhileLoop - we are done
					}// end if username entered incorrectly
				}//end if buffer set
			}//end WhileLoop
			
			try 
			{
				this.user.setRenamer(new renamer((((IPEndPoint)client.RemoteEndPoint).Address),this.user));
			}
			catch
			{
				return false;
			}
			send_msg("230 User sucessfully logged in.");
			owner.signalLogin();
			return true;
		}

		private void parse()
		{
			string buf = null;
			bool stop = false;
			this.signalchange();
			
			while(stop == false)
			{
				buf = recv_msg(END_OF_COMMAND,BUFFER_SIZE);
				
				if (buf.ToUpper().StartsWith("TYPE"))
				{
					type(buf);
				} // end of type command
				
				else if(buf.ToUpper().StartsWith("PASV"))
				{
					string address = "";

					if (data!=null && data.check_active()==true)
					{
						data.kill();
					}
					this.data = new DataChannel(this,(IPEndPoint)client.LocalEndPoint,ref address, ref error);
					if (this.data.check_active() == true)
					{
						send_msg("227 Entering Passive Mode " + address);
					}
					else
					{
						send_err("Failed to open a passive data connection.","425 Can't Open Data Connection!");
					}
				} // end of passive command
					
				else if(buf.ToUpper().StartsWith("PORT"))
				{
					IPEndPoint address = null;
					if (data!=null && data.check_active()==true)
					{
						data.kill();
					}
					try
					{
						this.data = new DataChannel(this,buf.Substring(5),ref address,ref error);
						if (this.data.check_active() == true)
						{
							send_msg("200 Port Command Sucessful");
						}
						else
						{
							send_err("Failed to open an active data connection.","425 Can't Open Data Connection!");
						}
					}
					catch
					{
						send_err("Syntax error in PORT command.","501 Syntax Error in Arguments");
					}
				} // end of Port command

				else if(buf.ToUpper().StartsWith("STOR"))
				{
					if (data == null || data.check_active() == false)
					{
						send_err("Attempt to store a file without an open data channel.","503 Data Channel Not Open! " + error);
					}
					else if (buf.Length > 5)
					{
						string target = collapse(path + buf.Substring(5));
						if (target == null || target.Length == 0)
						{
							send_err("Client attempted to store to an invalid path.","553 Invalid File Name");
						}
						else
						{
							if (this.user.createpath)
							{
								fs.createpath(this.user.path(target));
							}	
							this.data.putfile(fs.LoadFile(this.user.path(target),true,this.user.overwrite),this.mode); // receive file from client
						}
					}
					else
					{
						send_err("Syntax error in STOR command.","501 Filename not given.");
					}
				} // end Store command

				else if(buf.ToUpper().StartsWith("CWD"))
				{
					cwd(buf);
				} // end CWD command
				
				else if(buf.ToUpper().StartsWith("PWD"))
				{
					send_msg("257 \"~/" + path + "\" is current directory.");
				} // end PWD command
				
				else if (buf.ToUpper().StartsWith("CDUP")) //not every implementation of ftp sends CWD for each dir change
				{
					cwd("CWD ..");
				}// end CDUP

				else if(buf.ToUpper().StartsWith("NOOP"))
				{
					send_msg("200 No opperation");
				} // end NOOP command

				else if(buf.ToUpper().StartsWith("SYST"))
				{
					send_msg("215 UNIX");
				} // end SYST (Status) command

				else if(buf.ToUpper().StartsWith("QUIT"))
				{
					stop = true;
					this.send_msg("221 Closing control connection. Goodbye!");
				} // end Quit command
			
				else if (buf.ToUpper().StartsWith("ABOR"))
				{
					if (data != null && data.check_active())
					{
						data.kill();
						while (!data.check_shutdown()) {}
					}
					send_msg("226 Data Transfer Aborted!");
				} // end ABOR command

				else if (buf.ToUpper().StartsWith("LIST"))
				{
					if (data == null)
					{
						send_err("Attempt to send data before data connection was made.", "425 Could Not Open Data Connection!");
					}
					else
					{
						this.data.send_list();
					}
				} // end List command (directory listing)
				
				else if (buf.ToUpper().StartsWith("NLST"))
				{
					if (data == null)
					{
						send_err("Attempt to send data before data connection was made.", "425 Could Not Open Data Connection!");
					}
					else
					{
						data.send_nlist();
					}
				} // end Name List command (short directory listing)
	
				else if (buf.ToUpper().StartsWith("MKD"))
				{
					if (user.createpath)
					{
						send_msg("257 Paths will be automatically created.");
					}
					else
					{
						if (buf.Length > 4)
						{
							try
							{
								string target = collapse(path + buf.Substring(4));
								if (target == null || target.Length == 0)
								{
									throw new ArgumentException("Invalid directory name.");
								}
								string newdir = this.user.path(target+"\\");
								Directory.CreateDirectory(newdir);
								send_msg("257 Directory Created Successfully");
							}
							catch
							{
								send_msg("550 Error Creating Directory");
							}
						}
						else
						{
							send_msg("501 Syntax error in parameters - no directory supplied.");
						}
					}
				} // end MKD Command (make directory command)

				else if (buf.ToUpper().StartsWith("RMD"))
				{
					if (user.createpath)
						send_msg("250 Directories managed by server.");
					else
					{
						if (buf.Length > 4)
						{
							try
							{
								string target = collapse(path + buf.Substring(4));
								if (target == null || target.Length == 0)
								{
									throw new ArgumentException("Invalid directory name.");
								}
								string removedir = this.user.path(target+"\\");
								Directory.Delete(removedir,false);
								send_msg("250 Directory Removed Successfully");
							}
							catch
							{
								send_msg("550 Error Removing Directory");
							}
						}
						else
						{
							send_msg("501 Syntax error in parameters - no directory supplied.");
						}
					}
				} // end Remove Directory command

				else if (buf.ToUpper().StartsWith("STRU"))
				{
					if (buf.ToUpper().StartsWith("STRU F"))
					{
						send_msg("200 Structure changed to File.");
					}
					else if (buf.ToUpper().StartsWith("STRU R") || buf.ToUpper().StartsWith("STRU P"))
					{
						send_msg("504 Record and Page structures not supported.");
					}
					else
					{
						send_msg("501 Structure not specified.");
					}
				}// end Stru command

				else if(!parse_extended(buf))
				{
					send_err("Unknown command issued:\n" + buf + "\n","500 Command not understood.");
				}
		
			}// End while loop - no longer communicating with the client.
	
		}// end PARSE

		// resolves "." and ".." segments of a path relative to the user's root; null if a drive is specified
		private string collapse(string relpath)
		{
			ArrayList segments = new ArrayList();
			foreach (string segment in relpath.Split('/', '\\'))
			{
				if (segment.IndexOf(":") != -1) return null;
				if (segment.TrimEnd(' ', '.').Length == 0)
				{
					if (segment.Trim() != "." && segment.Trim() != "" && segments.Count > 0)
						segments.RemoveAt(segments.Count - 1);
					continue;
				}
				segments.Add(segment);
			}
			return String.Join("/", (string[])segments.ToArray(typeof(string)));
		}

		private bool parse_extended(string buf)
		{
			//empty for future extentions
			return false;
		}

		private void type(string buffer)
		{
			if (buffer.Length < 6)
			{
				send_err("Unsupported transfer mode selected.","501 Syntax Error in Arguments");
			}
			else if ((buffer[5] == 'I')||(buffer[5] == 'i'))
			{
				this.mode = IMAGE_MODE;
				send_msg("200 Type set to I");
			}
			else if ((buffer[5] == 'A')||(buffer[5] == 'a')) 
			{
				this.mode = ASCII_MODE;
				send_msg("200 Type set to A");
			}
			else 
			{
				send_err("Unsupported transfer mode selected.","501 Syntax Error in Arguments");
			}

		}

				
		private void cwd(string buffer)
		{
			string oldpath = path; // copy for later
			if (buffer.Length < 5)
			{
				send_msg("250 Directory sucessfully changed (No path supplied)");
				return;
			}
			if (buffer.IndexOf(":")!= -1) // rejects drive specifiers
			{
				send_err("Client attempted to change to absolute path.",
					"550 Invalid Character in Specified Path (specify drive in root or home setting)");
				return;
			}

			string reqpath = buffer.Substring(4);

			if (!reqpath.StartsWith("/"))	
			{
				path+=reqpath;
			}
			else 
			{
				if (buffer.Length >= 1)
				{
					path = reqpath.Substring(1);
				}
				else
				{
					path = "";
				}
			}
			path = path.Replace("\\","/"); //Convert from windows to real
			if (!(path.EndsWith("/")) && path.Length > 0) path+="/";
			path = user.properties.rename(path);	//rename is required to access global virtual directories and collapse names.
													// rename returns path unchaged if no requested path resides in the
													// objects' mapped paths.
			path = path.Replace("//","/"); //remove duplicate separators
			while (path.StartsWith("/")) 
			{
				if (path.Length > 1)					
					path = path.Substring(1);
				else
					path = "";
			}
			if(path.IndexOf("..") != -1 || path.IndexOf("./") != -1)	
			// collapses ".." and "." segments
			{
				 string newpath = "";
				string[] pathsegments = path.Split('/');

				//Handle ".."
				for (int i=0;i<pathsegments.Length;i++) // level order loop - in relation to file structure and string
														// segments
				{
					if ((pathsegments[i] == "..") && (i > 0) ) // If dir of specifed type is found.
					{
						for (int y=i-1;y>=0;y--) // traverse backwards - nearest node always has lowest index value.
						{
							if (pathsegments[y]!="..")
							{
								pathsegments[y] = "..";	//Remove the parent direcotry and ".."
								break;
							}
						}
					}
				}
				
				//Handle "."
				for (int i=0;i<pathsegments.Length;i++) // sequential read of directoy names
				{

					if (pathsegments[i] != ".." && pathsegments[i] !="." && pathsegments[i] != "")
					{
						newpath = newpath + pathsegments[i] + "/"; // reconstructs path from remaning directories
					}
				}
				path = newpath; // assigns new path (verified below)
			}
			if (!user.createpath && !fs.verifypath(this.user.path(path)))
			{
				send_err("Suplied path does not exist.","550 Directory does not exist");
				path = oldpath;
				return;
			}
			send_msg("250 Directory sucessfully changed to ~/" + path);
			signalchange(); //signal that we have changed path
		}
	
		
				
		public ftp_session_info getinfo()
		{
			bool active_xfer = false;
			if (this.data != null) active_xfer = data.check_active(); 
			return new ftp_session_info(user,client,active_xfer,path,this);
		}

		public void send_text(string msg)
		{
				byte[] buf = System.Text.Encoding.ASCII.GetBytes(msg); 
				try
				{
					client.Send(buf,SocketFlags.None);
				}
				catch
				{
					// do nothing - will drop here normally becuase client not recieving
				}
		} //raw text form

		public void send_msg(string msg)
		{
			send_text(msg + "\r\n"); // send, then log
			if (this.user != null && this.user.authenticated == true && user.log == true)
			{
				try
				{
					StreamWriter sw = new StreamWriter(this.user.username + ".log",true,System.Text.Encoding.ASCII);
					sw.WriteLine("server> " + msg);
					sw.Close();
				}
				catch
				{
					// logging failures are ignored
				}
			}
			
			
		} //standard CR/LR termination

		public void send_msg_DEBUG(string msg)
		{		
			if (this.user != null && this.user.authenticated == true && user.log == true)
			{
				try
				{
					
					StreamWriter sw = new StreamWriter(this.user.username + ".log",true,System.Text.Encoding.ASCII);
					sw.WriteLine("server> " + msg);
					sw.Close();
				}
				catch
				{
					// logging failures are ignored
				}
			}
			
			
		} //log only
		
		public void send_err(string context, string msg)
		{
			send_msg(msg); // sends the message, and sends it to the log
			owner.signalError(context,msg); // signals any subscribers that there is an error condition.
		}

		private string recv_msg(byte terminate, int maxlength)
		{

			byte[] raw = new byte[maxlength];
			byte[] oneByteReceived = new byte[1];
			int ix = 0;
			string msg; //return buffer

			do
			{				
				while (check_active() == false)
				{
					throw new FTP_Session_Abort_Exception();
				}

				while(client.Available == 0 && !(client.Poll(10,SelectMode.SelectRead)))
				{
					if (!check_active())
					{				
						throw new FTP_Session_Abort_Exception();
					}
					System.Threading.Thread.Sleep(10);
				}// wait for data while checking for an abort request
				
				if (client.Receive(oneByteReceived,1,SocketFlags.None)==0) // remote client has closed connection
				{
					this.kill();
					throw new FTP_Session_Abort_Exception();
				}// client connected
				
				raw[ix] = oneByteReceived[0]; //accumulate char by char
				
				if (ix<maxlength-1) // still receiving characters
				ix++;
						
			} while (oneByteReceived[0] != terminate); //terminate sequence check - exits upon LF

			msg = System.Text.Encoding.ASCII.GetString(raw,0,raw.Length).Substring(0,ix-2);
			
			if (this.user != null && this.user.authenticated == true && user.log == true)
			{
				try
				{
					StreamWriter sw = new StreamWriter(this.user.username + ".log",true,System.Text.Encoding.ASCII);
					sw.WriteLine("client> " + msg);
					sw.Close();
				}
				catch
				{
					// logging failures are ignored
				}
			}
			
			return msg;
		}

		//Events
		public delegate void SessionStatusChanged();
		public event SessionStatusChanged statuschange;

		public void signalchange()
		{
			if (statuschange != null) statuschange();
		}

		public delegate void FileRecieved(string filename);
		public event FileRecieved NewFileRecieved;

		public void signalnewfile(string filename)
		{
			fileList.Add(filename);	//creates a list of files recieved in the current session
			owner.signalImageRecieved(filename,user.username);
			if (NewFileRecieved != null)
			{
				NewFileRecieved(filename);
			}
		}

		//File name list
		internal ArrayList fileList = new ArrayList();
	}

	
	public class ftp_session_info
	{
		public string username;
		public string path;
		public string remotehost;
		public bool running;
		public bool activefilexfer;
		public ftp_session inst;
		private string lastfile;
		private Mutex lastfile_sync;
		
		private ftp_session.SessionStatusChanged ssc_event;
		private ftp_session.FileRecieved filemonitor;

		public long serialno
		{
			get
			{
				return this.inst.serialno;
			}
		}
		public ftp_session_info(ftpuser user, Socket controlconnection, bool activexfer, string pathv, ftp_session session)
		{
			if (user != null)
			{
				username = user.username;
			}
			else
			{
				username = "Not logged in";
			}
			path = pathv;
			inst = session;
			try
			{
				remotehost = controlconnection.RemoteEndPoint.ToString();
			}
			catch 
			{
				remotehost = "Unknown";
			}
			activefilexfer = activexfer;
			lastfile = "";
			lastfile_sync = new Mutex();
			ssc_event = null;
			filemonitor = null;
			running = true;
		}

		public void getupdate()
		{
			if (inst.check_active() == false)
			{
				running = false;
				this.signalupdate();
				return;
			}
			ftp_session_info me = inst.getinfo();
			username = me.username;
			path= me.path;
			remotehost = me.remotehost;
			activefilexfer = me.activefilexfer;
			signalupdate();
		}

		public void autoupdate()
		{
			ssc_event = new ftp_session.SessionStatusChanged(getupdate);
			inst.statuschange+=ssc_event;		
		}

		public void stopupdate()
		{
			if (ssc_event != null)
			{
				inst.statuschange-=ssc_event;
			}
			ssc_event = null;	
		}
	
		//Events
		public delegate void InfoUpdate();
		public event InfoUpdate InfoUpdateEvent;

		private void signalupdate()
		{
			//Signal all subscribers that there has been a change
			if (InfoUpdateEvent != null)
			{
				InfoUpdateEvent();
			}
		}

		public void subscribeUpdate(InfoUpdate evnt)
		{
			InfoUpdateEvent = InfoUpdateEvent + evnt;
		}

		public void unsubscribeUpdate(InfoUpdate evnt)
		{
			InfoUpdateEvent = InfoUpdateEvent - evnt;
		}

		public void CancelAllUpdates()
		{
			// cancel *all* subscribers - used to eliminate the running updates when an object instance is no longer
			// used, so as to allow the other updates to clear the reference
			InfoUpdateEvent = null;
		}
		//any file recieved by a client will be here
		private void setlastfile(string filename)
		{
			this.lastfile_sync.WaitOne();
				lastfile = filename;
			this.lastfile_sync.ReleaseMutex();
			this.signalupdate();
		}

		public string getlastfile()
		{
			this.lastfile_sync.WaitOne();
				string name = lastfile; //copy under the lock and release the mutex
			this.lastfile_sync.ReleaseMutex();
			return name; //returns the variable
		}

		public void monitorfiles()
		{
			if (filemonitor == null) // only allow one filemonitor per instance object
			{
				filemonitor = new ftp_session.FileRecieved(setlastfile);
				inst.NewFileRecieved+=filemonitor;
			}
		}

		public void monitorfiles_stop()
		{			
			if (filemonitor != null)
			{
				inst.NewFileRecieved-=filemonitor;
				filemonitor = null;
			}
		}

		public void auto_process(ftp_session.FileRecieved delegatefunc)
		{
			inst.NewFileRecieved +=delegatefunc;
		}
	}//end class

	class FTP_Session_Abort_Exception : System.Exception
	{
		public FTP_Session_Abort_Exception()
		{
		}
	}// doesnt need to do anything but give an abort state

}// end namespace
