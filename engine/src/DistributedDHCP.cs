/*
 * Keeps a mutex-guarded table that maps IPv4 addresses to hardware addresses and shares it with
 * other instances through DDHCP_Packet broadcasts. registerAddress adds a new pair and broadcasts
 * it unless told not to, updateTable merges another instance's packet, dumpTable broadcasts the
 * whole table, and getTable returns a copy. Outgoing packets carry the session number only when
 * Licencing.licence.ProFeatures is set; otherwise they carry ulong.MaxValue.
 */
using System.Collections;
using System.Net;
using System.Threading;
using Timer = System.Threading.Timer;

namespace engine
{

    public class DistributedDHCP
    {
        private ulong serialNumber;
        private ulong sessionNumber;


        private Hashtable AddressTable = new Hashtable();
        private Mutex AddressTableLock = new Mutex();


        internal DistributedDHCP(ulong sn, ulong ses)
        {
            serialNumber = sn;
            sessionNumber = ses;
        }

        internal void updateTable(DDHCP_Packet packet)
        {
            // Ignores packets that carry this instance's own serial, unless that serial is
            // ulong.MaxValue. Merged entries pass suppressUpdate as false, so each address that is
            // new here is broadcast again.
            if (packet.serial != serialNumber || packet.serial == ulong.MaxValue)
            {
                for (int i = 0; i < packet.Count; i++)
                {
                    registerAddress(packet.getAddress(i), packet.getHWAddress(i), false);
                }
            }
        }

        internal void dumpTable()
        {
            DDHCP_Packet packet;

            if (Licencing.licence.ProFeatures)
            {
                packet = new DDHCP_Packet(serialNumber, sessionNumber);
            }
            else
            {
                packet = new DDHCP_Packet(serialNumber, ulong.MaxValue);
            }


            // The lock is held only while entries are copied into the packet, and the broadcast
            // happens after it is released.
            AddressTableLock.WaitOne();
            foreach (IPAddress addr in AddressTable.Keys)
            {
                packet.addEntry(addr, (byte[])AddressTable[addr]);
            }
            AddressTableLock.ReleaseMutex();

            packet.sendUpdate();
        }

        internal Hashtable getTable()
        {
            AddressTableLock.WaitOne();

            // The clone is shallow: the caller gets a new table that holds the same
            // hardware-address arrays.
            Hashtable retVal = (Hashtable)AddressTable.Clone();

            AddressTableLock.ReleaseMutex();

            return retVal;
        }

        public bool registerAddress(IPAddress address, byte[] hwaddress) { return registerAddress(address, hwaddress, false); }
        /// <summary>
        /// Returns true when the address is new or already maps to a matching hardware address, and
        /// false on a mismatch. Only the length of the shorter array is compared, so [1,2,3] and
        /// [1,2,3,4] count as a match. The mutex is released before comparing because the stored
        /// array has already been read.
        /// </summary>
        internal bool registerAddress(IPAddress address, byte[] hwaddress, bool suppressUpdate)
        {
            AddressTableLock.WaitOne();

            if (AddressTable.ContainsKey(address))
            {
                byte[] ad = (byte[])AddressTable[address];
                AddressTableLock.ReleaseMutex();

                for (int i = 0; i < ad.Length && i < hwaddress.Length; i++)
                {
                    if (ad[i] != hwaddress[i])
                        return false;
                }


                return true;
            }

            // Only addresses not yet in the table are broadcast; a repeated registration returns
            // above before any packet is built.
            AddressTable.Add(address, hwaddress);
            AddressTableLock.ReleaseMutex();

            if (!suppressUpdate)
            {
                DDHCP_Packet packet;

                if (Licencing.licence.ProFeatures)
                {
                    packet = new DDHCP_Packet(serialNumber, sessionNumber);
                }
                else
                {
                    packet = new DDHCP_Packet(serialNumber, ulong.MaxValue);
                }

                packet.addEntry(address, hwaddress);
                packet.sendUpdate();
            }

            return true;
        }
    }
}
