/*
 * Builds, broadcasts and parses address-table update packets. Each packet holds an eight-byte
 * ASCII tag, a serial at offset 8, a session at 16 and an entry-count byte at 24. Ten-byte entries
 * follow, each a four-byte IPv4 address and a six-byte hardware address, and then an MD5 digest of
 * every byte before it. addEntry fills two parallel lists, which sendUpdate serialises and
 * broadcasts to UDP port 2121. The byte-array constructor runs getUpdate to refill those lists,
 * and getAddress, getHWAddress and Count read them back by index.
 */
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace engine
{
    internal class DDHCP_Packet
    {
        private ulong serialNumber;
        private ulong sessionNumber;

        /// <summary>
        /// These are parallel lists: index i of AddressList pairs with index i of HWAddressList,
        /// and addEntry and getUpdate add to both together.
        /// </summary>
        private ArrayList AddressList;
        private ArrayList HWAddressList;


        public DDHCP_Packet(ulong sn, ulong ses)
        {
            serialNumber = sn;
            sessionNumber = ses;
            AddressList = new ArrayList();
            HWAddressList = new ArrayList();
        }
        /// <summary>
        /// serialNumber and sessionNumber stay 0 when getUpdate rejects the packet, because they
        /// are assigned only after the digest matches.
        /// </summary>
        public DDHCP_Packet(byte[] packet, int packetLength)
        {
            AddressList = new ArrayList();
            HWAddressList = new ArrayList();
            getUpdate(packet, packetLength);
        }


        public void addEntry(IPAddress ipa, byte[] hwa)
        {
            AddressList.Add(ipa);
            HWAddressList.Add(hwa);
        }


        public void sendUpdate()
        {
            // The size is 25 header bytes, 10 bytes per entry and 16 for the digest; with 3
            // entries that is 25 + 30 + 16 = 71 bytes.
            byte[] packet = new byte[25 + (10 * AddressList.Count) + 16];
            packet[0] = (byte)'I';
            packet[1] = (byte)'T';
            packet[2] = (byte)'P';
            packet[3] = (byte)'D';
            packet[4] = (byte)'D';
            packet[5] = (byte)'H';
            packet[6] = (byte)'C';
            packet[7] = (byte)'P';

            System.BitConverter.GetBytes(serialNumber).CopyTo(packet, 8);
            System.BitConverter.GetBytes(sessionNumber).CopyTo(packet, 16);

            // The count field is a single byte, so it saturates at 255, and the loop below writes
            // at most 255 entries.
            if (AddressList.Count <= 255)
                packet[24] = (byte)AddressList.Count;
            else
                packet[24] = 255;

            // Entry i starts at 25 + 10*i, with the address in its first four bytes and the
            // hardware address in the next six; for example, entry 2 spans bytes 45-54.
            for (int i = 0; i < AddressList.Count && i < 255; i++)
            {
                ((IPAddress)(AddressList[i])).GetAddressBytes().CopyTo(packet, 25 + (10 * i));
                ((byte[])(HWAddressList[i])).CopyTo(packet, 29 + (10 * i));
            }

            // The digest covers every byte before the digest offset and is written directly after
            // them, which matches what getUpdate recomputes from packetLength - 16.
            HashAlgorithm crypt = HashAlgorithm.Create("MD5");
            crypt.ComputeHash(packet, 0, 25 + 10 * AddressList.Count).CopyTo(packet, 25 + 10 * AddressList.Count);

            // Send failures are swallowed, and the socket is closed in finally whether or not
            // SendTo succeeded.
            Socket network = null;
            try
            {
                network = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                network.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);


                network.SendTo(packet, new IPEndPoint(IPAddress.Broadcast, 2121));
            }
            catch
            { }
            finally
            {
                if (network != null)
                    network.Close();
            }
        }

        /// <summary>
        /// Checks the tag only and is used to route received datagrams; the digest and entries are
        /// checked in getUpdate.
        /// </summary>
        public static bool isValid(byte[] packet, int packetLength)
        {
            if ((packet[0] == 'I') && (packet[1] == 'T') && (packet[2] == 'P') && (packet[3] == 'D') &&
                (packet[4] == 'D') && (packet[5] == 'H') && (packet[6] == 'C') && (packet[7] == 'P'))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Treats packetLength as the datagram length and takes its last 16 bytes as the digest of
        /// everything before them. The fields and lists change only after the digest matches. Any
        /// exception while parsing returns false, and the lists may then be partly refilled.
        /// </summary>
        public bool getUpdate(byte[] packet, int packetLength)
        {
            if ((packet[0] == 'I') && (packet[1] == 'T') && (packet[2] == 'P') && (packet[3] == 'D') &&
                (packet[4] == 'D') && (packet[5] == 'H') && (packet[6] == 'C') && (packet[7] == 'P'))
            {
                try
                {
                    HashAlgorithm crypt = HashAlgorithm.Create("MD5");
                    byte[] hash = crypt.ComputeHash(packet, 0, packetLength - 16);

                    for (int i = 0; i < hash.Length; i++)
                    {
                        if (hash[i] != packet[packetLength - 16 + i])
                            return false;
                    }

                    serialNumber = System.BitConverter.ToUInt64(packet, 8);
                    sessionNumber = System.BitConverter.ToUInt64(packet, 16);


                    AddressList.Clear();
                    HWAddressList.Clear();

                    // The number of entries comes from byte 24, not from packetLength.
                    byte count = packet[24];

                    // These buffers are reused for every entry, which is why the hardware bytes
                    // are cloned before they are stored.
                    byte[] abytes = new byte[4];
                    byte[] mbytes = new byte[6];

                    for (int i = 0; i < count; i++)
                    {
                        for (int j = 0; j < 10; j++)
                        {
                            if (j < 4)
                                abytes[j] = packet[25 + (10 * i) + j];
                            else
                                mbytes[j - 4] = packet[25 + (10 * i) + j];
                        }

                        // Rebuilds the address from its four bytes as dotted text; for example,
                        // bytes 192, 168, 1, 20 become 192.168.1.20.
                        IPAddress a = IPAddress.Parse(abytes[0] + "." + abytes[1] + "." + abytes[2] + "." + abytes[3]);

                        AddressList.Add(a);
                        HWAddressList.Add((byte[])mbytes.Clone());
                    }
                }
                catch
                {
                    return false;
                }

                return true;
            }

            return false;
        }


        /// <summary>
        /// Returns null for an index at or past Count.
        /// </summary>
        internal IPAddress getAddress(int i)
        {
            if (i < AddressList.Count)
            {
                return (IPAddress)(AddressList[i]);
            }

            return null;
        }

        internal byte[] getHWAddress(int i)
        {
            if (i < HWAddressList.Count)
            {
                return (byte[])(HWAddressList[i]);
            }

            return null;
        }

        internal int Count
        {
            get { return AddressList.Count; }
        }

        internal ulong serial
        {
            get { return serialNumber; }
        }

        internal ulong session
        {
            get { return sessionNumber; }
        }
    }
}
