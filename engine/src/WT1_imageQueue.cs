using System;
using System.IO;
using System.Collections;
using System.Threading;

namespace engine {
	internal class WT1_Queue : imageQueue {
		Mutex listLock = new Mutex();
		Mutex waitlistLock = new Mutex();
		uint sentImageCount;
		ArrayList sentImages;
		uint unsentImageCount;
		ArrayList unsentImages;
		ArrayList waitingList;
		DateTime lastModified;

		string old_filename;

		public WT1_Queue(string filename) {
			byte[] intBuffer = new byte[4];

			// none in the queue yet
			sentImageCount = unsentImageCount = 0;
			sentImages = new ArrayList();
			unsentImages = new ArrayList();
			waitingList = new ArrayList();

			old_filename = filename;

			if (!File.Exists(filename)) {
				lastModified = DateTime.Now;
				return;
			}


			lastModified = new FileInfo(filename).LastWriteTime;
			FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None);

			//
			// Read in the lists from the file
			//

			// sent images
			file.Read(intBuffer, 0, 4);
			sentImageCount = converter.getUInt(intBuffer);

			for (int i = 0; i < sentImageCount; i++) {
				sentImages.Add(new WT1_Queue_Entry(file));
			}

			// unsent images
			file.Read(intBuffer, 0, 4);
			unsentImageCount = converter.getUInt(intBuffer);

			object entry;
			for (int i = 0; i < unsentImageCount; i++) {
				entry = new WT1_Queue_Entry(file);
				unsentImages.Add(entry);
				waitingList.Add(entry);
			}

			file.Close();
		}

		public void save() {
			save(old_filename);
		}

		public void save(string filename) {
			listLock.WaitOne();
			FileStream file = null;
			
			try {
				file = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);

				// sent images
				file.Write(converter.getBytes(sentImageCount), 0, 4);
				foreach (WT1_Queue_Entry entry in sentImages) {
					entry.save(file);
				}

				// unsent images
				file.Write(converter.getBytes(unsentImageCount), 0, 4);
				foreach (WT1_Queue_Entry entry in unsentImages) {
					entry.save(file);
				}

				file.Close();
			} catch {
				if (file != null)
					try { file.Close(); } catch {}
			}
			
