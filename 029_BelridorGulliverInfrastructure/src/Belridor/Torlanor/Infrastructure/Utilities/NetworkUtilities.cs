/*
 * Validates and converts IPv4 and IPv6 address text, sorts IPv4 addresses into reserved,
 * link-local or usable in a subnet, and compares addresses, network prefixes and MAC strings. Most
 * IPv4 checks go through StringIPToByteArray, which yields a four-byte array or null.
 * ConvertStringIPAddressToIPAddress turns that null into IPAddress.Any, and IsValidIpAddress
 * treats Any as a failure before it checks the reserved ranges. Subnet checks work either on a
 * 32-character binary string of an address or on a per-octet AND with the mask. The remaining
 * members query the machine: its own IPv4 addresses, DNS resolution, and which requested endpoints
 * have active TCP listeners. All members are static and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ProcessorInformation;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    [BelridorLogging]
    public class NetworkUtilities
    {
        /// <summary>
        /// Number of dot-separated parts an IPv4 string must split into, and the length of every
        /// IPv4 byte array built here.
        /// </summary>
        private const int IPADDRESS_OCTET_LENGTH = 4;
        /// <summary>
        /// Byte length of an IPv6 address. It only sizes the placeholder array in
        /// StringIPv6ToByteArray, which the parsed bytes replace on success.
        /// </summary>
        private const int IPv6ADDRESS_BYTEARRAY_LENGTH = 16;

        /// <summary>
        /// Together with MAX_IPADDRESS_OCTET_VALUE this gives the inclusive range 0 to 255 that
        /// StringIPToByteArray accepts for each octet.
        /// </summary>
        private const int MIN_IPADDRESS_OCTET_VALUE = 0;

        public enum IPAddressClass
        {
            Unknown,
            ClassA,
            ClassB,
            ClassC,
        }

        public const int MAX_IPADDRESS_OCTET_VALUE = 255;
        public const int DEFAULT_UDP_BASE_PORT = 2056;
        /// <summary>
        /// Accepts one or more dot-separated labels. Each label is a single letter, or a letter
        /// followed by letters, digits or hyphens and ending in a letter or digit, and no leading
        /// or trailing dot is allowed. For example ctrl-01.site matches, while 1ctrl, ctrl- and
        /// ctrl..site do not.
        /// </summary>
        private const string VALID_DNS_NAME_REGEX = @"^(([a-zA-Z]|[a-zA-Z][a-zA-Z0-9\-]*[a-zA-Z0-9])\.)*([A-Za-z]|[A-Za-z][A-Za-z0-9\-]*[A-Za-z0-9])$";

        // Note: This constant is used because currently, the network layer doesn't send these octets to the application.
        public const int MAX_ASSIGNABLE_IPADDRESS_OCTET_VALUE = 254;

        /// <summary>
        /// Logger used here only by StringIPv6ToByteArray, to record input that does not parse as
        /// IPv6.
        /// </summary>
        private static ILogger<NetworkUtilities> Log => BelridorLogging<NetworkUtilities>.Log;

        /// <summary>
        /// Converts the given string IP address into a 4 byte array.
        /// Returns null, if the string passed is not a valid IP.
        /// </summary>
        /// <param name="inputIPAddress"> The IP Address in string format.</param>
        /// <returns></returns>
        public static byte[] StringIPToByteArray(string inputIPAddress)
        {
            // The input must not be null, because Split is called on it directly. Anything other
            // than exactly four dot-separated parts fails at once, so 1.2.3 and 1.2.3.4.5 both
            // give null.
            string[] ipAddresses = inputIPAddress.Split('.');
            if (ipAddresses.Length != IPADDRESS_OCTET_LENGTH)
            {
                return null;
            }

            var ipArray = new byte[IPADDRESS_OCTET_LENGTH];
            for (int index = 0; index < IPADDRESS_OCTET_LENGTH; ++index)
            {
                try
                {
                    // Convert.ToInt32 throws FormatException for an empty or non-numeric part,
                    // such as the empty one in 10..1.2, and OverflowException beyond the int
                    // range. Both are caught below and become null.
                    int x = Convert.ToInt32(ipAddresses[index]);
                    if (x >= MIN_IPADDRESS_OCTET_VALUE && x <= MAX_IPADDRESS_OCTET_VALUE)
                    {
                        ipArray.SetValue((byte)x, index);
                        continue;
                    }

                    ipArray = null;
                    break;
                }
                catch (FormatException)
                {
                    return null;
                }
                catch (OverflowException)
                {
                    return null;
                }
            }
            return ipArray;
        }

        /// <summary>
        /// Converts the IP Address string to a byte array via the StringIPToByteArray() method
        /// and returns a new IPAddress(); holding the converted byte array if and only if the conversion is successful. 
        /// Returns IPAddress.Any in the case of error.
        /// </summary>
        /// <param name="inputIPAddress">Tne IP Address in string format.</param>
        /// <returns>Returns a new IPAddress() object. IPAddress.Any, if the conversion fails. </returns>
        public static IPAddress ConvertStringIPAddressToIPAddress(string inputIPAddress)
        {
            byte[] ipAddress = StringIPToByteArray(inputIPAddress);
            IPAddress IPAddr = IPAddress.Any;

            //if the converstion was successful the returned byte array is not null.
            if (ipAddress != null)
                IPAddr = new IPAddress(ipAddress);

            return IPAddr;
        }

        /// <summary>
        /// Check if the specified IP is invalid. Some reserved addresses and multicast addresses are invalid.
        /// </summary>
        /// <param name="ipaddress">IP Address of the device that has to be validated.</param>
        /// <returns>true, if the IP Address is one of the reserved addresses.</returns>
        public static bool IsIPAddressUsingReservedAddresses(IPAddress ipaddress)
        {
            bool invalid = false;

            if (ipaddress != null)
            {
                // Only the first byte is inspected, so 0.x.x.x, 127.x.x.x and everything from
                // 224.x.x.x upward count as reserved. A null address is reported as not reserved.
                byte[] addrBytes = ipaddress.GetAddressBytes();

                // Check if the address is 0(used as DHCP in our system), 127 (used for loopback) or greater than 223 (multicast addresses)
                if (addrBytes[0] == 0 || addrBytes[0] == 127 || addrBytes[0] > 223)
                {
                    invalid = true;
                }
            }
            return invalid;
        }

        /// <summary>
        /// Check if the specified IP is invalid. Some reserved addresses and multicast addresses are invalid.
        /// </summary>
        /// <param name="ipaddress">IP Address of the device that has to be validated.</param>
        /// <returns>true, if the IP Address is one of the reserved addresses.</returns>
        public static bool IsIPAddressUsingReservedAddressesExceptZero(IPAddress ipaddress)
        {
            bool invalid = false;

            if (ipaddress != null)
            {
                byte[] addrBytes = ipaddress.GetAddressBytes();

                // Check if the address is 127 (used for loopback) or greater than 223 (multicast addresses)
                if (addrBytes[0] == 127 || addrBytes[0] > 223)
                {
                    invalid = true;
                }
            }
            return invalid;
        }

        //Verfies that the IP address is valid i.e. it's neither empty (through 
        //IPAddress.Any) nor has reserved IP address
        public static bool IsValidIpAddress(string ipaddress)
        {
            bool IsValidIP = false;

            IPAddress ip = ConvertStringIPAddressToIPAddress(ipaddress);

            if (!ip.Equals(IPAddress.Any))
            {
                IsValidIP = !IsIPAddressUsingReservedAddresses(ip);
            }
            return IsValidIP;
        }

        /// <summary>
        /// Returns the binary string of the specified IP Address in human readable format.
        /// </summary>
        /// <param name="input">IP Address that needs to be converted into a binary string.</param>
        /// <returns>Binary string of the specified IP Address.</returns>
        private static string IPAddrToBinary(IPAddress input)
        {
            return string.Concat(input.ToString()
                                        .Split('.')
                                        .Select(x => Convert.ToString(int.Parse(x), 2).PadLeft(8, '0'))
                                        .ToArray());
        }

        /// <summary>
        /// Returns true if the subnet represented by the ipaddress and subnet mask provided can accommodate the specified IP Address.
        /// </summary>
        /// <param name="ipaddress">IP Address of a device.</param>
        /// <param name="subnetMask">Subnet mask of the network.</param>
        /// <returns>true, if the valid IP Address is valid against the subnet provided.</returns>
        public static bool IsIPAddressValidAgainstSubnetMask(IPAddress ipaddress, IPAddress subnetMask)
        {
            if (subnetMask != null && ipaddress != null)
            {
                int index = IPAddrToBinary(subnetMask).IndexOf('0');
                if (index != -1)
                {
                    string executionIPBinaryStart = IPAddrToBinary(ipaddress).Substring(index);
                    // Do it quickly first.
                    // If the bits after the first 0 are all zeroes or 1s, then return false right away
                    bool allZeroes = executionIPBinaryStart.Count<char>(x => x == '0').Equals(executionIPBinaryStart.Count<char>());
                    bool allOnes = executionIPBinaryStart.Count<char>(x => x == '1').Equals(executionIPBinaryStart.Count<char>());
                    if (allZeroes || allOnes)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks for the Link Local Address
        /// </summary>
        /// <param name="ipaddress"></param>
        /// <returns></returns>
        public static bool IsLinkLocalIPAddress(IPAddress ipaddress)
        {
            bool isValid = false;

            if (ipaddress != null)
            {
                byte[] addrBytes = ipaddress.GetAddressBytes();
                // Matches the 169.254.x.x block by comparing the second octet with
                // MAX_ASSIGNABLE_IPADDRESS_OCTET_VALUE, which is 254. A null address returns
                // false.
                if (addrBytes[0] == 169 && addrBytes[1] == MAX_ASSIGNABLE_IPADDRESS_OCTET_VALUE)
                {
                    isValid = true;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Returns true if the IPaddresses can communicate with one another.
        /// (Subnet must be the same and network prefix must be the same)
        /// </summary>
        /// <param name="firstIPAddress"></param>
        /// <param name="secondIPAddress"></param>
        /// <param name="firstSubnetMask"></param>
        /// <param name="secondSubnetMask"></param>
        /// <returns></returns>
        public static bool CanIPAddressesCommunicate(string firstIPAddress, string secondIPAddress, string firstSubnetMask, string secondSubnetMask)
        {
            bool success = false;

            //the subnet masks must be the same.
            if (string.Compare(firstSubnetMask, secondSubnetMask) == 0)
            {
                //if the subnet masks are not 0.0.0.0
                if (!IPAddress.Parse(firstSubnetMask).Equals(IPAddress.Any))
                {
                    byte[] firstSubnetBytes = StringIPToByteArray(firstSubnetMask);
                    byte[] firstIPBytes = StringIPToByteArray(firstIPAddress);
                    byte[] secondIPBytes = StringIPToByteArray(secondIPAddress);
                    if (firstIPBytes != null && secondIPBytes != null)
                    {
                        byte[] firstAddressBytes = GetNetworkPrefix(firstIPBytes, firstSubnetBytes);
                        byte[] secondAddressBytes = GetNetworkPrefix(secondIPBytes, firstSubnetBytes);
                        success = CheckOctet(firstAddressBytes, secondAddressBytes, IPADDRESS_OCTET_LENGTH);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Returns the Network prefix from a given IP address (as an array of bytes) and its subnet mask 
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="subnetMask"></param>
        /// <returns></returns>
        private static byte[] GetNetworkPrefix(byte[] ipAddress, byte[] subnetMask)
        {
            byte[] byteAddress = new byte[IPADDRESS_OCTET_LENGTH];
            for (int i = 0; i < IPADDRESS_OCTET_LENGTH; ++i)
            {
                byteAddress[i] = (byte)(ipAddress[i] & subnetMask[i]);
            }
            return byteAddress;
        }

        /// <summary>
        /// Returns the last IPv4 address of this machine if found, otherwise returns IPAddress.Any.
        /// </summary>
        /// <returns></returns>
        public static IPAddress GetLocalIPAddress()
        {
            var localAddr = IPAddress.Any;
            var host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            // Each IPv4 entry overwrites the previous one, so the last IPv4 address in the host
            // entry's list wins. If there is none, IPAddress.Any is returned.
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localAddr = ip;
                }
            }
            return localAddr;
        }

        /// <summary>
        /// Returns true if the specified bytes in two given IP Addresses match.
        /// </summary>
        /// <param name="firstIPAddress">IP Address in string format.</param>
        /// <param name="secondIPAddress">IP Address in string format.</param>
        /// <returns>True if the bytes in two IP Addresses match.</returns>
        private static bool CheckOctet(string firstIPAddress, string secondIPAddress, int numberOfOctetsToBeChecked)
        {
            byte[] arrFirstAddr = StringIPToByteArray(firstIPAddress);
            byte[] arrSecondIPAddr = StringIPToByteArray(secondIPAddress);
            return CheckOctet(arrFirstAddr, arrSecondIPAddr, numberOfOctetsToBeChecked);
        }

        internal static bool CheckOctet(byte[] firstIPAddress, byte[] secondIPAddress, int numberOfOctetsToBeChecked)
        {
            // Walks the octets from the first onward and stops at the first mismatch. Both arrays
            // must be at least numberOfOctetsToBeChecked long.
            for (int OctetIndex = 0; OctetIndex < numberOfOctetsToBeChecked; ++OctetIndex)
            {
                //if there is even one octet that doesn't match between two IP addresses than they are different
                if (firstIPAddress[OctetIndex] != secondIPAddress[OctetIndex])
                {
                    return false;
                }
            }

            //if all checks out, return true.
            return true;
        }

        /// <summary>
        /// Return true if the both the MAC Addresses are equal
        /// </summary>
        /// <param name="macAddress1"></param>
        /// <param name="macAddress2"></param>
        /// <returns></returns>
        public static bool AreMacAddressesEqual(string macAddress1, string macAddress2)
        {
            // A null on either side throws ArgumentException rather than returning false.
            if (macAddress1 == null || macAddress2 == null)
            {
                throw new ArgumentException();
            }
            // Only colons are stripped and letter case is ignored, so AA:BB:CC:DD:EE:FF equals
            // aabbccddeeff, but a hyphen-separated form does not match a colon-separated one.
            return (string.Compare(macAddress1.Replace(":", ""), macAddress2.Replace(":", ""), true) == 0);
        }

        /// <summary>
        /// Tries to resolve the DNS name and returns the list of <see cref="IPAddress"/> corresponding to the DNS name.
        /// </summary>
        /// <param name="DnsName">The DNS name to resolve.</param>
        /// <param name="ipAddresses">The list of IPv4 addresses if resolution was successful. Null otherwise.</param>
        /// <param name="errorMessage">The socket exception's error message, if the resolution failed. Empty string otherwise.</param>
        /// <returns />
        public static bool TryResolveDNSName(string DnsName, out List<IPAddress> ipAddresses, out string errorMessage)
        {
            ipAddresses = null;
            bool isSuccessful = false;
            try
            {
                // Only IPv4 results are kept, so a name that resolves only to IPv6 addresses
                // succeeds with an empty list. On any exception the list stays null and
                // errorMessage carries the exception's message.
                ipAddresses = Dns.GetHostAddresses(DnsName).Where(IP => IP.AddressFamily == AddressFamily.InterNetwork).ToList();
                errorMessage = string.Empty;
                isSuccessful = true;
            }
            catch (SocketException socketExcep)
            {
                errorMessage = socketExcep.Message;
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }
            return isSuccessful;
        }

        /// <summary>
        /// Returns all IPv4 addresses on this machine except the loop back address (127.0.0.1).
        /// </summary>
        /// <returns>List of IPAddresses.</returns>
        public static List<IPAddress> GetAllLocalIPAddressesExceptLoopBackAddresses()
        {
            var ipAddresses = LocalIPAddressInformation.GetAllIPV4AddressesOnThisMachine();
            // Drops every address that IPAddress.IsLoopback reports, which covers the whole
            // 127.x.x.x range and not only 127.0.0.1.
            ipAddresses.RemoveAll(ip => IPAddress.IsLoopback(ip));
            return ipAddresses;
        }

        /// <summary>
        /// Returns true if the dns name is valid in our network. DNS names are case insensitive.
        /// Valid DNS name:
        /// 1.Can have alphabets, numbers or a hyphen, cannot begin with a number or hyphen.
        /// 2.Cannot end with a hyphen.
        /// 3.First character in a label must be a letter (a..z A..Z)
        /// 4.Last character in the label must be a letter or digit (a..z A..Z 0..9) 
        /// and characters in the middle may also include a hyphen (-).
        /// </summary>
        /// <param name="dnsName">The DNS Name of a device</param>
        /// <returns>True if dnsname conforms to the standard.</returns>
        public static bool IsValidDNSName(string dnsName)
        {
            // Regex.IsMatch throws on a null name. What the pattern accepts is described at
            // VALID_DNS_NAME_REGEX.
            return Regex.IsMatch(dnsName, VALID_DNS_NAME_REGEX);
        }
        
        /// <summary>
        /// Get the list of used ports in the system, by comparing with the 
        /// given <paramref name="portNumbers"/>.
        /// </summary>
        /// <param name="portNumbers">List of IPEndPoint objects containing information
        /// about local port to check for.</param>
        /// <returns>List of "in use" ports in const endpoint sequence</returns>
        public static List<string> GetUsedPorts(List<IPEndPoint> portNumbers)
        {
            List<string> usedPorts = new List<string>();
            // Any exception ends the scan, and whatever was collected so far is returned. If
            // reading the listener table itself fails, the result is an empty list.
            try
            {
                // Evaluate all local system tcp endpoints in use by active TCP listeners. 
                IPEndPoint[] EndPoints = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();

                // for ketch all elements in list
                for (int index = 0; index < EndPoints.Length; index++)
                {
                    IPEndPoint endpoint = EndPoints[index];
                    if (portNumbers.Any(port => endpoint.Equals(port)))
                    {
                        usedPorts.Add(Convert.ToString(endpoint.Port));
                    }
                }
            }
            catch
            {
            }

            return usedPorts;
        }
        /// <summary>
        /// Converts the given string IPv6 address into a 16 byte array.
        /// Returns null, if the string passed is not a valid IPv6 address.
        /// </summary>
        /// <param name="inputIPAddress"> The IPv6 Address in string format.</param>
        /// <returns></returns>
        public static byte[] StringIPv6ToByteArray(string inputIPAddress)
        {
            byte[] ipArray = new byte[IPv6ADDRESS_BYTEARRAY_LENGTH];
            try
            {
                IPAddress ipaddress = null;
                if (IPAddress.TryParse(inputIPAddress, out ipaddress) && ipaddress.AddressFamily == AddressFamily.InterNetworkV6)
                    ipArray = ipaddress.GetAddressBytes();
                else
                {
                    Log.LogInformation("Could not parse {InputIPAddress} into IPv6 address.", inputIPAddress);
                    return null;
                }
            }
            catch (Exception)
            {
                Log.LogInformation("Could not parse {InputIPAddress} into IPv6 address.", inputIPAddress);
                return null;
            }

            return ipArray;
        }
    }
}
