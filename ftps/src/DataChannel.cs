using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;

namespace ftps {
    /// <summary>
    /// This class solely handles dealing with Data connections.  It contains 
    /// two sockets, one that listens for an incoming connection, and one that 
    /// sends/receives data.  It provides functions for downloading, doing a 
    /// directory listing, and uploading.
    /// </summary>
    class DataChannel
    {
        private Socket dataconnection;			// this is the socket for data connections, which are single-use.
        private IPEndPoint dc_address;			// this is the address that the client asked us to connect to when it was our turn to open the data channel.

        private ftp_session owner;				// This is a link to the object owning us.

        private bool active;					// Boolean, is the channel "active" - that is, has it been killed, or is it active.

        private Mutex activeflag;				// This is the mutex for toggling the active flag.

        private bool mode;						// This indicates how the socket was opened.  True means connect, false means accept.

        private bool shutdown;					// This is a boolean variable that indicates whether the shutdown thread has finished, which is important so that the data thread only shuts down the data connection if the shutdown thread has finished handling it.

        private Mutex shutdownflag;				// This is the mutex for toggling the shutdown flag.
        private LocalFileSystem datafile;		// This is the local file to which the downloaded data will be written.

        /// <summary>
        /// This is the first constructor.  It is used when we are trying to create a data connection.  In this constructor mode is false and we are accepting connections.  The socket information is returned to the client so that it can open the connection.
        /// </summary>
        /// <param name="owner_decl">This parameter is the object that is the owner of this channel, so that the channel can call it when there is an event.</param>
        /// <param name="master">This is the ip endpoint that the logged in user is using, so that we can return an IP address on the same network that the user is using.</param>
        /// <param name="sockinfo">This variable is returned to the user.  It is the ASCII string that is sent to the ftp client so it can probe this server back and complete the connection.</param>
        /// <param name="error">String gets an error message appended to it if socket creation fails.</param>
        public DataChannel(ftp_session owner_decl, IPEndPoint master, ref String sockinfo, ref String error)
        {
            shutdownflag = new Mutex();
            activeflag = new Mutex();
            shutdownflag.WaitOne();
            shutdown = true;
            shutdownflag.ReleaseMutex();
            try
            {
                dataconnection = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint localend = new IPEndPoint(master.Address, 0);
                dataconnection.Bind(localend);
                dataconnection.Listen(1);
                localend = (IPEndPoint)dataconnection.LocalEndPoint;
                sockinfo += "(" + localend.Address.ToString() + "," +
                    (localend.Port / 256) + "," + (localend.Port - (localend.Port / 256) * 256).ToString() + ")";
                sockinfo = sockinfo.Replace('.', ',');
                active = true;
                mode = false;
                owner = owner_decl;
            }
            catch (SocketException e)
            {
                error += "Couldn\'t open Data Channel! : " + e.Message;
                sockinfo = "ERROR";
                active = false;
            }
        }

        /// <summary>
		/// This is the second constructor.  It is used when we are told about a data channel.  In this constructor mode is true and we are connecting to another host.
		/// </summary>
		/// <param name="owner_decl">This parameter is the object that is the owner of this channel, so that the channel can call it when there is an event.</param>
		/// <param name="command">This is the ASCII "o,o,o,o,p,p" string that is used to determine the ip endpoint of the remote host.  We parse this into an ip endpoint.</param>
		/// <param name="sockinfo">This variable is where the pared version of the command is stored.</param>
		/// <param name="error">String gets an error message appended to it if socket creation fails.</param>
        public DataChannel(ftp_session owner_decl, String command, ref IPEndPoint sockinfo, ref String error)
        {
            shutdownflag = new Mutex();
            activeflag = new Mutex();
            shutdownflag.WaitOne();
            shutdown = true;
            shutdownflag.ReleaseMutex();
            String ip_string = "";
            String port_digits = "";
            int port_int = 0;
            int i, j = 0;

            for (i = 0; i < command.Length; i++)
            {
                if (command[i] != ',')
                {
                    ip_string += command[i];
                }
                else if (j < 3)
                {
                    ip_string += ".";
                    j++;
                }
                else
                    break;
            }

            for (i++; i < command.Length; i++)
            {
                if (command[i] >= '0' && command[i] <= '9')
                {
                    port_digits += command[i];
                }
                else if (j < 4)
                {
                    j++;
                    port_int = port_int * 256 + int.Parse(port_digits);
                    port_digits = "";
                }
                else break;
            }
            port_int = port_int * 256 + int.Parse(port_digits);

            sockinfo = new IPEndPoint(IPAddress.Parse(ip_string), port_int);

            try
            {
                dataconnection = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                dc_address = sockinfo;
                active = true;
                mode = true;
                owner = owner_decl;

            }
            catch (SocketException e)
            {
                error += "Couldn\'t open Data Channel to Client! : " + e.Message;
                sockinfo = null;
                active = false;
            }
        }

