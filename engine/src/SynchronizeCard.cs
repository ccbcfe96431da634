using System;

namespace engine
{
	/// <summary>
	/// The card synchronization service of the program: owns the one synchronization bar, which watches
	/// for card insertions and shows the running synchronizations.
	/// </summary>
	public class SynchronizeCard
	{
		private CFSync_Bar bar;

		// the files the synchronizations copy, handed on to the EventSupervisor
		internal event EventSupervisor.incommingHandler imageRecieved
		{
			add { bar.imageRecieved += value; }
			remove { bar.imageRecieved -= value; }
		}

		public SynchronizeCard()
		{
			bar = new CFSync_Bar();
		}

		// opens the synchronization settings dialog for all the cards present
		public void Start()
		{
			if (!Licencing.licence.ProFeatures)
				return;
			bar.BeginSync();
		}

		// synchronizes every card present that holds a wireless queue or images
		public void ScanStart()
		{
			if (!Licencing.licence.ProFeatures)
				return;
			foreach (string drive in CardDetect.drives())
			{
				char volume = drive.ToUpper()[0];
				if (volume != 'A' && volume != 'B' && CFSync.isQueuePresent(volume))
					bar.BeginSync(volume, bar.allowAutoload, true);
			}
		}

		// stops watching for cards and aborts the running synchronizations
		public void Close()
		{
			bar.StopAll();
		}

		public bool autoHide
		{
			get { return bar.autoHide; }
			set { bar.autoHide = value; }
		}

		public void ShowSyncBar()
		{
			bar.autoHide = false;
			bar.Visible = true;
		}

		public void HideSyncBar()
		{
			bar.autoHide = true;
			bar.Visible = false;
		}

		public bool allowAutostart
		{
			get { return bar.allowAutoload; }
			set { bar.allowAutoload = value; }
		}

		public bool detectCards
		{
			get { return bar.detectInsertions; }
			set { bar.detectInsertions = value; }
		}
	}
}
