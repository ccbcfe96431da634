/*
 * Reports removable volumes being inserted and removed as events, one per drive letter. On
 * Windows, _CardDetect hooks the window handle given to CardDetect. For a volume arrival or
 * completed removal it turns the drive mask into letters and passes them to TriggerEvents_Async.
 * On Unix a CardWatcher is started instead, and drives are folders under cards/. The enabled
 * setter attaches and detaches under a mutex, and WndProc ignores messages while enabled is false.
 * Handlers run on the owner form's thread through Invoke, or on a new thread when there is no
 * form.
 */
using System;
using System.Windows.Forms ;
using System.Runtime.InteropServices ;
using System.Collections ;
using System.Runtime.CompilerServices;
using System.Threading ;

namespace engine
{
	internal class _CardDetect : NativeWindow
	{
		private const int WM_DEVICECHANGE = 0x219 ;

		/// <summary>
		/// Field order follows the Windows volume broadcast structure, so Marshal.PtrToStructure
		/// can read it from LParam; in Mask, bit 0 is A, bit 1 is B, and so on.
		/// </summary>
		public struct Volume
		{
			public int Size ;
			public _CardDetect.DeviceType Type ;
			private int Reserved ;
			public int Mask ;
			public int Flags ;
		}
		public enum VolumeFlags
		{
			Media = 1,
			Net = 2
		}
		public struct BroadcastHeader
		{
			public int Size ;
			public _CardDetect.DeviceType Type ;
			private int Reserved ;
		}
		public enum DeviceType
		{
			OEM = 0,
			DeviceNode = 1,
			Volume = 2,
			Port = 3,
			Net = 4
		}

		/// <summary>
		/// Members after Arrival count up by one, so RemoveComplete is 0x8004; WndProc casts WParam
		/// straight to this enum.
		/// </summary>
		public enum DeviceEvent
		{
			Arrival = 0x8000,
			QueryRemove,
			QueryRemoveFailed,
			RemovePending,
			RemoveComplete,
			Specific,
			Custom,
		}

		CardDetect owner ;
		public _CardDetect( CardDetect Owner )
		{
			this.owner = Owner ;
		}

		/// <summary>
		/// The base handler runs first so the window keeps its normal processing; only volume
		/// arrivals and completed removals reach the owner.
		/// </summary>
		protected override void WndProc(ref Message aMessage)
		{
			base.WndProc(ref aMessage) ;
			if ( aMessage.Msg == WM_DEVICECHANGE && this.owner != null && this.owner.enabled )
			{
				DeviceEvent eventType = (DeviceEvent)aMessage.WParam.ToInt32() ;
				if ( eventType == DeviceEvent.Arrival 
					|| eventType == DeviceEvent.RemoveComplete )
				{
					// Only the common header is read at first; the larger Volume layout is read
					// only once Type says the broadcast is for a volume.
					_CardDetect.BroadcastHeader bh = (_CardDetect.BroadcastHeader) Marshal.PtrToStructure( aMessage.LParam, typeof(_CardDetect.BroadcastHeader)) ;
					if ( bh.Type == _CardDetect.DeviceType.Volume )
					{
						_CardDetect.Volume volume = (_CardDetect.Volume) Marshal.PtrToStructure( aMessage.LParam, typeof(_CardDetect.Volume)) ;
						this.owner.TriggerEvents_Async( eventType, this.volumeNames( volume.Mask ) ) ;
					}
				}
			}
		}

		/// <summary>
		/// Example: mask 0x14 has bits 2 and 4 set, which gives 'C' and 'E'.
		/// </summary>
		char[] volumeNames( int mask )
		{
			ArrayList list = new ArrayList() ;

			char drive = 'A' ;
			for ( int i = mask; i > 0; i >>= 1 )
			{
				if ( (i & 1) != 0 )
					list.Add( drive ) ;

				drive++ ;
			}

			return (char[]) list.ToArray( typeof(char) ) ;
		}
	}

	public class CardDetect
	{
		private _CardDetect handler ;
		private IntPtr handle = (IntPtr)0 ;
		private CardWatcher watcher = null ;

		// a path on the card in a drive; where there are no drive letters (Mono on Linux)
		//  drive X is the folder cards/X/ under the working directory
		internal static string cardPath( char volume, string path )
		{
			// Example: 'e' with "DCIM\\x" gives "e:\DCIM\x" on Windows and "cards/E/DCIM/x" on
			// Unix.
			if ( Environment.OSVersion.Platform != PlatformID.Unix )
				return volume + ":\\" + path ;
			return "cards/" + Char.ToUpper( volume ) + "/" + path.Replace( '\\', '/' ) ;
		}

