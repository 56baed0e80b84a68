/*
 * Holds a tag limited to a fixed list of values, each paired with a description for a drop-down.
 * Values are kept as decimal strings in one dictionary, and descriptions in a reverse dictionary
 * built at construction. The wire form is hex, so GetDisplayValue, ParseDisplayValue and Validate
 * convert through a number to reach the decimal keys. Both dictionaries are exposed as live
 * objects. Later edits to the forward dictionary are not carried into the reverse one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// Used to validate and display Enumerated Device Tags.  
    /// </summary>
    /// <remarks>
    /// Displayed as drop down menus
    /// </remarks>
    public class EnumeratedValueDeviceTagInfo : DeviceTagInfo
    {
        #region Fields

        /// <summary>
        /// Built once in the constructor. ParseDisplayValue and display-side Validate use it to go
        /// from a chosen description back to its value.
        /// </summary>
        private Dictionary<string, string> descriptionValueDictionary; // Mapping from Descriptions to values
        /// <summary>
        /// The dictionary passed to the constructor, stored by reference. Keys must be canonical
        /// decimal text such as "10", because lookups build their keys with uint.ToString.
        /// </summary>
        private Dictionary<string, string> valueDescriptionDictionary; // Mapping from values to descriptions

        #endregion

       /// <summary>
        /// Constructor creates a EnumeratedValue Device Tag.
        /// </summary>
        /// <param name="name">The name of this tag</param>
        /// <param name="defaultValues">The default value for each device type used by this tag, key is the product type of the device, the 
        /// data member is the default value for that product type</param>
        /// <param name="description">The description of this tag</param>
        /// <param name="devicesThatUseThisTag">A collection of the devices that use this tag</param>
        /// <param name="devicesThatCanWriteThisTag">A collection of the devices that use this tag and can write values to it.  
        /// If a subset of the DevicesThatUseThisTag, devices that do not have a value in this collection will put this tag in a READ_ONLY state.</param>
        /// <param name="messagesThatThisTagIsUsedIn">The types of messages this tag is used in</param>
        /// <param name="messagesThatRequireThisTag">The types of messages in which if this tag is used, then the tag is required, Message.IsMessageValid will return false unless one of these tags is in the Message.</param>
        /// <param name="showThisTagInTheGrid">If true will show this tag in the property grid.</param>
        /// <param name="valueDescriptionDictionary">Mapping between values and descriptions</param>
        public EnumeratedValueDeviceTagInfo(
            string name,
            Dictionary<DeviceTypeInfo, string> defaultValues,
            string description,
            ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag,
            ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag,
            MessageTypes messagesThatThisTagIsUsedIn,
            MessageTypes messagesThatRequireThisTag,
            bool showThisTagInTheGrid,
            Dictionary<string, string> valueDescriptionDictionary)
            : base(
                name,
                defaultValues,
                description,
                devicesThatUseThisTag,
                devicesThatCanWriteThisTag,
                messagesThatThisTagIsUsedIn,
                messagesThatRequireThisTag,
                showThisTagInTheGrid)
        {
            this.valueDescriptionDictionary = valueDescriptionDictionary;
            // The reverse dictionary uses the default comparer, so description lookups are
            // case-sensitive.
            descriptionValueDictionary = new Dictionary<string, string>();

            foreach (string key in valueDescriptionDictionary.Keys)
            {
                // Descriptions become keys, so two values that share a description make Add throw
                // and construction fails.
                descriptionValueDictionary.Add(valueDescriptionDictionary[key], key);
            }
        }

        /// <value> Gets the desciption value dictionary </value>
        public Dictionary<string, string> DescriptionValueDictionary
        {
            get
            {
                return descriptionValueDictionary;
            }
        }

        /// <value> Gets the value of the description </value>
        public Dictionary<string, string> ValueDescriptionDictionary
        {
            get
            {
                return valueDescriptionDictionary;
            }
        }

        /// <summary>
        /// Takes the value in the message and returns it to display in the UI.
        /// </summary>
        /// <returns>The description of the value</returns>
        public override string GetDisplayValue(string value)
        {
            // Example: the wire value "000A" parses as 10, and the key "10" yields its
            // description. A value that is not in the list throws KeyNotFoundException.
            return valueDescriptionDictionary[uint.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)];
        }

        /// <summary>
        /// Returns a string containing the 4 ascii character hex representation of the unsigned int
        /// </summary>
        /// <returns>unsigned int as hex</returns>
        public override string ParseDisplayValue(string value)
        {
            // The conversion runs from description to decimal key to four hex digits, so a
            // description mapped to "10" becomes "000A". An unknown description throws
            // KeyNotFoundException.
            return string.Format(CultureInfo.InvariantCulture, "{0:X4}", uint.Parse(descriptionValueDictionary[value], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Validates the input string representing the value.  If the value is valid, an empty string will be
        /// returned, otherwise an error message.
        /// </summary>
        /// <returns>Returns an empty string if the value can be represented as 1 throuugh 4 ascii characters representing the hex value, otherwise an error message</returns>
        public override string Validate(ValidationType validationType, string valueToValidate)
        {
            if (string.IsNullOrEmpty(valueToValidate))
            {
                return Resources.EmptyStringPassedToValidate;
            }

            if (validationType == ValidationType.Network)
            {
                // One to four hex characters are allowed, so "A" and "000A" both name the value
                // 10.
                if ((valueToValidate.Length < 1) || (valueToValidate.Length > 4))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValuesLengthIsNotCorrect, valueToValidate);
                }

                uint value;
                if (!uint.TryParse(valueToValidate, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValuesItNotAValidHexInt, valueToValidate);
                }

                // Parsing and then formatting as decimal drops leading zeros, so "000A" is looked
                // up as "10" and matches only a key written that way.
                if (!valueDescriptionDictionary.ContainsKey(value.ToString(CultureInfo.InvariantCulture)))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValueIsNotInListEnumeratedValues, valueToValidate);
                }
            }
            else
            {
                // Display values are descriptions and must match one exactly, including case.
                if (!descriptionValueDictionary.ContainsKey(valueToValidate))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValueIsNotInListEnumeratedValues, valueToValidate);
                }
            }

            return string.Empty;
        }
    }
}
