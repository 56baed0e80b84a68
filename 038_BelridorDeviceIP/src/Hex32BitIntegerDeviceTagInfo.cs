/*
 * Holds a 32-bit number whose wire form is eight hex characters, shown in decimal or through a
 * custom numeric format. Unlike the 8- and 16-bit tags, it derives from DeviceTagInfo directly and
 * keeps its own unsigned limits. Validate applies those limits both to the wire form and to
 * decimal display input. GetDisplayValue and ParseDisplayValue convert between the two forms and
 * throw on text they cannot parse.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// Used to validate and display hex 32 bit Device Tags.
    /// </summary>
    /// <remarks>
    /// Displayed as a hex integer, used for firmware version numbers  where the major, minor, are 8bits and
    /// the revision is 16 bits.
    /// </remarks>    
    public class Hex32BitIntegerDeviceTagInfo : DeviceTagInfo
    {
        #region Fields

        /// <summary>
        /// Numeric format string applied in GetDisplayValue; when it is null or empty the value is
        /// shown as plain decimal.
        /// </summary>
        private string displayFormat;
        /// <summary>
        /// Inclusive bounds, used alike for wire and display values in Validate.
        /// </summary>
        private uint minValue;
        private uint maxValue;

        #endregion

        #region Constructors

        public Hex32BitIntegerDeviceTagInfo(string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, string displayFormat, uint minValue, uint maxValue)
            : base(name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid)
        {
            this.displayFormat = displayFormat;
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        /// <summary>
        /// Defaults to the full uint range, so in that case only the length and parse checks can
        /// fail.
        /// </summary>
        public Hex32BitIntegerDeviceTagInfo(string name, Dictionary<DeviceTypeInfo, string> defaultValues, string description, ReadOnlyCollection<DeviceTypeInfo> devicesThatUseThisTag, ReadOnlyCollection<DeviceTypeInfo> devicesThatCanWriteThisTag, MessageTypes messagesThatThisTagIsUsedIn, MessageTypes messagesThatRequireThisTag, bool showThisTagInTheGrid, string displayFormat)
            : this(name, defaultValues, description, devicesThatUseThisTag, devicesThatCanWriteThisTag, messagesThatThisTagIsUsedIn, messagesThatRequireThisTag, showThisTagInTheGrid, displayFormat, uint.MinValue, uint.MaxValue)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the format that is used when showing the value on the hex format in the UI.
        /// </summary>
        /// <returns>The format</returns>
        public string DisplayFormat
        {
            get
            {
                return displayFormat;
            }
        }

        /// <summary>
        /// Returns the minimum value that can be used when saving and validating the value.
        /// </summary>
        /// <returns>Minimum value</returns>
        public uint MinValue
        {
            get
            {
                return this.minValue;
            }
        }

        /// <summary>
        /// Returns the maximum value that can be used when saving and validating the value.
        /// </summary>
        /// <returns>Maximum value</returns>
        public uint MaxValue
        {
            get
            {
                return this.maxValue;
            }
        }

        /// <summary>
        /// Takes 8 ascii characters representing the hex value, turns it into a decimal and formats it using the display format and returns it.
        /// </summary>
        public override string GetDisplayValue(string value)
        {
            if (string.IsNullOrEmpty(displayFormat))
            {
                // Example: the wire value "0102000A" parses as 16908298 and is shown as
                // "16908298".
                return uint.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // The format text is spliced into a composite format item and applied to the whole
                // parsed 32-bit value.
                return string.Format(CultureInfo.InvariantCulture, "{0:" + displayFormat + "}", uint.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Converts the value string to 8 ascii characters representing the hex value of the input value
        /// </summary>
        /// <returns>8-character hex value</returns>
        public override string ParseDisplayValue(string value)
        {
            // Decimal text becomes eight uppercase hex digits, so "16908298" becomes "0102000A"
            // and "1" becomes "00000001". Every uint fits in eight hex digits, so the result is
            // always exactly eight characters long.
            return string.Format(CultureInfo.InvariantCulture, "{0:X8}", uint.Parse(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Validates the input string representing the value.  If the value is valid, an empty string will be
        /// returned, otherwise an error message.
        /// </summary>
        /// <returns>Returns an empty string if the value can be represented as 8 ascii characters representing the 32 bit hex value, otherwise an error message</returns>
        public override string Validate(ValidationType validationType, string valueToValidate)
        {
            if (string.IsNullOrEmpty(valueToValidate))
            {
                return Resources.EmptyStringPassedToValidate;
            }

            if (validationType == ValidationType.Network)
            {
                // Exactly eight characters are required, so "1" must be sent as "00000001".
                if (valueToValidate.Length != 8)
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValuesLengthIsNotCorrect, valueToValidate);
                }

                uint value;
                // HexNumber accepts upper- or lowercase digits but no "0x" prefix. Eight hex
                // digits can never overflow a uint.
                if (!uint.TryParse(valueToValidate, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValuesItNotAValidHexInt, valueToValidate);
                }

                // The same bounds serve both branches; the wire value is compared after conversion
                // from hex.
                if ((value < MinValue) || (MaxValue < value))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValueIsNotInRange, value, MinValue, MaxValue);
                }

                return string.Empty;
            }
            else
            {
                uint value;
                // This overload parses with the current culture and integer style. A negative
                // number or one above uint.MaxValue fails here, before the range check.
                if (!uint.TryParse(valueToValidate, out value))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValueIsNotAValidUnsignedInt, valueToValidate);
                }

                if ((value < MinValue) || (MaxValue < value))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValueIsNotInRange, value, MinValue, MaxValue);
                }

                return string.Empty;
            }
        }

        #endregion
    }
}
