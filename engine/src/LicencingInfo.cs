/*
 * Exposes the licence to the rest of the engine as static members of LicencingInfo, which forward
 * to the one Licence and NetworkMonitor that Licencing creates on first use. LoadLicence is the
 * startup path. It builds both objects and withdraws the licence when the activation key check
 * returns below 3. It then subscribes registerAddress, which passes an IP and hardware address to
 * the network monitor, as the DHCP server's external check. Edition and stationAddress both depend
 * on ProFeatures, which is true only while the licence is valid.
 */
using System;
using engine.KeyGen;

namespace engine
{
	public class LicencingInfo
	{
		#region Edition:LicencingInfo.ALMELIXVersion (get)
		public static LicencingInfo.ALMELIXVersion Edition
		{
			get
			{
				if (Licencing.licence.ProFeatures)
				{
					return ALMELIXVersion.Professional;
				}
				return ALMELIXVersion.Basic;
			}
		}
		#endregion

		#region serialNumber:ulong (get)
		public static ulong serialNumber
		{
			get
			{
				return Licencing.licence.SerialNumber;
			}
		}
		#endregion

		#region productKey:string (get)
		public static string productKey
		{
			get
			{
				return Licencing.licence.ProductKey;
			}
		}
		#endregion

		#region firstName:string (get)
		public static string firstName
		{
			get
			{
				return Licencing.licence.FirstName;
			}
		}

		#endregion

		#region lastName:string (get)
		public static string lastName
		{
			get
			{
				return Licencing.licence.LastName;
			}
		}
		#endregion

		#region company:string (get)
		public static string company
		{
			get
			{
				return Licencing.licence.CompanyName;
			}
		}
		#endregion

		#region stationAddress:IPAddress (get)
		public static System.Net.IPAddress stationAddress
		{
			get
			{
				// If the product is a Basic version (or is a pseudo-Basic version because
				// the licence is compromised), or doesn't have a valid serial number,
				// then return a link-local address (169.254.0.0/16)

				if (Licencing.licence.ProFeatures && Licencing.licence.SerialNumber != ulong.MaxValue)
				{
					return Licencing.licence.AssignedAddress;
				}

				// Search for an unused link-local address
				int counter = 1;
				System.Net.IPAddress candidate = System.Net.IPAddress.Parse("169.254.0.1");
				while (wt1c.iphelper.devicePresent(candidate))
				{
					candidate = System.Net.IPAddress.Parse("169.254." + counter/256 + "." + (counter++)%256);
				
					// Skipping low bytes 0 and 255 keeps the next candidate off host parts ending
					// in .0 or .255.
					if (counter%256 == 0 || counter%256 == 255)
					{
						counter++;
					}

					if (counter == 1)
					{
						break;
					}
				}

				return candidate;				
			}
		}
		#endregion

		#region Expiry:System.DateTime (get)
		public static System.DateTime Expiry
		{
			get
			{
				return Licencing.licence.expiryDate;
			}
		}
		#endregion

		#region disableLicence()
		public static bool disableLicence()
		{
			return Licencing.licence.disableLicence();
		}
		#endregion

		#region recheckLicence()
		/// <summary>
		/// A LicenceViolationException from the recheck is reported as false. The network monitor's
		/// timer is reset only when the recheck succeeds.
		/// </summary>
		public static bool recheckLicence()
		{
			bool result = false;

			try
			{
				result = Licencing.licence.recheckLicence();
			}
			catch(LicenceViolationException)
			{
				result = false;
			}

			if (result)
			{
				Licencing.network.resetTimer();
			}

			return result;
		}

		public static bool registerAddress(System.Net.IPAddress address, byte[] hwaddress)
		{
			return Licencing.network.registerAddress(address, hwaddress);
		}

		public static bool LoadLicence()
		{
			// CheckLicence returns true whenever it completes, so this result does not reflect
			// whether the licence is valid.
			bool result = Licencing.CheckLicence();

			if (Win2K_ActivationCode.checkActivationKey() < 3)
			{
				// The network monitor was already built inside CheckLicence, using the serial
				// number read before this reset.
				Licencing.licence.disableLicence();
				Licencing.licence.reset();
			}

			dhcps.dhcps.subscribeExternalCheck(new dhcps.dhcps.externalCheck(registerAddress));

			return result;
		}
		#endregion

		public enum ALMELIXVersion
		{
			Basic,
			Professional
		}
	}

	internal class Licencing
	{
		#region internal static Licence licence (get)
		static internal Licence licence
		{
			get
			{
				if (licenceStore == null)
				{
					licenceStore = new Licence();
				}
				return licenceStore;
			}
		}
		#endregion

		#region internal static NetworkMonitor network (get)
		/// <summary>
		/// The monitor is built once. A non-Pro licence gives it ulong.MaxValue as its serial, and
		/// later licence changes do not rebuild it.
		/// </summary>
		static internal NetworkMonitor network
		{
			get
			{
				if (networkMonitor == null && licence.ProFeatures)
				{
					networkMonitor = new NetworkMonitor(licence.SerialNumber);
				}
				else if (networkMonitor == null)
				{
					networkMonitor = new NetworkMonitor(ulong.MaxValue);
				}
				return networkMonitor;
			}
		}
		#endregion

		/// <summary>
		/// Replaces the Licence instance, which rereads master.lic; the existing NetworkMonitor is
		/// kept.
		/// </summary>
		static internal void reloadLicence()
		{
			licenceStore = new Licence();
		}

		static internal void reloadLicence(bool tryDemo)
		{
			licenceStore = new Licence(tryDemo);
		}

		static internal bool CheckLicence()
		{
			if (licenceStore == null)
			{
				licenceStore = new Licence();
			}
			if (networkMonitor == null)
			{
				networkMonitor = new NetworkMonitor(licenceStore.SerialNumber);
			}
			return true;
		}

		#region Member variables
		static Licence licenceStore = null;
		static NetworkMonitor networkMonitor = null;
		#endregion
	}
}
