using System;
using System.Runtime.InteropServices;

namespace engine
{
	public class Interop
	{
		[DllImport("kernel32.dll", SetLastError=true)]
		private static extern int GetVolumeInformationA(string
			lpRootPathName,	// identifier of root directory of the file system
			IntPtr lpVolumeNameBuffer,	// identifier of the volume name of the file system
			int nVolumeNameSize,	// length of the volume name buffer
			ref int
			lpVolumeSerialNumber,	// volume serial number of the file system
			IntPtr
			lpMaximumComponentLength,	// maximum allowable length of a filename component
			IntPtr
			lpFileSystemFlags, // options flags associated with the specified file system
			IntPtr lpFileSystemNameBuffer,	// name of file system
			int nFileSystemNameSize	// length of file system name buffer
			);

		public static int getUniqueId()
		{
			return getUniqueId('C');
		}
		public static int getUniqueId(char drive)
		{
			int vol = 0;
			GetVolumeInformationA(
				drive+":\\",
				IntPtr.Zero, 0,
				ref vol,
				IntPtr.Zero,
				IntPtr.Zero,
				IntPtr.Zero, 0);

			return vol;
		}
	}
}
