/*
 * Firmware exception with a key-only constructor and a key-plus-tokens constructor, both forwarded
 * unchanged to its base class. It adds no state, so it exists to be caught by type.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    [Serializable]
    public class BelridorFirmwareXMLFileNotFoundException : BelridorFirmwareException
    {
        /// <summary>
        /// Deserialization constructor. The base class restores all state.
        /// </summary>
        [Obsolete]
        protected BelridorFirmwareXMLFileNotFoundException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        #region Constructor

        //Constructor with string key
        public BelridorFirmwareXMLFileNotFoundException(I18NStringKey stringKey) : base(stringKey)
        {
        }

        //Constructor with string key and number of tokens
        public BelridorFirmwareXMLFileNotFoundException(I18NStringKey stringKey, params object[] tokenReplacementValues) : base(stringKey, tokenReplacementValues)
        {
        }

        #endregion Constructor
    }
}
