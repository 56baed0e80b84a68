/*
 * Attribute for enum fields only, per AttributeUsage, that attaches one float; the constructor
 * sets it, and the private setter keeps Value read-only after that.
 */
using System;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// EnumValueInformationAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumValueInformationAttribute : Attribute
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumValueInformationAttribute"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public EnumValueInformationAttribute(float value)
        {
            Value = value;
        }
        #endregion
        #region Property
        /// <summary>
        /// Gets the value.
        /// </summary>
        public float Value { get; private set; }
        #endregion
    }
}