		// the roots of the drives, "X:\"
		internal static string[] drives()
		{
			if ( Environment.OSVersion.Platform != PlatformID.Unix )
				return System.IO.Directory.GetLogicalDrives() ;
			ArrayList list = new ArrayList() ;
			if ( System.IO.Directory.Exists( "cards" ) )
				foreach( string dir in System.IO.Directory.GetDirectories( "cards" ) )
				{
					string name = System.IO.Path.GetFileName( dir ) ;
					// Only single-letter folder names count, and they are returned in the same
					// "X:\" form that Windows uses.
					if ( name.Length == 1 && Char.IsLetter( name[0] ) )
						list.Add( name.ToUpper() + ":\\" ) ;
				}
			return (string[]) list.ToArray( typeof(string) ) ;
		}

		public delegate void CardDetectEvent( char volume ) ;
		public event CardDetectEvent CardInserted ;
		public event CardDetectEvent CardRemoved ;
		public event CardDetectEvent RemovingCard ;

		/// <summary>
		/// The active form's handle is used if there is one, but owner stays null, so events are
		/// raised on a new thread. With no active form the handle stays zero and enabling has no
		/// effect.
		/// </summary>
		public CardDetect()
		{
			this.handler = new _CardDetect( this ) ;
			if ( Form.ActiveForm != null )
				this.handle = Form.ActiveForm.Handle ;
		}
		public CardDetect( Form window ) 
		{
			this.handler = new _CardDetect( this ) ;
			this.handle = window.Handle ;
			this.owner = window ;
		}

		Form owner = null ;
		bool Enabled = false ;
		Mutex EnabledLock = new Mutex() ;
		public bool enabled 
		{
			get
			{
				this.EnabledLock.WaitOne() ;
				bool ret = this.Enabled ;
				this.EnabledLock.ReleaseMutex() ;
				return ret ;
			}
			set
			{
				this.EnabledLock.WaitOne() ;
				// Enabling needs a nonzero handle, otherwise Enabled stays false; enabling again
				// while already on changes nothing.
				if ( value && !this.Enabled && this.handle != (IntPtr)0 )
				{
					// WM_DEVICECHANGE never comes where there are no drive letters: watch cards/
					if ( Environment.OSVersion.Platform == PlatformID.Unix )
						( this.watcher = new CardWatcher( this ) ).Start() ;
					else if ( this.handler.Handle == (IntPtr)0 )
						this.handler.AssignHandle( this.handle ) ;
					this.Enabled = true ;
				}
				else if ( !value && this.Enabled )
				{
					if ( this.watcher != null )
						this.watcher.Stop() ;
					if ( this.handler.Handle != (IntPtr)0 )
						this.handler.ReleaseHandle() ;
					this.Enabled = false ;
				}
				else if ( !value )
					this.Enabled = false ;
				this.EnabledLock.ReleaseMutex() ;
			}
		}

		/// <summary>
		/// Has the same signature as TriggerEvents so it can be passed to Control.Invoke.
		/// </summary>
		private delegate void trigger( _CardDetect.DeviceEvent eventType, char[] volumes ) ;
		internal void TriggerEvents( _CardDetect.DeviceEvent eventType, char[] volumes )
		{
			if ( eventType == _CardDetect.DeviceEvent.Arrival && this.CardInserted != null )
				foreach( char c in volumes )
					this.CardInserted( c ) ;
			else if ( eventType == _CardDetect.DeviceEvent.RemoveComplete && this.CardRemoved != null )
				foreach( char c in volumes )
					this.CardRemoved( c ) ;
		}
		/// <summary>
		/// Invoke runs the handlers on the form's thread and returns only after they finish.
		/// </summary>
		internal void TriggerEvents_Async( _CardDetect.DeviceEvent eventType, char[] volumes )
		{
			if ( this.owner == null )
				CD_EventProcessor.Start( this, eventType, volumes ) ;
			else
				this.owner.Invoke( new trigger(this.TriggerEvents), new object[]{ eventType, volumes } ) ;
		}
	}
	/// <summary>
	/// Carries the event arguments to a thread method that takes no parameters. Each batch gets its
	/// own thread, so handlers for separate batches may overlap.
	/// </summary>
	internal class CD_EventProcessor
	{
		CardDetect owner ;
		_CardDetect.DeviceEvent eventType ;
		char[] volumes ;
		private CD_EventProcessor( CardDetect Owner, _CardDetect.DeviceEvent et, char[] vol )
		{
			this.owner = Owner ;
			this.eventType = et ;
			this.volumes = vol ;
		}

		public static void Start( CardDetect Owner, _CardDetect.DeviceEvent et, char[] vol )
		{
			CD_EventProcessor cep = new CD_EventProcessor( Owner, et, vol ) ;
			new Thread( new ThreadStart( cep.fireEvent ) ).Start() ;
		}
		private void fireEvent()
		{
			this.owner.TriggerEvents( this.eventType, this.volumes ) ;
		}
	}
}
