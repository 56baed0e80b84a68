/*
 * Base for business rules that run before a property change or a command is applied, and that turn
 * a failed check into an exception rather than a return value. Both public Validate overloads
 * follow the same order: an optional blackbox trace, the subclass's ValidateRule, an information
 * log on failure, then Process. Process returns true or throws PreValidationException carrying the
 * rule's message key, error code and token values. A subclass picks the property form or the
 * command form through the constructor it calls and overrides the matching ValidateRule; the
 * single-argument Validate is closed off.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    [BelridorLogging]
    internal abstract class PreValidationBusinessRuleBase : BusinessRuleBase
    {
        #region Member Variables

        /// <summary>
        /// Set only by the two property constructors; the command constructors leave it null, so
        /// the property log lines show no name for command rules.
        /// </summary>
        private readonly string propertyName;

        /// <summary>
        /// Per-instance string reader, used only to build the messages thrown by the default
        /// ValidateRule bodies.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion

        #region Protected Properties

        protected string PropertyName => propertyName;

        #endregion

        #region Protected Member Variables

        /// <summary>
        /// Token values handed to PreValidationException; it stays null when a constructor without
        /// params values is used, so the exception then receives null.
        /// </summary>
        protected object[] tokenReplacementValues;

        #endregion

        #region Constructor

        protected PreValidationBusinessRuleBase(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
        }

        protected PreValidationBusinessRuleBase(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, params object[] tokenReplacementValues) : base(domainObjectType, propertyName, errorMessageStringKey, tokenReplacementValues)
        {
            this.propertyName = propertyName;
            this.tokenReplacementValues = tokenReplacementValues;
        }

        protected PreValidationBusinessRuleBase(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        protected PreValidationBusinessRuleBase(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey, params object[] tokenReplacementValues) : base(commandType, domainObjectType, errorMessageStringKey, tokenReplacementValues)
        {
            this.tokenReplacementValues = tokenReplacementValues;
        }

        #endregion

        private static ILogger<PreValidationBusinessRuleBase> Log => BelridorLogging<PreValidationBusinessRuleBase>.Log;

        #region Validations methos

        /// <summary>
        /// Never returns false: a failed rule ends in the exception thrown by Process, so callers
        /// see failure only as PreValidationException.
        /// </summary>
        public override bool Validate(IDomainObject target, object propertyValue)
        {
            // The trace is written before the rule runs, so the blackbox log shows the attempt
            // even when ValidateRule itself throws.
            LogPreValidationBusinessRuleIfRequired(target, propertyValue);
            bool result = this.ValidateRule(target, propertyValue);
            if (result == false)
            {
                LogValidationError(target, propertyValue);
            }
            return Process(result);
        }

        public override bool Validate(ICommand command, IDomainObject target)
        {
            LogPreValidationBusinessRuleIfRequired(command, target);
            bool result = this.ValidateRule(command, target);
            if (result == false)
            {
                LogValidationError(command, target);
            }
            return Process(result);
        }

        /// <summary>
        /// A null target is logged with id 0 and ObjectType.Unknown instead of being dereferenced,
        /// so a missing target does not stop the failure line.
        /// </summary>
        protected void LogValidationError(IDomainObject target, object propertyValue)
        {
            uint deviceId = 0;
            ObjectType objectType = ObjectType.Unknown;

            if (target != null)
            {
                deviceId = target.Id;
                objectType = target.ObjectType;
            }
            Log.LogInformation("Property change failed for BusinessRule: {BusinessRule} Property: {Property} objectid: {ObjectId} objecttype: {ObjectType} To value: {PropertyValue}", this.GetType().Name, propertyName, deviceId, objectType, propertyValue);
        }
        protected void LogValidationError(ICommand command, IDomainObject target)
        {
            Log.LogInformation("Command Failed for BussinessRule: {BusinessRule} Command: {Command} Objecttype:{ObjectType} ID: {ObjectId}", this.GetType().Name, command, target?.ObjectType, target?.Id);
        }
        /// <summary>
        /// Sealed so that no pre-validation rule can offer the single-argument form; every call to
        /// it reaches this throw.
        /// </summary>
        public sealed override ValidationError Validate(IDomainObject target)
        {
            throw new NotImplementedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.InterfaceNotImplemented, "PreValidationBusinessRuleBase", "Validate"));
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Turns the rule outcome into the Validate contract: true passes through, and false
        /// becomes a PreValidationException built from the base class's message key and error code
        /// plus tokenReplacementValues.
        /// </summary>
        private bool Process(bool result)
        {
            if (result == true)
            {
                return true;
            }
            throw new PreValidationException(this.errorMessageStringKey, this.businessRulesErrorCodeEnum, tokenReplacementValues);
        }

        /// <summary>
        /// Virtual so a subclass can change or silence the trace; by default it writes only when
        /// IsBlackboxLoggingEnabled is true, and null-conditional access lets a null target log an
        /// empty id and type.
        /// </summary>
        protected virtual void LogPreValidationBusinessRuleIfRequired(ICommand command, IDomainObject target)
        {
            if (IsBlackboxLoggingEnabled == true)
            {
                Log.LogInformation(
                    "Blackbox Logger - PreValidationBusinessRule | {RuleName} | (command) | running on ObjectID: {ObjectId} | ObjectType: {ObjectType} | ICommand: {Command}",
                    GetType().Name, target?.Id, target?.ObjectType, command);
            }
        }

        protected virtual void LogPreValidationBusinessRuleIfRequired(IDomainObject target, object propertyValue)
        {
            if (IsBlackboxLoggingEnabled == true)
            {
                Log.LogInformation(
                    "Blackbox Logger - PreValidationBusinessRule | {RuleName} | (property) | running on ObjectID: {ObjectId} | ObjectType: {ObjectType} | propertyName: {PropertyName} / propertyValue: {PropertyValue}",
                    GetType().Name, target?.Id, target?.ObjectType, this.propertyName, propertyValue);
            }
        }

        /// <summary>
        /// The default throws NotImplementedException, so a subclass must override whichever
        /// overload matches the Validate form it is called through.
        /// </summary>
        protected virtual bool ValidateRule(IDomainObject target, object propertyValue)
        {
            throw new NotImplementedException(stringManager.GetExceptionString(I18NStringKey.MethodNotImplementedInType));
        }

        protected virtual bool ValidateRule(ICommand command, IDomainObject target)
        {
            throw new NotImplementedException(stringManager.GetExceptionString(I18NStringKey.MethodNotImplementedInType));
        }

        #endregion
    }
}
