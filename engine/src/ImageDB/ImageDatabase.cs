/*
 * Keeps the in-memory list of image entries, saves it to a text file and answers browsing queries
 * over it. Entries come in through addImage, which checks the file type, rejects filenames already
 * present, raises the new-image event on its own thread and saves the list when something was
 * added. The index in the list is the handle that the next, previous, last and random methods take
 * and return, so all of them walk the same ArrayList under imagesLock. Background saves start only
 * after setupDBUpdate has set a target file.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace engine.ImageDB {
	/// <summary>
	/// This class presents to interface to the raw database of images only.
	/// </summary>
	internal class ImageDatabase : ImageDB_Table  {
		/// <summary>
		/// Holds ImageDB_Entry objects in the order they were added; every handle in this class is
		/// an index into this list.
		/// </summary>
		private ArrayList images;
		/// <summary>
		/// Maps each filename to its entry so addImage can reject a duplicate; keys are compared as
		/// exact strings, so two different spellings of one path both get in.
		/// </summary>
		private Hashtable filenames;
		/// <summary>
		/// Guards images and filenames together, so the duplicate test and both inserts act as one
		/// step.
		/// </summary>
		private Mutex imagesLock = new Mutex();
		/// <summary>
		/// Stays null until setupDBUpdate sets it; updateDatabaseParallel starts no thread while it
		/// is null.
		/// </summary>
		private string updatefilename = null;
		/// <summary>
		/// Serialises the check of updatefilename and the thread start in updateDatabaseParallel.
		/// </summary>
		private Mutex synchronizeUpdate = new Mutex();

		///<summary>The source of random numbers used to pick random images</summary>
		Random rand = new Random();
	
		
		/// <summary>
		/// This constructor simply performs all the relavent inits.
		/// </summary>
		public ImageDatabase() {
			images = new ArrayList(50);
			filenames = new Hashtable();
		}
		
		
		#region ImageDatabase manipulation routines
		/// <summary>
		/// This method adds an image to the database.  
		/// </summary>
		/// <param name="filename">The filename that points to the image.</param>
		/// <param name="user">The owner of the image, such as REMOTE, or a user's full name.</param> 
		public void addImage(string filename, string user) {
			addImage(new ImageDB_Entry(filename, user));
		}

		public void addImage(string filename, string user, DateTime uploadTime) {
			addImage(new ImageDB_Entry(filename, user, uploadTime));
		}

		//This is the routine that actually adds to the image database, and checks for duplicates.
		public void addImage(ImageDB_Entry image) {
			// An entry is taken only if its file exists now and the ProFeatures flag is on;
			// otherwise the call does nothing.
			if (image.checkValid() && Licencing.licence.ProFeatures) {
				FileInfo f;
				try {
					f = new FileInfo(image.filename);
					// Only .jpg, .jpeg, .tif and .tiff pass, in any letter case; any other
					// extension returns without adding.
					if (!f.Extension.ToUpper().Equals(".JPG") && !f.Extension.ToUpper().Equals(".JPEG") && !f.Extension.ToUpper().Equals(".TIF") && !f.Extension.ToUpper().Equals(".TIFF")) {
						return;
					}
				}
				catch {
				}

				imagesLock.WaitOne();   //Ensure atomic checking.
				bool added = false;
				// A filename already in the table leaves the list unchanged and added stays false.
				if (!filenames.ContainsKey(image.filename)) {
					images.Add(image);
					filenames.Add(image.filename, image);
					added = true;
				}
				imagesLock.ReleaseMutex();

				// Temporary and rejected entries raise no event and cause no save; for a new entry
				// the event runs on a new thread, and the file is rewritten.
				if (!image.temporary && added) {
					ImageDB_EventThread.Start(this, image);
					updateDatabase();
				}
			}
		}
		
		/// <summary>
		/// Add a temporary image to the database, setting the owner to "temporary"
		/// </summary>
		/// <param name="filename">The filename that points to the image.</param>
		public void addTemporaryImage(string filename) {
			addTemporaryImage(filename, "temporary");
		}

		/// <summary>
		/// This method adds an image to the database.  
		/// </summary>
		/// <param name="filename">The filename that points to the image.</param>
		/// <param name="user">The owner of the image, such as REMOTE, or a user's full name.</param>
		public void addTemporaryImage(string filename, string user) {

			//First, do some filename sanity checking.
			DateTime time = DateTime.Now;
			try {
				if (File.Exists(filename)) {
					FileInfo f = new FileInfo(filename);
					// The file's creation time becomes the upload time, so date filters see when
					// the file was made; a missing or unreadable file keeps the current time.
					time = f.CreationTime;
				}
			} catch {
			}

			addTemporaryImage(filename, user, time);
		}

		public void addTemporaryImage(string filename, string user, DateTime uploadTime)
		{
			ImageDB_Entry thisEntry = new ImageDB_Entry(filename,user, uploadTime);
			// Temporary entries stay browsable but save never writes them out.
			thisEntry.temporary = true;
			addImage(thisEntry);
		}
		#endregion

		#region ImageDatabase persistence
		/// <summary>
		/// This method writes the contents of the database to disk.
		/// </summary>
		/// <param name="filename">The name and location to write the database.</param>
		internal void saveDatabase(string filename) {
			try {
				// Overwrites the whole file in ASCII; entries that are temporary or whose file is
				// gone are skipped by ImageDB_Entry.save.
				StreamWriter sw = new StreamWriter(filename, false, System.Text.Encoding.ASCII);
				imagesLock.WaitOne();
				try {
					foreach (ImageDB_Entry i in images) {
						i.save(sw);
					}
				} finally {
					imagesLock.ReleaseMutex();
					sw.Close();
				}
			} catch {
			}
		}

		/// <summary>
		/// This method loads the database from disk.
		/// </summary>
		/// <param name="filename">The name and location to load the database.</param>
		internal void loadDatabase(string filename) {
			try {
				if (File.Exists(filename)) {
					StreamReader sr = new StreamReader(filename, System.Text.Encoding.ASCII);
					ImageDB_Entry entry = ImageDB_Entry.load(sr);
					while (entry != null) {
						// Each loaded entry goes through addImage, so wrong extensions, missing
						// files and duplicate filenames are dropped and the new-image event fires
						// for every entry accepted.
						addImage(entry);
						entry = ImageDB_Entry.load(sr);
					}
					sr.Close();
				}
			}
			catch {
			}
		}
		internal void setupDBUpdate(string filename) {
			updatefilename = filename;
		}

		/// <summary>
		/// The mutex covers only the null check and the thread start; the save itself runs later on
		/// the new thread.
		/// </summary>
		internal void updateDatabaseParallel() {
			synchronizeUpdate.WaitOne();
			if (updatefilename!=null) {
				Thread updateDB = new Thread(new ThreadStart(updateDatabase));
				updateDB.Start();
			}
			synchronizeUpdate.ReleaseMutex();
		}

		private void updateDatabase() {
			// Writes to whatever updatefilename holds at the moment the save runs.
			if (Licencing.licence.ProFeatures)
				saveDatabase(updatefilename);
		}

		#endregion

		#region ImageDatabase image-hiding manipulations
		/// <summary>
		/// The handle is an index into images; every retrieval method skips hidden entries until
		/// Show clears the flag.
		/// </summary>
		public void Hide(ref int handle) {
			((ImageDB_Entry)images[handle]).hidden = true;
		}
		public void Show(ref int handle) {
			((ImageDB_Entry)images[handle]).hidden = false;
		}
		/// <summary>
		/// Marks the entry temporary so the next save leaves it out; clearTemp puts it back in.
		/// </summary>
		public void setTemp(ref int handle) {
			((ImageDB_Entry)images[handle]).temporary = true;
		}
		public void clearTemp(ref int handle) {
			((ImageDB_Entry)images[handle]).temporary = false;
		}
		#endregion
		
		#region ImageDatabase image retrieval routines
		///<summary>Retrieves the image at the given handle
		///<param name="handle">Set to specify the index to get, will be unedited on return
		///</summary>
		public ImageDB_Entry getCurrent(ref int handle) {
			if (handle >= 0 && handle < images.Count)
				return (ImageDB_Entry)images[handle];
			else
				return null;
		}
		
		/// <summary>
		/// This method simply returns the entry scheduled to be "next"
		/// either after incrementing the handle or resetting it to 0
		/// if it's already at the end of the list.  Next is defined as
		/// the ordering of the images in the arraylist, which is in turn
		/// defined by the order they are inserted into the database and
		/// any reordering that takes place when the collection is sorted.
		/// If you plan on copying or moving images around, use the sortList()
		/// method before using DrawNext to ensure you get them in the order
		/// you expect - especially if you are doing it manually.
		/// </summary>
		/// <param name="handle">The handle to the current image, will be incremented unless
		/// the end of the list is reached.
		/// </param>
		/// <returns>Returns a reference to the next image.  If there were no images in the collection, 
		/// or no images matching the search parameters exists, null will be returned.</returns>
		public ImageDB_Entry getNext(ref int handle) {
			return getNext(ref handle, false);
		}
		public ImageDB_Entry getNext(ref int handle, bool loop) {
			return getNext(ref handle, loop, DateTime.MinValue, DateTime.MaxValue, new string[] {});
		}
		/// <summary>
		/// Walks forward from handle+1 and returns the first entry that exists, is not hidden, lies
		/// between start and finish inclusive and, when users is not empty, has one of those
		/// owners. On success handle holds that entry's index; on failure it goes back to its value
		/// on entry and null is returned. Example with 5 entries, handle 2 and loop on: indices 3
		/// and 4 are tried, then 0 and 1, and reaching 2 again ends the search.
		/// </summary>
		public ImageDB_Entry getNext(ref int handle, bool loop, DateTime start, DateTime finish, string[] users) {
			bool first_time = true; //we don't want to increment the first time
			bool users_found = true; //we only want to search if we must
			
			int start_handle = handle++; //wrap around to -1 => start at 0 => increment to 1!!
			// A start handle of 0 or below forces loop off, so a start at -1 checks 0, 1, … and
			// stops at the end of the list.
			if (start_handle <= 0) //ok... HACK ALERT, the documentation doc population requires 
				loop = false; //this behavior... anyone have a better idea?  It basically means go --.
			while (true) {
				if (!first_time)
					handle++;
				imagesLock.WaitOne();
				// The search ends when the list is empty, when it has come back to the start
				// handle, after one entry when the list holds only one, or when it runs past the
				// end without looping.
				if (images.Count == 0 || start_handle == handle && first_time == false 
					|| ((images.Count == 1) && (first_time == false)) 
					|| (images.Count <= handle && !loop)) {
					imagesLock.ReleaseMutex();
					handle = start_handle; //reset the counter to its original position
					return null;
				}
				else {
					if (images.Count <= handle)
						handle = 0;
					//ok, ready to start some handling, grab the image and the release the mutex
					ImageDB_Entry image = (ImageDB_Entry)images[handle];
					// The lock is held only while the entry is read; the filter checks, including
					// the file-exists test, run outside it.
					imagesLock.ReleaseMutex();
					first_time = false;
					
					//Check the users 
					if (users.Length > 0) {
						users_found = false;
						foreach (string user in users)
							if (image.owner == user)
								users_found = true;
					}
					else 
						users_found = true;

					//check the date
					DateTime imageDate = image.uploadTime;

					// A rejected entry moves the search on by one index.
					if (!users_found || start > imageDate || finish < imageDate 
						|| !image.checkValid() || image.hidden)
						continue;
					
					return image;
				}
			}
			
		}
		public ImageDB_Entry getPrevious(ref int handle, bool loop) {
			return getPrevious(ref handle, loop, DateTime.MinValue, DateTime.MaxValue, new string[] {});
		}
		/// <summary>
		/// Mirror of getNext that walks toward index 0 and wraps to the last index when loop is on.
		/// </summary>
		public ImageDB_Entry getPrevious(ref int handle, bool loop, DateTime start, 
				DateTime finish, string[] users) {
			bool first_time = true; //we don't want to increment the first time
			bool users_found = true; //we only want to search if we must

			int start_handle = handle--; //wrap around to -1 => start at 0 => increment to 1!!
			
			// A start of -1 turns into the last index, so the first candidate is the newest entry.
			if (handle == -2) { //wrap up the top in the compatible loop
				imagesLock.WaitOne();
				handle = images.Count-1;
				imagesLock.ReleaseMutex();
			}
			// Starting at the last index forces loop off; with 5 entries and handle 4, indices 3
			// down to 0 are tried and then null is returned with handle back at 4.
			if (start_handle >= images.Count - 1) //same as above, deal with -2 => 0 => increment to -1
				loop = false;

			while (true) {
				if (!first_time)
					handle--;
				imagesLock.WaitOne();
				if (images.Count == 0 || start_handle == handle && first_time == false 
						|| ((images.Count == 1) && (first_time == false)) 
						|| (handle < 0 && !loop)) {
					imagesLock.ReleaseMutex();
					handle = start_handle; //reset the counter to its original position
					return null;
				}
				else {
					if (handle < 0)
						handle = images.Count-1;
					//ok, ready to start some handling, grab the image and the release the mutex
					ImageDB_Entry image = (ImageDB_Entry)images[handle];
					imagesLock.ReleaseMutex();
					first_time = false;
					
					//Check the users 
					if (users.Length > 0) {
						users_found = false;
						foreach (string user in users)
							if (image.owner == user)
								users_found = true;
					}
					else 
						users_found = true;

					//check the date
					DateTime imageDate = image.uploadTime;
					if (!users_found || start > imageDate || finish < imageDate 
						|| !image.checkValid() || image.hidden)
						continue;
					
					return image;
				}
			}
		}
		public ImageDB_Entry getLast() {
			int handle=0;
			return getLast(ref handle, DateTime.MinValue, DateTime.MaxValue, new string[] {});
		}
		public ImageDB_Entry getLast(ref int handle) {
			return getLast(ref handle, DateTime.MinValue, DateTime.MaxValue, new string[] {});
		}
		/// <summary>
		/// Scans from the end of the list toward 0 under the lock and returns the first entry that
		/// exists, is not hidden and passes the owner and date filters. Handle is set to that index
		/// and is left untouched when nothing matches. The overload without a handle throws the
		/// index away.
		/// </summary>
		public ImageDB_Entry getLast(ref int handle, DateTime start, DateTime stop, string[] users) {
			ImageDB_Entry result = null;
			imagesLock.WaitOne();
			if (images.Count > 0) {
				for(int i=images.Count-1; i>=0; i--) {
					bool valid = true;
					string owner = ((ImageDB_Entry)images[i]).owner;
					if (users.Length > 0) {
						valid = false;
						foreach (string user in users) {
							if (user == owner) {
								valid = true;
								break;
							}		
						}
					}
					DateTime time = ((ImageDB_Entry)images[i]).uploadTime;
					if (((ImageDB_Entry)images[i]).checkValid() && !((ImageDB_Entry)images[i]).hidden 
						&& time >= start && time <= stop && valid){
						result = (ImageDB_Entry)images[i];
						handle = i;
						break;
					}
				}
			}
			imagesLock.ReleaseMutex();
			return result;
		}
		
		//This routine picks a random image that differs from the last one returned.
		public ImageDB_Entry getRandom(ref int lastHandle) {
			return getRandom(ref lastHandle, DateTime.MinValue, DateTime.MaxValue, new string[] {});
		}
		/// <summary>
		/// With fewer than two entries nothing is drawn, null is returned and lastHandle is
		/// unchanged. The lock is held for the whole search, including the file checks.
		/// </summary>
		public ImageDB_Entry getRandom(ref int lastHandle, DateTime start, DateTime finish, string[] users) {
			ImageDB_Entry result = null;
			
			int handle=lastHandle;

			imagesLock.WaitOne();
			if (images.Count > 1) {
				bool valid;
				DateTime time;
				int counter = 0;
				int draws = 0;
				do {
					valid = true;
					counter = 0;
					//get a new image
					do { //never return the same image unless there is only one searched image
						// The draw is repeated while it hits lastHandle, so two calls in a row
						// never return the same index.
						handle = rand.Next(images.Count);
						counter++;
					} while(handle == lastHandle && counter <= 25);
					//we took too long, none of these fit the bill!
					if (counter > 25 || ++draws > 25 * images.Count) {
						result = null;
						break;
					}
					result = (ImageDB_Entry)images[handle];
					if (users.Length > 0) {
						valid = false;
						foreach (string user in users) {
							if (result.owner == user) {
								valid = true;
								break;
							}
						}
					}
					time = result.uploadTime;
				}
				while(!valid || start > time || finish < time 
					|| !result.checkValid() || result.hidden);
			}
			imagesLock.ReleaseMutex();
			// lastHandle takes the last index drawn even when null is returned.
			lastHandle = handle;
			return result;
		}
		#endregion

		#region ImageDatabase event handling

		/// <summary>  
		/// Defines the event queue for newly added images
		/// </summary>
		event EventSupervisor.newImageHandler newImageAdded;

		/// <summary>
		/// Fire just the relevent event
		/// </summary>
		/// <param name="image">The image that was added</param>
		internal void fireNewImageAdded(ImageDB_Entry image) {
			// The null test covers the case with no subscribers. This runs on the thread
			// ImageDB_EventThread starts, not on the caller's thread.
			if (newImageAdded != null)
				newImageAdded(image);
		}
		/// <summary>
		/// Handlers get each accepted non-temporary entry, called from a background thread.
		/// </summary>
		public void SubscribeNewImage(EventSupervisor.newImageHandler handler) {
			newImageAdded += handler;
		}
		public void UnsubscribeNewImage(EventSupervisor.newImageHandler handler) {
			if (newImageAdded != null)
				newImageAdded -= handler;
		}
		#endregion
	}
}
