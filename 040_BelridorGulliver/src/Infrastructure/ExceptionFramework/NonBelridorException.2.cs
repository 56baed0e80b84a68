/*
 * Exception that mirrors BelridorException's constructor set and forwards every argument to it, but
 * supplies ApplicationFatal wherever a constructor gets a layer or an inner exception without a
 * severity. Only the key-only and key-with-tokens constructors leave severity Unknown, and an
 * explicit severity always passes through. Messages come from the key and tokens when Message is
 * read, or from the plain text for the message-and-inner-exception constructor. Serialization
 * restores only the base fields.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// Description    : NonBelridorException
    /// Date           : 08/06/07
    /// </summary>
    [Serializable]
    public class NonBelridorException : BelridorException, ISerializable
    {
        /// <summary>
        /// Default passed by the constructors below that take a layer or an inner exception but no
        /// severity.
        /// </summary>
        private const ExceptionSeverity defaultSeverity = ExceptionSeverity.ApplicationFatal;
        /// <summary>
        /// Plain message with an inner exception; severity is set to ApplicationFatal here and the
        /// layer stays Unknown.
        /// </summary>
        public NonBelridorException(string message, Exception innerException)
            : base(message, innerException, ExceptionSeverity.ApplicationFatal)
        {
        }

        /// <summary>
        /// A constructor to intitialize members from the serialization deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [Obsolete]
        protected NonBelridorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Constructors

        /// <summary>
        /// Key only: severity and layer stay Unknown, unlike most overloads here.
        /// </summary>
        public NonBelridorException(I18NStringKey stringKey)
            : base(stringKey)
        {
        }

        public NonBelridorException(I18NStringKey stringKey, ApplicationLayer layer)
            : base(stringKey, layer, defaultSeverity)
        {
        }

        public NonBelridorException(I18NStringKey stringKey, ExceptionSeverity severity)
            : base(stringKey, severity)
        {
        }

        public NonBelridorException(I18NStringKey stringKey, ApplicationLayer layer, ExceptionSeverity severity)
            : base(stringKey, layer, severity)
        {
        }

        /// <summary>
        /// A key plus an inner exception takes defaultSeverity, so new NonBelridorException(key,
        /// ex).Severity is ApplicationFatal.
        /// </summary>
        public NonBelridorException(I18NStringKey stringKey, Exception innerException)
            : base(stringKey, innerException, defaultSeverity)
        {
        }

        public NonBelridorException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer)
            : base(stringKey, innerException, layer, defaultSeverity)
        {
        }

        public NonBelridorException(I18NStringKey stringKey, Exception innerException, ExceptionSeverity severity)
            : base(stringKey, innerException, severity)
        {
        }

        public NonBelridorException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer, ExceptionSeverity severity)
            : base(stringKey, innerException, layer, severity)
        {
        }

        /// <summary>
        /// Key with tokens only: no severity is supplied, so it stays Unknown. A key followed by
        /// one Exception argument binds to the inner-exception overload above instead of being
        /// taken as a token.
        /// </summary>
        public NonBelridorException(I18NStringKey stringKey, params object[] tokenReplacementValues)
            : base(stringKey, tokenReplacementValues)
        {
        }

        /// <summary>
        /// A layer and tokens without a severity take defaultSeverity.
        /// </summary>
        public NonBelridorException(I18NStringKey stringKey, ApplicationLayer layer, params object[] tokenReplacementValues)
            : base(stringKey, layer, defaultSeverity, tokenReplacementValues)
        {
        }

        public NonBelridorException(I18NStringKey stringKey, ExceptionSeverity severity, params object[] tokenReplacementValues)
            : base(stringKey, severity, tokenReplacementValues)
        {
        }

        public NonBelridorException(I18NStringKey stringKey, ApplicationLayer layer, ExceptionSeverity severity, params object[] tokenReplacementValues)
            : base(stringKey, layer, severity, tokenReplacementValues)
        {
        }

        /// <summary>
        /// Tokens after an inner exception also take defaultSeverity; the layer stays Unknown.
        /// </summary>
        public NonBelridorException(I18NStringKey stringKey, Exception innerException, params object[] tokenReplacementValues)
            : base(stringKey, innerException, defaultSeverity, tokenReplacementValues)
        {
        }

        public NonBelridorException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer, params object[] tokenReplacementValues)
            : base(stringKey, innerException, layer, defaultSeverity, tokenReplacementValues)
        {
        }

        public NonBelridorException(I18NStringKey stringKey, Exception innerException, ExceptionSeverity severity, params object[] tokenReplacementValues)
            : base(stringKey, innerException, severity, tokenReplacementValues)
        {
        }

        /// <summary>
        /// Full form: every value is passed through as given, and the base fixes the locale to the
        /// current UI culture.
        /// </summary>
        public NonBelridorException(I18NStringKey stringKey, Exception innerException, ApplicationLayer layer, ExceptionSeverity severity, params object[] tokenReplacementValues)
            : base(stringKey, innerException, layer, severity, tokenReplacementValues)
        {
        }
        #endregion
    }
}
