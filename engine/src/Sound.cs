/*
 * Plays short tone patterns through the Windows Beep call, which blocks for each tone, so every
 * pattern runs synchronously on the calling thread. The start and finish patterns are four 100 ms
 * tones rising or falling between 250 and 2000 Hz; success and failure use 50 ms pulses.
 */
using System ;
using System.Runtime.InteropServices ;
using System.Threading ;

namespace engine
{
	public class Sound
	{
		[DllImport("Kernel32.Dll")]
		private static extern Boolean Beep(int Freq,int Dur);

		public static void beep( int frequency, int durration )
		{
			Beep( frequency, durration ) ;
		}
	}
	public class SyncTones
	{
		public static void syncInitiated()
		{
			Sound.beep( 250, 100 ) ;
			Sound.beep( 500, 100 ) ;
			Sound.beep( 1000, 100 ) ;
			Sound.beep( 2000, 100 ) ;
		}
		public static void syncFinished()
		{
			Sound.beep( 2000, 100 ) ;
			Sound.beep( 1000, 100 ) ;
			Sound.beep( 500, 100 ) ;
			Sound.beep( 250, 100 ) ;
		}
		public static void syncSuccess()
		{
			// Five 50 ms pulses with 50 ms gaps take about half a second.
			for( int on = 0; on < 5; on++ )
			{
				Sound.beep( 2000, 50 );
				Thread.Sleep( 50 ) ;
			}
		}
		public static void syncFailure()
		{
			Sound.beep( 2000, 50 ) ;
			Thread.Sleep( 50 ) ;
			Sound.beep( 200, 50 ) ;
			Thread.Sleep( 50 ) ;
			Sound.beep( 2000, 50 ) ;
			Thread.Sleep( 50 ) ;
			Sound.beep( 200, 50 ) ;
		}
	}
}
