/*
 * Holds one connection profile in public fields that start with defaults, and converts it to and
 * from a NAME.WT1 file of key=value lines. load clears the flags and lets each recognised line
 * overwrite its field. save writes the fields back, renaming the file when name differs from
 * oldname, and for static-IP profiles it rewrites hosts.cfg so that the profile has one
 * name=address line. remove deletes the file and that line. setWepKey checks a key through
 * keyType, stores it in either the hex or the ASCII field, and clears the other.
 */
using System;
using System.Collections;
using System.IO;

namespace wt1c {
    // encapsulates a .WT1 connection profile
    // by creating a wt1file object, you can read and save profiles
    // without ever having to mess with the text files yourself.
    public class wt1file {
        public string name = "WLANSET1";
        /// <summary>
        /// Holds the name the profile's file and hosts.cfg line had when last loaded or saved, and
        /// is null until then. save compares it with name to decide on a rename, and save and
        /// remove use it to find the hosts.cfg line to drop.
        /// </summary>
        public string oldname = null;
        public bool WvLanMode = true;
        public int WvLanChannel = 1;
        public int WvLanAuthType = 0;
        public string WvLanEssId = "ALMELIX";
        /// <summary>
        /// WEP and WPA are kept apart: save checks WEP first, and on load a WvLanTkipKeyCode line
        /// sets WPA and clears WEP.
        /// </summary>
        public bool WvLanIsWepOn = false;
        public bool WvLanIsWpaOn = false;
        /// <summary>
        /// Both key fields also carry the WPA key, and save writes the ASCII one whenever it is
        /// non-empty.
        /// </summary>
        public string WvLanWepKeyCodeHex = "";
        public string WvLanWepKeyCodeAscii = "";
        public bool IsDhcpOn = true;        
        public string LocalIpAddress = "";
        public string SubnetMask = "";
        public bool IsGatewayUse = false;
        public string GatewayIpAddress = "";
        public bool IsDnsUse = false;
        public string DnsIpAddress = "";
        public string FtpServerName = "";
        public string FtpServerPath = "";
        public string FtpUserName = "anonymous";
        public string FtpPassword = "autoconfig";
        public bool FtpIsProxyUse = false;
        public string FtpProxyIpAddress = "";
        public int FtpProxyPortNumber = 21;
        public bool FtpIsPassiveModeOn = false;
        public int FtpPortNumber = 21;

        public wt1file() {}
        public wt1file(string profilename) {
            load(profilename);
        }

        /// <summary>
        /// Returns false instead of throwing, because keyType's errors are caught below. A hex key
        /// is stored without spaces, so "01 23 45 67 89" becomes 0123456789.
        /// </summary>
        public bool setWepKey(string key) {
            try {
                if (keyType(key, WvLanIsWpaOn)) {  // hex
                    WvLanWepKeyCodeHex = key.Replace(" ", "");
                    WvLanWepKeyCodeAscii = "";
                    return true;
                } else if ((!WvLanIsWpaOn && (key.Length == 5 || key.Length == 13)) ||
                    (WvLanIsWpaOn && key.Length >= 8 && key.Length <= 63)) { // Ascii
                        WvLanWepKeyCodeAscii = key;
                        WvLanWepKeyCodeHex = "";
                        return true;
                } else {
                    // Reached when the raw length fails but keyType accepted the trimmed key as
                    // ASCII. For example, " hello " has length 7, keyType trims it to 5 and
                    // returns false, and it is stored here as "hello". This branch accepts only
                    // the WEP lengths 5 and 13.
                    string test = key.Trim();
                    if (test.Length == 5 || test.Length == 13) {
                        WvLanWepKeyCodeAscii = key.Trim();
                        WvLanWepKeyCodeHex = "";
                        return true;
                    }
                }
                return false;
            } catch (Exception) {
                return false;
            }
        }
        // this throws errors if the key is bad, otherwise it returns TRUE for Hexdecimal,
        // or FALSE for ascii
        public static bool keyType(string key) {
            return keyType(key, false);
        }

