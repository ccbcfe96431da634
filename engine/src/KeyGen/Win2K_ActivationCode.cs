using System;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.IO;
using wt1c;
using wt1c.BellaVik;
using System.Net;
using System.Windows.Forms;
using System.Reflection;

namespace engine.KeyGen
{
	public class Win2K_ActivationCode
	{
		private MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

		protected byte[] hddKey = new byte[0];
		protected byte[] eth0 = new byte[0];
		protected byte[] eth0n = new byte[0];
		protected byte[] eth1 = new byte[0];
		protected byte[] eth1n = new byte[0];
		protected byte[] eth2 = new byte[0];
		protected byte[] eth2n = new byte[0];
		protected byte[] eth3 = new byte[0];
		protected byte[] eth3n = new byte[0];
		protected byte[] mName = new byte[0];
		protected byte[] wpa = new byte[0];
		protected byte[] processor = new byte[0];

		protected byte[] keyChecksum = new byte[0];

		public Win2K_ActivationCode() {}

		public Win2K_ActivationCode(byte[] key)
		{
			combineKeys(key);
		}

		public Win2K_ActivationCode(string key)
		{
			byte[] kb = Convert.FromBase64String(key);
			combineKeys(kb);
		}
		
		public static int checkActivationKey()
		{
			Win2K_ActivationCode sys = new Win2K_ActivationCode();
			sys.generateActivationKey();

			Win2K_ActivationCode stored = new Win2K_ActivationCode();

			if (Licencing.licence.SerialNumber != ulong.MaxValue)
			{
				if (!stored.getActivationKey()) return 0;
			}
			else
			{
				if (!stored.getActivationKey(false)) return 0;
			}

			if (!compareKeys(sys.keyChecksum, stored.keyChecksum))
			{
				return 0;
			}
			
			int goodKeyPoints = 0;

			for (int a = 0; a < 4 && goodKeyPoints == 0; a++)
			{
				for (int b = 0; b < 4 && goodKeyPoints == 0; b++)
				{
					if (compareKeys(sys.getEthernet(a), stored.getEthernet(b)))
					{
						goodKeyPoints++;
					}
				}
			}

			if (compareKeys(sys.hddKey, stored.hddKey))
			{
				goodKeyPoints += 3;
			}
			if (compareKeys(sys.mName, stored.mName))
			{
				goodKeyPoints++;
			}
			if (sys.wpa.Length > 0 && compareKeys(sys.wpa, stored.wpa))
			{
				goodKeyPoints += 2;
			}
			if (compareKeys(sys.processor, stored.processor))
			{
				goodKeyPoints++;
			}

			return goodKeyPoints;
		}

		private void hashBoot()
		{
			int volumeNumber = Interop.getUniqueId();
			hddKey = md5.ComputeHash(BitConverter.GetBytes(volumeNumber));
		}

		private void hashNetwork()
		{
			network_adapter[] adapters = iphelper.getAdapters();

			if (adapters.Length > 0)
			{
                eth0 = md5.ComputeHash((byte[])adapters[0].Mac);
				eth0n = md5.ComputeHash(Encoding.Unicode.GetBytes(adapters[0].Name));
			}
			if (adapters.Length > 1)
			{
				eth1 = md5.ComputeHash((byte[])adapters[1].Mac);
				eth1n = md5.ComputeHash(Encoding.Unicode.GetBytes(adapters[1].Name));
			}
			if (adapters.Length > 2)
			{
				eth2 = md5.ComputeHash((byte[])adapters[2].Mac);
				eth2n = md5.ComputeHash(Encoding.Unicode.GetBytes(adapters[2].Name));
			}
			if (adapters.Length > 3)
			{
				eth3 = md5.ComputeHash((byte[])adapters[3].Mac);
				eth3n = md5.ComputeHash(Encoding.Unicode.GetBytes(adapters[3].Name));
			}
		}

		private void hashName()
		{
			mName = md5.ComputeHash(Encoding.Unicode.GetBytes(Environment.MachineName));
		}

		private void hashWPA()
		{
			WinXP_ActivationCode xp = new WinXP_ActivationCode();
			if (xp.valid)
			{
				wpa = md5.ComputeHash(xp.activationKey);
			}
		}

