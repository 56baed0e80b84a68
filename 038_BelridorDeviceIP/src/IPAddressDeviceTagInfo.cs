/*
 * Holds an IPv4 address written as four period-separated decimal segments. GetDisplayValue
 * rewrites each segment in plain decimal, and ParseDisplayValue passes display text through
 * unchanged. Validate applies the same rule to wire and display values alike, since both share one
 * text form: four segments, each from 0 to 255.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// Used to validate and display IP address Device Tags.
    /// </summary>
    /// <remarks>
    /// Displayed as an IP address using decimal numbers with periods.
    /// </remarks>
    public class IPAddressDeviceTagInfo : DeviceTagInfo
    {
        /// <summary>
        /// Constructor creates an IP Address Device Tag.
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
        public IPAddressDeviceTagInfo(
            string name,
            Dictionary<DeviceTypeInfo, string> defaultValues,
            string description,
            ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag,
            ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag,
            MessageTypes messagesThatThisTagIsUsedIn,
            MessageTypes messagesThatRequireThisTag,
            bool showThisTagInTheGrid)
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
        }

        /// <summary>
        /// Takes an IP Address with its segments separated by periods and returns it with each segment
        /// written as a decimal number.
        /// </summary>
        public override string GetDisplayValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // Only the first four segments are read, so this depends on the four-segment shape
            // that Validate enforces; any extra segments are ignored.
            string[] segments = value.Split('.');

            return string.Format(CultureInfo.InvariantCulture, "{0:G}.{1:G}.{2:G}.{3:G}",
                                    Convert.ToByte(segments[0], CultureInfo.InvariantCulture),
                                    Convert.ToByte(segments[1], CultureInfo.InvariantCulture),
                                    Convert.ToByte(segments[2], CultureInfo.InvariantCulture),
                                    Convert.ToByte(segments[3], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns the given IP Address string unchanged.
        /// </summary>
        /// <returns>value</returns>
        public override string ParseDisplayValue(string value)
        {
            // Display text already has the wire form, so nothing is converted.
            return value;
        }

        /// <summary>
        /// Validates the input string representing the value.  If the value is valid, an empty string will be
        /// returned, otherwise an error message.
        /// </summary>
        /// <returns>Returns an empty string if the value can be represented as a IP Address, otherwise an error message</returns>
        public override string Validate(ValidationType validationType, string valueToValidate)
        {
            if (string.IsNullOrEmpty(valueToValidate))
            {
                return Resources.EmptyStringPassedToValidate;   
            }

            // Split keeps empty entries. "10..0.1" still has four segments and fails on the empty
            // one below, while a trailing period produces a fifth segment.
            string[] segments = valueToValidate.Split('.');

            if (segments.Length != 4)
            {
                return string.Format(CultureInfo.InvariantCulture, Resources.ValueDoesNotHaveRightNumberOfSegments, valueToValidate);
            }

            foreach (string stringValue in segments)
            {
                byte value;
                if (!byte.TryParse(stringValue, out value))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValueIsNotAValidOctetValue, stringValue);
                }
            }

            return string.Empty;
        }
    }
}
