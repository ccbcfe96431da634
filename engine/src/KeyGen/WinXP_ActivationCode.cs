using System;
using Microsoft.Win32;

namespace engine.KeyGen
{
	internal class WinXP_ActivationCode
	{
		public byte[] activationKey = new byte[0];
		public bool valid = false;

		public WinXP_ActivationCode()
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 5 && Environment.OSVersion.Version.Minor >= 1)
			{
				RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\WPA", false);
				if (key != null)
				{
					string[] subKeys = key.GetSubKeyNames();
					foreach (string subkey in subKeys)
					{
						if (subkey.IndexOf("SigningHash") == 0)
						{
							key.OpenSubKey(subkey);
							activationKey = (byte[])key.GetValue("SigningHashData");
							if (activationKey == null)
							{
								activationKey = new byte[0];
							}
							else
							{
								valid = true;
							}
							break;
						}
					}
				}
			}
		}
	}
}
