/*
 * Describes one kind of device by product family, product type and description, and keeps an
 * optional table of descriptions for specific values. AddTypeTranslationEntry fills that table.
 * GetTypeDescription reads it, falls back to the general description when a value has no entry,
 * and then formats the chosen description together with the value.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// Retains information about the types of devices
    /// </summary>
    public class DeviceTypeInfo
    {
        #region Fields

        // If a tag has a limited number of values to which it can be set and we want the
        // user to know what that value really means, each value can have an associated
        // translation entry.
        private Dictionary<string, string> typeTranslationDictionary = new Dictionary<string, string>();

        private string description;
        private string productFamily;
        private string productType;
        private string typeName;

        #endregion

        public DeviceTypeInfo(string productFamily, string productType, string description)
        {
            this.productFamily = productFamily;
            this.productType = productType;
            this.description = description;
            // The name is a plain concatenation with no separator, so family "AB" with type "12"
            // gives "AB12", the same as "A" with "B12".
            this.typeName = productFamily + productType;
            // Replaces the dictionary made by the field initializer, so every instance starts with
            // an empty table.
            typeTranslationDictionary = new Dictionary<string, string>();
        }

        /// <value> Gets the description of the type </value>
        public string Description
        {
            get
            {
                return this.description;
            }
        }

        /// <value> Gets the product family of the type </value>
        public string ProductFamily
        {
            get
            {
                return this.productFamily;
            }
        }

        /// <value> Gets the product type of the type </value>
        public string ProductType
        {
            get
            {
                return this.productType;
            }
        }

        /// <value> Gets the name of the type </value>
        public string TypeName
        {
            get
            {
                return this.typeName;
            }
        }

        /// <summary>
        /// Adds an entry to the type translation dictionary
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="translationDescription">The descrption of value</param>
        public void AddTypeTranslationEntry(string value, string translationDescription)
        {
            // Dictionary.Add throws on a value that is already present or on a null value, so each
            // value can be translated only once.
            typeTranslationDictionary.Add(value, translationDescription);
        }

        /// <summary>
        /// Returns the description, number, and given value
        /// </summary>
        /// <param name="value">The value to describe</param>
        /// <returns>The description value</returns>
        public string GetTypeDescription(string value)
        {
            string theDescription;

            // A null value makes ContainsKey throw. A value without an entry uses the type's own
            // description instead.
            if (typeTranslationDictionary.ContainsKey(value))
            {
                theDescription = typeTranslationDictionary[value];
            }
            else
            {
                theDescription = this.description;
            }

            // The chosen description fills the first placeholder of the resource format and the
            // value fills the second.
            return string.Format(CultureInfo.InvariantCulture, Resources.TypeDescriptionFormat, theDescription, value);
        }
    }
}
