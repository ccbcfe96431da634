/*
 * Picks an unused IP address on an adapter's subnet, tests whether two addresses share a network,
 * and formats a subnet's host range as text. getFreeAddress rejects any candidate that hosts.cfg
 * already lists, and wt1file.save writes that file with one name=address line per static profile.
 */
using System;
using System.Net;
using System.IO;

namespace wt1c {
    public class wt1config_utility {
        // pivot 
        public static IPAddress getFreeAddress(network_adapter adapter) {
            // Loops until the adapter yields null or an address that no hosts.cfg line claims.
            // Each retry passes one past the host number of the taken address.
            IPAddress addr = adapter.getFreeAddress();
            // if assigned to a Host, findFreeAddress again
            while (addr != null && checkHosts(addr)) {
                // pivot to the next assigned address in the subnet
                byte[] addrBytes = addr.GetAddressBytes();
                byte[] subnetBytes = adapter.getSubnet().GetAddressBytes();
                // clear it
                addrBytes[0] = (byte)(addrBytes[0] & (subnetBytes[0] ^ 0xff));
                addrBytes[1] = (byte)(addrBytes[1] & (subnetBytes[1] ^ 0xff));
                addrBytes[2] = (byte)(addrBytes[2] & (subnetBytes[2] ^ 0xff));
                addrBytes[3] = (byte)(addrBytes[3] & (subnetBytes[3] ^ 0xff));
                int current = (addrBytes[0] * 0x1000000) + (addrBytes[1] * 0x10000) + (addrBytes[2] * 0x100) + addrBytes[3];
                addr = adapter.getFreeAddress(0, current + 1);
            }
            return addr;
        }

        private static bool checkHosts(System.Net.IPAddress ipa) {
            string checkme = ipa.ToString();
            if (File.Exists("hosts.cfg")) {
                string str;
                StreamReader usestream = new StreamReader(@"hosts.cfg", System.Text.Encoding.ASCII);
                while ((str = usestream.ReadLine()) != null) {
                    // A line counts only when the address follows '=' at its very end, so any
                    // profile that holds it makes it taken.
                    if (str.EndsWith("=" + checkme)) {
                        usestream.Close();
                        return true;
                    }
                }
                usestream.Close();
            }
            return false;
        }

        public static bool sameNetwork(IPAddress one, IPAddress two, IPAddress subnet) {
            byte[] one_bytes = one.GetAddressBytes();
            byte[] two_bytes = two.GetAddressBytes();
            byte[] subnet_bytes = subnet.GetAddressBytes();
            try {
                for (int i = 0; i < subnet_bytes.Length; i++)
                    if ((one_bytes[i] & subnet_bytes[i]) != (two_bytes[i] & subnet_bytes[i]))
                        return false;
            } catch (Exception) {
                return false;
            }
            return true;
        }

        // the host addresses of addr's network, e.g. "192.168.0.1 - 192.168.0.254"
        public static string validIPRange(IPAddress addr, IPAddress subnet) {
            byte[] first = addr.GetAddressBytes();
            byte[] last = addr.GetAddressBytes();
            byte[] subnet_bytes = subnet.GetAddressBytes();
            for (int i = 0; i < 4; i++) {
                first[i] = (byte)(first[i] & subnet_bytes[i]);
                last[i] = (byte)(last[i] | (subnet_bytes[i] ^ 0xff));
            }
            first[3]++;
            last[3]--;
            return new IPAddress(first).ToString() + " - " + new IPAddress(last).ToString();
        }
    }    
}
