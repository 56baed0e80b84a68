/*
 * Exposes the Bluetooth-activation settings as read-only properties, each backed by a private
 * string cache and a key constant. On its first read, a property asks
 * GulliverConfiguration.Instance.GetBleActivationEntriesValue for its key and stores the answer.
 * Later reads return the cached string without another lookup. A null, empty or whitespace answer
 * does not count as cached, so it is fetched again on every read. The two timeout properties cache
 * the raw text and parse it to uint on each read.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    public class GulliverConfigurationForBLEActivation : Singleton<GulliverConfigurationForBLEActivation>
    {
        /// <summary>
        /// Each field holds raw configuration text; null or whitespace means the value has not been
        /// loaded yet.
        /// </summary>
        private string bleActivationAppName;
        private string bleAndroidImportPath;
        private string bleAndroidExportPath;
        private string bleIosPort;
        private string bleiOSConnectionTimeOut;
        private string bleAndroidConnectionTimeOut;
        private string bleActivationiOSAppLink;
        private string bleActivationAndroidAppLink;
        /// <summary>
        /// These keys are passed unchanged to GetBleActivationEntriesValue, and only some carry the
        /// Ble prefix, so each must match its entry name exactly.
        /// </summary>
        private const string BleActivationAppNameKey = "BleActivationAppName";
        private const string BleAndroidImportPathKey = "AndroidImportPath";
        private const string BleAndroidExportPathKey = "AndroidExportPath";
        private const string BleIosPortKey = "IosPort";
        private const string BleiOSConnectionTimeOutKey = "iOSConnectionTimeOut";
        private const string BleAndroidConnectionTimeOutKey = "AndroidConnectionTimeOut";
        private const string BleActivationiOSAppLinkKey = "BleActivationiOSAppLink";
        private const string BleActivationAndroidAppLinkKey = "BleActivationAndroidAppLink";

        /// <summary>
        /// The constructor is private, so no other class can create instances directly.
        /// </summary>
        private GulliverConfigurationForBLEActivation()
        {
        }

        public string BleActivationAppName
        {
            get
            {
                // The test is for whitespace rather than only null, so a blank configuration entry
                // is looked up again on each access instead of being kept.
                if (string.IsNullOrWhiteSpace(bleActivationAppName))
                {
                    bleActivationAppName = GulliverConfiguration.Instance.GetBleActivationEntriesValue(BleActivationAppNameKey);
                }
                return bleActivationAppName;
            }
        }

        public string BleAndroidImportPath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(bleAndroidImportPath))
                {
                    bleAndroidImportPath = GulliverConfiguration.Instance.GetBleActivationEntriesValue(BleAndroidImportPathKey);
                }
                return bleAndroidImportPath;
            }
        }

        public string BleAndroidExportPath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(bleAndroidExportPath))
                {
                    bleAndroidExportPath = GulliverConfiguration.Instance.GetBleActivationEntriesValue(BleAndroidExportPathKey);
                }
                return bleAndroidExportPath;
            }
        }

        public string BleIosPort
        {
            get
            {
                if (string.IsNullOrWhiteSpace(bleIosPort))
                {
                    bleIosPort = GulliverConfiguration.Instance.GetBleActivationEntriesValue(BleIosPortKey);
                }
                return bleIosPort;
            }
        }

        public uint BleiOSConnectionTimeOut
        {
            get
            {
                // The cache holds the string rather than the number, so every read repeats the
                // parse below.
                if (string.IsNullOrWhiteSpace(bleiOSConnectionTimeOut))
                {
                    bleiOSConnectionTimeOut = GulliverConfiguration.Instance.GetBleActivationEntriesValue(BleiOSConnectionTimeOutKey);
                }
                // Convert.ToUInt32 returns 0 for null, so an unset entry reads as 0. Text such as
                // "30" yields 30. Non-numeric text such as "30s" throws FormatException, and "-1"
                // throws OverflowException, on every read.
                return Convert.ToUInt32(bleiOSConnectionTimeOut);
            }
        }

        public uint BleAndroidConnectionTimeOut
        {
            get
            {
                if (string.IsNullOrWhiteSpace(bleAndroidConnectionTimeOut))
                {
                    bleAndroidConnectionTimeOut = GulliverConfiguration.Instance.GetBleActivationEntriesValue(BleAndroidConnectionTimeOutKey);
                }
                // Follows the same conversion rules as the iOS timeout: an unset entry gives 0,
                // and bad text throws each time the property is read.
                return Convert.ToUInt32(bleAndroidConnectionTimeOut);
            }
        }

        public string BleActivationiOSAppLink
        {
            get
            {
                if (string.IsNullOrWhiteSpace(bleActivationiOSAppLink))
                {
                    bleActivationiOSAppLink = GulliverConfiguration.Instance.GetBleActivationEntriesValue(BleActivationiOSAppLinkKey);
                }
                // The link is returned as the stored text, with no check that it is a well-formed
                // URL.
                return bleActivationiOSAppLink;
            }
        }

        public string BleActivationAndroidAppLink
        {
            get
            {
                if (string.IsNullOrWhiteSpace(bleActivationAndroidAppLink))
                {
                    bleActivationAndroidAppLink = GulliverConfiguration.Instance.GetBleActivationEntriesValue(BleActivationAndroidAppLinkKey);
                }
                return bleActivationAndroidAppLink;
            }
        }
    }
}
