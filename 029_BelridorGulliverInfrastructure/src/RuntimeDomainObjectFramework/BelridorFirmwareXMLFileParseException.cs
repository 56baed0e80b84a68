/*
 * Firmware exception that takes a message key alone, with token values, or with an inner
 * exception. Each constructor forwards unchanged to the base class, and no state is added.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// The inner-exception form goes through the base's key-and-exception constructor, which
    /// attaches the Soft default severity.
    /// </summary>
    [Serializable]
    public class BelridorFirmwareXMLFileParseException : BelridorFirmwareException
    {
        /// <summary>
        /// Deserialization constructor that leaves everything to the base class.
        /// </summary>
        [Obsolete]
        protected BelridorFirmwareXMLFileParseException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        #region Constructor

        //Constructor with string key
        public BelridorFirmwareXMLFileParseException(I18NStringKey stringKey) : base(stringKey)
        {
        }

        //Constructor with Inner exception
        public BelridorFirmwareXMLFileParseException(I18NStringKey stringKey, Exception innerException) : base(stringKey, innerException)
        {
        }

        //Constructor with string key and number of tokens
        public BelridorFirmwareXMLFileParseException(I18NStringKey stringKey, params object[] tokenReplacementValues) : base(stringKey, tokenReplacementValues)
        {
        }

        #endregion Constructor
    }
}
