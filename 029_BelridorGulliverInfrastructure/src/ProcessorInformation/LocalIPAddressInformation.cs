/*
 * Reads this machine's network state through System.Net.NetworkInformation. Only interfaces whose
 * operational status is Up are considered, and for each one only the first IPv4 unicast address
 * counts. The address list, the interface list and IsIPAddressValidOnThisMachine all rest on these
 * two rules. The UDP lookups read the active UDP listeners and filter them by address.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Belridor.Gulliver.Infrastructure.ProcessorInformation
{
    /// <summary>
    /// Local IPAddress related functions.
    /// </summary>
    public static class LocalIPAddressInformation
    {
        /// <summary>
        /// Retrieves all IPV4 IPAddresses of this machine whose underlying interface is operational.
        /// </summary>
        /// <returns></returns>
        public static List<IPAddress> GetAllIPV4AddressesOnThisMachine()
        {
            List<IPAddress> ipv4Addresses = new List<IPAddress>() ;
            
			// Each Up interface adds at most one address, so an interface carrying two IPv4
			// addresses contributes only the first.
			foreach(NetworkInterface net in NetworkInterface.GetAllNetworkInterfaces())
			{
                if (IsValidNetworkInterface(net))
                {
                    IPAddress ipAddress = GetIPV4Address(net);
                    if (ipAddress != null)
                    {
                        ipv4Addresses.Add(ipAddress);
                    }
                }
            }

            return ipv4Addresses;
        }

        /// <summary>
        /// Gets the IPV4 address for the specified interface.  Null if none is found.
        /// </summary>
        /// <param name="networkInterface">The interface to examine</param>
        /// <returns>An IPv4 address, null if none</returns>
        public static IPAddress GetIPV4Address(NetworkInterface networkInterface)
        {
            IPAddress ipAddress = null;

            IPInterfaceProperties ipInterfaceProperties = networkInterface.GetIPProperties();

            // May be null if ipv6 not installed
            if (ipInterfaceProperties.UnicastAddresses != null)
            {
                // Goes through the addresses in the order the platform reports them and stops at
                // the first InterNetwork address. IPv6 addresses are passed over, so an interface
                // with only IPv6 addresses yields null.
                foreach (UnicastIPAddressInformation uniQAdr in ipInterfaceProperties.UnicastAddresses)
                {
                    IPAddress address = uniQAdr.Address;

                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddress = address;
                        break;
                    }
                }
            }

            return ipAddress;
        }

        /// <summary>
        /// Gets the list of NetworkInterface addresses that have an IPV4 address.
        /// <para>
        /// The ProcessorDiscoveryProtocol listener relies on the fact that the UDP listeners
        /// already open cause the network interface being queried to fail.
        /// </para>
        /// </summary>
        /// <returns>All NetworkInterface address with IPV4 support</returns>
        public static List<NetworkInterface> GetIPV4NetworkInterfacesOfThisMachine()
        {
            // Applies the same two filters as GetAllIPV4AddressesOnThisMachine but collects the
            // interfaces themselves rather than their addresses.
            List<NetworkInterface> ipv4NetworkInterfaces = new List<NetworkInterface>();

            foreach (NetworkInterface net in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (IsValidNetworkInterface(net))
                {
                    if (GetIPV4Address(net) != null)
                    {
                        ipv4NetworkInterfaces.Add(net);
                    }
                }
            }
            return ipv4NetworkInterfaces;
        }

        /// <summary>
        /// Make sure its valid for other machines (notebooks) to see.
        /// </summary>
        /// <param name="networkInterface"></param>
        /// <returns></returns>
        private static bool IsValidNetworkInterface(NetworkInterface networkInterface)
        {
            // Only the status is checked; the interface type, including loopback, isn't filtered.
            return networkInterface.OperationalStatus == OperationalStatus.Up ;
        }

        /// <summary>
        /// Retrieves all UDP Ports in use for a specified local Address on this machine.
        /// </summary>
        /// <param name="localIPAddress"></param>
        /// <returns></returns>
        public static List<int> GetAllUdpPortsInUseOnLocalAddress(IPAddress localIPAddress)
        {
            List<int> udpPortsInUseOnGivenLocalAddress = new List<int>();

            List<IPEndPoint> ipEndPointsWithAddress = GetAllUdpSocketsInUseOnThisMachine().FindAll(delegate(IPEndPoint ipEndPoint) 
            { return ipEndPoint.Address.Equals(localIPAddress) || ipEndPoint.Address.Equals(IPAddress.Any);  });

            foreach (IPEndPoint addresses in ipEndPointsWithAddress)
            {
                // Ports are added once per listener, and duplicates are not removed.
                udpPortsInUseOnGivenLocalAddress.Add(addresses.Port);
            }

            return udpPortsInUseOnGivenLocalAddress;
        }

        /// <summary>
        /// Retrieves all UDP sockets in use on this machine.
        /// </summary>
        /// <returns></returns>
        public static List<IPEndPoint> GetAllUdpSocketsInUseOnThisMachine()
        {
            // A snapshot taken at the time of the call; ports may be opened or closed right after
            // it.
            return new List<IPEndPoint>(IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners());
        }

        /// <summary>
        /// Is a given IPAddress valid on this machine?
        /// </summary>
        /// <param name="ipAddressToCheck"></param>
        /// <returns></returns>
        public static bool IsIPAddressValidOnThisMachine(IPAddress ipAddressToCheck)
        {
            // Contains uses IPAddress.Equals, which compares by value. Since only the first IPv4
            // address of each Up interface is collected, a second address on the same interface
            // returns false.
            return GetAllIPV4AddressesOnThisMachine().Contains(ipAddressToCheck);
        }
    }
}
