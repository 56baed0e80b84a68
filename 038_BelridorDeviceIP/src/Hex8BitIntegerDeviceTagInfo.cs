/*
 * Holds an 8-bit number whose wire form is two hex characters and whose display form is decimal,
 * optionally shaped by a custom numeric format. GetDisplayValue and ParseDisplayValue convert
 * between the two forms. Validate checks the wire form itself and hands display values to
 * IntegerDeviceTagInfo. The range limits live in that base class: MinValue and MaxValue for
 * display input, and NetworkMinValue and NetworkMaxValue for wire values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// Used to validate and display Hex8 bit device tags
    /// </summary>
    public class Hex8BitIntegerDeviceTagInfo : IntegerDeviceTagInfo
    {
        /// <summary>
        /// Numeric format string applied in GetDisplayValue; when it is null or empty the value is
        /// shown as plain decimal.
        /// </summary>
        private string displayFormat;

        public Hex8BitIntegerDeviceTagInfo(string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, string displayFormat, int minValue, int maxValue, int? networkMinValue, int? networkMaxValue)
            : base(name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, minValue, maxValue, networkMinValue, networkMaxValue)
        {
            this.displayFormat = displayFormat;
        }

        /// <summary>
        /// Passes null network limits and leaves their handling to IntegerDeviceTagInfo.
        /// </summary>
        public Hex8BitIntegerDeviceTagInfo(string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, string displayFormat, int minValue, int maxValue)
            : this(name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat, minValue, maxValue, null, null)
        {
        }

        /// <summary>
        /// Defaults the display range to byte.MinValue through byte.MaxValue, that is 0 to 255.
        /// </summary>
        public Hex8BitIntegerDeviceTagInfo(string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, string displayFormat)
            : this(name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat, byte.MinValue, byte.MaxValue, null, null)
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
        /// Takes hex display value, turns it into a decimal and formats it using the display format and returns it.
        /// </summary>
        public override string GetDisplayValue(string value)
        {
            if (string.IsNullOrEmpty(displayFormat))
            {
                // Example: the wire value "FF" parses as 255 and is shown as "255".
                return uint.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // The format text is spliced into a composite format item, so a format of "D3"
                // turns the wire value "0A" into "010".
                return string.Format(CultureInfo.InvariantCulture, "{0:" + displayFormat + "}", uint.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Parses the display value string and returns it as a string formated to 8 bit hex value
        /// </summary>
        public override string ParseDisplayValue(string value)
        {
            // The display text is read as decimal and written with at least two uppercase hex
            // digits, so "7" becomes "07" and "255" becomes "FF". A value above 255 yields more
            // digits. Text that is not an unsigned decimal makes uint.Parse throw.
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}", uint.Parse(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Validates the input string representing the value.  If the value is valid, an empty string will be
        /// returned, otherwise an error message.
        /// </summary>
        /// <returns>Returns an empty string if the value can be represented as a 2 ascii characters representing hex value of the 8 bit value, otherwise an error message</returns>
        public override string Validate(ValidationType validationType, string valueToValidate)
        {
            if (string.IsNullOrEmpty(valueToValidate))
            {
                return Resources.EmptyStringPassedToValidate;
            }

            if (validationType == ValidationType.Network)
            {
                // Wire values must be exactly two characters, so "F" is rejected even though it is
                // valid hex; it has to be sent as "0F".
                if (valueToValidate.Length != 2)
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValuesLengthIsNotCorrect, valueToValidate);
                }

                uint value;
                // HexNumber accepts upper- or lowercase digits but no "0x" prefix, so "ff" passes
                // and "0xF" fails.
                if (!uint.TryParse(valueToValidate, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValuesItNotAValidHexInt, valueToValidate);
                }

                // The range check uses the network limits held by IntegerDeviceTagInfo, not the
                // display limits.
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
