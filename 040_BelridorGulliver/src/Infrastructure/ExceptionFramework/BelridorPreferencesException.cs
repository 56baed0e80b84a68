/*
 * Preferences exception built only from an i18n key, so Message resolves the key through the base
 * class on each read. The key-only constructor leaves severity and layer Unknown, while the
 * constructor taking an inner exception sets ApplicationFatal and keeps the layer Unknown. Both
 * take the current UI culture as the locale through the base chain. The serialization constructor
 * restores only the base fields: logged flag, severity and layer.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// BelridorPreferencesException is defined for the Application layer
    /// whenever there is an error while retrieveing values from preferences file. 
    /// </summary>
    [Serializable]
    public class BelridorPreferencesException : BelridorException, ISerializable
    {
        private const ExceptionSeverity defaultSeverity = ExceptionSeverity.ApplicationFatal;
        #region Constructors

        /// <summary>
        /// A constructor which takes the string id as a input
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        public BelridorPreferencesException(I18NStringKey stringKey) : base(stringKey)
        {
        }

        /// <summary>
        /// A constructor which takes the string id and the inner exception as inputs.
        /// </summary>
        /// <param name="stringKey">i18n string key</param>
        /// <param name="innerException">Exception causing this exception</param>
        /// <remarks> 
        /// By default the severity of an ldm preferences exception
        /// will be fatal
        /// </remarks>
        public BelridorPreferencesException(I18NStringKey stringKey, Exception innerException) : base(stringKey, innerException, ExceptionSeverity.ApplicationFatal)
        {
        }

        /// <summary>
        /// A constructor to intitialize members from the serialization deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [Obsolete]
        protected BelridorPreferencesException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

    }
}