        /// <summary>
        /// This function checks to see if the channel is alive.  It wraps the check with a mutex.
        /// </summary>
        /// <returns></returns>
        public bool check_active()			// default function to check if thread is alive
        {
            activeflag.WaitOne();
            bool statuscheck = active;
            activeflag.ReleaseMutex();
            return statuscheck;
        }
        /// <summary>
        /// This boolean function tells us if the transfer is complete or not - that is, has the channel been sutdown yet and is, therefore, ok to reuse.
        /// </summary>
        /// <returns>True if channel has finished, false if not.  Wrapped in a mutex.</returns>
        public bool check_shutdown()
        {
            shutdownflag.WaitOne();
            bool statuscheck = shutdown;
            shutdownflag.ReleaseMutex();
            return statuscheck;
        }
        /// <summary>
        /// This function allows the owner object to kill a running thread.  It wraps the setting of the boolean in a mutex, and tries to close down the socket.
        /// </summary>
        public void kill()					// default kill function
        {
            activeflag.WaitOne();
            active = false;
            activeflag.ReleaseMutex();
            owner.signalchange();
            shutdownflag.WaitOne();
            if (shutdown)
            {
                try
                {
                    dataconnection.Shutdown(SocketShutdown.Both);
                    dataconnection.Close();
                }
                catch { }
            }
            shutdownflag.ReleaseMutex();
        }
        /// <summary>
        /// This is the default way to get a file.  First it wraps the filename in a LocalFileSystem object and calls the other similarly named returning void function.
        /// </summary>
        /// <param name="filename">This parameter is the full filepath to save the downloaded data as.</param>
        /// <param name="mode">This parameter is the flag to say whether the data will be sent in ASCII mode or Binary Mode, so that the read file can be adjusted accordingly.</param>
        public void getfile(String filename, bool mode)
        {
            getfile(new LocalFileSystem(filename, false, false), mode);
        }

        public void getfile(LocalFileSystem fs, bool mode)
        {
        }

        /// <summary>
        /// This is the default way to store a file.  First it wraps the filename in a local file system object.
        /// </summary>
        /// <param name="filename">The name of the file relative to the server root that the file will be stored as.  Directories will be created as appropriate.</param>
        /// <param name="mode">This parameter is the flag to say whether the data will be sent in ASCII mode or Binary Mode, so that the read file can be adjusted accordingly.</param>
        public void putfile(String filename, bool mode)
        {
            putfile(new LocalFileSystem(filename, true, false), mode);
        }

