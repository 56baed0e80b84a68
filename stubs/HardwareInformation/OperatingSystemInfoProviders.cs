/*
 * Stand-in, continued (see HardwareInfoProviders.cs): the operating-system and computer-system
 * figures that 033's SystemInfo reports. On Windows they read WMI (Win32_OperatingSystem,
 * Win32_ComputerSystem); elsewhere what the system offers every user (/etc/os-release,
 * /proc/meminfo, /sys/class/dmi/id). Memory figures are in kilobytes, as WMI gives them, except
 * TotalPhysicalMemory, which WMI gives in bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Belridor.Gulliver.HardwareInformation
{
    public static class OperatingSystemInfoProvider
    {
        public static string Caption => OperatingSystem.IsWindows() ? ProcessorInfoProvider.WmiValue("Win32_OperatingSystem", "Caption") : OsRelease("PRETTY_NAME");

        public static string Manufacturer => OperatingSystem.IsWindows() ? ProcessorInfoProvider.WmiValue("Win32_OperatingSystem", "Manufacturer") : OsRelease("ID");

        public static string Version => OperatingSystem.IsWindows() ? ProcessorInfoProvider.WmiValue("Win32_OperatingSystem", "Version") : Environment.OSVersion.Version.ToString();

        /// <summary>The service pack; none outside Windows.</summary>
        public static string CSDVersion => OperatingSystem.IsWindows() ? WmiValueOrEmpty("Win32_OperatingSystem", "CSDVersion") : string.Empty;

        public static ulong FreePhysicalMemory => OperatingSystem.IsWindows() ? Convert.ToUInt64(ProcessorInfoProvider.WmiValue("Win32_OperatingSystem", "FreePhysicalMemory")) : MemInfo("MemAvailable");

        public static ulong FreeVirtualMemory => OperatingSystem.IsWindows() ? Convert.ToUInt64(ProcessorInfoProvider.WmiValue("Win32_OperatingSystem", "FreeVirtualMemory")) : MemInfo("MemAvailable") + MemInfo("SwapFree");

        public static ulong TotalVirtualMemorySize => OperatingSystem.IsWindows() ? Convert.ToUInt64(ProcessorInfoProvider.WmiValue("Win32_OperatingSystem", "TotalVirtualMemorySize")) : MemInfo("MemTotal") + MemInfo("SwapTotal");

        internal static ulong MemInfo(string field)
        {
            string line = File.ReadLines("/proc/meminfo").FirstOrDefault(l => l.Split(':')[0].Trim() == field)
                ?? throw new InvalidOperationException($"{field} is not in /proc/meminfo.");
            return ulong.Parse(line.Split(':')[1].Trim().Split(' ')[0]);
        }

        private static string OsRelease(string field)
        {
            string line = File.ReadLines("/etc/os-release").FirstOrDefault(l => l.StartsWith(field + "="))
                ?? throw new InvalidOperationException($"{field} is not in /etc/os-release.");
            return line.Substring(field.Length + 1).Trim('"');
        }

        private static string WmiValueOrEmpty(string wmiClass, string property)
        {
            try
            {
                return ProcessorInfoProvider.WmiValue(wmiClass, property);
            }
            catch (InvalidOperationException)
            {
                return string.Empty;
            }
        }
    }

    public static class ComputerSystemInfoProvider
    {
        public static string Manufacturer => OperatingSystem.IsWindows() ? ProcessorInfoProvider.WmiValue("Win32_ComputerSystem", "Manufacturer") : Dmi("sys_vendor");

        public static string Model => OperatingSystem.IsWindows() ? ProcessorInfoProvider.WmiValue("Win32_ComputerSystem", "Model") : Dmi("product_name");

        public static string SystemType => OperatingSystem.IsWindows() ? ProcessorInfoProvider.WmiValue("Win32_ComputerSystem", "SystemType") : RuntimeInformation.OSArchitecture.ToString();

        /// <summary>In bytes, as WMI gives it.</summary>
        public static ulong TotalPhysicalMemory => OperatingSystem.IsWindows() ? Convert.ToUInt64(ProcessorInfoProvider.WmiValue("Win32_ComputerSystem", "TotalPhysicalMemory")) : OperatingSystemInfoProvider.MemInfo("MemTotal") * 1024;

        private static string Dmi(string file) => File.ReadAllText(Path.Combine("/sys/class/dmi/id", file)).Trim();
    }
}
