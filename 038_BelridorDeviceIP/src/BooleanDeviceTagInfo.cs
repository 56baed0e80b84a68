/*
 * Holds a flag sent on the wire as the single character "0" or "1" and shown on screen as the
 * resource true and false strings. GetDisplayValue maps the wire character to text, and
 * ParseDisplayValue turns display text back into "0" or "1". Validate checks whichever form the
 * validation type names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// Used to validate and display Boolean Device Tags. Values are "True" and "False".
    /// </summary>
    /// <remarks>
    /// Displayed as a either a checkbox with the description of the tag, or no checkbox and the value is TRUE or FALSE
    /// </remarks>
    public class BooleanDeviceTagInfo : DeviceTagInfo
    {
        public BooleanDeviceTagInfo(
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
        /// Takes the value in the message and returns it to display in the UI.
        /// </summary>
        /// <returns>The false string if the value is "0", otherwise the true string</returns>
        public override string GetDisplayValue(string value)
        {
            // Only "0" reads as false. "1", any other text and null all show the true string.
            if (value == "0")
            {
                return Resources.FalseString;
            }
            else
            {
                return Resources.TrueString;
            }
        }

        /// <summary>
        /// Returns a string that represents the unsigned int that can be written to the logic part of the device.
        /// </summary>
        public override string ParseDisplayValue(string value)
        {
            // bool.Parse ignores case and surrounding whitespace, so "true" and " False " both
            // convert. Any other text throws.
            if (bool.Parse(value))
            {
                return "1";
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// Validates the input string representing the value.  If the value is valid, an empty string will be
        /// returned, otherwise an error message.
        /// </summary>
        /// <returns>Returns an empty string if the value can be represented as a boolean:  "False" or "True", otherwise an error message</returns>
        public override string Validate(ValidationType validationType, string valueToValidate)
        {
            if (string.IsNullOrEmpty(valueToValidate))
            {
                return Resources.EmptyStringPassedToValidate;
            }

            if (validationType == ValidationType.Network)
            {
                // Wire values must be exactly one character, so "01" is rejected before the digit
                // check.
                if (valueToValidate.Length != 1)
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValuesLengthIsNotCorrect, valueToValidate);
                }

                // Only the two digits are accepted, so "2" or "T" fail even though they are one
                // character long.
                if ((valueToValidate != "0") && (valueToValidate != "1"))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValueIsNotAValidBooleanValue, valueToValidate);
                }

                return string.Empty;
            }
            else
            {
                bool value;

                // Display values must be something bool.TryParse accepts, such as "True" or
                // "false"; "1" and "0" are rejected on this side.
                if (!bool.TryParse(valueToValidate, out value))
                {
                    return string.Format(CultureInfo.InvariantCulture, Resources.ValueIsNotAValidBooleanValue, valueToValidate);
                }

                return string.Empty;
            }
        }
    }
}
