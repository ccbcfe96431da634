/*
 * Stand-in for the WM_DEVICECHANGE volume arrival/removal messages that Windows sends when a memory
 * card is inserted or taken out; X11 never sends them.  Compiled into engine.dll; CardDetect starts
 * it on a machine without drive letters, where drive X is the folder cards/X/ under the working
 * directory (CardDetect.cardPath).  A letter folder there that comes to hold DCIM or WLANQUE1.BIN
 * is an inserted card, one that stops holding them a removed card; both are reported through
 * CardDetect's own events.  Build a card elsewhere and move it into cards/ in one step.
 */
using System;
using System.Collections;
using System.Threading;

namespace engine
{
	internal class CardWatcher
	{
		private CardDetect owner;
		private Thread thread;
		private volatile bool running = false;
		private Hashtable known;

		public CardWatcher(CardDetect owner)
		{
			this.owner = owner;
		}

		public void Start()
		{
			running = true;
			known = present();
			thread = new Thread(new ThreadStart(watch));
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			running = false;
			if (thread != null && thread != Thread.CurrentThread)
				thread.Join(2000);
		}

		private static Hashtable present()
		{
			Hashtable cards = new Hashtable();
			foreach (string drive in CardDetect.drives())
				if (CFSync.isQueuePresent(drive[0]))
					cards[drive[0]] = true;
			return cards;
		}

		private void watch()
		{
			while (running)
			{
				Thread.Sleep(200);
				Hashtable now = present();
				ArrayList added = new ArrayList();
				ArrayList removed = new ArrayList();
				foreach (char c in now.Keys)
					if (!known.ContainsKey(c))
						added.Add(c);
				foreach (char c in known.Keys)
					if (!now.ContainsKey(c))
						removed.Add(c);
				known = now;
				if (!running)
					break;
				try
				{
					if (removed.Count > 0)
						owner.TriggerEvents_Async(_CardDetect.DeviceEvent.RemoveComplete, (char[])removed.ToArray(typeof(char)));
					if (added.Count > 0)
						owner.TriggerEvents_Async(_CardDetect.DeviceEvent.Arrival, (char[])added.ToArray(typeof(char)));
				}
				catch
				{
					// the window that receives the events is gone
				}
			}
		}
	}
}
