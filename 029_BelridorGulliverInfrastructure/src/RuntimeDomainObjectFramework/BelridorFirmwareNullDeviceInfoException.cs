/*
 * Firmware exception built from a message key alone. It adds no state to its base class, so it
 * exists to be caught by type.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    [Serializable]
    public class BelridorFirmwareNullDeviceInfoException : BelridorFirmwareException
    {
        #region Constructor
        //Constructor with string key
        public BelridorFirmwareNullDeviceInfoException(I18NStringKey stringKey) : base(stringKey)
        {
        }

        /// <summary>
        /// Deserialization constructor that passes straight to the base class.
        /// </summary>
        [Obsolete]
        protected BelridorFirmwareNullDeviceInfoException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        #endregion Constructor
    }
}