		private void hashCPU()
		{
			RegistryKey cpu = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0", false);
			if (cpu != null)
			{
				object oCPU = cpu.GetValue("ProcessorNameString");
				if (oCPU != null && oCPU.GetType() == typeof(string))
				{
					processor = md5.ComputeHash(Encoding.Unicode.GetBytes((string)oCPU));
				}
			}
		}

		private static bool compareKeys(byte[] a, byte[] b)
		{
			if (a.Length != b.Length) return false;

			for (int j = 0; j < a.Length && j < b.Length; j++)
			{
				if (a[j] != b[j])
				{
					return false;
				}
			}
			return true;
		}

		protected byte[] getEthernet(int i)
		{
			byte[] data = new byte[32];
			byte[] adapter;
			byte[] adapterName;

			if (i == 0)
			{
				adapter = eth0;
				adapterName = eth0n;
			}
			else if (i == 1)
			{
				adapter = eth1;
				adapterName = eth1n;
			}
			else if (i == 2)
			{
				adapter = eth2;
				adapterName = eth2n;
			}
			else
			{
				adapter = eth3;
				adapterName = eth3n;
			}
			adapter.CopyTo(data, 0);
			adapterName.CopyTo(data, 16);
			
			return data;
		}

		private byte[] combineKeys()
		{
			// This code computes the key size, then copies the keys into the array.

			long keySize = 16*12;  // each key is 16 bytes long: hdd, 4 network adapters with 2 parts each, name, wpa, processor
							  // = 192 bytes

			byte[] key = new byte[keySize];
			
			hddKey.CopyTo(key, 0);
			eth0.CopyTo(key, 16);
			eth0n.CopyTo(key, 16*2);
			eth1.CopyTo(key, 16*3);
			eth1n.CopyTo(key, 16*4);
			eth2.CopyTo(key, 16*5);
			eth2n.CopyTo(key, 16*6);
			eth3.CopyTo(key, 16*7);
			eth3n.CopyTo(key, 16*8);
			mName.CopyTo(key, 16*9);
			wpa.CopyTo(key, 16*10);
			processor.CopyTo(key, 16*11);
			
			return key;
		}

		// Utility method placing key data into this object.
		private void combineKeys(byte[] data)
		{
			hddKey = extractKey(data, 0);
			eth0 = extractKey(data, 16);
			eth0n = extractKey(data, 16*2);
			eth1 = extractKey(data, 16*3);
			eth1n = extractKey(data, 16*4);
			eth2 = extractKey(data, 16*5);
			eth2n = extractKey(data, 16*6);
			eth3 = extractKey(data, 16*7);
			eth3n = extractKey(data, 16*8);
			mName = extractKey(data, 16*9);
			wpa = extractKey(data, 16*10);
			processor = extractKey(data, 16*11);
		}

		private byte[] extractKey(byte[] data, int start)
		{
			byte[] key = new byte[16];
			for (int i = 0; i < 16; i++)
			{
				key[i] = data[i+start];
			}
			return key;
		}

		public string getKeyString()
		{
			return System.Convert.ToBase64String(combineKeys());
		}

		public void storeActivationKey()
		{
			storeActivationKey(true);
		}

		public void storeActivationKey(bool licenceHash)
		{
			RegistryKey software = Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
			RegistryKey Zalvivex = software.OpenSubKey("Zalvivex", true);
			if (Zalvivex == null)
			{
				software.CreateSubKey("Zalvivex");
				Zalvivex = software.OpenSubKey("Zalvivex", true);
			}

			Zalvivex.SetValue("6AC83F832EAB837CC012", combineKeys());

			// store licence.keyChecksum
			if (licenceHash)
			{
				Zalvivex.SetValue("A7A805BAE83C14CD412A", Licencing.licence.keyChecksum);
			}
		}

		public void storeDemoHash(byte[] data)
		{
			RegistryKey software = Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
			RegistryKey Zalvivex = software.OpenSubKey("Zalvivex", true);
			if (Zalvivex == null)
			{

				software.CreateSubKey("Zalvivex");
				Zalvivex = software.OpenSubKey("Zalvivex", true);
			}

			MD5CryptoServiceProvider md5x = new MD5CryptoServiceProvider();
			byte[] hash = md5x.ComputeHash(data, 0, data.Length);

			Zalvivex.SetValue("C0129537C07CD1547C83", hash);
		}

