/*
 * Runs an external program on an image file and waits for the first of several completion signals:
 * the process exits, a watcher sees the file changed or renamed, or a ten-minute timer fires.
 * Every signal funnels into the parameterless imageProcessed, which under completeLock cleans up
 * only once, unhooks and disposes the watcher, process and timer, and then sets waitForDone so
 * that WaitForDone returns. Watcher events also store the touched path in Filename, so afterwards
 * Filename may name a file other than the one passed in. A missing program or any exception during
 * setup completes at once.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;

[assembly: CLSCompliant(true)]

namespace engine.Actions {
	internal class TriggerEngine {
		public TriggerEngine(string filename, string actionPath) : this(filename, actionPath, false) { }

		/// <summary>
		/// Guards Filename against concurrent writes from watcher event threads.
		/// </summary>
		Mutex FilenameLock = new Mutex();
		internal string Filename;
		
		EventHandler closedEvent;
		FileSystemEventHandler modifiedEvent;
		TimerCallback timeoutEvent;
		RenamedEventHandler renamedEvent;
		FileSystemWatcher progressMonitor;
		Process processor;
		Timer timer;
		
		/// <summary>
		/// Together with completeLock, this makes cleanup run once even when several signals arrive
		/// at the same moment.
		/// </summary>
		bool complete = false;
		Mutex completeLock = new Mutex();
		ManualResetEvent waitForDone = new ManualResetEvent(false);
		
		public TriggerEngine(string filename, string actionPath, bool convert) {
			Filename = filename;

			if (!File.Exists(actionPath)) {
				imageProcessed();
				return;
			}

			try {
				FileInfo info = new FileInfo(filename);
				// In convert mode the watcher matches any extension on the same base name, cut at
				// the last dot: "img.nef" watches "img.*", so an output such as "img.jpg" also
				// counts.
				if (!convert) {
					progressMonitor = new FileSystemWatcher(info.DirectoryName, info.Name);
				} else {
					string name = info.Name;
					if (name.IndexOf(".") != -1) {
						name = name.Substring(0, name.LastIndexOf("."));
					}
					progressMonitor = new FileSystemWatcher(info.DirectoryName, name + ".*");
				}
				progressMonitor.IncludeSubdirectories = false;

				modifiedEvent = new FileSystemEventHandler(imageProcessed);
				progressMonitor.Changed += modifiedEvent;

				renamedEvent = new RenamedEventHandler(imageProcessed);
				progressMonitor.Renamed += renamedEvent;

				// Watching starts before the process does, so early changes are not missed.
				progressMonitor.EnableRaisingEvents = true;

				processor = new Process();
				// The path is quoted so that names containing spaces reach the program as one
				// argument.
				ProcessStartInfo psi = new ProcessStartInfo(actionPath, "\"" + filename + "\"");
				psi.WindowStyle = ProcessWindowStyle.Minimized;
				processor.StartInfo = psi;
				processor.EnableRaisingEvents = true;
				closedEvent = new EventHandler(imageProcessed);
				processor.Exited += closedEvent;
				processor.Start();

				timeoutEvent = new TimerCallback(imageProcessed);
				// Due after ten minutes; a period of -1 ms stops it from repeating, so it fires at
				// most once.
				timer = new Timer(timeoutEvent, this, new TimeSpan(0, 0, 10, 0, 0), new TimeSpan(0, 0, 0, 0, -1));
			} catch {
				imageProcessed();
			}
		}
		
		public void WaitForDone() {
			waitForDone.WaitOne();
		}

		public Process getProcessor() {
			return processor;
		}

		private void imageProcessed(Object state, EventArgs e) {
			imageProcessed();
		}

		private void imageProcessed(Object sender, FileSystemEventArgs e) {
			FilenameLock.WaitOne();
			Filename = e.FullPath;
			FilenameLock.ReleaseMutex();
			imageProcessed();
		}

		private void imageProcessed(Object sender, RenamedEventArgs e) {
			FilenameLock.WaitOne();
			Filename =  e.FullPath;
			FilenameLock.ReleaseMutex();
			imageProcessed();
		}

		private void imageProcessed(Object sender) {
			imageProcessed();
		}

		private void imageProcessed() {
			// Once complete is set, later calls only take and release the lock.
			completeLock.WaitOne();
			if (!complete) {
				if (progressMonitor != null) {
					progressMonitor.Changed -= modifiedEvent;
					progressMonitor.Renamed -= renamedEvent;
					progressMonitor.Dispose();
				}
				if (processor != null) {
					processor.Exited -= closedEvent;
					processor.Dispose();
				}
				if (timer != null)
					timer.Dispose();
				complete = true;
				// The lock is released before signalling, so WaitForDone returns only after
				// cleanup has finished.
				completeLock.ReleaseMutex();
				waitForDone.Set();
			} else {
				completeLock.ReleaseMutex();
			}
		}
	}
}
