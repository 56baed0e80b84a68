/*
 * Base exception for firmware errors. It carries a localizable message key, and optional token
 * values, through to the base exception class. Only the inner-exception constructor passes the
 * Soft default severity explicitly. The other constructors leave severity to the base class.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Subclasses forward to these constructors, so the inner-exception form is the one that
    /// applies the Soft default.
    /// </summary>
    [Serializable]
    public class BelridorFirmwareException : BelridorException
    {
        /// <summary>
        /// Default severity of all BelridorFirmwareExceptions
        /// </summary>
        private const ExceptionSeverity defaultSeverity = ExceptionSeverity.Soft;
        #region Constructor
        //Constructor with I18N String         
        public BelridorFirmwareException(I18NStringKey stringKey) : base(stringKey)
        {
        }

        //Constructor with I18N String         
        public BelridorFirmwareException(I18NStringKey stringKey, Exception innerException) : base(stringKey, innerException, BelridorFirmwareException.defaultSeverity)
        {
        }

        //Constructor with I18N String and tokenReplacementValues         
        public BelridorFirmwareException(I18NStringKey stringKey, params object[] tokenReplacementValues) : base(stringKey, tokenReplacementValues)
        {
        }

        /// <summary>
        /// Deserialization constructor. All state is restored by the base class.
        /// </summary>
        [Obsolete]
        protected BelridorFirmwareException(System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
        #endregion Constructor
    }
}
