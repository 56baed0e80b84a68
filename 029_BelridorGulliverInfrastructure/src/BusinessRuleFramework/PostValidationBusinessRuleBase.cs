/*
 * Base class for rules that check an existing domain object and return a ValidationError, rather
 * than checking a proposed change. It records whether the rule is an error, audit or cross-system
 * connection rule, and its severity, which BusinessRuleManager reads to choose which rules to run.
 * Validate logs the run when blackbox logging is on. It then calls the subclass's ValidateRule
 * only if CanExecuteRuleForCurrentProduct allows it, otherwise returning null, which the manager
 * treats as no error. The two pre-validation Validate overloads are sealed to throw, so a subclass
 * can never run as a pre-validation rule.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    [BelridorLogging]

    internal abstract class PostValidationBusinessRuleBase : BusinessRuleBase
    {
        #region Member Data

        private BusinessRuleType businessRuleType;
        /// <summary>
        /// Protected and not readonly, so a subclass can change the severity after construction.
        /// PostValidate ANDs it with the caller's mask for audit rules.
        /// </summary>
        protected BusinessRuleSeverity severity;
        /// <summary>
        /// Fetched once per rule instance when it is created, and used only to build the exception
        /// messages below.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion // Member Data


        #region Constructors

        /// <summary>
        /// Initializes an instance of a new business rule.  This constructor is preferred.
        /// </summary>
        /// <param name="domainObjectType">The domain object type to which the rule applies.</param>
        /// <param name="errorMessageStringKey">Validation error message string key.</param>
        /// <param name="isAuditRule">Whether the rule is an audit (as opposed to error) rule.</param>
        /// <param name="severity">Post validation Rule Severity.</param>
        protected PostValidationBusinessRuleBase(Type domainObjectType, bool isAuditRule, I18NStringKey errorMessageStringKey, BusinessRuleSeverity severity)
            : base(domainObjectType, errorMessageStringKey)
        {
            // This constructor can give only AuditRule or ErrorRule; a cross-system connection
            // rule must use the BusinessRuleType overload.
            businessRuleType = isAuditRule ? BusinessRuleType.AuditRule : BusinessRuleType.ErrorRule;
            this.severity = severity;
        }

        /// <summary>
        /// Initializes an instance of a new business rule.  This constructor is preferred.
        /// </summary>
        /// <param name="domainObjectType">The domain object type to which the rule applies.</param>
        /// <param name="businessRuleType">Business rule type.</param>
        /// <param name="errorMessageStringKey">Validation error message string key.</param>
        /// <param name="severity">Post validation Rule Severity.</param>
        protected PostValidationBusinessRuleBase(Type domainObjectType, BusinessRuleType businessRuleType, I18NStringKey errorMessageStringKey, BusinessRuleSeverity severity)
            : base(domainObjectType, errorMessageStringKey)
        {
            this.businessRuleType = businessRuleType;
            this.severity = severity;
        }

        #endregion //Constructors


        #region Properties

        internal bool IsAuditRule
        {
            get
            {
                return (businessRuleType == BusinessRuleType.AuditRule);
            }
        }

        internal BusinessRuleType BusinessRuleType
        {
            get
            {
                return businessRuleType;
            }
        }

        internal bool IsCrossSystemConnectionValidationErrorRule
        {
            get
            {
                return (businessRuleType == BusinessRuleType.CrossSystemConnectionValidationErrorRule);
            }
        }

        internal bool IsCrossSystemConnectionValidationWarningRule
        {
            get
            {
                return businessRuleType == BusinessRuleType.CrossSystemConnectionValidationWarningRule;
            }
        }

        internal BusinessRuleSeverity Severity
        {
            get
            {
                return severity;
            }
        }

        /// <summary>
        /// Static, so all rules share the logger from
        /// BelridorLogging&lt;PostValidationBusinessRuleBase&gt;. The concrete rule appears in the
        /// message through GetType().Name.
        /// </summary>
        private static ILogger<PostValidationBusinessRuleBase> Log
        {
            get
            {
                return BelridorLogging<PostValidationBusinessRuleBase>.Log;
            }
        }

        #endregion // Properties


        #region Methods

        /// <summary>
        /// Always throws NotImplementedException. A post-validation rule registered under a
        /// property or command key makes the matching PreValidate call throw when it reaches this
        /// rule.
        /// </summary>
        public sealed override bool Validate(IDomainObject target, object propertyValue)
        {
            throw new NotImplementedException(stringManager.GetExceptionString(I18NStringKey.InvalidOperation, nameof(PostValidationBusinessRuleBase), nameof(Validate)));
        }

        public sealed override bool Validate(CommandFramework.ICommand command, IDomainObject target)
        {
            throw new NotImplementedException(stringManager.GetExceptionString(I18NStringKey.InvalidOperation, nameof(PostValidationBusinessRuleBase), nameof(Validate)));
        }

        public override ValidationError Validate(IDomainObject target)
        {
            LogPostValidationBusinessRuleIfRequired(target);

            // Runs after the log line, so a rule skipped for the current product is still logged
            // as running.
            if (CanExecuteRuleForCurrentProduct())
            {
                return ValidateRule(target);
            }

            return null;
        }

        /// <summary>
        /// By default only products whose ProductType reports IsQuantumOrMyRoomProduct run the
        /// rule; subclasses override this to change that.
        /// </summary>
        protected virtual bool CanExecuteRuleForCurrentProduct()
        {
            return GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct();
        }

        /// <summary>
        /// Returning null or an empty ValidationError marks the object as passing this rule.
        /// </summary>
        protected abstract ValidationError ValidateRule(IDomainObject target);

        private void LogPostValidationBusinessRuleIfRequired(IDomainObject target)
        {
            if (IsBlackboxLoggingEnabled)
            {
                // Null-conditional access keeps the log call from throwing on a null target; the
                // id and type are then logged as null.
                Log.LogInformation("Blackbox Logger - PostValidationBusinessRule | {RuleName} | running on ObjectID: {ObjectId} | ObjectType: {ObjectType}",
                    GetType().Name,
                    target?.Id,
                    target?.ObjectType);
            }
        }


        #endregion // METHODS
    }
}
