/*
 * Holds a device's image-transfer and wireless network settings, optionally filled from a wt1file
 * by convertFromWT1, and posts them to the device's HTTP configuration pages as URL-encoded forms.
 * transmit sends the transfer form first and then the network form, both through transmitBlock.
 * transmitBlock does not throw; it reports failures by setting the shared error flag and
 * errorMessage. transmitLocal sends directly when iphelper.gethopcount returns 1 for the device.
 * Otherwise it temporarily adds a neighbouring address on each adapter in turn, sends once the
 * count becomes 1, and deletes the added address again. Call loginCredentials before transmitting
 * if the device's pages need HTTP authentication.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using wt1c;
using wt1c.BellaVik;

namespace wt1c.BellaVik
{
    public class bellavik
    {
        public enum authMode { open, shared, auto };
        public enum protocol { ftp, unc };
        public enum wlanMode { adhoc, infrastructure };
        /// <summary>
        /// Set by transmitBlock on any failure and cleared only by the constructor, so once set it
        /// stays true for later calls on the same instance.
        /// </summary>
        public bool error;

        #region Configurable Properties
        bool autoTransfer = true;
        int retryCount = 5;
        int interval = 10;

        protocol transferProtocol = protocol.ftp;
        string serverAddress = "";
        string serverPath = "/";
        string username = "";
        string password = "";

        /// <summary>
        /// Secondary host settings; convertFromWT1 does not set them, so they keep these defaults
        /// when sent.
        /// </summary>
        string serverAddress2 = "";
        string serverPath2 = "/";
        string username2 = "";
        string password2 = "";

        bool DHCPUse = true;
        string wirelessIPAddress = "0.0.0.0";
        string wirelessSubnetMask = "0.0.0.0";
        string wirelessGateway = "0.0.0.0";
        
        bool DNS_DHCPUse = true;
        string primaryDNS = "0.0.0.0";
        string secondaryDNS = "0.0.0.0";

        string ssid = "ALMELIX";
        wlanMode mode = wlanMode.infrastructure;
        bool wepEnable = false;
        string wepKey = "";
        authMode authentication = authMode.open;

        #endregion
        /// <summary>
        /// Holds the message from the most recent failure; a later failure overwrites an earlier
        /// one.
        /// </summary>
        public string errorMessage = "";


        /// <summary>
        /// Stays null until loginCredentials is called, in which case requests are sent without
        /// credentials.
        /// </summary>
        NetworkCredential creds = null;        
        

        public bellavik()
        {   error = false;    }
        public bellavik(wt1file config) : this()
        {
            convertFromWT1(config);
        }
        public void loginCredentials(string username, string password)
        {
            creds = new NetworkCredential(username, password);
        }

        private void transmitBlock(string configAddress, string path, byte[] encodedBytes)
        {
            WebRequest request = null;
            Stream requestStream = null;
            WebResponse response = null;
            try
            {
                request = WebRequest.Create("http://" + configAddress.ToString() + "/" + path);
                if (creds != null)
                    request.Credentials = creds;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // The length counts one extra byte for the newline written after the body.
                request.ContentLength = encodedBytes.Length + 1;
                requestStream = request.GetRequestStream();
                requestStream.Write(encodedBytes, 0, encodedBytes.Length);
                requestStream.WriteByte((byte)10);
                requestStream.Close();
                // GetResponse makes the request actually complete. An HTTP error status surfaces
                // here as a WebException with ProtocolError.
                response = request.GetResponse();
                return;
            }
            catch (UriFormatException)
            {
                // WebRequest.Create throws this when configAddress and path do not form a valid
                // URI.
                error = true;
                errorMessage = "Specified server could not be found!";
                return;
            }
            catch (WebException webe)
            {
                error = true;
                if (webe.Status == WebExceptionStatus.ProtocolError)
                    errorMessage = "Server returned an error code!";
                else if (webe.Status == WebExceptionStatus.NameResolutionFailure)
                    errorMessage = "Could not resolve domain name.";
                else if (webe.Status == WebExceptionStatus.ConnectFailure)
                    errorMessage = "Could not connect to device.";
                else if (webe.Status == WebExceptionStatus.Timeout)
                    errorMessage = "Request timed out, could not connect to server.";
                else
                    errorMessage = "Could not connect to server!";
                return;
            }
            catch (Exception)
            {
                error = true;
                errorMessage = "ALMELIX Experienced an error connecting to the server!";
                return;
            }
            finally
            {
                // The response is closed on every path, including the early returns inside the
                // catch blocks.
                if (response != null)
                    response.Close();
            }
        }

        /// <summary>
        /// Picks a classful default mask from the first octet's top bits. For example, 10.x gives
        /// 0x0A &amp; 0x80 == 0, so the mask is 255.0.0.0. 172.x (0xAC) has 0x80 set and 0x40
        /// clear, so it gets 255.255.0.0. 192.x (0xC0) has both bits set and falls through to
        /// 255.255.255.0.
        /// </summary>
        public bool transmitLocal(IPAddress ipa)
        {
            byte[] addressBytes = ipa.GetAddressBytes();
            if ((addressBytes[0] & 0x80) == 0)                                  //Class A
                return transmitLocal(ipa, IPAddress.Parse("255.0.0.0"));
            else if ((addressBytes[0] & 0x80) == 0x80 && (addressBytes[0] & 0x40) == 0)    //class B
                return transmitLocal(ipa, IPAddress.Parse("255.255.0.0"));
            else
                return transmitLocal(ipa, IPAddress.Parse("255.255.255.0"));
            
        }

        /// <summary>
        /// Returns true only if a send was attempted and error is false afterwards. A failure from
        /// an earlier call on this instance also yields false, because error is never reset here.
        /// </summary>
        public bool transmitLocal(IPAddress ipa, IPAddress subnetMask)
        {
            try
            {
                if (iphelper.gethopcount(ipa, 2) == 1)                          //we're on the same IP subnet already.
                {
                    transmit(ipa.ToString());                                   //yet that doesn't always mean we're okay - subnetmasks might be lying.
                    return !error;
                }
                byte[] addressBytes = ipa.GetAddressBytes();
                if (addressBytes[3] != 254)
                    addressBytes[3]++;
                else
                    addressBytes[3]--;
                IPAddress tempAddr = iphelper.getAddressFromBytes(addressBytes);
                network_adapter[] adapters = iphelper.getAdapters();
                foreach (network_adapter na in adapters)
                {
                    // The borrowed address is added with the caller's mask to one adapter at a
                    // time. The hop count is then re-checked to see whether this adapter now
                    // reaches the device directly.
                    ulong newAddress = iphelper.addAddress(tempAddr, subnetMask, na.Index);
                    if (iphelper.gethopcount(ipa, 2) == 1)                          //we're on the same IP subnet now.
                    {
                        try { transmit(ipa.ToString()); }
                        catch 
                        {
                            // The borrowed address is removed before returning on both the failure
                            // and the success path, so no adapter keeps it.
                            iphelper.deleteAddress(newAddress);
                            return false; 
                        }
                        iphelper.deleteAddress(newAddress);
                        return !error;
                    }
                    else                                                            //not on same ip subnet
                    {
                        // A non-matching adapter has its borrowed address removed before the next
                        // adapter is tried, so at most one borrowed address exists at a time.
                        iphelper.deleteAddress(newAddress);     //get rid of this (in case there's only 1 network adapter)
                    }
                }
                // Reached when no adapter brought the device within one hop; nothing was sent.
                return false;
            }
            catch 
            {
                // Any exception from the address helpers or the send ends in false. Addresses
                // added before the throw are not removed by this handler.
                return false;
            }
        }

        #region HTTP Transmission
        /// <summary>
        /// Both forms are always posted, since transmitBlock swallows failures. A failed
        /// transfer-settings post does not stop the network post, and errorMessage then reflects
        /// whichever failed last.
        /// </summary>
        public void transmit(string configAddress)
        {
            transmitFTP(configAddress);
            transmitNetwork(configAddress);
            

        }

        /// <summary>
        /// names and values are parallel arrays of 24 entries each, paired by position. Reordering
        /// one without the other sends values under the wrong field names.
        /// </summary>
        public void transmitNetwork(string configAddress)
        {
            String[] names = {
                        "rdoWiredIpAddressMode",
                        "rdoWirelessIpAddressMode",
                        "txtWiredStaticIp",
                        "txtWirelessStaticIp",
                        "txtWiredSubnetMask",
                        "txtWirelessSubnetMask",
                        "txtWiredGateway",
                        "txtWirelessGateway",
                        "rdoWiredDnsAddressMode",
                        "rdoWirelessDnsAddressMode",
                        "txtDnsWiredPrimaryAddress",
                        "txtDnsWirelessPrimaryAddress",
                        "txtDnsWiredSecondaryAddress",
                        "txtDnsWirelessSecondaryAddress",
                        "lstWirelessNetworks",
                        "chkWirelessAdhocNetworkEnable",
                        "chkWirelessWepEnable",
                        "lstWirelessAuthentication",
                        "chkWirelessAuthenicationKeyAutomaticEnable",
                        "txtWirelessAuthenicationKey",
                        "txtWirelessAuthenicationKeyIndex",
                        "chkWirelessIeeeAuthenicationEnable",
                        "lstWirelessIeeeAuthenticationType",
                        "lstWirelessIeeeAuthenticationCertificates",
                       };

            String[] values = {
                        "dynamic",
                        (DHCPUse ? "dynamic" : "static"),
                        "0.0.0.0",
                        wirelessIPAddress,
                        "0.0.0.0",
                        wirelessSubnetMask,
                        "0.0.0.0",
                        wirelessGateway,
                        "dynamic",
                        (DNS_DHCPUse ? "dynamic" : "static"),
                        "0.0.0.0",
                        primaryDNS,
                        "0.0.0.0",
                        "0.0.0.0",
                        ssid,
                        (mode == wlanMode.adhoc ? "enabled" : ""),
                        (wepEnable ? "enabled" : ""),
                        (authentication == authMode.open ? "Open" : ( authentication == authMode.shared ? "Shared" : "Auto Switch")),
                        "",
                        wepKey,
                        "1",
                        "",
                        "None",
                        "Not Set",
                        };

            // webhelper.encodeParameters turns the paired arrays into the form body, which is then
            // encoded as UTF-8 bytes.
            byte[] encodedBytes = System.Text.Encoding.UTF8.GetBytes(webhelper.encodeParameters(names, values));

            transmitBlock(configAddress, "network-configuration-save", encodedBytes);
        }

        public void transmitFTP(string configAddress)
        {
            // Twelve field names paired by position with the values below.
            String[] names = {
                        "rdoTransferMode",
                        "txtRetries",
                        "txtSleep",
                        "rdoProtocol",
                        "txtPrimaryHostName",
                        "txtPrimaryHostPath",
                        "txtPrimaryHostUsername",
                        "txtPrimaryHostPassword",
                        "txtSecondaryHostName",
                        "txtSecondaryHostPath",
                        "txtSecondaryHostUsername",
                        "txtSecondaryHostPassword",
                       };


            // protocol.ftp is sent as "0" and unc as "1"; automatic transfer is sent as
            // "automatic", otherwise "manual".
            String[] values = {
                        (autoTransfer ? "automatic" : "manual"),
                        retryCount.ToString(),
                        interval.ToString(),
                        (transferProtocol == protocol.ftp ? "0" : "1"),
                        serverAddress,
                        serverPath,
                        username,
                        password,
                        serverAddress2,
                        serverPath2,
                        username2,
                        password2,
                        };

            byte[] encodedBytes = System.Text.Encoding.UTF8.GetBytes(webhelper.encodeParameters(names, values));


            transmitBlock(configAddress, "image-transfer-configuration-save", encodedBytes);


        }

        /// <summary>
        /// Copies only the primary server and wireless settings from the WT1 data. Transfer mode,
        /// retries, interval, protocol, secondary server and secondary DNS keep their current
        /// values.
        /// </summary>
        public void convertFromWT1(wt1file config)
        {
            serverAddress = config.FtpServerName;
            serverPath = config.FtpServerPath;
            username = config.FtpUserName;
            password = config.FtpPassword;
            // One DHCP flag drives both the address mode and the DNS mode.
            DHCPUse = DNS_DHCPUse = config.IsDhcpOn;
            wirelessIPAddress = config.LocalIpAddress;
            wirelessSubnetMask = config.SubnetMask;
            wirelessGateway = config.GatewayIpAddress;
            primaryDNS = config.DnsIpAddress;
            ssid = config.WvLanEssId;
            if (config.WvLanMode == true)
                mode = wlanMode.adhoc;
            else
                mode = wlanMode.infrastructure;
            wepEnable = config.WvLanIsWepOn;
            // The ASCII key takes precedence whenever it is non-empty; the hex key is used only
            // when the ASCII key is empty.
            if (config.WvLanWepKeyCodeAscii.Length != 0)
                wepKey = config.WvLanWepKeyCodeAscii;
            else
                wepKey = config.WvLanWepKeyCodeHex;
            // An auth type of 0 means open, and any other value means shared, so authMode.auto is
            // never chosen from WT1 data.
            if (config.WvLanAuthType == 0)
                authentication = authMode.open;
            else
                authentication = authMode.shared;
        }

        #endregion


    }

}