        /// <summary>
        /// This function starts the thread to store the file, where fs is a LocalFileSystem that is to be used for storing the file.
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="mode"></param>
        public void putfile(LocalFileSystem fs, bool mode)
        {
            datafile = fs;
            Thread mythread = new Thread(new ThreadStart(putfile_start));
            mythread.Start();
        }
        /// <summary>
        /// This is the actual data transfer routine to accept file data from the client.  It creates a socket as appropriate (accepting or connecting), and executes a loop where it receives blocks of data, and stores them to the local file system until no data remains.  It then resolves the file onto local disk.
        /// </summary>
        private void putfile_start()
        {
            bool downloadsuccessful = false;
            shutdownflag.WaitOne();
            shutdown = false;
            shutdownflag.ReleaseMutex();
            byte[] buffer = new byte[1024];
            owner.send_msg("150 Opening Data Connection...");
            if (!check_active())
            {
                owner.send_err("Attempt to upload file without open data channel.", "425 Could Not Open Data Connection!");
                shutdownflag.WaitOne();
                shutdown = true;
                shutdownflag.ReleaseMutex();
                return;
            }
            Socket commsocket = null;
            bool successful;
            if (mode)
            {
                try
                {
                    commsocket = dataconnection;
                    commsocket.Connect(dc_address);
                }
                catch
                {
                    owner.send_err("Attempt to create data channel failed!", "425 Could Not Open Data Connection - Remote socket not open!");
                    shutdownflag.WaitOne();
                    shutdown = true;
                    shutdownflag.ReleaseMutex();
                    return;
                }
            }
            else
            {
                dataconnection.Blocking = false;
                successful = false;
                while (!successful)
                {
                    try
                    {
                        successful = true;
                        commsocket = dataconnection.Accept();

                    }
                    catch (SocketException)
                    {
                        successful = false;
                        if (!check_active())
                        {
                            owner.send_msg("426 File Transfer Manually Aborted");
                            shutdownflag.WaitOne();
                            shutdown = true;
                            shutdownflag.ReleaseMutex();
                            return;
                        }
                    }
                }
                try
                {
                    dataconnection.Blocking = true;
                }
                catch
                {
                }
                try
                {
                    commsocket.Blocking = true;
                }
                catch
                {
                }
                try
                {
                    dataconnection.Close();
                }
                catch
                {
                }
            }

            owner.signalchange();
            int numbytes = 0;
            try
            {
                numbytes = commsocket.Receive(buffer);
                do
                {
                    datafile.store_block(buffer, numbytes);
                    try
                    {
                        int numwaited = 0;
                        do
                        {
                            if (!check_active())
                            {
                                throw new FTP_Session_Abort_Exception();
                            }
                            else
                            {
                                if ((numwaited > 0) && (numwaited <= 6000))
                                {
                                    Thread.Sleep(50);
                                }
                                else if (numwaited > 6000)
                                {
                                    datafile.store_failure();
                                    commsocket.Shutdown(SocketShutdown.Receive); // the next receive ends the transfer
                                    break;
                                }
                                numwaited++;
                            }
                        } while ((commsocket.Available == 0) && (!commsocket.Poll(10, SelectMode.SelectRead)));
                    }
                    catch (SocketException e)
                    {
                        if (e.ErrorCode == (int)SocketError.ConnectionReset)
                        {
                            datafile.store_failure();
                            break;
                        }
                    }
                    numbytes = commsocket.Receive(buffer);
                } while (numbytes != 0);
                if (datafile.errorcode >= 0)
                {
                    datafile.store_eof();
                }
                try
                {
                    if (datafile.errorcode == 0)
                    {
                        owner.send_msg("226 File Transfer Complete");
                        downloadsuccessful = true;
                    }
                    else if (datafile.errorcode < 0)
                    {
                        owner.send_err("Error storing file to disk.", "450 Could not open file for writing");
                    }
                    else if (datafile.errorcode == 128)
                    {
                        owner.send_msg("421 Service shutting down, all actions aborted");
                    }
                    else if (datafile.errorcode == 64)
                    {
                        owner.send_err("Network error occured on data channel, transfer has been aborted.",
                            "426 Network error on data channel.");
                    }
                    else
                    {
                        owner.send_err("Error storing file to disk.", "450 Error writing file to disc");
                    }
                }
                catch (SocketException)
                {
                }
            }
            catch (SocketException e)
            {
                owner.send_err("Network error on data channel.", "426 File Transfer Aborted - " + e.Message);
                datafile.store_abort();
            }
            catch (FTP_Session_Abort_Exception)
            {
                owner.send_msg("426 File Transfer Manually Aborted");
                datafile.store_abort();
            }
            kill();
            try
            {
                commsocket.Shutdown(SocketShutdown.Both);
                commsocket.Close();
            }
            catch
            {
            }
            shutdownflag.WaitOne();
            shutdown = true;
            shutdownflag.ReleaseMutex();
            owner.signalchange();
            if (downloadsuccessful)
            {
                owner.signalnewfile(datafile.getfinalfilename());
            }
        }

