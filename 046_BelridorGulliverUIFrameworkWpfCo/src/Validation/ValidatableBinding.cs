/*
 * A binding whose constructors turn on exception validation, put an ExceptionValidationRule first
 * in its rules, enable reverting on errors and install the unwrapping exception filter. Subclasses
 * may supply a different filter.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
 
namespace Belridor.Gulliver.UIFramework.WpfCore.Validation
{
    public class ValidatableBinding : Binding
    {
        public ValidatableBinding()
            : base()
        {
            Initialize();
        }

        public ValidatableBinding(string path)
            : base(path)
        {
            Initialize();
        }

        public bool RevertBackToOriginalValueOnException { get; set; }

        public List<BusinessRulesErrorCodeEnum> BusinessRulesErrorCodesToIgnore { get; set; }

        private void Initialize()
        {
            this.BusinessRulesErrorCodesToIgnore = new List<BusinessRulesErrorCodeEnum>();
            this.ValidatesOnExceptions = true;
            this.ValidationRules.Insert(0, new ExceptionValidationRule());
            this.RevertBackToOriginalValueOnException = true;
            // GetSourceExceptionFilter is virtual and is called from the base constructor, so an
            // override runs before the subclass constructor body and must not rely on fields set
            // there.
            this.UpdateSourceExceptionFilter = GetSourceExceptionFilter();
        }

        protected virtual UpdateSourceExceptionFilterCallback GetSourceExceptionFilter()
        {
            return ExceptionFilterCallbacks.ExceptionUnwrapperFilterCallback;
        }
    }
}
