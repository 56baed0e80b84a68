/*
 * Holds a tag that carries no value of its own. It shows its name, passes any value through
 * unchanged, and accepts any input in Validate, including null or empty, under either validation
 * type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// Used to validate and display NoValue Device Tags.
    /// </summary>
    /// <remarks>
    /// Displayed in a readonly list, does not not have a value
    /// </remarks>
    public class NoValueDeviceTagInfo : DeviceTagInfo
    {
        /// <summary>
        /// Constructor creates a NoValue Device Tag.
        /// </summary>
        /// <param name="defaultValues">The default value for each device type used by this tag, key is the product type 
        /// of the device, the data member is the default value for that product type</param>
        public NoValueDeviceTagInfo(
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
        /// Returns the name of the tag to display in the UI.
        /// </summary>
        /// <returns>Name value</returns>
        public override string GetDisplayValue(string value)
        {
            // The value is ignored, so every instance shows its Name whatever the message holds.
            return Name;
        }

        /// <summary>
        /// Returns the value that was given to parse
        /// </summary>
        /// <returns>value</returns>
        public override string ParseDisplayValue(string value)
        {
            // No conversion is applied, so the screen's text goes back unchanged, null included.
            return value;
        }

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        /// <returns>empty string</returns>
        public override string Validate(ValidationType validationType, string valueToValidate)
        {
            // Returning an empty string reports success for any input and either validation type.
            return string.Empty;
        }
    }
}