		public bool getActivationKey()
		{
			return getActivationKey(true);
		}

		public bool getActivationKey(bool checkLicence)
		{
			RegistryKey Zalvivex = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Zalvivex", true);
			if (Zalvivex == null)
			{
				return false;
			}
			
			object key = Zalvivex.GetValue("6AC83F832EAB837CC012");
			if (key != null && key.GetType() == typeof(byte[]))
			{
				combineKeys((byte[])key);
			}
			else
			{
				return false;
			}
			if (checkLicence)
			{
				object keyChecksumx = Zalvivex.GetValue("A7A805BAE83C14CD412A");
				if (keyChecksumx != null && keyChecksumx.GetType() == typeof(byte[]))
				{
					keyChecksum = (byte[])keyChecksumx;
				}
				else
				{
					return false;
				}
			}
			else
			{
				keyChecksum = new byte[0];
			}
			
			return true;
		}

		/// <summary>
		/// Generates an activation key based on the user's machine.
		/// It should generate differing but similar keys for different
		/// computers, rather than differing keys for the same machine
		/// (depending on how seriously the user's machine was changed.)
		/// </summary>
		public void generateActivationKey()
		{
			hashBoot();
			hashNetwork();
			hashName();
			hashWPA();
			hashCPU();

			keyChecksum = Licencing.licence.keyChecksum;
		}

		/// <summary>
		/// Activates the Zalvivex licence without an Internet lookup on the
		/// web server.  Should not normally be used, only for special cases.
		/// </summary>
		/// <returns>An error message, or null if the licence was activated</returns>
		public static String activateLicenceManual(string token)
		{
			try
			{
				if (File.Exists("licence.man"))
				{
					return activateLicenceManual("licence.man", token);
				}
				else
				{
					return "No licence file found!";
				}
			}
			catch
			{
				return "Could not find licence file.";
			}
		}

