/*
 * Interfaces for a queue of images held as sent and unsent sets: entries move to sent one at a
 * time, and each entry lists its files for a given drive letter.
 */
using System ;

namespace engine
{
	internal interface imageQueue
	{
		void save() ;
		void save( string filename ) ;
		imageQueueEntry getNextWaiting() ;
		void clearSent() ;
		void clearUnSent() ;
		bool moveToSent( imageQueueEntry entry ) ;
		imageQueueEntry[] getManagedImages() ;
		imageQueueEntry[] getSent() ;
		imageQueueEntry[] getUnsent() ;
		bool isPresent( imageQueueEntry entry ) ;
		DateTime getLastModified() ;
	}
	internal interface imageQueueEntry
	{
		bool CompareTo( imageQueueEntry entry ) ;
		string[] getFiles( char drive ) ;
		string getIdentifier() ;
		uint folder{ get; }
		uint file{ get ; }
	}
}
