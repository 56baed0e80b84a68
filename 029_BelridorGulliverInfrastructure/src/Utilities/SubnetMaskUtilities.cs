/*
 * Gives IPv4 setup defaults: selectable subnet masks, the classful A, B and C masks, and lookups
 * that choose a mask or an address class from an address's first octet. The three lookups share
 * the same octet ranges, so a change to one range belongs in all three. GetCIDRNotation is an
 * extension method that turns a mask into its prefix length.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class SubnetMaskUtilities
    {
        /// <summary>
        /// Kept in the listed order, not sorted by prefix length. As an ObservableCollection, it
        /// notifies anything bound to it when items are added or removed.
        /// </summary>
        public static ObservableCollection<string> SubnetMaskValues = new ObservableCollection<string> { "255.255.255.0", "255.255.255.128", "255.255.255.192", "255.255.255.224", "255.255.255.240", "255.255.255.248", "255.255.255.252", "255.255.128.0", "255.255.192.0", "255.255.240.0", "255.255.248.0", "255.255.224.0", "255.255.252.0", "255.255.254.0", "255.128.0.0", "255.192.0.0", "255.224.0.0", "255.240.0.0", "255.248.0.0", "255.252.0.0", "255.254.0.0", "255.255.0.0", "255.0.0.0" };
        public static readonly IPAddress ClassASubnetMask = IPAddress.Parse("255.0.0.0");
        public static readonly IPAddress ClassBSubnetMask = IPAddress.Parse("255.255.0.0");
        public static readonly IPAddress ClassCSubnetMask = IPAddress.Parse("255.255.255.0");

        public static IPAddress DefaultSubnetMaskBasedOnGatewayAddress(IPAddress gatewayAddress)
        {
            if (gatewayAddress == null)
                return ClassCSubnetMask;

            byte firstOctet = gatewayAddress.GetAddressBytes()[0];
            if (firstOctet >= 0 && firstOctet <= 127)
            {
                return ClassASubnetMask;
            }
            if (firstOctet >= 128 && firstOctet <= 191)
            {
                return ClassBSubnetMask;
            }
            if (firstOctet >= 192 && firstOctet <= 223)
            {
                return ClassCSubnetMask;
            }

            return null;
        }
        public static IPAddress DefaultSubnetMaskBasedOnIPAddress(IPAddress ipAddress)
        {
            if (ipAddress == null)
                return ClassCSubnetMask;

            byte firstOctet = ipAddress.GetAddressBytes()[0];
            if (firstOctet >= 0 && firstOctet <= 127)
            {
                return ClassASubnetMask;
            }
            if (firstOctet >= 128 && firstOctet <= 191)
            {
                return ClassBSubnetMask;
            }
            if (firstOctet >= 192 && firstOctet <= 223)
            {
                return ClassCSubnetMask;
            }

            return null;
        }

        /// <summary>
        /// A null address is not special-cased here, and first octets of 224 and above give
        /// Unknown.
        /// </summary>
        public static NetworkUtilities.IPAddressClass IPAddressClassType(IPAddress ipAddress)
        {
            byte firstOctet = ipAddress.GetAddressBytes()[0];
            if (firstOctet >= 0 && firstOctet <= 127)
            {
                return NetworkUtilities.IPAddressClass.ClassA;
            }
            if (firstOctet >= 128 && firstOctet <= 191)
            {
                return NetworkUtilities.IPAddressClass.ClassB;
            }
            if (firstOctet >= 192 && firstOctet <= 223)
            {
                return NetworkUtilities.IPAddressClass.ClassC;
            }

            return NetworkUtilities.IPAddressClass.Unknown;
        }

        public static uint GetCIDRNotation(this IPAddress iPAddress)
        {
            var bytes = iPAddress.GetAddressBytes();
            var subnetMaskBinary = new System.Text.StringBuilder();

            for (int i = 0; i < bytes.Length; i++)
            {
                subnetMaskBinary.Append(System.Convert.ToString(bytes[i], 2));
            }
            return (uint)subnetMaskBinary.ToString().Count(subnet => subnet == '1');
        }
    }
}
