/*
 * Resolves a server host string to an IPv4 address, keeping the original text and the port.
 * CreateServerUrlInfo returns null for null or empty input and removes spaces before construction.
 * The constructor uses the text directly when it parses as an IP address. Otherwise it looks the
 * name up in DNS, keeps only IPv4 addresses in that entry and takes the first.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    public class ServerUrlInfo
    {
        private IPAddress ipAddress;
        private string port;

        /// <summary>
        /// DNS entry for the host, if the host its one
        /// </summary>
        private IPHostEntry dnsInfo;

        /// <summary>
        /// Address for the host, this can be DNS address or Ip address depending on how the LRM is launched
        /// </summary>
        private string hostaddress;

        public IPAddress IPAddress
        {
            get
            {
                return ipAddress;
            }

            set
            {
                // Assigns only when the new value differs from the current reference.
                if (ipAddress != value)
                {
                    ipAddress = value;
                }

            }
        }

        public string Port
        {
            get { return port; }
        }

        public IPHostEntry DNSInfo
        {
            get { return dnsInfo; }
            
        }

        public string HostAddress
        {
            get { return hostaddress; }
        }

        //To avoid same instatace of ServerUrlInfo, we have return null when value is empty.
        public static ServerUrlInfo CreateServerUrlInfo(string value, string port)
        {
            // Null or empty input gives null rather than an object, so callers must check the
            // result.
            if (string.IsNullOrEmpty(value))
                 return null;
            else
                return new ServerUrlInfo(value.Replace(" ", ""), port);
        }
        

        private ServerUrlInfo(string value, string port)
        {
            // When the text parses, TryParse sets ipAddress and DNS is skipped, leaving DNSInfo
            // null. When it does not parse, ipAddress is set to null.
            if (!IPAddress.TryParse(value,out ipAddress))
            {
                try
                {
                    // A SocketException from the lookup is ignored, which leaves dnsInfo null and
                    // ipAddress null.
                    dnsInfo = Dns.GetHostEntry(value);
                }
                catch (SocketException)
                {
                }

                if (null != dnsInfo)
                {
                    //in the DNS may contianing the IPv6 addresses also filer the IP4 address acess 
                    var filterdIp = dnsInfo.AddressList.ToList();
                    // Removes IPv6 and every other non-IPv4 family. The filtered array replaces
                    // AddressList, so DNSInfo also exposes only IPv4 addresses.
                    filterdIp.RemoveAll(ip => ip.AddressFamily != AddressFamily.InterNetwork); //apply the filter
                    dnsInfo.AddressList = filterdIp.ToArray();

                    // If no IPv4 address remains, ipAddress stays null.
                    if (dnsInfo.AddressList.Length > 0)
                    {
                        ipAddress = dnsInfo.AddressList[0];
                    }
                }
            }

            // Keeps the space-stripped input, whether it was an IP literal or a host name.
            hostaddress = value;
            this.port = port;
        }
    }
}
