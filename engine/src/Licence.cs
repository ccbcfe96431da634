/*
 * Holds the product licence state for the process. The constructor reads master.lic from the
 * working directory and hands its bytes to processLicence. It keeps those bytes and their MD5
 * hash, and falls back to a demo period when no valid licence results. recheckLicence later
 * repeats the same checks on the stored bytes. Every public property reads its field under the
 * dataSync mutex, so callers on other threads see a consistent value.
 */
using engine.KeyGen;

namespace engine
{
	internal partial class Licence
	{
		#region Constructors
		public Licence() : this(true)
		{

		}

		public Licence(bool tryDemo)
		{
			// Only the first match is used; with no file, rawKey stays empty and the licence stays
			// invalid unless the demo check below succeeds.
			string[] licenceFile = System.IO.Directory.GetFiles(".", "master.lic");

			if (licenceFile.Length > 0)
			{
				System.IO.FileStream fs = new System.IO.FileStream(licenceFile[0], 
					System.IO.FileMode.Open, 
					System.IO.FileAccess.Read, 
					System.IO.FileShare.None);
				byte[] buf = new byte[fs.Length];
				fs.Read(buf, 0, (int)fs.Length);
				fs.Close();

				processLicence(buf);
				rawKey = buf;

				// The hash covers the raw file bytes, so any change to the file changes
				// keyChecksum.
				System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
				keyHash = md5.ComputeHash(rawKey);
			}

			if (tryDemo && !validLicence)
			{
				System.DateTime demoExpiry = Win2K_ActivationCode.checkDemo();

				if (demoExpiry > System.DateTime.Now)
				{
					// A demo is accepted only when its expiry is in the future and less than 35
					// days away. Serial -1 marks a demo, and SerialNumber reports it as
					// ulong.MaxValue.
					if (demoExpiry < System.DateTime.Now.AddDays(35))
					{
						expiry = demoExpiry;
						serialnumber = -1;
						productKey = "";
						validLicence = true;
					}
				}
			}
		}
		#endregion

		public void reset()
		{
			dataSync.WaitOne();
			// Serial -1 reads back through SerialNumber as ulong.MaxValue, the value
			// stationAddress and the network monitor treat as having no serial.
			serialnumber = -1;
			dataSync.ReleaseMutex();
		}

		public bool disableLicence()
		{
			dataSync.WaitOne();
			bool lastState = validLicence;
			validLicence = false;
			dataSync.ReleaseMutex();

			return lastState;
		}

		public bool recheckLicence()
		{
			return recheckLicence(true);
		}

		/// <summary>
		/// Reruns processLicence on the stored bytes, then tries the demo check. A licence that was
		/// valid before and is not now raises LicenceViolationException code 3 instead of returning
		/// false. A passing result is still withdrawn when the activation key check returns below
		/// 3.
		/// </summary>
		public bool recheckLicence(bool tryDemo)
		{
			bool lastState = validLicence;
			bool newLic = false;

			if (rawKey.Length > 0)
			{
				newLic = processLicence(rawKey);
			}

			if (tryDemo && !newLic)
			{
				System.DateTime demoExpiry = Win2K_ActivationCode.checkDemo();

				if (demoExpiry > System.DateTime.Now)
				{
					if (demoExpiry < System.DateTime.Now.AddDays(35))
					{
						validLicence = true;
						serialnumber = -1;
						productKey = "";
						expiry = demoExpiry;
						return true;
					}
				}

				newLic = false;
			}

			if ((lastState && !newLic))
			{
				throw new LicenceViolationException(3, "localhost");
			}

			if (engine.KeyGen.Win2K_ActivationCode.checkActivationKey() < 3)
			{
				newLic = false;
				disableLicence();
			}

			return newLic;
		}

		

		/// <summary>
		/// Maps a byte position and bit to a flat bit index: offset 2, uncodedByte 3 and subByte 5
		/// give 16 + 24 + 5 = 45.
		/// </summary>
		static private int convertIndex(int offset, int uncodedByte, int subByte)
		{
			return 8*offset + uncodedByte*8 + subByte;
		}

		#region Public properties

		public bool ProFeatures
		{
			get
			{
				dataSync.WaitOne();
				bool result = validLicence;
				dataSync.ReleaseMutex();
				return result;
			}
		}

		public string FirstName
		{
			get
			{
				dataSync.WaitOne();
				string result = first;
				dataSync.ReleaseMutex();
				return result;
			}
		}

		public string LastName
		{
			get
			{
				dataSync.WaitOne();
				string result = last;
				dataSync.ReleaseMutex();
				return result;
			}
		}

		public string CompanyName
		{
			get
			{
				dataSync.WaitOne();
				string result = company;
				dataSync.ReleaseMutex();
				return result;
			}
		}

		public ulong SerialNumber
		{
			get
			{
				dataSync.WaitOne();
				long result = serialnumber;
				dataSync.ReleaseMutex();
				// In the default unchecked context this reinterprets the bits, so serial -1
				// becomes ulong.MaxValue.
				return (ulong)result;
			}
		}

		public string ProductKey
		{
			get
			{
				dataSync.WaitOne();
				string result = productKey;
				dataSync.ReleaseMutex();
				return result;
			}
		}

		internal byte[] keyChecksum
		{
			get
			{
				dataSync.WaitOne();
				byte[] result = keyHash;
				dataSync.ReleaseMutex();
				return result;
			}
		}

		public System.DateTime expiryDate
		{
			get
			{
				dataSync.WaitOne();
				System.DateTime result = expiry;
				dataSync.ReleaseMutex();
				return result;
			}
		}

		internal System.DateTime demoExpires
		{
			set
			{
				dataSync.WaitOne();
				// Values more than 30 days ahead are ignored, and expiry keeps its old value.
				if (value <= System.DateTime.Now.AddDays(30))
				{
					expiry = value;
				}
				dataSync.ReleaseMutex();
			}
		}

		public System.Net.IPAddress AssignedAddress
		{
			get
			{
				// The serial plus 200 is spread over the last three octets. Serial 1000 gives
				// 1200, which is 0, 4 and 176, so 10.0.4.176. A serial of ulong.MaxValue wraps to
				// 199, falls below 200 and yields 10.0.0.1.
				ulong address = this.SerialNumber + 200;

				if (address < 200 || address >= 16777015)
				{
					address = 1;
				}

				byte [] tmp = new byte[3];
				tmp[0] = (byte)(address/(256*256));
				tmp[1] = (byte)((address/256)%256);
				tmp[2] = (byte)(address%256);

				return System.Net.IPAddress.Parse("10." + 
					tmp[0].ToString() + "." + 
					tmp[1].ToString() + "." +
					tmp[2].ToString());
			}
		}
		#endregion

		#region LicenceEncryption
		private static byte[] desKey = new byte[24] {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
													  0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
													  0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

		private static byte[] desIV = new byte[8] {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
		#endregion

		#region Member Variables

		System.Threading.Mutex dataSync = new System.Threading.Mutex();

		string first = "";
		string last = "";
		string company = "";
		string username = "";

		long  serialnumber = -1;
		string productKey = "";

		System.DateTime expiry = System.DateTime.MinValue;
		bool validLicence = false;

		byte[] rawKey = new byte[0];
		byte[] codedKey = new byte[0];
		byte[] keyHash = new byte[0];
		#endregion
	}
}
