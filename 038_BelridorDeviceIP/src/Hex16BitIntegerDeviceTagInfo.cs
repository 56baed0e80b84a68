/*
 * Holds a 16-bit number whose wire form is four hex characters and whose display form is decimal,
 * optionally shaped by a custom numeric format. GetDisplayValue and ParseDisplayValue convert
 * between the two forms. Validate checks the wire form for length, hex digits and the network
 * range, and leaves display input to IntegerDeviceTagInfo. That base class owns both sets of
 * limits.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// Used to validate and display hex 16 bit Device Tags.
    /// </summary>
    /// <remarks>
    /// Displayed as a hex integer
    /// </remarks>
    public class Hex16BitIntegerDeviceTagInfo : IntegerDeviceTagInfo
    {
        /// <summary>
        /// Numeric format string applied in GetDisplayValue; when it is null or empty the value is
        /// shown as plain decimal.
        /// </summary>
        private string displayFormat;

        public Hex16BitIntegerDeviceTagInfo(string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, string displayFormat, int minValue, int maxValue, int? networkMinValue, int? networkMaxValue)
            : base(name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, minValue, maxValue, networkMinValue, networkMaxValue)
        {
            this.displayFormat = displayFormat;
        }

        /// <summary>
        /// Passes null network limits and leaves their handling to IntegerDeviceTagInfo.
        /// </summary>
        public Hex16BitIntegerDeviceTagInfo(string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, string displayFormat, int minValue, int maxValue)
            : this(name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat, minValue, maxValue, null, null)
        {
        }

        /// <summary>
        /// Defaults the display range to 0 through 65535, the full span of a 16-bit value.
        /// </summary>
        public Hex16BitIntegerDeviceTagInfo(string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, string displayFormat)
            : this(name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat, 0, 65535, null, null)
        {
        }

        /// <value> Returns the format string should be used when showing the value in the hex format in the UI </value>
        public string DisplayFormat
        {
            get
            {
                return displayFormat;
            }
        }

        /// <summary>
        /// Takes 4 ascii characters representing the hex value, turns it into a decimal and formats it using the display format and returns it.
        /// </summary>
        public override string GetDisplayValue(string value)
        {
            if (string.IsNullOrEmpty(displayFormat))
            {
                // Example: the wire value "01F4" parses as 500 and is shown as "500".
                return uint.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // The format text is spliced into a composite format item and applied to the
                // parsed unsigned value.
                return string.Format(CultureInfo.InvariantCulture, "{0:" + displayFormat + "}", uint.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Returns 4 ascii characters representing the hex value of the input value
        /// </summary>
        public override string ParseDisplayValue(string value)
        {
            // X4 pads to four digits, so "500" becomes "01F4". It is only a minimum width, so
            // 70000 becomes the five-character "11170", which the four-character network check
            // would reject.
            return string.Format(CultureInfo.InvariantCulture, "{0:X4}", uint.Parse(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Validates the input string representing the value.  If the value is valid, an empty string will be
        /// returned, otherwise an error message.
        /// </summary>
        /// <returns>Returns an empty string if the value can be represented as 4 ascii characters representing the 16 bit hex value, otherwise an error message</returns>
        public override string Validate(ValidationType validationType, string valueToValidate)
        {
            if (string.IsNullOrEmpty(valueToValidate))
            {
                return Resources.EmptyStringPassedToValidate;
            }

            if (validationType == ValidationType.Network)
            {
                // Exactly four characters are required, so "1F4" must be sent as "01F4".
                if (valueToValidate.Length != 4)
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValuesLengthIsNotCorrect, valueToValidate);
                }

                uint value;
                // HexNumber accepts upper- or lowercase digits but no "0x" prefix.
                if (!uint.TryParse(valueToValidate, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValuesItNotAValidHexInt, valueToValidate);
                }

                // The range check uses the network limits held by IntegerDeviceTagInfo.
                if ((value < NetworkMinValue) || (NetworkMaxValue < value))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValueIsNotInRange, value, NetworkMinValue, NetworkMaxValue);
                }

                return string.Empty;
            }
            else
            {
                // Display-side values go to IntegerDeviceTagInfo's own checks.
                return base.Validate(validationType, valueToValidate);
            }
        }
    }
}
