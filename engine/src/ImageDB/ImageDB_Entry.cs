/*
 * Holds one image entry: file path, owner, upload time and the temporary and hidden flags, each
 * behind its own mutex so threads can read and write fields on their own. Entries are written to
 * and read from the database file as three text lines (path, owner, tick count), and checkValid
 * and getImage both depend on the file still existing when called. A group of property reads is
 * not atomic, because each field has its own lock.
 */
using System;
using System.Threading;
using System.IO;
using System.Drawing;
using System.Security.Cryptography;

namespace engine.ImageDB {
	/// <summary>
	/// a simple structure that handles the details of an image entry for the gallery
	/// </summary>
	internal class ImageDB_Entry {
		private string filenameV;
		private string ownerV;
		private DateTime uploadTimeV;
		private bool temporaryV;
		private bool hiddenV;

		#region Locked member variables

		private Mutex filenameLock = new Mutex();
		public string filename {
			get { 
				filenameLock.WaitOne();
				string result = filenameV;
				filenameLock.ReleaseMutex();
				return result;
			} 
			set {
				filenameLock.WaitOne();
				filenameV=value;
				filenameLock.ReleaseMutex();
			}
		}

		private Mutex ownerLock = new Mutex();
		public string owner {
			get {
				ownerLock.WaitOne();
				string result = ownerV;
				ownerLock.ReleaseMutex();
				return result;
			}
			set {
				ownerLock.WaitOne();
				ownerV = value;
				ownerLock.ReleaseMutex();
			}
		}
		
		private Mutex uploadTimeLock = new Mutex();
		public DateTime uploadTime {
			get {
				uploadTimeLock.WaitOne();
				DateTime result = uploadTimeV;
				uploadTimeLock.ReleaseMutex();
				return result;
			} 
			set {
				uploadTimeLock.WaitOne();
				uploadTimeV=value;
				uploadTimeLock.ReleaseMutex();
			}
		}

		private Mutex temporaryLock = new Mutex();
		public bool temporary {
			get { 
				temporaryLock.WaitOne();
				bool result = temporaryV;
				temporaryLock.ReleaseMutex();
				return result;
			} 
			set {
				temporaryLock.WaitOne();
				temporaryV=value;
				temporaryLock.ReleaseMutex();
			}
		}

		private Mutex hiddenLock = new Mutex();
		public bool hidden {
			get {
				hiddenLock.WaitOne();
				bool result = hiddenV;
				hiddenLock.ReleaseMutex();
				return result;
			}
			set {
				hiddenLock.WaitOne();
				hiddenV=value;
				hiddenLock.ReleaseMutex();
			}
		}
		#endregion

		/// <summary>
		/// This constructor sets up an instance of the ImageDB_Entry and initializes the upload time to DateTime.Now.
		/// </summary>
		/// <param name="Filename">The path to the file that stores the image.</param>
		/// <param name="Owner">The user who owns it (or REMOTE or a remote third party).</param>
		public ImageDB_Entry(string Filename, string Owner) : this(Filename, Owner, DateTime.Now) {
		}

		/// <summary>
		/// New entries always start visible and not temporary; the other constructor uses the
		/// current time as the upload time.
		/// </summary>
		public ImageDB_Entry(string Filename, string Owner, DateTime UploadTime) {
			filenameV = Filename;
			ownerV = Owner;
			uploadTimeV = UploadTime;
			temporaryV=false;
			hiddenV=false;
		}

		/// <summary>
		/// Checked again on every call, so an entry whose file has been deleted since it was added
		/// drops out of browsing and saving.
		/// </summary>
		public bool checkValid()  {
			return File.Exists(filename);
		}

		public Image getImage() {
			return getImage(true);
		}
		public Image getImage(bool useICM) {
			if (checkValid()) {
				// Holding filenameLock while reading filename works because a Mutex can be
				// re-entered by the thread that owns it.
				filenameLock.WaitOne();
				string tempname = filename;
				filenameLock.ReleaseMutex();
				try {
					// useICM turns colour management on for the load; a file that cannot be
					// decoded gives null rather than an exception.
					return new Bitmap(tempname, useICM);
				} catch {
					return null;
				}
			}
			else 
				return null;
		}
		internal void save(StreamWriter sw) {
			// Hidden state and the temporary flag are not written, so reloaded entries come back
			// visible and not temporary.
			if (checkValid() && !temporary) {
				sw.WriteLine(filename);
				sw.WriteLine(owner);
				sw.WriteLine(uploadTime.Ticks);
				sw.Flush();
			}
		}

		internal static ImageDB_Entry load(StreamReader sr) {
			//filename
			string filename = sr.ReadLine();
			// End of file at the path or owner line ends loading; a path with no owner line after
			// it is dropped.
			if (filename == null)
				return null;
			
			string owner = sr.ReadLine();
			if (owner == null)
				return null;

			DateTime time;
			try {
				// A missing or badly formed tick count falls back to the current time rather than
				// ending the load.
				time = new DateTime(long.Parse(sr.ReadLine()));
			} catch {
				time = DateTime.Now;
			}
			return new ImageDB_Entry(filename, owner, time);
		}
	}
}