		/// <summary>
		/// Activates the Zalvivex licence without an Internet lookup on the
		/// web server.  Should not normally be used, only for special cases.
		/// </summary>
		/// <returns>An error message, or null if the licence was activated</returns>
		public static String activateLicenceManual(string licence, string token)
		{
			// do some checks
			if (!File.Exists(licence))
			{
				return "Licence file not found.";
			}

			if (!File.Exists(token))
			{
				return "Activation token not found.";
			}

            if (!licence.Equals("master.lic"))
			{
                File.Copy(licence, "master.lic", true);  // just to make sure its in the right place
            }
			Licencing.reloadLicence(false);

			Licence lic = Licencing.licence;

			byte[] tokenData = new byte[0];

			FileStream tokenStream;

			try
			{
				tokenStream = new FileStream(token, FileMode.Open, FileAccess.Read, FileShare.None);
				tokenData = new byte[tokenStream.Length];
				tokenStream.Read(tokenData, 0, (int)tokenStream.Length);
				tokenStream.Close();
			}
			catch(Exception)
			{
				try
				{
					if (File.Exists("master.lic"))
					{
						File.Delete("master.lic");
					}
				}
				catch
				{}
				return "Error loading activation token";
			}
			
			// Get the public key
			Stream keyStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("engine.licencing.master.key");
			if (keyStream == null)
			{
				try
				{
					if (File.Exists("master.lic"))
					{
						File.Delete("master.lic");
					}
				}
				catch
				{}
				return "The activation key of this copy is missing, the licence cannot be activated manually.";
			}
			byte[] keyData = new byte[keyStream.Length];
			keyStream.Read(keyData, 0, (int)keyStream.Length);
			keyStream.Close();
			// Decrypt key
			TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
			tdes.Key = desKey;
			tdes.IV = desIV;
			ICryptoTransform desdecryptor = tdes.CreateDecryptor();
			keyData = desdecryptor.TransformFinalBlock(keyData, 0, keyData.Length);
			
			RSACryptoServiceProvider signer = new RSACryptoServiceProvider();
			signer.FromXmlString(Encoding.ASCII.GetString(keyData));

			// verify that the token signature is correct
			Win2K_ActivationCode syskey = new Win2K_ActivationCode();
			// generate activation code
			syskey.generateActivationKey();
			string[] names = new string[16];
			string[] values = new string[16];
			names[0] = "serial";
			values[0] = lic.SerialNumber.ToString();
			names[1] = "pkey";
			values[1] = lic.ProductKey;
			names[2] = "F1";
			values[2] = System.Convert.ToBase64String(syskey.hddKey);
			names[3] = "F2";
			values[3] = System.Convert.ToBase64String(syskey.wpa);
			names[4] = "F3";
			values[4] = System.Convert.ToBase64String(syskey.eth0);
			names[5] = "F4";
			values[5] = System.Convert.ToBase64String(syskey.eth1);
			names[6] = "F5";
			values[6] = System.Convert.ToBase64String(syskey.eth2);
			names[7] = "F6";
			values[7] = System.Convert.ToBase64String(syskey.eth3);
			names[8] = "F7";
			values[8] = System.Convert.ToBase64String(syskey.eth0n);
			names[9] = "F8";
			values[9] = System.Convert.ToBase64String(syskey.mName);
			names[10] = "F9";
			values[10] = System.Convert.ToBase64String(syskey.processor);
			
			names[11] = "F10";
			values[11] = System.Convert.ToBase64String(syskey.eth0n);
			names[12] = "F11";
			values[12] = System.Convert.ToBase64String(syskey.eth1n);
			names[13] = "F12";
			values[13] = System.Convert.ToBase64String(syskey.eth2n);
			names[14] = "F13";
			values[14] = System.Convert.ToBase64String(syskey.eth3n);

			names[15] = "F14";
			values[15] = System.Convert.ToBase64String(lic.keyChecksum);

			byte[] data = Encoding.UTF8.GetBytes(webhelper.encodeParameters(names, values));
			
			// verify signature data
			if (!signer.VerifyData(data, new MD5CryptoServiceProvider(), tokenData))
			{

				try
				{
					if (File.Exists("master.lic"))
					{
						File.Delete("master.lic");
					}
				}
				catch
				{}
				return "Token file invalid, please repeat activation process!";
			}

			//storeActivationKey
			syskey.storeActivationKey();

			try
			{
				if (File.Exists("licence.akf"))
				{
					File.Delete("licence.akf");
				}
				if (File.Exists("licence.man"))
				{
					File.Delete("licence.man");
				}
			}
			catch
			{}

			return null;
		}

		/// <summary>
		/// Copies the given licence file into place and activates it online, using
		/// the hardware ID of the machine.  Stores the local ID in the registry
		/// when the activation succeeds.
		/// </summary>
		/// <param name="licence"></param>
		/// <returns>If there is an error, this method will return its message.  Otherwise
		/// method will return null.</returns>
		public static String activateLicence(string licence)
		{
            File.Copy(licence, "master.lic", true);
			Licencing.reloadLicence(false);

			String result = activateLicence(Licencing.licence);
            
			try
			{
				// Something went wrong, so don't leave it in the root
                if (result != null && !File.Exists("licence.akf") && File.Exists("master.lic"))
				{
					File.Delete("master.lic");
				}
					// The master licence file was merely saved, because the internet activation failed;
					// save it in the licence.man file for later activation.
				else if (result != null && File.Exists("master.lic"))
				{
                    File.Move("master.lic", "licence.man");
				}
			}
			catch
			{}

			return result;
		}

