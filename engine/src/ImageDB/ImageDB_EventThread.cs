/*
 * Raises the new-image event for one entry on a new thread, so addImage returns without waiting
 * for the handlers.
 */
using System.Threading;

namespace engine.ImageDB {
	/// <summary>
	/// Fires the new image event for an entry on its own thread.
	/// </summary>
	internal class ImageDB_EventThread {
		private ImageDatabase owner;
		private ImageDB_Entry imageEntry;

		private ImageDB_EventThread(ImageDatabase database, ImageDB_Entry image) {
			owner = database;
			imageEntry = image;
			// The running thread keeps this object reachable, so Start can discard the instance it
			// creates.
			new Thread(new ThreadStart(StartThread)).Start();
		}

		private void StartThread() {
			owner.fireNewImageAdded(imageEntry);
		}

		public static void Start(ImageDatabase database, ImageDB_Entry image) {
			new ImageDB_EventThread(database, image);
		}
	}
}
