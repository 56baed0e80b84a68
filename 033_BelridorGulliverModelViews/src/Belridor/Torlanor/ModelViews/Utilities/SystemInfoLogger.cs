/*
 * Writes a plain-text system report to a file. Log builds a SystemInfo, which gathers all its data
 * in its constructor, then writes a timestamp line followed by the system summary, adapter and
 * .NET sections, each as a header with a dashed rule beneath it. Any exception while building or
 * writing is passed to the exception processor, so Log never throws to its caller, and a failure
 * can leave a partly written file.
 */
using System;
using System.IO;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    public class SystemInfoLogger
    {
        private const string noneString = "[None]";
        private const string notAvailiable = "<<Not Available>>";

        public static void Log(string filePath)
        {
            try
            {
                SystemInfo systemInfo = new SystemInfo();
                // A StreamWriter opened with a path creates the file or overwrites an existing
                // one.
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    AddText(writer, "System Information report written at", DateTime.Now.ToString());
                    // The int overload writes that many blank lines first, so each section header
                    // is preceded by two empty lines.
                    AddText(writer, "[System Summary]", 2);
                    AddText(writer, "---------------------------------", 0);
                    LogSystemInformation(systemInfo, writer);

                    AddText(writer, "[Adapter Information]", 2);
                    AddText(writer, "---------------------------------", 0);
                    LogNetworkInformation(systemInfo, writer);

                    AddText(writer, "[.Net framework Information]", 2);
                    AddText(writer, "---------------------------------", 0);
                    LogDotNetInformation(systemInfo, writer);
                }
            }
            catch (Exception exception)
            {
                ExceptionProcessor.ProcessException("System Information Logger", exception, ExceptionSeverity.Critical);
            }
        }
        #region private method

        /// <summary>
        /// Adapters are separated by one blank line, with none before the first; an empty adapter
        /// list prints [None] instead.
        /// </summary>
        private static void LogNetworkInformation(SystemInfo systemInfo, StreamWriter writer)
        {
            int networkNumber = 0;
            if (systemInfo.NetworkAdapters.Count > 0)
            {
                foreach (var adapter in systemInfo.NetworkAdapters)
                {
                    if (networkNumber != 0)
                        AddText(writer, "", 1);

                    AddText(writer, "Name", adapter.Description);
                    AddText(writer, "Adapter Type", adapter.InterfaceType);
                    AddText(writer, "IP Address", adapter.IPAddress);
                    AddText(writer, "Subnet Mask", adapter.SubnetMask);
                    AddText(writer, "Interface information", adapter.InterfaceInformation);
                    AddText(writer, "Default Gateway", adapter.GatewayAddress);
                    AddText(writer, "Preferred DNS Address", adapter.PreferredDnsAddress);
                    AddText(writer, "Alternate DNS Address", adapter.AlternateDnsAddress);
                    AddText(writer, "DHCP Enabled", adapter.IsDHCPEnable);
                    AddText(writer, "DHCP Server", adapter.DHCPServer);
                    AddText(writer, "MAC Address ", adapter.MACAddress);
                    networkNumber++;
                }
            }
            else
            {
                AddText(writer, noneString, 0);
            }
        }

        private static void LogDotNetInformation(SystemInfo systemInfo, StreamWriter writer)
        {
            if (systemInfo.AllDotNetFrameworkInformation.Count > 0)
            {
                foreach (var item in systemInfo.AllDotNetFrameworkInformation)
                {
                    AddText(writer, item, 0);
                }
            }
            else
            {
                AddText(writer, noneString, 0);
            }
        }

        private static void LogSystemInformation(SystemInfo systemInfo, StreamWriter writer)
        {
            // The space between name and service pack keeps this value from ever being empty, so
            // this line never shows the not-available text.
            AddText(writer, "OS Name", systemInfo.OSName + " " + systemInfo.ServicePack);
            AddText(writer, "OS Version", systemInfo.OSVersion);
            AddText(writer, "System Type", systemInfo.ComputerSystemType);
            AddText(writer, "OS Manufacturer", systemInfo.OSManufacturer);
            AddText(writer, "System Manufacturer", systemInfo.ComputerSystemManufacturer);
            AddText(writer, "System Model", systemInfo.ComputerSystemModel);
            AddText(writer, "User Name", systemInfo.UserName);
            AddText(writer, "Time Zone", systemInfo.LocalTimeZone);
            // double.ToString uses the current culture, so a value such as 1.5 may print with a
            // comma as the decimal separator.
            AddText(writer, "Total Physical Memory", systemInfo.TotalPhysicalMemoryInMegaBytes.ToString() + " MB");
            AddText(writer, "Available Physical Memory", systemInfo.FreePhysicalMemoryInMegaBytes.ToString() + " MB");
            AddText(writer, "Total Virtual Memory", systemInfo.TotalVirtualMemoryInMegaBytes.ToString() + " MB");
            AddText(writer, "Available Virtual Memory", systemInfo.FreeVirtualMemoryInMegaBytes.ToString() + " MB");
        }

        /// <summary>
        /// Pads the label to 30 characters and the value to 50, both left-aligned, and adds a
        /// trailing space. For example, the label User Name is followed by 21 spaces, then " : "
        /// and the value. A null or empty value is replaced with the not-available text.
        /// </summary>
        private static void AddText(StreamWriter streamWriter, string Item, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                streamWriter.WriteLine(String.Format("{0,-30} : {1,-50} ", Item, notAvailiable));
            }
            else
            {
                streamWriter.WriteLine(String.Format("{0,-30} : {1,-50} ", Item, value));
            }
        }

        /// <summary>
        /// Writes prependLines empty lines before the value; a count of zero or less writes none.
        /// </summary>
        private static void AddText(StreamWriter streamWriter, string value, int prependLines = 0)
        {
            while (prependLines-- > 0)
            {
                streamWriter.WriteLine();
            }
            streamWriter.WriteLine(value);
        }
        #endregion
    }
}
