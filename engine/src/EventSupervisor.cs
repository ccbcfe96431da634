/*
 * Joins the files that the FTP server and the card sync receive to each user's actions and to
 * the image library. The library is loaded from the working directory at start and written by
 * Save; every received file is handled on a thread of its own.
 */
using System;
using System.IO;
using System.Threading;
using engine.Actions;
using engine.ImageDB;

namespace engine {
	/// <summary>
	/// Runs the actions of each received file and keeps the image database.
	/// </summary>
	public class EventSupervisor {
		public delegate void incommingHandler(string filename, string username);
		internal delegate void newImageHandler(ImageDB_Entry image);

		/// <summary>The image library that the actions and the previews share.</summary>
		internal ImageDatabase database = new ImageDatabase();
		private string databaseFile;

		public EventSupervisor() {
			databaseFile = Path.Combine(Environment.CurrentDirectory, "images.db");
			database.loadDatabase(databaseFile);
			database.setupDBUpdate(databaseFile);
		}

		public void Connect(SynchronizeCard syncservice) {
			syncservice.imageRecieved += new incommingHandler(incomming);
		}

		public void Connect(ftps.ftp_server ftpservice) {
			ftpservice.ImageRecievedEvent += new ftps.ftp_server.ImageRecieved(incomming);
		}

		public void Save() {
			// Like the library's own saves: unlicensed, nothing was loaded, so the file is kept.
			if (Licencing.licence.ProFeatures)
				database.saveDatabase(databaseFile);
		}

		private void incomming(string filename, string username) {
			new IncommingFile(database, filename, username);
		}

		/// <summary>
		/// Runs one file's actions on its own thread, then registers the file when the actions did not.
		/// </summary>
		private class IncommingFile {
			private ImageDatabase database;
			private string filename;
			private string username;

			public IncommingFile(ImageDatabase db, string file, string user) {
				database = db;
				filename = file;
				username = user;
				Thread worker = new Thread(new ThreadStart(Run));
				worker.IsBackground = true;
				worker.Start();
			}

			private void Run() {
				ActionFile actions = new ActionFile(username, database);
				string file = filename;
				actions.Run(ref file);
				if (!actions.registered)
					database.addImage(file, username);
			}
		}
	}
}
