/*
 * Interface for stepping through image database entries. Next, previous, last and random lookups
 * take a handle by reference that the call can move, optionally filtered to a date range and a set
 * of users.
 */
using System;

namespace engine.ImageDB
{
	internal interface ImageDB_Table
	{
		ImageDB_Entry getNext( ref int handle ) ;
		ImageDB_Entry getNext( ref int handle, bool loop ) ;
		ImageDB_Entry getNext( ref int handle, bool loop, DateTime start, DateTime finish, string[] users ) ;
		
		ImageDB_Entry getPrevious( ref int handle, bool loop, DateTime start, DateTime finish, string[] users ) ;

		ImageDB_Entry getLast() ;
		ImageDB_Entry getLast( ref int handle, DateTime start, DateTime stop, string[] users ) ;

		ImageDB_Entry getRandom( ref int lastHandle ) ;
		ImageDB_Entry getRandom( ref int lastHandle, DateTime start, DateTime finish, string[] users ) ;
	}
}