        /// <summary>
        /// Classifies by character set first and then by length. To count as hex, every character
        /// must be 0-9, a-f, A-F or a space, yet WEP keys of 5 or 13 characters and WPA keys not
        /// exactly 64 long still fall through to the ASCII checks. For example, "12345" returns
        /// false as a 5-character ASCII key, and a 20-digit hex string under WPA is treated as a
        /// passphrase.
        /// </summary>
        public static bool keyType(string key, bool wpa) {
            bool hex = true;
            for (int i = 0; i < key.Length; i++) {
                if ((key[i] < 'a' || key[i] > 'f') &&
                    (key[i] < 'A' || key[i] > 'F') &&
                    (key[i] < '0' || key[i] > '9') && key[i] != ' ') {
                    hex = false;
                    break;
                }
            }
            if (hex && ((!wpa && (key.Length != 5 && key.Length != 13)) || (wpa && key.Length == 64))) {
                // Spaces are removed before the length test, so "01 23 45 67 89" (14 characters)
                // counts as 10 digits and returns true. A key of 58 digits gets the 256-bit
                // message and any other length gets the general one. Under WPA the raw length was
                // already 64 and is not checked again.
                key = key.Trim().Replace(" ", "");
                if (!wpa) {
                    if (key.Length == 10 || key.Length == 26) return true;
                    if (key.Length == 58) {
                        throw new Exception("The key you have entered is a 256-bit WEP code.  This key\n"
                      + "format is not part of the 802.11b standard and is\n"
                      + "implemented as a proprietary extension on hardware\n"
                      + "using TI chipsets (SMC, Dlink, etc...).  The WT-1\n"
                      + "does not support this extension so it will be necessary\n"
                      + "to reconfigure your other adapters to use 128-bit\n"
                      + "encryption.  Once you have done that, enter the\n"
                      + "shorter key into this field and it will work.\n");
                    }
                    throw new Exception("The WT-1 uses either 64 or 128-bit keys - for hexidecimal entry\n"
                      + "the key should be exactly 10 or 26 digits long.  For ASCII\n"
                      + "entry it should be exactly 5 or 13 characters long.  Please\n"
                      + "check your network settings to ensure this is the correct\n"
                      + "WEP key for the network.");
                } else {
                    return true;
                }
            } else if ((!wpa && (key.Length == 5 || key.Length == 13)) ||
                (wpa && key.Length >= 8 && key.Length <= 63)) {
                return false;
            } else if (!wpa && key.Length == 29) {
                throw new Exception("The key you have entered is a 256-bit WEP code.  This key\n"
                      + "format is not part of the 802.11b standard and is\n"
                      + "implemented as a proprietary extension on hardware\n"
                      + "using TI chipsets (SMC, Dlink, etc...).  The WT-1/WFT-E1\n"
                      + "do not support this extension so it will be necessary\n"
                      + "to reconfigure your other adapters to use 128-bit\n"
                      + "encryption.  Once you have done that, enter the\n"
                      + "shorter key into this program and it will work.\n");
            } 
            // Trimming lets a key padded with spaces still pass as ASCII and return false, and any
            // other length throws a message for WEP or for WPA.
            key = key.Trim();
            if ((!wpa && (key.Length == 5 || key.Length == 13))
                || (wpa && key.Length >= 8 && key.Length <= 63)) return false;

            if (!wpa) throw new Exception("WEP uses either 64 or 128-bit keys, for ASCII entry\n"
                + "the key should be exactly 5 or 13 characters long.  Please\n"
                + "check your network settings to ensure this is the correct\n"
                + "WEP key for the network.");
            else throw new Exception("WPA requires 8-63 character keys.  Please check your network\n"
                +"settings to ensure this is the correct WPA key for this\n"
                +"network.");
        }

