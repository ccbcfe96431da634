/*
 * Stores a file received in blocks: callers append bytes to a shared in-memory buffer with
 * store_block, and a background thread moves them into the open file. A call to store_eof,
 * store_abort or store_failure clears fileopen and then spins until the writer thread sets done
 * before closing the file. If the target exists and overwrite is false, the file gets a numbered
 * name, and check_retransmit may later swap it for an identical earlier copy. getfinalfilename
 * spins until that check has set localpath_final. Each shared flag or buffer has its own Mutex:
 * buf, fileopen, done and localpath_final.
 */
using System;
using System.Threading;
using System.IO;
namespace ftps
{
	
	public class LocalFileSystem
	{
	
	
		// private vars
	
		// localpath is what we are reading from, or writing to
		private String localpath;
	
		// buf is the input output buffer
		private MemoryStream buf;
	
		// resource lock for buf
		private Mutex buf_resource;
	
		// the file from/to which we read/write
		private FileStream datafile;
	
		// true if the writer thead has ended, or false if it has not
		private bool done;
	
		// flag for done
		private Mutex doneflag;
	
		// true if the local path has finalized location
		private bool localpath_final;
	
		// flag for final path
		private Mutex localpath_finalflag;
	
		// identical id count
		private int idcnt;
	
		// public vars
	
		// true if the file is open, false if the file is not open
		public bool fileopen;
	
		// flag for fileopen
		private Mutex fileopenflag;
	
		// error code - 0 means ok
		public int errorcode;
	