			listLock.ReleaseMutex();
		}

		public imageQueueEntry getNextWaiting() {
			waitlistLock.WaitOne();

			WT1_Queue_Entry ret = null;

			if (waitingList.Count > 0) {
				ret = (WT1_Queue_Entry)waitingList[0];
				waitingList.Remove(ret);
			}

			waitlistLock.ReleaseMutex();

			return ret;
		}

		/**
		 * For backup purposes
		 */

		public void clearSent() {
			listLock.WaitOne();
			sentImages.Clear();
			sentImageCount = 0;
			save();

			listLock.ReleaseMutex();
		}

		public void clearUnSent() {
			listLock.WaitOne();
			unsentImages.Clear();
			unsentImageCount = 0;
			save();

			listLock.ReleaseMutex();
		}

		/**
		 * move an image from the unsent list to the sent list
		 * for backup purposes.
		 */

		public bool moveToSent(imageQueueEntry entry) {
			listLock.WaitOne();

			if (unsentImages.Contains(entry)) {
				unsentImages.Remove(entry);
				unsentImageCount--;
				sentImages.Add(entry);
				sentImageCount++;

				listLock.ReleaseMutex();

				save();

				return true;
			} else {
				listLock.ReleaseMutex();

				return false;
			}
		}

		/**
		 * return the contents of the queue in arrays
		 * for viewing of the queue
		 */

		/**
		 * Get all the image queue entries being managed
		 */
		public imageQueueEntry[] getManagedImages() {
			listLock.WaitOne();

			imageQueueEntry[] entries = new imageQueueEntry[sentImages.Count + unsentImages.Count];

			sentImages.CopyTo(entries, 0);
			unsentImages.CopyTo(entries, sentImages.Count);

			listLock.ReleaseMutex();

			return entries;
		}

		public imageQueueEntry[] getSent() {
			listLock.WaitOne();

			imageQueueEntry[] entries = new imageQueueEntry[sentImages.Count];

			sentImages.CopyTo(entries, 0);

			listLock.ReleaseMutex();

			return entries;
		}

		public imageQueueEntry[] getUnsent() {
			listLock.WaitOne();

			imageQueueEntry[] entries = new imageQueueEntry[unsentImages.Count];

			unsentImages.CopyTo(entries, 0);

			listLock.ReleaseMutex();

			return entries;
		}

		public void addSent(WT1_Queue_Entry entry) {
			listLock.WaitOne();

			sentImages.Add(entry);
			sentImageCount++;

			listLock.ReleaseMutex();
		}

		public void addUnsent(WT1_Queue_Entry entry) {
			listLock.WaitOne();

			unsentImages.Add(entry);
			unsentImageCount++;

			listLock.ReleaseMutex();
		}

		/**
		 * check if an image already exists in the image queue for the filename and folder
		 */
		public bool isPresent(imageQueueEntry entry) {
			if (entry.GetType() != typeof(WT1_Queue_Entry)) {
				return false;
			}

			bool retval = false;

			listLock.WaitOne();

			foreach(WT1_Queue_Entry test in sentImages) {
				if (test.folder == entry.folder && test.file == entry.file) {
					retval = true;
				}
			}
			foreach(WT1_Queue_Entry test in unsentImages) {
				if (test.folder == entry.folder && test.file == entry.file) {
					retval = true;
				}
			}

			listLock.ReleaseMutex();

			return retval;
		}

		public DateTime getLastModified() {
			return lastModified;
		}
	}

	internal class WT1_Queue_Entry : imageQueueEntry {
		uint foldernumber;
		uint filenumber;
		byte[] unknown;

		/**
		 * Create from the file on disk
		 */
		public WT1_Queue_Entry(Stream fs) {
			byte[] intBuffer = new byte[4];

			fs.Read(intBuffer, 0, 4);
			foldernumber = ((uint)(intBuffer[0]) << 8) + ((uint)intBuffer[1]);
			filenumber = ((uint)(intBuffer[2]) << 8) + ((uint)intBuffer[3]);

			fs.Read(intBuffer, 0, 4);
			unknown = intBuffer;
		}

		/**
		 * Create from values provided by filewatcher
		 */
		public WT1_Queue_Entry(uint folder, uint file) {
			foldernumber = folder;
			filenumber = file;
			unknown = new byte[4];
		}

		/**
		 * Create from filename
		 * Used when doing comparisons for filewatcher
		 */
		public WT1_Queue_Entry(string filename) {
			foldernumber = 0;
			filenumber = 0;
			unknown = new byte[4];

			if (filename.Length == 29) {
				try {
					foldernumber = uint.Parse(filename.Substring(8, 3));
					filenumber = uint.Parse(filename.Substring(21, 4));
				} catch {}
			}
		}

		/**
		 * compare
		 */
		public bool CompareTo(WT1_Queue_Entry other) {
			if (other != null &&
				other.file == filenumber &&
				other.folder == foldernumber) {
				return true;
			}
			return false;
		}

		public bool CompareTo(imageQueueEntry other) {
			if (getIdentifier().Equals(other.getIdentifier())) {
				return true;
			}
			return false;
		}

		/**
		 * save image out to a stream
		 */
		public void save(Stream fs) {
			byte[] data;

			data = new byte[4];
			data[0] = (byte)(foldernumber / 256);
			data[1] = (byte)(foldernumber % 256);
			data[2] = (byte)(filenumber / 256);
			data[3] = (byte)(filenumber % 256);
			fs.Write(data, 0, 4);

			fs.Write(unknown, 0, 4);
		}

		/**
		 * return a list of filenames for the image
		 * should normally one (xxxx.jpg) or two (xxxx.jpg and xxxx.NEF)
		 * but could be more (xxxx.jpg, xxxx-DxO.NEF and xxxx.NEF)  
		 */
		public string[] getFiles(char drive) {
			String path = "DCIM\\" + foldernumber.ToString();
			String path_h = CardDetect.cardPath(drive, path + "NCD2H\\");
			String path_x = CardDetect.cardPath(drive, path + "NCD2X\\");
			string[] filenames;

			if (Directory.Exists(path_h)) {
				filenames = Directory.GetFiles(path_h, "????" + filenumber.ToString("D4") + ".*");
				if (filenames.Length != 0) {
					return filenames;
				}
			}
			if (Directory.Exists(path_x)) {
				filenames = Directory.GetFiles(path_x, "????" + filenumber.ToString("D4") + ".*");
				return filenames;
			}
			return new string[0];
		}

		/**
		 * An image given by the camera should have a unique
		 * string pointing to it regardless of file.  Provide
		 * that unique string.
		 */
		public string getIdentifier() {
			return foldernumber.ToString() + "NCD2H\\DSC_" + filenumber.ToString("D4");
		}

		public uint folder {
			get {
				return foldernumber;
			}
		}

		public uint file {
			get {
				return filenumber;
			}
		}
	}
}
