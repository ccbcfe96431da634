namespace engine
{
	/// <summary>
	/// The other half of Licence: reading a licence file.
	/// </summary>
	internal partial class Licence
	{
		/// <summary>
		/// The licence file's encoding is not known here (its key is blanked and nothing shows its
		/// layout), so no file is read: the licence fields are reset and every file is refused,
		/// which leaves the program in the Basic edition.
		/// </summary>
		/// <returns>Always false: the licence is not valid.</returns>
		private bool processLicence(byte[] licence)
		{
			dataSync.WaitOne();
			first = "";
			last = "";
			company = "";
			username = "";
			serialnumber = -1;
			productKey = "";
			expiry = System.DateTime.MinValue;
			validLicence = false;
			codedKey = new byte[0];
			dataSync.ReleaseMutex();

			return false;
		}
	}
}