        /// <summary>
        /// This function sends the long list over the open channel.
        /// </summary>
        public void send_list()
        {
            String outputstring;
            if (!owner.user.directorylistings)
            {
                outputstring = "total 0\n";
                outputstring += "-rwxrwxr--    1 root     root            0 Jan  1 00:00 .\n";
                outputstring += "-rwxrwxr--    1 root     root            0 Jan  1 00:00 Directory Listings Disabled\n";
                send_string(outputstring);
                return;
            }
            StringBuilder outputstringbuilder = new StringBuilder("total ", 512);
            outputstringbuilder.Append(owner.fileList.Count);
            outputstringbuilder.Append("\n");
            outputstringbuilder.Append("-rwxrwxr--    1 root     root            0 Jan  1 00:00 .\n");
            foreach (String s in owner.fileList)
            {
                outputstringbuilder.Append("-rwxrwxr--    1 root     root            ");
                if (File.Exists(s))
                {
                    FileInfo fi = new FileInfo(s);
                    DateTime dt = fi.CreationTime;
                    outputstringbuilder.Append(fi.Length.ToString() + " " + dt.ToString("MMM d HH:mm "));
                    outputstringbuilder.Append(fi.Name);
                    outputstringbuilder.Append("\n");
                }
                else
                {
                    outputstringbuilder.Append("0 Jan 1 00:00 " + s.Substring(s.LastIndexOfAny(new char[] { '\\', '/' }) + 1) + "\n");
                }

            }
            send_string(outputstringbuilder.ToString());
        }
        /// <summary>
        /// This function sends the short list over the data connection.
        /// </summary>
        public void send_nlist()
        {
            if (!owner.user.directorylistings)
            {
                send_string(".\nDirectory Listings Disabled\n");
                return;
            }
            StringBuilder outputstringbuilder = new StringBuilder(".\n", 512);
            foreach (String s in owner.fileList)
            {
                outputstringbuilder.Append(s.Substring(s.LastIndexOfAny(new char[] { '\\', '/' }) + 1) + "\n");
            }
            send_string(outputstringbuilder.ToString());
        }
        /// <summary>
        /// This is the routine that sends the string, which does all the processing except converting from list or short
        /// list to ASCII formatted String.
        /// </summary>
        /// <param name="msg">An ASCII string to be sent to the client.</param>
        private void send_string(String msg)
        {
            owner.send_msg("150 Opening Data Connection...");
            if (!check_active())
            {
                owner.send_err("Attempt to send data before data connection was made.", "425 Could Not Open Data Connection!");
                shutdownflag.WaitOne();
                shutdown = true;
                shutdownflag.ReleaseMutex();
                return;
            }
            Socket commsocket = null;
            if (mode)
            {
                commsocket = dataconnection;
                commsocket.Connect(dc_address);
            }
            else
            {
                dataconnection.Blocking = false;
                bool successful = false;
                while (!successful)
                {
                    try
                    {
                        successful = true;
                        commsocket = dataconnection.Accept();
                    }
                    catch (SocketException)
                    {
                        successful = false;
                        if (!check_active())
                        {
                            owner.send_msg("426 File Transfer Manually Aborted");
                            shutdownflag.WaitOne();
                            shutdown = true;
                            shutdownflag.ReleaseMutex();
                            return;
                        }
                    }
                }
                try
                {
                    dataconnection.Blocking = true;
                }
                catch
                {
                }
                try
                {
                    commsocket.Blocking = true;
                }
                catch
                {
                }
                try
                {
                    dataconnection.Close();
                }
                catch
                {
                }
            }
            commsocket.Send(Encoding.ASCII.GetBytes(msg));
            try
            {
                owner.send_msg("226 Transfer Complete");
            }
            catch { }
            kill();
            try
            {
                commsocket.Shutdown(SocketShutdown.Both);
                commsocket.Close();
            }
            catch
            {
            }
            shutdownflag.WaitOne();
            shutdown = true;
            shutdownflag.ReleaseMutex();
        }
    }
}
