/*
 * Checks and creates folders, and saves a copy without keeping duplicates. overwriteProtection
 * copies the source to the next free numbered name beside the destination and compares it byte by
 * byte with the older copies. If any match, it deletes them and moves the new copy to the
 * lowest-numbered matching name.
 */
using System ;
using System.IO ;
using System.Threading ;
using System.Collections ;

namespace engine
{
	public class FileManagement
	{
		/// <summary>
		/// Text after the last '/' is dropped as a file name; with no '/' the whole string is
		/// checked as a folder.
		/// </summary>
		public static bool verifyPath( string path )
		{
			if( path.LastIndexOf( "/" ) != -1 )
			{
				path = path.Substring( 0, path.LastIndexOf( "/" ) ) ;
			}

			return Directory.Exists( path ) ;
		}
		public static void createPath( string path )
		{
			// The path must contain '/', otherwise Substring gets a length of -1 and throws.
			path = path.Substring( 0, path.LastIndexOf( "/" ) ) ;
			if ( !Directory.Exists( path ) )
				Directory.CreateDirectory( path ) ;
		}
		// This will write file#.xx comparing to below until they are all the same
		public static string overwriteProtection( string sourcefile, string destfile, long thresh )
		{
			// Example: for "pic.jpg" with pic.1.jpg already present, the copy goes to pic.2.jpg
			// and is then compared with pic.1.jpg and pic.jpg. A failed copy returns null, and
			// destfile must contain a '.'.
			string withoutExtension = destfile.Substring( 0, destfile.LastIndexOf( "." ) ) ;
			string filetype = destfile.Substring( destfile.LastIndexOf( "." ) ) ;

			int highest = 1 ;
			while( File.Exists( withoutExtension + "." + highest + filetype ) ) { highest++ ; }
			string newdestfile = withoutExtension + "." + highest + filetype ;
			try
			{
				File.Copy( sourcefile, newdestfile, true ) ;
			}catch{ return null ; }

			ArrayList compares = new ArrayList() ;
				
			highest-- ;
			string fileToCompare ;
			for( ; highest >= 0; highest-- )
			{
				if( highest > 0 )
				{ fileToCompare = withoutExtension + "." + highest + filetype ; }
				else
				{ fileToCompare = withoutExtension + filetype ; }

				// Only older files no longer than the new copy become candidates; each is opened
				// with no sharing so it cannot change while it is compared.
				if( (new FileInfo( newdestfile )).Length >= (new FileInfo( fileToCompare )).Length )
				{
					compares.Add( new FileStream( fileToCompare, FileMode.Open, FileAccess.Read, FileShare.None ) ) ;
				}
			}
			FileStream thisfile = new FileStream( newdestfile, FileMode.Open, FileAccess.Read, FileShare.None ) ;
			byte[] thisbuffer = new byte[1024] ;
			int thisread = 0 ;
			int otherread = 0 ;
			byte[] otherbuffer = new byte[1024] ;
			bool fileremains = true ;
			int readtotal = 0 ;
			FileStream checkthisfile ;
			// thresh caps the bytes compared, and 0 means the whole file; the loop also ends once
			// no candidate returned a full 1024-byte block.
			while( (thresh == 0 || readtotal < thresh) && readtotal < thisfile.Length && fileremains != false )
			{
				fileremains = false ;
				thisread = thisfile.Read( thisbuffer, 0, 1024 ) ;
				for( int i = 0; i < compares.Count; i++ )
				{
					checkthisfile = (FileStream)compares[i] ;
					if( checkthisfile.Position <= checkthisfile.Length )
					{
						otherread = checkthisfile.Read( otherbuffer, 0, 1024 ) ;
						for( int bytevisit = 0; bytevisit < otherread && bytevisit < thisread; bytevisit++ )
						{
							if( otherbuffer[bytevisit] != thisbuffer[bytevisit] )
							{
								checkthisfile.Close() ;
								compares.Remove( checkthisfile ) ;
								// A mismatch drops the candidate, and stepping i back keeps the
								// next candidate from being skipped.
								i-- ;
								break ;
							}
						}
						if( otherread == 1024 ) { fileremains = true ; }
					}
				}
				Thread.Sleep(0) ;
				readtotal += thisread ;
			}

			thisfile.Close() ;

			if( compares.Count == 0 )
				return newdestfile ;

			// Candidates were added from the highest number down, so the last one is the
			// lowest-numbered match, possibly the unnumbered name itself.
			string return_value = ((FileStream)compares[compares.Count - 1]).Name ;
			
			foreach( FileStream delfile in compares )
			{
				delfile.Close() ;
				File.Delete( delfile.Name ) ;
			}
			File.Move( newdestfile, return_value ) ;

			return return_value ;
		}
	}
}