		internal static String activateLicence(Licence lic)
		{
			MessageBox.Show("This process takes a few moments, please wait...", "Activating Licence");
			Win2K_ActivationCode syskey = new Win2K_ActivationCode();
			// generate activation code
            syskey.generateActivationKey()	;
			string[] names = new string[16];
			string[] values = new string[16];
			names[0] = "serial";
			values[0] = lic.SerialNumber.ToString();
			names[1] = "pkey";
			values[1] = lic.ProductKey;
			names[2] = "F1";
			values[2] = System.Convert.ToBase64String(syskey.hddKey);
			names[3] = "F2";
			values[3] = System.Convert.ToBase64String(syskey.wpa);
			names[4] = "F3";
			values[4] = System.Convert.ToBase64String(syskey.eth0);
			names[5] = "F4";
			values[5] = System.Convert.ToBase64String(syskey.eth1);
			names[6] = "F5";
			values[6] = System.Convert.ToBase64String(syskey.eth2);
			names[7] = "F6";
			values[7] = System.Convert.ToBase64String(syskey.eth3);
			names[8] = "F7";
			values[8] = System.Convert.ToBase64String(syskey.eth0n);
			names[9] = "F8";
			values[9] = System.Convert.ToBase64String(syskey.mName);
			names[10] = "F9";
			values[10] = System.Convert.ToBase64String(syskey.processor);

			names[11] = "F10";
			values[11] = System.Convert.ToBase64String(syskey.eth0n);
			names[12] = "F11";
			values[12] = System.Convert.ToBase64String(syskey.eth1n);
			names[13] = "F12";
			values[13] = System.Convert.ToBase64String(syskey.eth2n);
			names[14] = "F13";
			values[14] = System.Convert.ToBase64String(syskey.eth3n);
			
			names[15] = "F14";
			values[15] = System.Convert.ToBase64String(lic.keyChecksum);

			byte[] data = Encoding.UTF8.GetBytes(webhelper.encodeParameters(names, values));

			string response = null;
			bool connectionProblem = false;

			WebRequest wReq = null;
			Stream reqStream = null;
			WebResponse wResponse = null;
            Stream resStream = null;

			try
			{
				wReq = WebRequest.Create(ServerSetting.url("https://registration.example/almelix20_automatic/registration/200activate.php"));
				wReq.Method = "POST";
				wReq.ContentType = "application/x-www-form-urlencoded";
				wReq.ContentLength = data.Length + 1;
                reqStream = wReq.GetRequestStream();
				reqStream.Write(data, 0, data.Length);
				reqStream.WriteByte(10);
				reqStream.Close();
                wResponse = wReq.GetResponse();
                resStream = wResponse.GetResponseStream();
                StreamReader rsl = new StreamReader(resStream, Encoding.ASCII);
				string ret = rsl.ReadToEnd();
				if (ret.CompareTo("VALID") == 0)
				{
					response = null;
				}
				else if (ret.CompareTo("ACTIVATION_LIMIT_REACHED") == 0)
				{
					response = "The activation limit for this licence has been reached, please contact support@registration.example to request additional activations.";
				}
				else if (ret.CompareTo("LICENCE_INVALID") == 0)
				{
					response = "The provided licence was not found in our database, please contact support@registration.example to verify the authenticity of the licence.";
				}
				else
				{
					response = "There was an error with the server.";
				}
			}
			catch (UriFormatException)
			{
				response = "The system could not connect to the server's URL!";
				connectionProblem = true;
			}
			catch (WebException e)
			{
				if (e.Status == WebExceptionStatus.ProtocolError)
				{
					response = "Licencing server returned an error code!";
				}
				else if (e.Status == WebExceptionStatus.NameResolutionFailure)
				{
					response = "Could not resolve domain name.";
				}  
				else if (e.Status == WebExceptionStatus.ConnectFailure) 
				{
					response = "Could not connect to licencing server.";
				}  
				else if (e.Status == WebExceptionStatus.Timeout) 
				{
					response = "Request timed out, could not connect to server.";
				}  
				else 
				{
					response = "Could not connect to server!";
				}

				connectionProblem = true;
			}
			catch (Exception)
			{
				response = "ALMELIX Experienced an error connecting to the server!";
				connectionProblem = true;
			}
			finally
			{
				if (wResponse != null)
				{
					wResponse.Close();
				}
			}

			if (response == null)
			{
				// store if the connecting is valid
				syskey.storeActivationKey();
			}

			if (connectionProblem)
			{
				// Keys will be stored when activated manually later
				try
				{
					FileStream stream = new FileStream("licence.akf", FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
					stream.Write(data, 0, data.Length);
					stream.Close();
				}
				catch
				{}
			}
			else {
				if (File.Exists("licence.akf"))
				{
					File.Delete("licence.akf");
				}
			}
			return response;

		}

		/// <summary>
		/// Activates a demo licence online for the given registered user, using the
		/// hardware ID of the machine.  Stores the demo expiry date and the local ID
		/// when the activation succeeds.
		/// </summary>
		/// <param name="username"></param>
		/// <param name="password"></param>
		/// <returns>If there is an error, this method will return its message.  Otherwise
		/// method will return null.</returns>
		public static String activateDemo(string username, string password)
		{
			MessageBox.Show("Press OK to activate the demo licence.  Note that this process\ntakes a few moments so please be patient.", "Activating Licence");
			Win2K_ActivationCode syskey = new Win2K_ActivationCode();
			// generate activation code
			syskey.generateActivationKey();
			string[] names = new string[16];
			string[] values = new string[16];
			names[0] = "username";
			values[0] = username;
			names[1] = "password";
			values[1] = password;
			names[2] = "F1";
			values[2] = System.Convert.ToBase64String(syskey.hddKey);
			names[3] = "F2";
			values[3] = System.Convert.ToBase64String(syskey.wpa);
			names[4] = "F3";
			values[4] = System.Convert.ToBase64String(syskey.eth0);
			names[5] = "F4";
			values[5] = System.Convert.ToBase64String(syskey.eth1);
			names[6] = "F5";
			values[6] = System.Convert.ToBase64String(syskey.eth2);
			names[7] = "F6";
			values[7] = System.Convert.ToBase64String(syskey.eth3);
			names[8] = "F7";
			values[8] = System.Convert.ToBase64String(syskey.eth0n);
			names[9] = "F8";
			values[9] = System.Convert.ToBase64String(syskey.mName);
			names[10] = "F9";
			values[10] = System.Convert.ToBase64String(syskey.processor);

			names[11] = "F10";
			values[11] = System.Convert.ToBase64String(syskey.eth0n);
			names[12] = "F11";
			values[12] = System.Convert.ToBase64String(syskey.eth1n);
			names[13] = "F12";
			values[13] = System.Convert.ToBase64String(syskey.eth2n);
			names[14] = "F13";
			values[14] = System.Convert.ToBase64String(syskey.eth3n);
			
			names[15] = "F14";
			values[15] = System.Convert.ToBase64String(BitConverter.GetBytes(0L));

			byte[] data = Encoding.UTF8.GetBytes(webhelper.encodeParameters(names, values));

			string response = null;
			bool connectionProblem = false;

			WebRequest wReq = null;
			Stream reqStream = null;
			WebResponse wResponse = null;
			Stream resStream = null;

			try
			{
				wReq = WebRequest.Create(ServerSetting.url("https://registration.example/almelix20_automatic/registration/200demo.php"));
				wReq.Method = "POST";
				wReq.ContentType = "application/x-www-form-urlencoded";
				wReq.ContentLength = data.Length + 1;
				reqStream = wReq.GetRequestStream();
				reqStream.Write(data, 0, data.Length);
				reqStream.WriteByte(10);
				reqStream.Close();
				wResponse = wReq.GetResponse();
				resStream = wResponse.GetResponseStream();
				StreamReader rsl = new StreamReader(resStream, Encoding.ASCII);
				string ret = rsl.ReadToEnd();
				if (ret.CompareTo("INVALID LOGIN") == 0)
				{
					response = "Your registration with Zalvivex was not found.  Please make sure that you have gone to the link in the email message sent to you to confirm your registration!";
				}
				else if (ret.CompareTo("DEMO_EXPIRED") == 0)
				{
					response = "The demo for this product has expired on this computer.  If you wish to keep using it, please visit Zalvivex's website to buy a licence.";
				}
				else if (ret.StartsWith("EXPIRES:"))
				{
					// valid message receieved
					response = null;

					DateTime expires;

					try 
					{ 
						expires = DateTime.Parse(ret.Substring(8));
					}
					catch
					{
						expires = DateTime.Now.AddDays(30);
					}
					// create the key file to store it

					TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
					tdes.Key = desKey;
					tdes.IV = desIV;

					string pidkloc = Environment.SystemDirectory + "\\pidk.dat";
					try
					{
						FileStream file = new FileStream(pidkloc, FileMode.Create, FileAccess.Write);
						byte[] tdata = BitConverter.GetBytes(expires.Ticks);
						tdata = tdes.CreateEncryptor().TransformFinalBlock(tdata, 0, tdata.Length);
						file.Write(BitConverter.GetBytes((uint)tdata.Length), 0, 4);
						file.Write(tdata, 0, tdata.Length);
						file.Close();
						syskey.storeDemoHash(tdata);
					}
					catch
					{
						response = "Could not produce demo key.";
					}


				}
				else
				{
					response = "There was an error contacting the server.";
				}
			}
			catch (UriFormatException)
			{
				response = "The system could not connect to the server's URL!";
				connectionProblem = true;
			}
			catch (WebException e)
			{
				if (e.Status == WebExceptionStatus.ProtocolError)
				{
					response = "Licencing server returned an error code!";
				}
				else if (e.Status == WebExceptionStatus.NameResolutionFailure)
				{
					response = "Could not resolve domain name.";
				}  
				else if (e.Status == WebExceptionStatus.ConnectFailure) 
				{
					response = "Could not connect to licencing server.";
				}  
				else if (e.Status == WebExceptionStatus.Timeout) 
				{
					response = "Request timed out, could not connect to licencing server.";
				}  
				else 
				{
					response = "Could not connect to server!";
				}

				connectionProblem = true;
			}
			catch (Exception)
			{
				response = "ALMELIX Experienced an error connecting to the licencing server!";
				connectionProblem = true;
			}
			finally
			{
				if (wResponse != null)
				{
					wResponse.Close();
				}
			}

			if (response == null)
			{
				// store if the connecting is valid
				syskey.storeActivationKey(false);
			}

			if (connectionProblem)
			{
				try
				{
					// Keys will be stored when activated manually later
					FileStream stream = new FileStream("demo.akf", FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
					stream.Write(data, 0, data.Length);
					stream.Close();
				}
				catch
				{}
			}
			else {
				if (File.Exists("licence.akf"))
				{
					File.Delete("licence.akf");
				}
			}

			return response;

		}

		public static DateTime checkDemo()
		{
			string pidkloc = Environment.SystemDirectory + "\\pidk.dat";
			if (File.Exists(pidkloc))
			{
				try
				{
					FileStream file = new FileStream(pidkloc, FileMode.Open, FileAccess.Read, FileShare.None);
					byte[] rec = new byte[4];
					file.Read(rec, 0, 4);
					uint length = BitConverter.ToUInt32(rec, 0);
					rec = new byte[length];
					file.Read(rec, 0, (int)length);
					file.Close();
					MD5CryptoServiceProvider ascheck = new MD5CryptoServiceProvider();
					byte[] akdata = ascheck.ComputeHash(rec, 0, rec.Length);
					RegistryKey Zalvivex = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Zalvivex", true);
					if (Zalvivex == null)
					{
						return DateTime.MinValue;
					}
					object oDat = Zalvivex.GetValue("C0129537C07CD1547C83");
					if (oDat != null && oDat.GetType() == typeof(byte[]))
					{
						byte[] d = (byte[])oDat;
						for (int j = 0; j < 16; j++)
						{
							if (j >= d.Length || j >= akdata.Length || d[j] != akdata[j])
							{
								return DateTime.MinValue;
							}
						}
						TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
						tdes.Key = desKey;
						tdes.IV = desIV;
						rec = tdes.CreateDecryptor().TransformFinalBlock(rec, 0, rec.Length);
						DateTime expires = new DateTime(BitConverter.ToInt64(rec, 0));
						if (expires > DateTime.Now)
						{
							return expires;
						}
					}
				}
				catch
				{}
			}
			
			return DateTime.MinValue;
		}

		private static byte[] desKey = new byte[]{001, 002, 003, 004, 005, 006, 007, 008, 009, 010, 011, 012, 013, 014, 015, 016, 017, 018, 019, 020, 021, 022, 023, 024};
		private static byte[] desIV = new byte[]{001, 002, 003, 004, 005, 006, 007, 008};

	}
}
