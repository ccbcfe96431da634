/*
 * Copies photos and sound files from a memory card, named by its drive letter, to a destination
 * built from the user profile in the card's first .WT1 file. The constructor reads the card's
 * WLANQUE1.BIN queue and that profile, then loads stored settings. Transfer runs StartTransfer on
 * a new thread, which works in four phases: waiting queue entries, sent NEFs if enabled, deletion
 * of sent files if enabled, then files outside the queue through StartRemaining. The option flags
 * are shared under settingsLock, and the byte total under transferredLock. The copy loops check
 * the aborted flag between items, and progress is reported through the events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using System.Text;
using ftps;
using wt1c;

namespace engine
{
	internal class CFSync
	{
#region Properties
		public bool NEFs
		{
			// whether to download unsent NEFs
			get 
			{  
				// Every settings accessor holds settingsLock around one field, the same mutex
				// loadSettings holds while it writes all the flags, so a read never sees a
				// half-applied settings load.
				settingsLock.WaitOne();
				bool tempb = downloadNEFs;
				settingsLock.ReleaseMutex();
				return tempb;
			}
			set 
			{ 
				settingsLock.WaitOne();
				downloadNEFs = value;
				settingsLock.ReleaseMutex();
			}
		}

		public bool sentNEFs
		{
			// whether to download already-sent NEFs
			get 
			{  
				settingsLock.WaitOne();
				bool tempb = downloadSentNEFs;
				settingsLock.ReleaseMutex();
				return tempb;
			}
			set 
			{ 
				settingsLock.WaitOne();
				downloadSentNEFs = value;
				settingsLock.ReleaseMutex();
			}
		}



		public bool otherNEFs
		{
			// whether to download other NEFs
			get 
			{  
				settingsLock.WaitOne();
				bool tempb = unmanagedRAW;
				settingsLock.ReleaseMutex();
				return tempb;
			}
			set 
			{ 
				settingsLock.WaitOne();
				unmanagedRAW = value;
				settingsLock.ReleaseMutex();
			}
		}

		public bool otherJPGs
		{
			// whether to download other JPGs
			get 
			{  
				settingsLock.WaitOne();
				bool tempb = unmanagedJPG;
				settingsLock.ReleaseMutex();
				return tempb;
			}
			set 
			{ 
				settingsLock.WaitOne();
				unmanagedJPG = value;
				settingsLock.ReleaseMutex();
			}
		}

		public bool otherWAVs
		{
			// whether to download other WAVs
			get 
			{  
				settingsLock.WaitOne();
				bool tempb = unmanagedWAV;
				settingsLock.ReleaseMutex();
				return tempb;
			}
			set 
			{ 
				settingsLock.WaitOne();
				unmanagedWAV = value;
				settingsLock.ReleaseMutex();
			}
		}

		public bool deleteFinished
		{
			// whether to delete sent images when finished
			get 
			{  
				settingsLock.WaitOne();
				bool tempb = deleteFin;
				settingsLock.ReleaseMutex();
				return tempb;
			}
			set 
			{ 
				settingsLock.WaitOne();
				deleteFin = value;
				settingsLock.ReleaseMutex();
			}
		}

		/// <summary>
		/// The card's drive letter, which is 'L' when the constructor was given an empty path.
		/// </summary>
		public char volume
		{
			get
			{
				return this.card;
			}
		}
#endregion

		/// <summary>
		/// Null when there is no profile or authentication failed; StartTransfer returns at once in
		/// that case.
		/// </summary>
		private ftpuser user = null;
		private imageQueue queue = null;
		private imageQueue otherQueue = null;
		/// <summary>
		/// The server folder from the profile, with backslashes turned to forward slashes; getPath
		/// puts it before each file name.
		/// </summary>
		private string path = "";
			
		/// <summary>
		/// Guards replacing and checking user in loadUser and validProfile.
		/// </summary>
		private Mutex queueSync = new Mutex();

		private bool downloadNEFs = true;
		private bool downloadSentNEFs = false;
		private bool deleteFin = false;
		private bool unmanagedRAW = false;
		private bool unmanagedJPG = false;
		private bool unmanagedWAV = false;
		private bool sounds = false;
		private Mutex settingsLock = new Mutex();

		private char card = 'L';

		/// <summary>
		/// Only ever added to here, by every successful copy; TransferCompleted reports this
		/// running total.
		/// </summary>
		private long transferred = 0;
		private Mutex transferredLock = new Mutex();

		public CFSync(string cardpath)
		{
			// to initialise, all we need is a queue and a user
			// determine the volume we are on
			IPAddress myip=IPAddress.Loopback;
			// Only the first character is kept, so a path of "E:\\" gives volume 'E'.
			if(cardpath.Length>0)
				card = cardpath[0];

			queue = new WT1_Queue(CardDetect.cardPath(card, "WLANQUE1.BIN"));

			string username,password;

			// Only the first .WT1 file, in the order Directory.GetFiles lists them, supplies the
			// credentials and paths.
			string[] wtFiles = profiles(card);
			if(wtFiles.Length > 0)
			{
				wt1file wtf = new wt1file();
				wtf.load("", wtFiles[0]);
				username = wtf.FtpUserName;
				password = wtf.FtpPassword;
				path = wtf.FtpServerPath.Replace("\\","/");
				try
				{
					// An unparsable address leaves myip as loopback.
					myip=IPAddress.Parse(wtf.LocalIpAddress);
				}
				catch{}

				user = new ftpuser(username, password);
			}					

			// Runs before the authentication check below, because loadSettings can log in with the
			// stored credentials when the profile's user failed.
			loadSettings();


			if (user==null || !user.authenticated) 
			{
				user = null;
				return;
			}

			// set up the renamer when our files arrive
			user.setRenamer(new renamer(myip, user, queue.getLastModified()));
		}
#region User-related methods
		/// <summary>
		/// Ready means three things hold: the queue file exists, at least one .WT1 profile exists,
		/// and the first profile's credentials authenticate.
		/// </summary>
		public static bool isReady(char volume)
		{
			// is there a queue file and a wt1 file with a valid user onboard
			if(!File.Exists(CardDetect.cardPath(volume, "WLANQUE1.BIN")))
				return false;
			string[] wtFiles = profiles(volume);
			if(wtFiles.Length>0)
			{
				wt1file wtf = new wt1file();
				wtf.load("", wtFiles[0]);
				ftpuser us=new ftpuser(wtf.FtpUserName,wtf.FtpPassword);
				if(!us.authenticated)
					return false;
			}
			else 
			{
				return false;
			}
			return true;
		}

		public static bool isQueuePresent(char volume)
		{
			// A DCIM folder alone counts as present, even with no queue file.
			if(Directory.Exists(CardDetect.cardPath(volume, "DCIM")))
				return true;
			if(File.Exists(CardDetect.cardPath(volume, "WLANQUE1.BIN")))
				return true;
			return false;
		}

		// the card's .WT1 profiles, whatever the case of their names
		private static string[] profiles(char volume)
		{
			ArrayList al = new ArrayList();
			foreach(string f in Directory.GetFiles(CardDetect.cardPath(volume, "")))
				if(f.ToUpper().EndsWith(".WT1"))
					al.Add(f);
			return (string[])al.ToArray(typeof(string));
		}

		public bool loadUser(string username, string password)
		{
			// Because user is set before it is checked, a failed login also throws away the user
			// that was there before.
			queueSync.WaitOne();
			user = new ftpuser(username, password);
			if (!user.authenticated) 
			{
				user = null;
				queueSync.ReleaseMutex();
				return false;
			}
			// set up the renamer when our files arrive
			user.setRenamer(new renamer(IPAddress.Loopback, user, DateTime.Now));
			queueSync.ReleaseMutex();
			return true;
		}

		public bool loadSettings(CFSync_File settings)
		{
			settingsLock.WaitOne();
			downloadNEFs = settings.sendWaitingRaw;
			downloadSentNEFs = settings.sendTransmittedRaw;
			sounds = settings.sounds;

			unmanagedRAW = settings.sendOtherRaw;
			unmanagedJPG = settings.sendOtherJpeg;
			unmanagedWAV = settings.sendOtherWav;

			deleteFin = settings.deleteWhenDone;
			settingsLock.ReleaseMutex();
			// Short-circuit order matters: loadUser runs only when the current user is not valid
			// and both stored credentials are non-null.
			return validProfile() || (settings.username != null && settings.password != null && loadUser(settings.username, settings.password));
		}

		public bool loadSettings()
		{
			CFSync_File p = new CFSync_File(this.volume);
			return loadSettings(p);
		}

		public CFSync_File getSettings()
		{
			// Builds a new CFSync_File from the volume on each call, so the result reflects what
			// that object loads, not the flags changed through the properties.
			return 	new CFSync_File(this.volume);
		}

		public bool validProfile()
		{
			queueSync.WaitOne();
			if (user==null || !user.authenticated) 
			{
				queueSync.ReleaseMutex();
				return false;
			}
			queueSync.ReleaseMutex();
			return true;
		}

		/// <summary>
		/// Lists unsent files that still exist, skipping NEFs unless downloadNEFs is on.
		/// </summary>
		public string[] getFileList()
		{
			ArrayList al = new ArrayList();
			settingsLock.WaitOne();
			bool temp = downloadNEFs;
			settingsLock.ReleaseMutex();

			string[] commonfiles;
			imageQueueEntry[] images = queue.getUnsent();
			foreach(imageQueueEntry i in images)
			{
				commonfiles = i.getFiles(card);
				foreach(string x in commonfiles)
				{
					if(File.Exists(x))
					{
						if(!x.ToUpper().EndsWith(".NEF") || temp)	
						{
							// The first eight characters of the path are dropped, and the size
							// uses integer division, so a 1536-byte file shows "[1KB]".
							string tmp = x.Remove(0,8) + "[" + (new FileInfo(x).Length/1024) + "KB]";
							al.Add(tmp);
						}
					}
				}
			}
			return (string[])(al.ToArray(typeof(string)));
		}

		/// <summary>
		/// Adds up the bytes that StartTransfer would copy: waiting files (NEFs only if enabled),
		/// sent NEFs if enabled, and unmanaged files.
		/// </summary>
		public long Size()
		{
			long sz=0;

			// do the waiting
			string[] commonfiles;
			settingsLock.WaitOne();
			bool temp = downloadNEFs;
			settingsLock.ReleaseMutex();

			imageQueueEntry[] images = queue.getUnsent();
			foreach(imageQueueEntry i in images)
			{
				commonfiles = i.getFiles(card);
				foreach(string fi in commonfiles)
				{
					if(!fi.ToUpper().EndsWith(".NEF") || temp == true)
						sz += new FileInfo(fi).Length;
				}
			}
			// Both branches release the lock, so it is held only while the flag is read and not
			// during the file scanning.
			settingsLock.WaitOne();
			if(downloadSentNEFs)
			{
				settingsLock.ReleaseMutex();

				images = queue.getSent();	
				foreach(imageQueueEntry i in images)
				{
					WT1_Queue_Entry w = (WT1_Queue_Entry)i;
					commonfiles = w.getFiles(card);
					foreach(string fi in commonfiles)
					{
						if(fi.ToUpper().EndsWith(".NEF"))
							sz += new FileInfo(fi).Length;
					}
				}
			}
			else
			{
				settingsLock.ReleaseMutex();
			}

			// do the unmanaged
			settingsLock.WaitOne();
			if(unmanagedRAW || unmanagedJPG || unmanagedWAV)
			{
				settingsLock.ReleaseMutex();
				string[] umfiles = GetUnmanaged(card);
				foreach(string fi in umfiles)
				{
					sz += new FileInfo(fi).Length;
				}
			}
			else
			{
				settingsLock.ReleaseMutex();
			}

			return sz;
		}
#endregion

		
		internal string getPath(string source)
		{
			// builds the destination path of the file for the user
			if(user!=null)
			{
				// Keeps only the file name after the last slash or backslash; with path "/photos",
				// a card file DSC_0001.JPG becomes "/photos/DSC_0001.JPG", and with path "/"
				// (length 1) it stays "DSC_0001.JPG".
				string fpath = source.Substring(source.LastIndexOfAny(new char[] {'\\', '/'})+1);
				if(path.Length > 1 && path.EndsWith("/"))
			    {
					 fpath = path + fpath;
				}
				else if(path.Length > 1)
				{
					fpath = path + "/" + fpath;
				}
				// The user's own path mapping produces the final local destination.
				return user.path(fpath);
			}
			return null;
		}
		
		/// <summary>
		/// Returns the destination path on success, or null when the source is missing, there is no
		/// user, the folder cannot be made, or the copy throws.
		/// </summary>
		internal string copyFile(string source)
		{
			if(!File.Exists(source))
			{
				return null;
			}
			string dest = getPath(source);
			if(dest == null )
			{
				return null;
			}
			
			if(!FileManagement.verifyPath(dest))
			{
				// Missing destination folders are created only when the user allows it; otherwise
				// the file is not copied.
				if(user.createpath)
					FileManagement.createPath(dest);
				else
					return null;
			}
			string rvalue;
			if(user.overwrite || !File.Exists(dest))
			{
				try
				{
					File.Copy(source, dest, true);
					rvalue = dest;
				}
				catch
				{
					rvalue = null;
				}
			}
			else
			{
				// When the destination exists and overwriting is off, the result comes entirely
				// from overwriteProtection with the user's equivalence threshold.
				return FileManagement.overwriteProtection(source, dest, ftpuser.equivalencethreshold);
			}
			return rvalue;
		}

		internal void copyAttributes(string source, string destination)
		{
			try
			{	
				File.SetCreationTime(destination, File.GetCreationTime(source));
				File.SetLastWriteTime(destination, File.GetLastWriteTime(source));
			}
			catch
			{
			}

			FileAttributes oldAttrib = new FileInfo(source).Attributes;
			FileAttributes newAttrib = new FileInfo(destination).Attributes;
			try
			{
				// Only the source's Archive bit is added to the destination's existing attributes;
				// all failures are ignored.
				File.SetAttributes(destination, newAttrib | (oldAttrib & FileAttributes.Archive));
			}
			catch
			{
			}
		}

		private Thread transferThread = null;

		public void Transfer()
		{
			// Each call starts a new thread, and running reports only on the most recent one.
			transferThread = new Thread(new ThreadStart(this.StartTransfer));
			transferThread.Start();
		}

		internal bool running
		{
			get { return transferThread != null && transferThread.IsAlive; }
		}

		/// <summary>
		/// The sent-entry list and the NEF flag are captured once under the lock, but deleteFin and
		/// the unmanaged flags are read again later.
		/// </summary>
		public void StartTransfer()
		{
			imageQueueEntry[] images;
			string[] filenames;

			settingsLock.WaitOne();
            if(user == null)
			{
				settingsLock.ReleaseMutex();
				return;
			}
			if (sounds)
			{
				SyncTones.syncInitiated();
			}

			if(downloadSentNEFs)
				images = queue.getSent();	
			else
				images = new WT1_Queue_Entry[0];

            bool tempdownloadnefs = downloadNEFs;

			settingsLock.ReleaseMutex();

			string err = "";
			imageQueueEntry i;
			bool wasAborted = false;
			bool error = false;

			while((i = queue.getNextWaiting())!=null)
			{
				// Abort is checked before each entry, so the entry in progress finishes first.
				wasAborted = aborted;
				if (wasAborted)
				{
					break;
				}
				error = false;
				filenames = i.getFiles(card);
				foreach(string fi in filenames)
				{
					if(tempdownloadnefs == true || !fi.ToUpper().EndsWith(".NEF"))
					{
						signalImageCopyStart(fi, user.username);
						string tmp = copyFile(fi);
						if(tmp != null)
						{
							transferredLock.WaitOne();
							transferred += new FileInfo(tmp).Length;
							transferredLock.ReleaseMutex();
							signalImageCopied(tmp, user.username);
						}
						else
						{
							err = err + "Could not retrieve " + fi + "\n";
							error = true;
						}
					}
				}
				// An entry moves to sent only when it had files and every selected file copied;
				// entries with a failed file stay waiting. For example, a JPG+NEF pair whose NEF
				// is skipped because downloadNEFs is off still counts as done.
				if(filenames.Length>0 && !error)
				{
					queue.moveToSent(i);
					signalEntryCopied(filenames[0], user.username);
				}
				else if(filenames.Length == 0)
				{
					err = err + "Could not find files associated with image " + i.getIdentifier() + "\n";
				}
			}

			// Re-sends only the NEFs of entries already sent; failures here add nothing to the
			// error text.
			foreach(WT1_Queue_Entry w in images)
			{
				wasAborted = aborted;
				if (wasAborted)
				{
					break;
				}
				filenames = w.getFiles(card);
				foreach(string fi in filenames)
				{
					if(fi.ToUpper().EndsWith(".NEF"))
					{
						signalImageCopyStart(fi, user.username);
						string tmp = copyFile(fi);
						if(tmp != null)
						{
							transferredLock.WaitOne();
							transferred += new FileInfo(tmp).Length;
							transferredLock.ReleaseMutex();
							signalImageCopied(tmp, user.username);
                        }
					}
				}
			}
			settingsLock.WaitOne();
			// wasAborted holds whichever abort check ran last, so an abort also skips deletion.
			if (deleteFin && !wasAborted)
			{
				settingsLock.ReleaseMutex();
				images = queue.getSent();
				foreach(WT1_Queue_Entry w in images)
				{
					filenames = w.getFiles(card);
					foreach(string fi in filenames)
					{
						if((!fi.ToUpper().EndsWith(".NEF")) || tempdownloadnefs == true)
						{
							try
							{
								FileInfo f = new FileInfo(fi);
								FileAttributes fa = f.Attributes;
								if((fa & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
								{
									File.Delete(fi);
								}
								else
								{
									// XOR clears ReadOnly because that bit is known to be set in
									// this branch, so the delete can go ahead.
									File.SetAttributes(fi, fa ^ FileAttributes.ReadOnly);
									File.Delete(fi);
								}
							}
							catch(Exception e)
							{
								err = err + "Could not delete " + fi + ": " + e.Message + "\n";
							}
						}
					}
				}
				// The sent list is cleared even when some deletes failed; those failures appear
				// only in err.
				queue.clearSent();
			}
			else
			{
				settingsLock.ReleaseMutex();
			}

			if(unmanagedRAW || unmanagedJPG || unmanagedWAV)
			{
				string stmp = this.StartRemaining(card);
				if(stmp != null)
				{
					err = err + stmp;
				}
			}

			if(wasAborted)
				err = err + "Manually aborted!";
			
			settingsLock.WaitOne();

			// The success tone plays only when no error text was collected, aborts included.
			if (sounds && err.Length == 0)
			{
				SyncTones.syncSuccess();
			}
			else if (sounds)
			{
				SyncTones.syncFailure();
			}
			settingsLock.ReleaseMutex();

			// Reports the cumulative byte count together with all error lines.
			signalTransferCompleted(err);

		}

		public bool aborted
		{
			get { 
				afLock.WaitOne();
				bool temp = abortFlag;
				afLock.ReleaseMutex();
				return temp;
			}
			// Only true is stored; assigning false does nothing, and nothing here clears the flag,
			// so later transfers on this object stop at their first check.
			set 
			{
				afLock.WaitOne();
				if (value) 
				{
					abortFlag = true;
				}
				afLock.ReleaseMutex();
			}
		}

#region  Events
		public  delegate void ImageCopied(string filename, string username);
		public  delegate void Status(CFSync source, long byteCount, string errors);



		private bool abortFlag=false;
		private Mutex afLock = new Mutex();
		public  event ImageCopied ImageCopiedEvent;
		public  event ImageCopied EntryCopiedEvent;
		public  event ImageCopied ImageCopyStarting;
		public  event Status TransferCompleted;

		/// <summary>
		/// The raise helpers run on the transfer thread, so handlers run there too; the null checks
		/// cover having no subscribers.
		/// </summary>
		internal void signalImageCopied(string filename, string username)
		{
			if(ImageCopiedEvent != null)
				ImageCopiedEvent(filename, username);
		}

		internal void signalEntryCopied(string filename, string username)
		{
			if(EntryCopiedEvent != null)
				EntryCopiedEvent(filename, username);
		}

		internal void signalImageCopyStart(string filename, string username)
		{
			if(ImageCopyStarting != null)
				ImageCopyStarting(filename, username);
		}
		
		internal void signalTransferCompleted(string errors)
		{
			if(TransferCompleted != null)
				TransferCompleted(this, transferred, errors);
		}

#endregion

		/// <summary>
		/// Returns null when there is nothing to send or nothing went wrong, and the error text
		/// otherwise.
		/// </summary>
		public string StartRemaining(char volume)
		{
			string err = "";
			bool error=false;
			bool wasAborted = false;
			bool dfin=this.deleteFinished;

			string[] unmanaged = GetUnmanaged(volume);
			if(unmanaged.Length == 0)
				return null;

			try
			{

				// Opened in append mode; each copied file that is not deleted is written here, so
				// GetUnmanaged skips it on later runs.
				StreamWriter si = new StreamWriter(
					CardDetect.cardPath(volume, "almelix_queue.dat"),
					true, System.Text.Encoding.ASCII);
		
				string tmp="";
				foreach(string x in unmanaged)
				{
					wasAborted = aborted;
					if (wasAborted)
					{
						error=true;
						break;
					}
					signalImageCopyStart(x, user.username);
					tmp = copyFile(x);
					if(tmp != null)
					{
						transferredLock.WaitOne();
						transferred += new FileInfo(tmp).Length;
						transferredLock.ReleaseMutex();
     
						signalImageCopied(tmp, user.username);
						signalEntryCopied(tmp, user.username);
						if(dfin)
						{
							try
							{
								FileInfo f = new FileInfo(x);
								FileAttributes fa = f.Attributes;
								if((fa & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
								{	
									File.Delete(x);
								}
								else
								{
									File.SetAttributes(x, fa ^ FileAttributes.ReadOnly);
									File.Delete(x);
								}
							}
							catch
							{
								// could not delete file, so mark it as sent
								try
								{
									si.WriteLine(x);
								}
								catch
								{
								}
							}
						}
						else
						{
							// never deleted, so mark as sent
							try{
								si.WriteLine(x);
							}
							catch{}
						}
					}
					else
					{
						err = err + "Could not retrieve " + x + "\n";
						error = true;
					}
				}
				si.Close();
			}
			catch(Exception e)
			{
				err = err + e.Message + "\n";
				error = true;
			}

			if (wasAborted) 
			{
				error = true;
				err+="Manually aborted!";
			}

			if (!error)			
				return null;
			return err;	
		}

		/// <summary>
		/// Returns DCIM files that are neither in the queue nor in the sent log, filtered by the
		/// three type flags.
		/// </summary>
		private string[] GetUnmanaged(char volume)
		{
		
			if(!Directory.Exists(CardDetect.cardPath(volume, "DCIM\\")))
				return new string[0];

			// Keys are full path strings compared exactly, so logged paths must match the form
			// Directory.GetFiles returns.
			Hashtable managedOrSent = new Hashtable(40);
			ArrayList unmanagedFiles = new ArrayList();

			if(queue != null)
			{
				imageQueueEntry[] managedImages = queue.getManagedImages();

				foreach(imageQueueEntry v in managedImages)
				{
					string[] entryFiles = v.getFiles(volume);
					foreach(string d in entryFiles)
						managedOrSent.Add(d, true);
				}
			}
	
			if(File.Exists(CardDetect.cardPath(volume, "almelix_queue.dat")))
			{
				StreamReader sr;
				try
				{
					sr = new StreamReader(CardDetect.cardPath(volume, "almelix_queue.dat"), System.Text.Encoding.ASCII);
					string x="";
					while((x =sr.ReadLine())!=null)
						managedOrSent.Add(x, true);
					sr.Close();
				}
				catch
				{
				}
			}

			string [] directories = Directory.GetDirectories(CardDetect.cardPath(volume, "DCIM\\"));
			foreach(string dir in directories)
			{
				// The pattern is not anchored; it needs DCIM, a separator, three digits and four
				// word characters, e.g. "DCIM\\100ABCDE".
				if(Regex.IsMatch(dir, @"[D][C][I][M][\\/]\d\d\d\w\w\w\w"))
				{
					string[] files = Directory.GetFiles(dir);
					foreach(string file in files)
					{
						if(!managedOrSent.ContainsKey(file))
						{				
							if((file.ToUpper().EndsWith(".NEF") && unmanagedRAW) 
								|| (file.ToUpper().EndsWith(".JPG") && unmanagedJPG)
								|| (file.ToUpper().EndsWith(".WAV") && unmanagedWAV))
							{
								unmanagedFiles.Add(file);
							}
						}
					}
				}
			}

			return (string[])(unmanagedFiles.ToArray(typeof(string)));
		}
	}
}
