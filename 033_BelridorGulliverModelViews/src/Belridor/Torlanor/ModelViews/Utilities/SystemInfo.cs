/*
 * Gathers a one-time snapshot of the machine for a diagnostic report: operating system and memory
 * figures, computer model, time zone, each active non-loopback network adapter, and each installed
 * .NET Framework version found in the registry. Everything is collected in the constructor, so the
 * properties are fixed once the object exists and nothing refreshes them. Every gathering step
 * runs through ExecuteMethodLogException, which hands any exception to the exception processor and
 * carries on. A failed step therefore leaves its properties null or zero and its lists empty
 * instead of stopping construction. NetworkDetail holds one adapter's values, already turned into
 * strings for printing.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Belridor.Gulliver.HardwareInformation;
using Microsoft.Win32;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    public class SystemInfo
    {
        //All SystemInformation
        private List<NetworkDetail> networkAdapters;
        private List<string> allDotNetFrameworkInformation;

        /// <summary>
        /// The outer wrapper only matters for the network and registry steps, because
        /// FillAllInformation catches inside each of its steps. If enumerating adapters or opening
        /// the registry root throws, the steps after it in this lambda are skipped.
        /// </summary>
        public SystemInfo()
        {
            ExecuteMethodLogException(() =>
            {
                FillAllInformation();
                GetNetworkDetails();
                FillDotNetFrameworkInfo();
            });
        }

        /// <summary>
        /// Created on first read, so callers can always use it without a null check, and every read
        /// returns the same list instance.
        /// </summary>
        public IList<string> AllDotNetFrameworkInformation
        {
            get
            {
                if (allDotNetFrameworkInformation == null)
                {
                    allDotNetFrameworkInformation = new List<string>();
                }
                return allDotNetFrameworkInformation;
            }
        }

        /// <summary>
        /// Lazily created like AllDotNetFrameworkInformation, and filled by
        /// CopyNetworkCardInformation.
        /// </summary>
        public IList<NetworkDetail> NetworkAdapters
        {
            get
            {
                if (networkAdapters == null)
                {
                    networkAdapters = new List<NetworkDetail>();
                }
                return networkAdapters;
            }
        }

        public string OSName { get; private set; }

        public string OSVersion { get; private set; }

        public double TotalVirtualMemoryInMegaBytes { get; private set; }

        public string OSManufacturer { get; private set; }

        public double FreeVirtualMemoryInMegaBytes { get; private set; }

        public double FreePhysicalMemoryInMegaBytes { get; private set; }

        public string ServicePack { get; private set; }

        public string ComputerSystemManufacturer { get; private set; }

        public string ComputerSystemModel { get; private set; }

        public string ComputerSystemType { get; private set; }

        /// <summary>
        /// Read from the environment on every access rather than captured in the constructor.
        /// </summary>
        public string UserName
        {
            get
            {
                return Environment.UserName;
            }
        }

        public double TotalPhysicalMemoryInMegaBytes { get; private set; }

        public string LocalTimeZone { get; private set; }

        #region Private Methods

        /// <summary>
        /// Each of the three readers is wrapped on its own, so a failure reading the OS does not
        /// stop the time zone or computer-system values. Properties assigned inside a reader before
        /// its exception keep their values.
        /// </summary>
        private void FillAllInformation()
        {
            ExecuteMethodLogException(GetTimeZoneInformation);
            ExecuteMethodLogException(GetOSInformation);
            ExecuteMethodLogException(GetComputerSystemInformation);
        }

        private void GetNetworkDetails()
        {

            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var adapter in networkInterfaces)
            {
                // Wrapped per adapter so one failing adapter is logged and skipped while the
                // others are still recorded. Because the Add is the last step in
                // CopyNetworkCardInformation, a failed adapter never appears half-filled in the
                // list.
                ExecuteMethodLogException(()=> {
                    CopyNetworkCardInformation(adapter);
                });
            }
        }

        /// <summary>
        /// Builds one NetworkDetail for an adapter that is up and not loopback, and ignores all
        /// other adapters. Where a collection is empty the matching field is set to null, which the
        /// report prints as not available.
        /// </summary>
        private void CopyNetworkCardInformation(NetworkInterface adapter)
        {
            //Copy the adapter information only for connected adapters
            if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback && adapter.OperationalStatus == OperationalStatus.Up)
            {
                var networkInfo = new NetworkDetail();
                IPGlobalProperties computerProperties = IPGlobalProperties.GetIPGlobalProperties();
                // Host and domain names are joined as they stand with no separator, so host pc1
                // and domain lab give pc1lab.
                networkInfo.InterfaceInformation = computerProperties.HostName + computerProperties.DomainName;
                networkInfo.Description = adapter.Description;
                networkInfo.InterfaceType = ConvertToString(adapter.NetworkInterfaceType);
                IPInterfaceProperties interfaceProperties = adapter.GetIPProperties();
                if (interfaceProperties != null)
                {
                    if (interfaceProperties.DhcpServerAddresses.Count > 0)
                    {
                        // Only the first DHCP server is kept.
                        networkInfo.DHCPServer = ConvertToString(interfaceProperties.DhcpServerAddresses[0]);
                    }
                    else
                    {
                        networkInfo.DHCPServer = null;
                    }
                    if (interfaceProperties.UnicastAddresses.Count > 0)
                    {
                        // Takes the first address that is not IPv6, together with its IPv4 mask.
                        // If every address is IPv6, IPAddress and SubnetMask stay null.
                        foreach (UnicastIPAddressInformation ip in interfaceProperties.UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
                            {
                                networkInfo.IPAddress = ConvertToString(ip.Address);
                                networkInfo.SubnetMask = ConvertToString(ip.IPv4Mask);
                                break;
                            }
                        }
                    }
                    else
                    {
                        networkInfo.IPAddress = null;
                    }

                    if (interfaceProperties.GatewayAddresses.Count > 0)
                    {
                        networkInfo.GatewayAddress = ConvertToString(interfaceProperties.GatewayAddresses[0].Address);
                    }
                    else
                    {
                        networkInfo.GatewayAddress = null;
                    }

                    if (interfaceProperties.DnsAddresses.Count > 0)
                    {
                        networkInfo.PreferredDnsAddress = ConvertToString(interfaceProperties.DnsAddresses[0]);
                    }
                    else
                    {
                        networkInfo.PreferredDnsAddress = null;
                    }

                    if (interfaceProperties.DnsAddresses.Count > 1)
                    {
                        networkInfo.AlternateDnsAddress = ConvertToString(interfaceProperties.DnsAddresses[1]);
                    }
                    else
                    {
                        networkInfo.AlternateDnsAddress = null;
                    }

                    // IsDHCPEnable becomes the text True or False, and stays null when no IPv4
                    // properties are returned.
                    IPv4InterfaceProperties iPv4Properties = interfaceProperties.GetIPv4Properties();
                    if (iPv4Properties != null && !OperatingSystem.IsLinux()) // Linux does not report DHCP (PlatformNotSupportedException), which dropped the adapter
                    {
                        networkInfo.IsDHCPEnable = iPv4Properties.IsDhcpEnabled.ToString();
                    }
                }
                // Set outside the null check, so a MAC is recorded even when no IP properties are
                // available.
                networkInfo.MACAddress = GetMacAddressInByteForm(adapter);
                NetworkAdapters.Add(networkInfo);
            }
        }

        /// <summary>
        /// Formats the physical address as upper-case hex pairs joined by dashes; for example,
        /// bytes 0x0A, 0x1B, 0xFF give 0A-1B-FF. An address with no bytes returns null and an
        /// exception returns an empty string, and the report treats both as not available.
        /// </summary>
        private static string GetMacAddressInByteForm(NetworkInterface adapter)
        {
            try
            {
                byte[] macBytes = adapter.GetPhysicalAddress().GetAddressBytes();
                if(macBytes.Length == 0)
                {
                    return null;
                }
                var sb = new System.Text.StringBuilder();
                for (var i = 0; i < macBytes.Length; i++)
                {
                    sb.Append(macBytes[i].ToString("X2"));

                    // don't add '-' if this is the last byte
                    if (i != macBytes.Length - 1)
                    {
                        sb.Append("-");
                    }
                }
                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Opens each subkey of the NDP key read-only and records only those with a Version value
        /// and an Install value equal to 1. Each entry is the version text, plus SP and the SP
        /// value when present; for example, Version 2.0.50727 with SP 2 gives 2.0.50727 SP2. Each
        /// subkey runs in its own wrapper, so one bad subkey does not stop the rest.
        /// </summary>
        private void FillDotNetFrameworkInfo()
        {
            RegistryKey registryPath = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP", false);
            foreach (string keyname in registryPath.GetSubKeyNames())
            {
                ExecuteMethodLogException(() =>
                {
                    RegistryKey subregistryKey = registryPath.OpenSubKey(keyname, false);
                    object spval = subregistryKey.GetValue("SP");
                    object version = subregistryKey.GetValue("Version");
                    if (version != null)
                    {
                        object installed = subregistryKey.GetValue("Install");
                        // int.Equals(object) is true only for a boxed int 1, so an Install value
                        // stored as text or another type does not count.
                        if (1.Equals(installed))
                        {
                            // in .NET 3.x the versions are stored within their respective non-root sub-keys. The root key for 3.x has a value "Version" that's empty,
                            // and the 3.x versions don't have a 'SP' value set (although they do have SP subkeys set)
                            AllDotNetFrameworkInformation.Add(version.ToString() +(spval != null ? " SP" + spval.ToString() : "" ));
                        }
                    }
                    subregistryKey.Close();
                });
            }
            registryPath.Close();
        }

        private void GetTimeZoneInformation()
        {
            // StandardName is used, so the standard-time name is reported even while daylight
            // saving time is in effect.
            TimeZoneInfo timeZone = TimeZoneInfo.Local;
            LocalTimeZone = Convert.ToString(timeZone.StandardName);
        }

        private void GetComputerSystemInformation()
        {
            ComputerSystemManufacturer = Convert.ToString(ComputerSystemInfoProvider.Manufacturer);
            ComputerSystemModel = Convert.ToString(ComputerSystemInfoProvider.Model);
            ComputerSystemType = Convert.ToString(ComputerSystemInfoProvider.SystemType);
            // The provider's total is a byte count, so it is turned into kilobytes before the
            // kilobyte conversion.
            TotalPhysicalMemoryInMegaBytes = ConvertKiloBytesToMegaBytes(Convert.ToUInt64(ComputerSystemInfoProvider.TotalPhysicalMemory) / 1024);
        }

        private void GetOSInformation()
        {
            OSName = OperatingSystemInfoProvider.Caption;
            FreePhysicalMemoryInMegaBytes = ConvertKiloBytesToMegaBytes(Convert.ToUInt64(OperatingSystemInfoProvider.FreePhysicalMemory));
            FreeVirtualMemoryInMegaBytes = ConvertKiloBytesToMegaBytes(Convert.ToUInt64(OperatingSystemInfoProvider.FreeVirtualMemory));
            OSManufacturer = OperatingSystemInfoProvider.Manufacturer;
            TotalVirtualMemoryInMegaBytes = ConvertKiloBytesToMegaBytes(Convert.ToUInt64(OperatingSystemInfoProvider.TotalVirtualMemorySize));
            OSVersion = OperatingSystemInfoProvider.Version;
            ServicePack = OperatingSystemInfoProvider.CSDVersion;
        }

        /// <summary>
        /// Divides by 1024 and rounds to two decimals; for example, 1536 gives 1.5, and 1000 gives
        /// 0.98 (0.9765625 rounded).
        /// </summary>
        private static double ConvertKiloBytesToMegaBytes(UInt64 bytes)
        {
            double returnValue = 0.0;
            float kilobytes = (float)bytes;
            returnValue = (double)(kilobytes / 1024);
            returnValue = Math.Round(returnValue, 2);
            return returnValue;
        }

        /// <summary>
        /// Turns null into an empty string, so missing values reach the report as not available
        /// instead of throwing.
        /// </summary>
        private static string ConvertToString(Object obj)
        {
            if(obj == null)
            {
                return string.Empty;
            }
            else
            {
                return obj.ToString();
            }
        }

        /// <summary>
        /// Reports any exception to the exception processor as critical under the System
        /// Information Logger source, then returns normally, so callers cannot tell whether the
        /// action finished.
        /// </summary>
        private static void ExecuteMethodLogException(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception exception)
            {
                ExceptionProcessor.ProcessException("System Information Logger", exception, ExceptionSeverity.Critical);
            }
        }

        #endregion
    }

    /// <summary>
    /// One adapter's settings as strings; a null or empty value means the setting was not found and
    /// is printed as not available.
    /// </summary>
    public class NetworkDetail
    {
        #region public Property

        public string InterfaceInformation { get; set; }

        public string Description { get; set; }

        public string InterfaceType { get; set; }

        public string DHCPServer { get; set; }

        public string IPAddress { get; set; }

        public string GatewayAddress { get; set; }

        public string PreferredDnsAddress { get; set; }

        public string AlternateDnsAddress { get; set; }

        public string IsDHCPEnable { get; set; }

        public string MACAddress { get; set; }

        public string SubnetMask { get; set; }

        #endregion
    }
}
