using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// DatabaseException is a localizable, localized user visible exception.
    /// This contains the I18N ID which can be used reused to provide the complete localized
    /// message to the user.
    /// </summary>
    [Serializable]
    public class DatabaseException : BelridorException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseException"/> class.
        /// </summary>
        /// <param name="stringKey">The localized string key.</param>
        public DatabaseException(I18NStringKey stringKey)
            : base(stringKey)
        {
        }

        /// <summary>
		  /// Initializes a new instance of the <see cref="DatabaseException"/> class.
		  /// </summary>
		  /// <param name="stringKey">The localized string key.</param>
		  /// <param name="severity">The severity of exception.</param>
		  /// <param name="tokenReplacementValues">The token replacement values.</param>
		public DatabaseException(I18NStringKey stringKey, ExceptionSeverity severity, params object[] tokenReplacementValues)
			: base(stringKey, severity, tokenReplacementValues)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseException"/> class.
        /// </summary>
        /// <param name="info">Serialization Information</param>
        /// <param name="context">Streaming Context</param>
        [Obsolete()]
        protected DatabaseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
  
        #endregion
    }
}
