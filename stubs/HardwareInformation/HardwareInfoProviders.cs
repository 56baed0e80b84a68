/*
 * Stand-in for the maker's in-house hardware-information library, which the first commit uses
 * (UserManager's machine id, IPv6Utilities' MAC address) but does not hold. Only the members that
 * the callers name are here. On Windows they read WMI (Win32_Processor, Win32_BIOS); elsewhere they
 * read what the system offers every user (/proc/cpuinfo, /sys/class/dmi/id). The MAC address is the
 * first operational, non-loopback network adapter's.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;

namespace Belridor.Gulliver.HardwareInformation
{
    public static class ProcessorInfoProvider
    {
        /// <summary>The processor id as WMI reports it; elsewhere the CPU's identification fields.</summary>
        public static string CpuId => GetCpuID();

        public static string GetCpuID()
        {
            if (OperatingSystem.IsWindows())
            {
                return WmiValue("Win32_Processor", "ProcessorId");
            }

            string[] fields = { "vendor_id", "cpu family", "model", "stepping" };
            var lines = File.ReadLines("/proc/cpuinfo").TakeWhile(line => line.Trim().Length > 0).ToList();
            var values = fields.Select(field => lines.FirstOrDefault(line => line.Split(':')[0].Trim() == field)?.Split(':', 2)[1].Trim()).ToList();
            if (values.Any(value => value == null))
            {
                throw new InvalidOperationException("The processor identification could not be read.");
            }

            return string.Join("-", values);
        }

        internal static string WmiValue(string wmiClass, string property)
        {
            if (!OperatingSystem.IsWindows())
            {
                throw new PlatformNotSupportedException();
            }

            using var searcher = new ManagementObjectSearcher($"SELECT {property} FROM {wmiClass}");
            foreach (ManagementBaseObject item in searcher.Get())
            {
                string value = Convert.ToString(item[property])?.Trim();
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }

            throw new InvalidOperationException($"{wmiClass}.{property} is not available.");
        }
    }

    public static class BiosInfoProvider
    {
        /// <summary>The BIOS serial number as WMI reports it; elsewhere the BIOS vendor, version and date.</summary>
        public static string BiosId
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return ProcessorInfoProvider.WmiValue("Win32_BIOS", "SerialNumber");
                }

                string[] files = { "bios_vendor", "bios_version", "bios_date" };
                return string.Join("-", files.Select(file => File.ReadAllText(Path.Combine("/sys/class/dmi/id", file)).Trim()));
            }
        }
    }

    public static class NetworkAdapterConfigurationInfoProvider
    {
        public static string MACAddress => GetMACAddress();

        public static string GetMACAddress()
        {
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .FirstOrDefault(nic => nic.GetPhysicalAddress().GetAddressBytes().Length == 6);
            return adapter == null ? string.Empty : adapter.GetPhysicalAddress().ToString();
        }
    }
}
