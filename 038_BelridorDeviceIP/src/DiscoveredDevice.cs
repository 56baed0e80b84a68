using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// This class models a DeviceIP device discovered on the network by parsing a broadcasted discovery string.
    /// </summary>
    public class DiscoveredDevice
    {
        #region PrimitiveDefinitions

        /// <summary>
        /// Value indicating that the device is a Processor.
        /// </summary>
        private const string PRODTYPE_CHECK_FOR_PROCESSOR = "Processor";

        /// <summary>
        /// Value indicating that the device is a main repeater.
        /// </summary>
        private const string PRODTYPE_CHECK_FOR_REPEATER = "MainRepeater";

        /// <summary>
        /// Value indicating that the device is a ConnectBridge Processor type.
        /// </summary>
        private const string PRODTYPE_CHECK_FOR_ConnectBridge = "Connect Bridge";

        /// <summary>
        /// Value indicating that the device is main repeater in BOOT mode.
        /// </summary>
        private const string PRODTYPE_CHECK_FOR_REPEATER_BOOT = "MainRepeater-BOOT";

        /// <summary>
        /// Device Class Key
        /// </summary>
        internal const string DEVICE_CLASS_KEY = "DEVCLASS";

        /// <summary>
        /// Firmware Revision Key
        /// </summary>
        public const string FIRMWARE_REVISION_KEY = "CODEVER";

        /// <summary>
        /// Product Type key
        /// </summary>
        public const string PRODUCT_TYPE_KEY = "PRODTYPE";

        #endregion PrimitiveDefinitions

        #region Fields

        /// <summary>
        /// String received from the DDP device, unparsed.
        /// </summary>
        private string receivedData;

        /// <summary>
        /// Holds the DiscoveredDeviceTags discovered with the discovery string.
        /// </summary>
        private Dictionary<string, DiscoveredDeviceTag> discoveredDeviceTags;

        /// <summary>
        /// Stores the DeviceTypeInfo of the discovered device.
        /// </summary>
        private DeviceTypeInfo deviceTypeInfo;

        /// <summary>
        /// The local NIC IP address this receiver received the discovery string through.
        /// </summary>
        private IPAddress localNicIPAddress;

        /// <summary>
        /// The subnet mask of localNicIPAddress
        /// </summary>
        private IPAddress localNicSubnetMask;

        /// <summary>
        /// The default gateway of localNicIPAddress
        /// </summary>
        private IPAddress localNicDefaultGateway;

        /// <summary>
        /// The NIC Preferred DNS address of device.
        /// </summary>
        private IPAddress localNicPreferredDNSAddress;

        /// <summary>
        /// The NIC Alternate DNS address of device.
        /// </summary>
        private IPAddress localNicAlternateDNSAddress;

        /// <summary>
        /// The NIC Project name of device.
        /// </summary>
        private string projectName;

        /// <summary>
        /// If true, indicates the device is operating in Safe Mode Firmware.
        /// </summary>
        private bool isDeviceInSafeMode;

        /// <summary>
        /// MessageType of the discovered device.
        /// </summary>
        private MessageTypes messageType;

        /// <summary>
        /// Holds the DiscoveredDeviceTags discovered with the discovery string that the parser doesn't recognize.
        /// </summary>
        private List<DiscoveredDeviceTag> unrecognizedDeviceTags;

        /// <summary>
        /// Holds error strings.
        /// </summary>
        private StringBuilder validationErrors;

        private const string GATE_ADDR_KEY = "GATEADDR";
        private const string DNS_ADDR_KEY = "DNSADDR";
        private const string ALT_DNS_ADDR_KEY = "ALTDNSADDR";
        private const string PROJECT_NAME = "PROJECT NAME";
        private const string DEVICEINSAFEMODE_KEY = "OPMODE";
        private const string SAFEMODETRUEBITVALUE = "02";

        /// <summary>
        /// Telnet UserName key
        /// </summary>
        public const string TELNETUSERNAME_KEY = "TELNETUSERNAME";

        /// <summary>
        /// Telnet Password key
        /// </summary>
        public const string TELNETPASSWORD_KEY = "TELNETPASSWORD";

        internal System.Version ConnectBridgeVersionSupportsSecureConnection = new System.Version(4, 1, 0);
        internal System.Version ConnectBridgeVersionHasLatestLicense = new System.Version(3, 5, 6);

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DiscoveredDevice class using the data received from a DDP device.
        /// </summary>
        /// <param name="receivedData">Data received from a DDP device.</param>
        public DiscoveredDevice(string receivedData)
        {
            this.receivedData = receivedData;
            ParseString();
            this.validationErrors = new StringBuilder();
        }


        /// <summary>
        /// Initializes a new instance of the DiscoveredDevice class using the specified data received from a DDP device
        /// and the localNicIPAddress the string was received through.
        /// </summary>
        /// <param name="receivedData">Data received from a DDP device.</param>
        /// <param name="localNicIPAddress">The local NIC IP address this string was received through.</param>
        public DiscoveredDevice(string receivedData, IPAddress localNicIPAddress)
            : this(receivedData)
        {
            this.localNicIPAddress = localNicIPAddress;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the discovered device is a Processor
        /// </summary>
        public bool IsProcessor
        {
            get
            {
                bool isProcessor = false;

                if (this.DiscoveredDeviceTags.ContainsKey(DiscoveredDevice.PRODUCT_TYPE_KEY))
                {
                    isProcessor = this.DiscoveredDeviceTags[DiscoveredDevice.PRODUCT_TYPE_KEY].Value.Equals(PRODTYPE_CHECK_FOR_PROCESSOR);
                }

                return isProcessor;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the discovered device is a main repeater.
        /// </summary>
        public bool IsMainRepeater
        {
            get
            {
                bool isRepeater = false;

                if (this.DiscoveredDeviceTags.ContainsKey(DiscoveredDevice.PRODUCT_TYPE_KEY))
                {
                    isRepeater = this.DiscoveredDeviceTags[DiscoveredDevice.PRODUCT_TYPE_KEY].Value.Equals(PRODTYPE_CHECK_FOR_REPEATER) ||
                                 this.DiscoveredDeviceTags[DiscoveredDevice.PRODUCT_TYPE_KEY].Value.Equals(PRODTYPE_CHECK_FOR_REPEATER_BOOT);
                }

                return isRepeater;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the discovered device is a ConnectBridge Processor.
        /// </summary>
        public bool IsConnectBridge
        {
            get
            {
                bool isConnectBridge = false;

                if (this.DiscoveredDeviceTags.ContainsKey(DiscoveredDevice.PRODUCT_TYPE_KEY))
                {
                    isConnectBridge = this.DiscoveredDeviceTags[DiscoveredDevice.PRODUCT_TYPE_KEY].Value.Equals(PRODTYPE_CHECK_FOR_ConnectBridge);
                }

                return isConnectBridge;
            }
        }

        /// <summary>
        /// Gets an instance of DeviceTypeInfo that describes the configuration of the discovered device.
        /// </summary>
        public DeviceTypeInfo DeviceTypeInfo
        {
            get
            {
                return this.deviceTypeInfo;
            }
        }

        /// <summary>
        /// Gets the all tags of discovered device
        /// </summary>
        public Dictionary<string, DiscoveredDeviceTag> DiscoveredDeviceTags
        {
            get
            {
                return this.discoveredDeviceTags;
            }
        }

        /// <summary>
        /// Gets a value indicating whether there are unrecognized device tags
        /// </summary>
        public bool HasUnrecognizedDeviceTags
        {
            get { return unrecognizedDeviceTags != null && unrecognizedDeviceTags.Count > 0; }
        }

        /// <summary>
        ///  Gets the local NIC IP address this receiver is bound to.
        /// </summary>
        public IPAddress LocalNicIPAddress
        {
            get
            {
                return this.localNicIPAddress;
            }
        }

        /// <summary>
        ///  Gets the subnet mask of the local NIC IP address this receiver is bound to.
        /// </summary>
        public IPAddress LocalNicSubnetMask
        {
            get
            {
                if (this.localNicSubnetMask == null && this.localNicIPAddress != null)
                {
                    NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                    foreach (NetworkInterface networkInterface in networkInterfaces)
                    {
                        foreach (UnicastIPAddressInformation ip in networkInterface.GetIPProperties().UnicastAddresses)
                        {
                            if (ip.Address.Equals(localNicIPAddress))
                            {
                                localNicSubnetMask = ip.IPv4Mask;
                                break;
                            }
                        }

                        if (localNicSubnetMask != null)
                        {
                            break;
                        }
                    }
                }

                return this.localNicSubnetMask;
            }
        }

        /// <summary>
        ///  Gets the default gateway provided by the device or of the local NIC this receiver is bound to.
        /// </summary>
        public IPAddress LocalNicDefaultGateway
        {
            get
            {
                foreach (DiscoveredDeviceTag tag in this.discoveredDeviceTags.Values)
                {
                    if (tag.Name == GATE_ADDR_KEY && !string.IsNullOrEmpty(tag.DisplayValue))
                    {
                        localNicDefaultGateway = IPAddress.Parse(tag.DisplayValue);
                    }
                }

                if (localNicDefaultGateway == null || localNicDefaultGateway.Equals(IPAddress.Any))
                {
                    if (this.localNicIPAddress != null)
                    {
                        NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                        foreach (NetworkInterface networkInterface in networkInterfaces)
                        {
                            IPInterfaceProperties ipProperties = networkInterface.GetIPProperties();
                            foreach (UnicastIPAddressInformation ip in ipProperties.UnicastAddresses)
                            {
                                if (ip.Address.Equals(localNicIPAddress) && ipProperties.GatewayAddresses.Count > 0)
                                {
                                    localNicDefaultGateway = ipProperties.GatewayAddresses[0].Address;
                                    break;
                                }
                            }

                            if (localNicDefaultGateway != null && !localNicDefaultGateway.Equals(IPAddress.Any))
                            {
                                break;
                            }
                        }
                    }
                }

                if (localNicDefaultGateway == null || localNicDefaultGateway.Equals(IPAddress.Any))
                {
                    localNicDefaultGateway = IPAddress.Parse("192.168.1.1");
                }

                return this.localNicDefaultGateway;
            }
        }

        /// <summary>
        ///  Gets the DNS IP address provided by the device.
        /// </summary>
        public IPAddress LocalNicPreferredDNSAddress
        {
            get
            {
                foreach (DiscoveredDeviceTag tag in this.discoveredDeviceTags.Values)
                {
                    if (tag.Name == DNS_ADDR_KEY && !string.IsNullOrEmpty(tag.DisplayValue))
                    {
                        localNicPreferredDNSAddress = IPAddress.Parse(tag.DisplayValue);
                    }
                }

                return localNicPreferredDNSAddress;
            }
        }

        /// <summary>
        ///  Gets the DNS IP address provided by the device.
        /// </summary>
        public IPAddress LocalNicAlternateDnsAddress
        {
            get
            {
                foreach (DiscoveredDeviceTag tag in this.discoveredDeviceTags.Values)
                {
                    if (tag.Name == ALT_DNS_ADDR_KEY && !string.IsNullOrEmpty(tag.DisplayValue))
                    {
                        localNicAlternateDNSAddress = IPAddress.Parse(tag.DisplayValue);
                    }
                }

                return localNicAlternateDNSAddress;
            }
        }

        /// <summary>
        ///  Gets the project name this receiver is bound to.
        /// </summary>
        public string LocalNicProjectName
        {
            get
            {
                foreach (DiscoveredDeviceTag tag in this.discoveredDeviceTags.Values)
                {
                    if (tag.Name == PROJECT_NAME)
                    {
                        projectName = tag.DisplayValue;
                    }
                }

                return projectName;
            }
        }

        /// <summary>
        /// Gets the message type.
        /// </summary>
        public MessageTypes MessageType
        {
            get
            {
                if (messageType == MessageTypes.None)
                {
                    switch (int.Parse(this.discoveredDeviceTags["BELRIDOR"].Value, CultureInfo.InvariantCulture))
                    {
                        case 1:
                            {
                                messageType = MessageTypes.Discovery;
                                break;
                            }

                        case 2:
                            {
                                messageType = MessageTypes.DiscoveryResponse;
                                break;
                            }

                        case 3:
                            {
                                messageType = MessageTypes.SetCommand;
                                break;
                            }

                        case 4:
                            {
                                messageType = MessageTypes.SetResponse;
                                break;
                            }

                        default:
                            {
                                break;
                            }
                    }
                }

                return messageType;
            }
        }

        /// <summary>
        /// Gets the string received from the discovered device.
        /// </summary>
        public string ReceivedDataString
        {
            get
            {
                return this.receivedData;
            }
        }

        /// <summary>
        /// Gets the collection of unrecognized tags that were discovered with the discovered device
        /// </summary>
        public List<DiscoveredDeviceTag> UnrecognizedDeviceTags
        {
            get
            {
                if (unrecognizedDeviceTags == null)
                {
                    unrecognizedDeviceTags = new List<DiscoveredDeviceTag>();
                }

                return unrecognizedDeviceTags;
            }
        }

        /// <summary>
        /// Gets the errors generated during validation
        /// </summary>
        public string ValidationErrors
        {
            get { return validationErrors.ToString(); }
        }

        /// <summary>
        /// Gets a value indicating whether the device is operating in safe mode.
        /// </summary>
        public bool IsDeviceInSafeMode
        {
            get
            {
                foreach (DiscoveredDeviceTag tag in this.discoveredDeviceTags.Values)
                {
                    if (tag.Name.Equals(DEVICEINSAFEMODE_KEY))
                    {
                        this.isDeviceInSafeMode = tag.Value.Equals(SAFEMODETRUEBITVALUE);
                        break;
                    }
                }

                return this.isDeviceInSafeMode;
            }
        }

        /// <summary>
        /// Gets a value indicating device class
        /// </summary>
        public uint DeviceClass
        {
            get
            {
                uint deviceClassValue = 0U;

                if (this.DiscoveredDeviceTags.ContainsKey(DEVICE_CLASS_KEY))
                {
                    //Need to convert Hex String to integer
                    uint.TryParse(this.DiscoveredDeviceTags[DEVICE_CLASS_KEY].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out deviceClassValue);
                }
                return deviceClassValue;
            }
        }

        /// <summary>
        /// The username used to connect to the Connect.
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// The password used to connect to the Connect.
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Gets the firmware version of the device.
        /// </summary>
        public System.Version OSVersion
        {
            get
            {
                System.Version osVersion;
                string firmwareRevision = discoveredDeviceTags[DiscoveredDevice.FIRMWARE_REVISION_KEY].Value;
                bool isSuccess = System.Version.TryParse(firmwareRevision, out osVersion);
                if (!isSuccess)
                {
                    osVersion = GetNormalisedVersion(firmwareRevision);
                }
                return osVersion;
            }
        }

        public bool IsSecureConnectionSupported
        {
            get
            {
                return IsConnectBridge && OSVersion >= ConnectBridgeVersionSupportsSecureConnection;
            }
        }

        public bool IsConnectBridgeLicenseUpdateRequired
        {
            get
            {
                return IsConnectBridge && OSVersion < ConnectBridgeVersionHasLatestLicense;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Add validation error.
        /// </summary>
        /// <param name="validationError">Validation error to be appended to errors.</param>
        public void AddValidationError(string validationError)
        {
            this.validationErrors.AppendLine(validationError);
        }

        /// <summary>
        /// Calculate device type.
        /// </summary>
        public void CalculateDeviceType()
        {
            string productFamily = this.discoveredDeviceTags["PRODFAM"].DisplayValue;
            string productType = this.discoveredDeviceTags[DiscoveredDevice.PRODUCT_TYPE_KEY].DisplayValue;
            foreach (DeviceTypeInfo deviceTypeInfo in DeviceInfo.DeviceTypeInfos.Values)
            {
                if (deviceTypeInfo.ProductFamily == productFamily &&
                    deviceTypeInfo.ProductType == productType)
                {
                    this.deviceTypeInfo = deviceTypeInfo;
                    return;
                }
            }

            this.AddValidationError(string.Format(CultureInfo.InvariantCulture, Resources.UnknownProductFamilyAndTypeCombination, productFamily, productType));
        }

        /// <summary>
        /// Clears validation errors
        /// </summary>
        public void ClearValidationErrors()
        {
            this.validationErrors = new StringBuilder();
        }

        /// <summary>
        /// Compares if discovery messages are from the same device.
        /// </summary>
        /// <param name="obj">Object to compare</param>
        /// <returns>True if same.</returns>
        public override bool Equals(object obj)
        {
            bool isEqual = false;
            if (obj is DiscoveredDevice)
            {
                DiscoveredDevice other = obj as DiscoveredDevice;

                if (other.DiscoveredDeviceTags.ContainsKey("MACADDR") && this.DiscoveredDeviceTags.ContainsKey("MACADDR") && other.DiscoveredDeviceTags["MACADDR"] != null && this.DiscoveredDeviceTags["MACADDR"] != null && other.DiscoveredDeviceTags["MACADDR"].Value != null && object.Equals(other.localNicIPAddress, this.localNicIPAddress) && other.DiscoveredDeviceTags["MACADDR"].Value.Equals(this.DiscoveredDeviceTags["MACADDR"].Value))
                {
                    isEqual = true;
                }
            }

            return isEqual;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            int hash = 13;

            if (this.DiscoveredDeviceTags.ContainsKey("MACADDR") && this.DiscoveredDeviceTags["MACADDR"] != null)
            {
                hash = (hash * 7) + this.DiscoveredDeviceTags["MACADDR"].Value.GetHashCode();
            }

            if (this.localNicIPAddress != null)
            {
                hash = (hash * 7) + this.localNicIPAddress.GetHashCode();
            }

            return hash;
        }

        public void CopyValuesFrom(Dictionary<string, DiscoveredDeviceTag> discoveredDeviceTag)
        {
            foreach (KeyValuePair<string, DiscoveredDeviceTag> kvp in discoveredDeviceTag)
            {
                if (this.DiscoveredDeviceTags.ContainsKey(kvp.Key))
                {
                    this.DiscoveredDeviceTags[kvp.Key] = kvp.Value;
                }
            }
        }

        public void SetConnectUserCredential(string loginId, string password)
        {
            this.UserId = loginId;
            this.Password = password;
        }

        /// <summary>
        /// Parses the data string into a collection of DiscoveredDeviceTags.
        /// </summary>
        private void ParseString()
        {
            this.discoveredDeviceTags = new Dictionary<string, DiscoveredDeviceTag>();

            foreach (string data in this.receivedData.Split('>'))
            {
                if (!string.IsNullOrEmpty(data))
                {
                    DiscoveredDeviceTag tag = new DiscoveredDeviceTag(this, data);
                    this.discoveredDeviceTags.Add(tag.Name, tag);
                }
            }
        }

        private System.Version GetNormalisedVersion(string firmwareRevision)
        {
            System.Version normalisedVersion = new System.Version();
            if (!string.IsNullOrWhiteSpace(firmwareRevision))
            {
                var splittedRevison = firmwareRevision.Split('.');
                var versionBuilder = new StringBuilder();
                for (int i = 0; i < splittedRevison.Length; i++)
                {
                    if (!string.IsNullOrEmpty(versionBuilder.ToString()))
                    {
                        versionBuilder.Append('.');
                    }
                    uint revision = 0U;
                    if (!uint.TryParse(splittedRevison[i], out revision))
                    {
                        bool hasDigit = false;
                        foreach (char ch in splittedRevison[i].ToCharArray())
                        {
                            if (!char.IsNumber(ch))
                            {
                                break;
                            }

                            versionBuilder.Append(ch);
                            hasDigit = true;
                        }

                        if (!hasDigit)
                        {
                            versionBuilder.Append('0');
                        }
                    }
                    else
                    {
                        versionBuilder.Append(splittedRevison[i]);
                    }
                }

                bool isNormalised = System.Version.TryParse(versionBuilder.ToString(), out normalisedVersion);
                if (!isNormalised)
                {
                    normalisedVersion = new System.Version();
                }
            }
            return normalisedVersion;
        }
        #endregion Methods
    }
}
