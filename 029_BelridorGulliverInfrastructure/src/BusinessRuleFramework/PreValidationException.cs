/*
 * Business-rule exception for failures found before a change is applied; each constructor only
 * forwards to the matching BusinessRuleException one. PreValidateAll catches this type, not its
 * base, to collect error codes. Rules that should report a code there must throw this type.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    [Serializable]
    public class PreValidationException : BusinessRuleException
    {
        public PreValidationException(string message)
            : base(message) { }

        public PreValidationException(I18NStringKey stringKey)
            : base(stringKey) { }

        public PreValidationException(I18NStringKey stringKey, BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum)
            : base(stringKey, businessRulesErrorCodeEnum) { }

        public PreValidationException(I18NStringKey stringKey, params object[] tokenReplacementValues)
            : base(stringKey, tokenReplacementValues) { }

        public PreValidationException(I18NStringKey stringKey, BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum, params object[] tokenReplacementValues)
            : base(stringKey, businessRulesErrorCodeEnum, tokenReplacementValues) { }

        #pragma warning disable SYSLIB0051
        /// <summary>
        /// Lets deserialization reach the base constructor that reads the error code back.
        /// </summary>
        [Obsolete]
        protected PreValidationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #pragma warning restore SYSLIB0051
    }
}