        // loads a .WT1 connection profile
        public void load(string profilename) {
            // The file name is the profile name with the uppercase extension added.
            load(profilename, profilename+".WT1");
        }
        public void load(string profilename, string filename)
        {
            try {
                // name and oldname are set before the file is opened, so if opening fails, the
                // outer catch swallows the error and the object keeps its earlier field values
                // under the new name.
                name = oldname = profilename;
                StreamReader usestream = new StreamReader(filename, System.Text.Encoding.ASCII);
                // reset in case of multiple loads into same object
                WvLanMode = false;
                WvLanIsWepOn = false;
                WvLanIsWpaOn = false;
                IsDhcpOn = false;
                IsGatewayUse = false;
                IsDnsUse = false;
                FtpIsProxyUse = false;
                FtpIsPassiveModeOn = false;
                WvLanWepKeyCodeAscii = WvLanWepKeyCodeHex = "";
                string str;
                while ((str = usestream.ReadLine()) != null) {
                    try {
                        if (str.StartsWith("WvLanMode=1")) {
                            WvLanMode = true;
                        } else if (str.StartsWith("WvLanIsWepOn=1") && !WvLanIsWpaOn) {
                            WvLanIsWepOn = true;
                        } else if (str.StartsWith("WvLanIsWpaOn=1")) {
                            WvLanIsWpaOn = true;
                        } else if (str.StartsWith("IsDhcpOn=1")) {
                            IsDhcpOn = true;
                        } else if (str.StartsWith("IsGatewayUse=1")) {
                            IsGatewayUse = true;
                        } else if (str.StartsWith("IsDnsUse=1")) {
                            IsDnsUse = true;
                        } else if (str.StartsWith("FtpIsProxyUse=1")) {
                            FtpIsProxyUse = true;
                        } else if (str.StartsWith("FtpIsPassiveModeOn=1")) {
                            FtpIsPassiveModeOn = true;
                        } else if (str.StartsWith("WvLanEssId=")) {
                            // Each Remove count equals the length of its key including '='; for
                            // example, "WvLanEssId=" is 11 characters.
                            WvLanEssId = str.Remove(0, 11);
                        } else if (str.StartsWith("WvLanWepKeyCodeHex=")) {
                            WvLanWepKeyCodeHex = str.Remove(0, 19);
                        } else if (str.StartsWith("WvLanWepKeyCodeAscii=")) {
                            WvLanWepKeyCodeAscii = str.Remove(0, 21);
                        } else if (str.StartsWith("WvLanTkipKeyCode=")) {
                            WvLanIsWpaOn = true;
                            WvLanIsWepOn = false;
                            // The WPA key always comes back in the hex field, even if it was saved
                            // from the ASCII one.
                            WvLanWepKeyCodeHex = (str.Remove(0, 17));
                        } else if (str.StartsWith("LocalIpAddress=")) {
                            LocalIpAddress = str.Remove(0, 15);
                        } else if (str.StartsWith("SubnetMask=")) {
                            SubnetMask = str.Remove(0, 11);
                        } else if (str.StartsWith("GatewayIpAddress=")) {
                            GatewayIpAddress = str.Remove(0, 17);
                        } else if (str.StartsWith("DnsIpAddress=")) {
                            DnsIpAddress = str.Remove(0, 13);
                        } else if (str.StartsWith("FtpServerName=")) {
                            FtpServerName = str.Remove(0, 14);
                        } else if (str.StartsWith("FtpServerPath=")) {
                            FtpServerPath = str.Remove(0, 14);
                        } else if (str.StartsWith("FtpUserName=")) {
                            FtpUserName = str.Remove(0, 12);
                        } else if (str.StartsWith("FtpPassword=")) {
                            FtpPassword = str.Remove(0, 12);
                        } else if (str.StartsWith("FtpProxyIpAddress=")) {
                            FtpProxyIpAddress = str.Remove(0, 18);
                        } else if (str.StartsWith("WvLanChannel=")) {
                            // A value that fails int.Parse throws into the inner catch, which
                            // skips only that line and leaves the field unchanged.
                            WvLanChannel = int.Parse(str.Remove(0, 13));
                        } else if (str.StartsWith("WvLanAuthType=")) {
                            WvLanAuthType = int.Parse(str.Remove(0, 14));
                        } else if (str.StartsWith("FtpProxyPortNumber=")) {
                            FtpProxyPortNumber = Int32.Parse(str.Remove(0, 19));
                        } else if (str.StartsWith("FtpPortNumber=")) {
                            FtpPortNumber = Int32.Parse(str.Remove(0, 14));
                        }
                    } catch (Exception) {  }
                }
                usestream.Close();
            } catch (Exception) { }
        }
        // saves a .WT1 profile
        public void save() {
            // A null oldname means the object was never loaded or saved, so there is no earlier
            // file to rename. Otherwise, a changed name moves the old file, found with an
            // uppercase or lowercase extension, to the new name before it is overwritten.
            if (oldname == null) {
                oldname = name;
            } else {
                if (name != oldname) {
                    if (File.Exists(oldname + ".WT1")) {
                        File.Move(oldname + ".WT1", name + ".WT1");
                    } else if (File.Exists(oldname + ".wt1")) {
                        File.Move(oldname + ".wt1", name + ".WT1");
                    }
                }
            }
            StreamWriter usestream = new StreamWriter(name + ".WT1", false, System.Text.Encoding.ASCII);
            // The whole file is rewritten. The channel, the static address settings and the proxy
            // settings are written only when their switch is on, and AdaptorType is always 1.
            usestream.WriteLine("AdaptorType=1");
            if (WvLanMode) {
                usestream.WriteLine("WvLanMode=1");
                usestream.WriteLine("WvLanChannel=" + WvLanChannel);
            } else {
                usestream.WriteLine("WvLanMode=0");
            }
            usestream.WriteLine("WvLanAuthType=" + WvLanAuthType);
            usestream.WriteLine("WvLanEssId=" + WvLanEssId);
            if (WvLanIsWepOn) {
                usestream.WriteLine("WvLanIsWepOn=1");
                if (WvLanWepKeyCodeAscii != "") {
                    usestream.WriteLine("WvLanWepKeyCodeAscii=" + WvLanWepKeyCodeAscii);
                } else {
                    usestream.WriteLine("WvLanWepKeyCodeHex=" + WvLanWepKeyCodeHex);
                }
            } else if (WvLanIsWpaOn) {
                // WPA profiles are marked with the WEP flag and carry their key as
                // WvLanTkipKeyCode, which load uses to tell them apart from WEP.
                usestream.WriteLine("WvLanIsWepOn=1");
                if (WvLanWepKeyCodeAscii != "") {
                    usestream.WriteLine("WvLanTkipKeyCode=" + WvLanWepKeyCodeAscii);
                } else {
                    usestream.WriteLine("WvLanTkipKeyCode=" + WvLanWepKeyCodeHex);
                }
            } else
            {
                usestream.WriteLine("WvLanIsWepOn=0");
            }
            if (IsDhcpOn) {
                usestream.WriteLine("IsDhcpOn=1");
            } else {
                usestream.WriteLine("IsDhcpOn=0");
                usestream.WriteLine("LocalIpAddress=" + LocalIpAddress);
                usestream.WriteLine("SubnetMask=" + SubnetMask);
                if (IsGatewayUse) {
                    usestream.WriteLine("IsGatewayUse=1");
                    usestream.WriteLine("GatewayIpAddress=" + GatewayIpAddress);
                } else {
                    usestream.WriteLine("IsGatewayUse=0");
                }
                if (IsDnsUse) {
                    usestream.WriteLine("IsDnsUse=1");
                    usestream.WriteLine("DnsIpAddress=" + DnsIpAddress);
                } else {
                    usestream.WriteLine("IsDnsUse=0");
                }
            }
            usestream.WriteLine("FtpServerName=" + FtpServerName);
            usestream.WriteLine("FtpServerPath=" + FtpServerPath);
            usestream.WriteLine("FtpUserName=" + FtpUserName);
            usestream.WriteLine("FtpPassword=" + FtpPassword);
            if (FtpIsProxyUse) {
                usestream.WriteLine("FtpIsProxyUse=1");
                usestream.WriteLine("FtpProxyIpAddress=" + FtpProxyIpAddress);
                usestream.WriteLine("FtpProxyPortNumber=" + FtpProxyPortNumber);
            } else {
                usestream.WriteLine("FtpIsProxyUse=0");
            }
            if (FtpIsPassiveModeOn) { 
                usestream.WriteLine("FtpIsPassiveModeOn=1");
            } else {
                usestream.WriteLine("FtpIsPassiveModeOn=0");
            }
            usestream.WriteLine("FtpPortNumber=" + FtpPortNumber);
            usestream.Close();
            // For a static address, hosts.cfg is rebuilt without the lines for oldname and with
            // name=LocalIpAddress appended, which is the list checkHosts reads. The prefix test
            // includes '=', so dropping profile A keeps a line for AB. With DHCP on, hosts.cfg is
            // left as it is.
            if (!IsDhcpOn) {
                
                ArrayList al = new ArrayList();
                string s;
                if (File.Exists("hosts.cfg")) {
                    StreamReader sr = new StreamReader("hosts.cfg");
                    while ((s = sr.ReadLine()) != null) {
                        if (!s.StartsWith(oldname+"=")) {
                            al.Add(s);
                        }
                    }
                    sr.Close();
                } 
                al.Add(name + "=" + LocalIpAddress);
                string[] nlines = new string[al.Count];
                al.CopyTo(nlines);
                usestream = new StreamWriter("hosts.cfg", false, System.Text.Encoding.ASCII);
                foreach (string ns in nlines) {
                    usestream.WriteLine(ns);
                }
                usestream.Close();
            }
            // From here on, later saves and remove act on the file just written.
            oldname = name;

        }
        /// <summary>
        /// Does nothing when oldname has no .WT1 file. For a static profile, it also drops the
        /// oldname lines from hosts.cfg, and if hosts.cfg is missing, an empty one is created.
        /// </summary>
        public void remove()
        {
            if (File.Exists(oldname + ".WT1"))
            {
                File.Delete(oldname + ".WT1");
                if (!IsDhcpOn)
                {
                    ArrayList al = new ArrayList();
                    string s;
                    if (File.Exists("hosts.cfg"))
                    {
                        StreamReader sr = new StreamReader("hosts.cfg");
                        while ((s = sr.ReadLine()) != null)
                        {
                            if (!s.StartsWith(oldname + "="))
                            {
                                al.Add(s);
                            }
                        }
                        sr.Close();
                    }
                    string[] nlines = new string[al.Count];
                    al.CopyTo(nlines);
                    StreamWriter usestream = new StreamWriter("hosts.cfg", false, System.Text.Encoding.ASCII);
                    foreach (string ns in nlines)
                    {
                        usestream.WriteLine(ns);
                    }
                    usestream.Close();
                }
            }
        }
    }
}