		// file system object constructor
		public LocalFileSystem()
		{
			// Without a path, no file or thread is set up: errorcode stays 255, done starts true
			// and buf stays null.
			fileopenflag = new Mutex();
			doneflag = new Mutex();
			localpath_finalflag = new Mutex();

			localpath = "";
			errorcode = 255;
			done = true;
			fileopen = false;
			buf_resource = new Mutex();
			localpath_final = false;
		}
		/// <summary>
		/// Builds a new object for the path; this instance is not changed.
		/// </summary>
		public LocalFileSystem LoadFile(String path, bool direction, bool overwrite)
		{
			return new LocalFileSystem(path, direction, overwrite);
		}
		/// <summary>
		/// Checks the part before the last forward slash, so "a/b/c.txt" tests "a/b"; a path with
		/// no slash is tested whole as a directory.
		/// </summary>
		public bool verifypath(String path)
		{
			if (path.LastIndexOf("/")!= -1)
			{
				path = path.Substring(0, path.LastIndexOf("/"));
			}

			return Directory.Exists(path);
		}
		/// <summary>
		/// Creates the parent folder, splitting on either slash; a bare file name returns at once.
		/// </summary>
		public void createpath(String path)
		{
			int end = path.LastIndexOfAny(new char[] { '/', '\\' });
			if (end == -1)
			{
				return;
			}
			path = path.Substring(0, end);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
		}
		// file system object constructor with init
		public LocalFileSystem(String path, bool direction, bool overwrite)
		{
			fileopenflag = new Mutex();
			doneflag = new Mutex();
			localpath_finalflag = new Mutex();

			localpath = path;
			errorcode = 0;
			idcnt = 0;
			done = false;
			buf_resource = new Mutex();
			localpath_final = false;
				

			buf = new MemoryStream();

			// A numbered name is chosen only when writing (direction true) without overwrite. For
			// "d/a.txt" with "d/a.1.txt" present, idcnt climbs to 2 and the path becomes
			// "d/a.2.txt"; a dot before the last slash counts as no extension, so "d/a" gives
			// "d/a.1".
			if (File.Exists(path) && !overwrite)
			{
				if ((direction == true))
				{
					int dot = path.LastIndexOf(".");
					if (dot <= path.LastIndexOfAny(new char[] { '/', '\\' }))
					{
						dot = path.Length; // no extension
					}
					String dir = path.Substring(0, dot);
					String ext = path.Substring(dot);
					idcnt = 1;
					for (; File.Exists(dir + "." + idcnt.ToString() + ext); idcnt++);
						localpath = path = dir + "." + idcnt.ToString() + ext;
				}
					
			}

			try
			{
				if ((direction == true))
				{
					// FileMode.Create truncates an existing file, which is what overwrite relies
					// on.
					datafile = new FileStream(path, FileMode.Create, FileAccess.Write);
				}
				else
				{
					datafile = new FileStream(path, FileMode.Open, FileAccess.Read);
				}
				fileopen = true;
			}
			catch (DirectoryNotFoundException)
			{
				fileopen = false;
				errorcode =  - 1;
				return;
			}
			catch (IOException)
			{
				fileopen = false;
				errorcode =  - 2;
				return;
			}

			Thread iothread;
			if ((direction == true))
			{
				iothread = new Thread(new ThreadStart(this.start_store));
			}
			else
			{
				iothread = new Thread(new ThreadStart(this.start_recv));
			}
			iothread.Start();
		}
		public bool store_block(byte[] data, int dlength)
		{
		
			// After fileopen is cleared, false tells the caller that no more blocks are taken.
			fileopenflag.WaitOne();
			if (!fileopen)
			{
				fileopenflag.ReleaseMutex();
				return (false);
			}
			fileopenflag.ReleaseMutex();
			
			
			buf_resource.WaitOne();
			
			// Only the first dlength bytes of data are copied.
			buf.Write(data, 0, dlength);
			buf_resource.ReleaseMutex();
			
			return (true);
		}
		public bool recv_block(ref byte[] data)
		{
			return (true);
		}
		public void store_eof()
		{
			// Unlike abort and failure, this clears fileopen without first checking it.
			bool isdone = false;
			fileopenflag.WaitOne();
			fileopen = false;
			fileopenflag.ReleaseMutex();

			// this is a bad implementation :(
			while (!isdone)
			{
				doneflag.WaitOne();
				if (done == true)
				{
					isdone = true;
				}
				doneflag.ReleaseMutex();
			}

			datafile.Close();

		}
		public void store_abort()
		{
			bool isdone = false;
			fileopenflag.WaitOne();
			if (!fileopen)
			{
				fileopenflag.ReleaseMutex();
				return;
			}
			fileopen = false;
			fileopenflag.ReleaseMutex();
			

			// this is a bad implementation :(
			while (!isdone)
			{
				doneflag.WaitOne();				
				if (done == true)
				{
					isdone = true;
				}
				doneflag.ReleaseMutex();
			}

			datafile.Close();

			// The partial file is kept as path.frag, after any older fragment is deleted; 64 marks
			// a failure the same way.
			errorcode = 128;
			File.Delete(localpath + ".frag");
			File.Move(localpath, (localpath + ".frag"));
		}
		public void store_failure()
		{
			bool isdone = false;
			fileopenflag.WaitOne();
			if (!fileopen)
			{
				fileopenflag.ReleaseMutex();
				return;
			}
			fileopen = false;
			fileopenflag.ReleaseMutex();

			// this is a bad implementation :(
			while (!isdone)
			{
				doneflag.WaitOne();
				if (done == true)
				{
					isdone = true;
				}
				doneflag.ReleaseMutex();
			}

			datafile.Close();

			errorcode = 64;
			File.Delete(localpath + ".frag");
			File.Move(localpath, (localpath + ".frag"));
		}
		private void start_store()
		{
			bool writing = true;
			byte[] towrite;
			int towritelength = 0;
			while (writing)
			{
				// The buffer is swapped for a new one under the lock so the disk write happens
				// outside it and store_block is not held up.
				buf_resource.WaitOne();
				if (buf.Length != 0)
				{
					towrite = buf.ToArray();
					towritelength = towrite.Length;
					buf = new MemoryStream();
				}
				else
				{
					towrite = new byte[1];
					towritelength = 0;
				}
				buf_resource.ReleaseMutex();

				try
				{
					if (towritelength != 0)
					{
						datafile.Write(towrite, 0, towritelength);
					}
				}
				catch (IOException)
				{
					// Write errors set 1 for IOException or 2 for a disposed stream, and stop the
					// loop.
					errorcode = 0x1;
					fileopenflag.WaitOne();
					fileopen = false;
					fileopenflag.ReleaseMutex();
					break;
				}
				catch (ObjectDisposedException)
				{
					errorcode = 0x2;
					fileopenflag.WaitOne();
					fileopen = false;
					fileopenflag.ReleaseMutex();
					break;
				}

				// The loop ends only once fileopen is false and the buffer is empty, so blocks
				// taken before the close are written first.
				fileopenflag.WaitOne();
				if (!fileopen)
				{
					fileopenflag.ReleaseMutex();
					buf_resource.WaitOne();
					if (buf.Length == 0)
					{
						writing = false;
					}
					buf_resource.ReleaseMutex();
				}
				else
				{
					fileopenflag.ReleaseMutex();
				}
				Thread.Sleep(0);
			}
			// done is set before the duplicate check, so the closing call may close the file while
			// check_retransmit runs.
			doneflag.WaitOne();
			done = true;
			doneflag.ReleaseMutex();

			check_retransmit();
		}
		private void check_retransmit()
		{
			// idcnt is nonzero only when a numbered name was chosen. For "d/a.2.txt", ext1 is
			// ".txt" and path1 strips two dots down to "d/a".
			if (idcnt != 0)
			{
				try
				{
					FileStream f1;
					String ext1 = localpath.Substring(localpath.LastIndexOf("."));
                    String path1 = localpath.Substring(0, localpath.LastIndexOf("."));
                    path1 = path1.Substring(0,path1.LastIndexOf("."));

					int cnt = 0;
					// Opening is retried up to 100 times, 10 ms apart, before the exception
					// reaches the outer catch.
					for (;;)
					{
						try
						{
							f1 = new FileStream(localpath, FileMode.Open, FileAccess.Read);
							break;
						}
						catch (Exception e)
						{
							cnt++;
							if (cnt == 100)
							{
								throw e;
							}
							Thread.Sleep(10);
						}
					}

					FileStream f2;
					String onedup = "";


					// Walks down from idcnt-1, ending with the unnumbered name: for idcnt 2 that
					// is "d/a.1.txt", then "d/a.txt".
					for (idcnt--; idcnt >= 0; idcnt--)
					{
						String path2 = path1 + "." + idcnt.ToString() + ext1;
						if (idcnt == 0)
						{
							path2 = path1 + ext1;
						}

						try {
							// Only a candidate no longer than the new file is compared. b ends at
							// -1 when every byte matched to the end, which with the length test
							// means equal content, or when more than equivalencethreshold bytes
							// matched and the threshold is nonzero.
							if (new FileInfo(path2).Length <= new FileInfo(localpath).Length) {
									int b = 0;
									f2 = new FileStream(path2, FileMode.Open, FileAccess.Read);

									try {
										while ((b = f1.ReadByte()) != -1)
										{
											if (b != f2.ReadByte())
											{
												break;
											}
											if (ftpuser.equivalencethreshold != 0 && f2.Position > ftpuser.equivalencethreshold) {
												b = -1;
												break;
											}
										}
									} catch (Exception e) {
										string m = e.Message; // makes compiler not complain
									}

									f2.Close();
									// Rewinds the new file for the next candidate.
									f1.Seek(0, SeekOrigin.Begin);

									if (b == -1)
									{
										// Every match is deleted; onedup keeps the last match,
										// which has the lowest number.
										File.Delete(path2);
										onedup = path2;
									}
							}
						} catch (Exception e) {
							string m = e.Message; // makes compiler not complain
						}
					}

					try {
						f1.Close();
					} catch (Exception) {
					}

					// The new file takes the name of that deleted copy, so getfinalfilename
					// reports the earlier name.
					if (onedup != "")
					{
						File.Move(localpath, onedup);
						localpath = onedup;
					}

				}
				catch (Exception e)
				{
					string m = e.Message; // makes compiler not complain
				}
			}

			// Set even when the check threw, so getfinalfilename never waits past the end of
			// check_retransmit.
			localpath_finalflag.WaitOne();
			localpath_final = true;
			localpath_finalflag.ReleaseMutex();
		}
		public String getfilename()
		{
			return (new FileInfo(localpath).FullName);
		}

		public String getfinalfilename()
		{
			// Spins on the flag until the writer thread has finished its duplicate check.
			bool isdone = false;
		
			while (!isdone)
			{
				localpath_finalflag.WaitOne();
				isdone = localpath_final;
				localpath_finalflag.ReleaseMutex();
			}

			return (getfilename());
		}

		private void start_recv()
		{
		}
		private void breakit2()
		{
		}
	}
}
