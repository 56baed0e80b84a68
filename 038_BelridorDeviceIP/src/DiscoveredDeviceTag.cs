using System;
using System.Globalization;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// This class models a collection of name/value pair tags that were parsed from a DDP discovery string.
    /// </summary>
    public class DiscoveredDeviceTag
    {
        #region Fields

        /// <summary>
        /// The text received from the DDP device for this tag.
        /// </summary>
        private string receivedTagData;

        /// <summary>
        /// Keeps a reference to the device that owns this tag.
        /// </summary>
        private DiscoveredDevice discoveredDevice;

        /// <summary>
        /// Provides additional information about how this tag should be handled.
        /// </summary>
        private DeviceTagInfo deviceTagInfo;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DiscoveredDeviceTag class using the supplied
        /// tag data and the device this tag is owned by.
        /// </summary>
        /// <param name="discoveredDevice">The DiscoveredDevice that owns this tag.</param>
        /// <param name="tagData">The string tag data from the DDP device.</param>
        public DiscoveredDeviceTag(DiscoveredDevice discoveredDevice, string tagData)
        {
            this.discoveredDevice = discoveredDevice;
            this.ParseString(tagData);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the default value of the property. If the device doesn't specify a value, 
        /// this value should be used.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                string defaultValue = this.deviceTagInfo.GetDefaultValue(this.discoveredDevice.DeviceTypeInfo);

                if (this.deviceTagInfo.Name == "IPADDR")
                {
                    //The device address to repeater mapping table uses tag values.  
                    //The defaults will match the actual value *unless* the default value
                    //for a repeater is the same as a processor.  
                    //(e.g. HomeWorks processors can be both 2 and 50)
                    if (defaultValue.EndsWith(".0", StringComparison.Ordinal))
                    {
                        return string.Format(CultureInfo.InvariantCulture, "{0}.{1:G}", defaultValue.Substring(0, defaultValue.LastIndexOf('.')), byte.Parse(this.discoveredDevice.DiscoveredDeviceTags["DEVADDR"].DisplayValue, CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        return defaultValue;
                    }
                }
                else
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the DeviceTagInfo instance that provides more information about how this tag should be handled.
        /// </summary>
        public DeviceTagInfo DeviceTagInfo
        {
            get
            {
                return this.deviceTagInfo;
            }

            set
            {
                this.deviceTagInfo = value;
            }
        }

        /// <summary>
        /// Gets the instance of the device that owns this tag.
        /// </summary>
        public DiscoveredDevice DiscoveredDevice
        {
            get
            {
                return this.discoveredDevice;
            }
        }

        /// <summary>
        /// Gets the the display value converted from the value received from the device.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                string displayedValue = this.DeviceTagInfo.GetDisplayValue(this.networkValue);

                if (this.DeviceTagInfo.Name == "DEVTYPE")
                {
                    return discoveredDevice.DeviceTypeInfo.GetTypeDescription(displayedValue);
                }
                else
                {
                    return displayedValue;
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the tag value was modified after discovery.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this.isDirty;
            }
        }

        /// <summary>
        /// This flag is used to determine whether a tag is writable for a specific product.
        /// The DeviceTagInfo.DevicesThatCanWriteThisTag property provides a list of devices that have writability enabled for that tag.
        /// </summary>
        public bool IsTagWritable
        {
            get
            {
                return this.deviceTagInfo.DevicesThatCanWriteThisTag.Contains(this.discoveredDevice.DeviceTypeInfo);
            }
        }

        /// <summary>
        /// Gets the name of this device tag parsed from the discovered data.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        ///  Gets the string received from the discovered device.
        /// </summary>
        public string ReceivedString
        {
            get
            {
                return this.receivedTagData;
            }
        }

        /// <summary>
        /// Gets string validation error
        /// </summary>
        public string ValidationError
        {
            get
            {
                return this.validationError;
            }
        }

        /// <summary>
        /// Gets the tag value parsed from the string discovered from the device.
        /// </summary>
        public string Value
        {
            get
            {
                return this.networkValue;
            }

            private set
            {
                if (value != this.networkValue)
                {
                    this.networkValue = value;
                    this.isDirty = true;
                }
            }
        }
        #endregion Properties

        #region Fields

        /// <summary>
        /// The name of this tag.
        /// </summary>
        private string name;

        /// <summary>
        /// The actual value received from the bridge on the network.
        /// </summary>
        /// <remarks>
        /// This value shouldn't be shown to the user or be subject to any byte shifting.
        /// For code keyed values, we compare the values received with the ordinal values specified in the set/settable tag info xml.
        /// </remarks>
        private string networkValue;

        /// <summary>
        /// Stores the reasons that validation for this tag failed.
        /// </summary>
        private string validationError;

        /// <summary>
        /// Stores a flag indicating if tag value was modified after object creation.
        /// </summary>
        private bool isDirty = false;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Flags this device tag as clean.
        /// </summary>
        public void MarkClean()
        {
            this.isDirty = false;
        }

        /// <summary>
        /// Flags this device tag as dirty.
        /// </summary>
        public void MarkDirty()
        {
            this.isDirty = true;
        }

        /// <summary>
        /// Stores display value given by user after converting it to network value. Display is always made on GUI as network value, but user get to
        /// see displayed value.
        /// </summary>
        /// <param name="value">Value from user.</param>
        public void StoreDisplayValue(string value)
        {
            this.Value = this.DeviceTagInfo.ParseDisplayValue(value);
        }

        /// <summary>
        /// Validates tag value based on ValidationType given.
        /// </summary>
        /// <param name="validationType">Validation type of tag value.</param>
        public void Validate(ValidationType validationType)
        {
            this.Validate(validationType, this.networkValue);
        }

        /// <summary>
        /// Validates tag value based on ValidationType given.
        /// </summary>
        /// <param name="validationType">Validation type of tag value.</param>
        /// <param name="valueToValidate">Value to validate.</param>
        public void Validate(ValidationType validationType, string valueToValidate)
        {
            this.validationError = this.DeviceTagInfo.Validate(validationType, valueToValidate);
        }
        #endregion Methods

        #region Methods

        /// <summary>
        /// Parses the tag string from the DDP device.
        /// </summary>
        /// <param name="tagString">The string received from the device.</param>
        private void ParseString(string tagString)
        {
            // Strip out the opening '<' if it exists
            int startIndex = 0;
            if (tagString.StartsWith("<", StringComparison.Ordinal))
            {
                startIndex++;
            }

            // Check to see if this tag has a value assigned to it.  If so, it'll have an '=' in it that we need to strip out
            int keyValueSeparator = tagString.IndexOf('=');

            // Strip out the closing '>' if it exists
            int endIndex = tagString.Length - 1;
            if (tagString.EndsWith(">", StringComparison.Ordinal))
            {
                endIndex--;
            }

            receivedTagData = tagString.Substring(startIndex, endIndex - startIndex + 1);

            int tagNameEndIndex = keyValueSeparator - 1;

            if (keyValueSeparator < 0)
            {
                // If there's no value to parse, skip the right trim for the tag name
                tagNameEndIndex = endIndex;
            }

            // Parse out the tagname.  Make sure it's trimmed of any whitespace.
            this.name = tagString.Substring(startIndex, tagNameEndIndex - startIndex + 1).Trim();

            // If there was an '=' in the tag, strip out the tag value.  It shouldn't have any trailing whitespace.
            if (keyValueSeparator >= 0)
            {
                // Parse out the tag value
                this.networkValue = tagString.Substring(keyValueSeparator + 1, endIndex - keyValueSeparator);
            }
        }
        #endregion Methods
    }
}
