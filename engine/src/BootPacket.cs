/*
 * Builds and parses an 80-byte UDP broadcast that announces an instance's serial number. The
 * packet holds an eight-byte ASCII tag, the serial at offset 8, 48 random bytes, and an MD5 digest
 * of the first 64 bytes at offset 64. SendData serialises it through rawPacket and broadcasts it
 * once, while the byte-array constructor and GetData read the serial back and compare the digest.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace engine
{
	internal class BootPacket
	{
		private ulong serialNumber;


		public ulong serial
		{
			get { return serialNumber; }
		}


		public BootPacket(ulong SerialNumber)
		{
			serialNumber = SerialNumber;
		}

		public BootPacket(byte[] packet)
		{
			serialNumber = 0;
			GetData(packet);
		}

		/// <summary>
		/// Tests only the eight-byte tag, so received datagrams can be told apart from update
		/// packets before parsing; the digest is compared in GetData.
		/// </summary>
		public static bool isValid(byte[] packet, int size)
		{
			if((packet[0]=='I') && (packet[1]=='T') && (packet[2]=='P') && (packet[3]=='P') &&
				(packet[4]=='R') && (packet[5]=='O') && (packet[6]=='B') && (packet[7]=='E'))
			{
				return true;
			}

			return false;
		}

		private byte[] rawPacket
		{
			get
			{
				// Layout: bytes 0-7 are the tag, 8-15 the serial in BitConverter's machine byte
				// order, 16-63 random filler, and 64-79 the MD5 digest of bytes 0-63.
				byte[] packet = new byte[80];

				packet[0] = (byte)'I';
				packet[1] = (byte)'T';
				packet[2] = (byte)'P';
				packet[3] = (byte)'P';
				packet[4] = (byte)'R';
				packet[5] = (byte)'O';
				packet[6] = (byte)'B';
				packet[7] = (byte)'E';

				System.BitConverter.GetBytes(serialNumber).CopyTo(packet, 8);

				System.Random ran = new System.Random();

				// The random filler makes the digest differ between probes even when the serial is
				// the same.
				for(int i = 16; i < 64; i++)
				{
					packet[i] = (byte)(ran.Next(255));
				}

				HashAlgorithm crypt = HashAlgorithm.Create("MD5");
				crypt.ComputeHash(packet, 0, 64).CopyTo(packet, 64);


				return packet;
			}
			set
			{
				GetData(value);
			}
		}

		internal void SendData()
		{
			byte[] packet = rawPacket;
			Socket network = null;

			try
			{
				network = new Socket(AddressFamily.InterNetwork, SocketType.Dgram,ProtocolType.Udp);

				network.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);

				network.SendTo(packet, new System.Net.IPEndPoint(System.Net.IPAddress.Broadcast,2121));
			}
			catch
			{}
			finally
			{
				if(network != null)
					network.Close();
			}
		}

		/// <summary>
		/// The serial is stored as soon as the tag matches, before the digest is compared, so a
		/// packet with a wrong digest still sets serial while returning false. The method returns
		/// true only when all 16 digest bytes match, and the byte-array constructor does not look
		/// at the result.
		/// </summary>
		internal bool GetData(byte[] packet)
		{
			if((packet[0]=='I') && (packet[1]=='T') && (packet[2]=='P') && (packet[3]=='P') &&
				(packet[4]=='R') && (packet[5]=='O') && (packet[6]=='B') && (packet[7]=='E'))
			{
				serialNumber = System.BitConverter.ToUInt64(packet, 8);

				HashAlgorithm crypt = HashAlgorithm.Create("MD5");
				byte[] hash = crypt.ComputeHash(packet, 0, 64);

				for(int i = 0; i < hash.Length; i++)
				{	
					if(hash[i] != packet[64 + i])
						return false;
				}

				return true;
			}
			return false;
		}

	}
}
