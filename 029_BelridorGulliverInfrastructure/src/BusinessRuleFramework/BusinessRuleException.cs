/*
 * Exception thrown by business rules, carrying a BusinessRulesErrorCodeEnum alongside the message
 * the base exception builds from a string key and optional token values. Every constructor ends
 * with error severity, and the code travels through serialization under a fixed key.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    [Serializable]
    public class BusinessRuleException : BelridorException
    {
        /// <summary>
        /// Name under which the code is stored in and read from SerializationInfo. GetObjectData
        /// and the serialization constructor must use the same key.
        /// </summary>
        private const string propertyNameBusinessRulesErrorCodeEnum = "BusinessRulesErrorCodeEnum";

        private BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum;
        public BusinessRulesErrorCodeEnum BusinessRulesErrorCodeEnum
        {
            get
            {
                return businessRulesErrorCodeEnum;
            }
            set 
            {
                businessRulesErrorCodeEnum = value;
            }
        }

        /// <summary>
        /// The plain-message base constructor takes no severity, so it is set here to match the
        /// key-based constructors.
        /// </summary>
        public BusinessRuleException(string message)
            : base(message)
        {
            Severity = ExceptionSeverity.Error;
        }

        /// <summary>
        /// Constructors without a code argument leave the code at the enum's default value.
        /// </summary>
        public BusinessRuleException(I18NStringKey stringKey)
            : base(stringKey, ExceptionSeverity.Error)
        {
        }

        public BusinessRuleException(I18NStringKey stringKey, BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum)
            : base(stringKey, ExceptionSeverity.Error)
        {
            this.businessRulesErrorCodeEnum = businessRulesErrorCodeEnum;
        }

        public BusinessRuleException(I18NStringKey stringKey, params object[] tokenReplacementValues)
            : base(stringKey, ExceptionSeverity.Error, tokenReplacementValues)
        {
        }

        public BusinessRuleException(I18NStringKey stringKey, BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum, params object[] tokenReplacementValues)
            : base(stringKey, ExceptionSeverity.Error, tokenReplacementValues)
        {
            this.businessRulesErrorCodeEnum = businessRulesErrorCodeEnum;
        }

        #pragma warning disable SYSLIB0051
        [Obsolete]
        protected BusinessRuleException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Starts from ValidationRuleFailedDefault so that a null info still leaves a defined
            // code. Otherwise the stored value overwrites it, and a missing key makes GetValue
            // throw.
            BusinessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault;

            if (info is not null) BusinessRulesErrorCodeEnum = (BusinessRulesErrorCodeEnum) info.GetValue(propertyNameBusinessRulesErrorCodeEnum, typeof (BusinessRulesErrorCodeEnum));
        }
        [Obsolete]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds the code before the base data; the serialization constructor reads it back by
            // the same key.
            if (info is not null) info.AddValue(propertyNameBusinessRulesErrorCodeEnum, BusinessRulesErrorCodeEnum);

            base.GetObjectData(info, context);
        }
        #pragma warning restore SYSLIB0051
    }
}
