/*
 * Holds every registered business rule in three tables and runs them on request: property rules
 * keyed by domain type and property name, command rules keyed by command type and target type, and
 * post-validation rules keyed by domain type. Rule classes register through the internal Register
 * overloads. Callers run the pre-validation rules before a change is applied, and a failing rule
 * throws. Post-validation runs afterwards and rebuilds the target's ValidationState error list and
 * HasBrokenRules flag. A single suspendValidation flag, set through the disposable block methods,
 * makes pre- and post-validation do nothing, though the cross-system connection pass ignores it.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    /// <summary>
    /// Reached through the Instance member of Singleton&lt;BusinessRuleManager&gt;, which
    /// GetInstance also returns. The constructor is internal, so code outside this assembly cannot
    /// create another manager.
    /// </summary>
    public class BusinessRuleManager : 
        Singleton<BusinessRuleManager>
    {
        /// <summary>
        /// When true, GetBusinessRules returns no rules and PostValidate returns at once. It is
        /// changed only through SuspendValidations, normally via the two block methods.
        /// </summary>
        private bool suspendValidation;
        /// <summary>
        /// Property pre-validation rules: domain object type, then property name, then the rules in
        /// registration order.
        /// </summary>
        private readonly AutoDictionary<Type, Dictionary<string, List<IBusinessRule>>> preValidationBusinessRulesForProperties;
        /// <summary>
        /// Command pre-validation rules: command type, then target domain object type, then the
        /// rules in registration order.
        /// </summary>
        private readonly AutoDictionary<Type, Dictionary<Type, List<IBusinessRule>>> preValidationBusinessRulesForObjects;
        /// <summary>
        /// Post-validation rules per domain object type. Error, audit and cross-system connection
        /// rules share this list, and PostValidate and ValidateCrossSystemConnectionRules each
        /// choose their own rules from it.
        /// </summary>
        private readonly AutoDictionary<Type, List<IBusinessRule>> postValidationBusinessRules;

        internal BusinessRuleManager()
        {
            // Each factory supplies the empty inner collection for a type key. Register relies on
            // this when it indexes a type that has no entry yet.
            preValidationBusinessRulesForProperties = new AutoDictionary<Type, Dictionary<string, List<IBusinessRule>>>(key => new Dictionary<string, List<IBusinessRule>>());
            preValidationBusinessRulesForObjects = new AutoDictionary<Type, Dictionary<Type, List<IBusinessRule>>>(key => new Dictionary<Type, List<IBusinessRule>>());
            postValidationBusinessRules = new AutoDictionary<Type, List<IBusinessRule>>(key => new List<IBusinessRule>());
        }

        /// <summary>
        /// Write-only; every reader uses the field directly.
        /// </summary>
        internal bool SuspendValidations
        {
            set
            {
                suspendValidation = value;
            }
        }

        /// <summary>
        /// Saves the current flag before setting it, then gives the saved value and
        /// RestoreSuspendValidationsState to the returned handle. Disposing the handle therefore
        /// puts back the earlier setting rather than forcing false. Nested blocks unwind in order:
        /// a suspend block inside a force block sets true, and on dispose the flag returns to
        /// false.
        /// </summary>
        public DisposableHandle SuspendValidationsBlock()
        {
            bool originalSuspendValidationsFlag = suspendValidation;
            SuspendValidations = true;
            return DisposableHandle.Create(RestoreSuspendValidationsState, originalSuspendValidationsFlag);
        }

        /// <summary>
        /// Mirror of SuspendValidationsBlock that clears the flag for the block. Validation
        /// therefore runs even inside an enclosing suspend block, and the outer setting comes back
        /// on dispose.
        /// </summary>
        public DisposableHandle ForceValidationsBlock()
        {
            bool originalSuspendValidationsFlag = suspendValidation;
            SuspendValidations = false;
            return DisposableHandle.Create(RestoreSuspendValidationsState, originalSuspendValidationsFlag);
        }

        private void RestoreSuspendValidationsState(bool suspendValidationsFlag)
        {
            SuspendValidations = suspendValidationsFlag;
        }

        /// <summary>
        /// The inner list is created on first use. A rule already in the list, compared by Equals,
        /// is not added again, so repeated registration is harmless.
        /// </summary>
        internal void Register(Type domainObjectType, string propertyName, IBusinessRule businessRule)
        {
            if (!preValidationBusinessRulesForProperties[domainObjectType].ContainsKey(propertyName))
            {
                preValidationBusinessRulesForProperties[domainObjectType].Add(propertyName, new List<IBusinessRule>());
            }

            if (!preValidationBusinessRulesForProperties[domainObjectType][propertyName].Contains(businessRule))
            {
                preValidationBusinessRulesForProperties[domainObjectType][propertyName].Add(businessRule);
            }
        }

        /// <summary>
        /// Same pattern as the property overload, keyed by command type, then target type.
        /// </summary>
        internal void Register(Type commandType, Type domainObjectType, IBusinessRule businessRule)
        {
            if (!preValidationBusinessRulesForObjects[commandType].ContainsKey(domainObjectType))
            {
                preValidationBusinessRulesForObjects[commandType].Add(domainObjectType, new List<IBusinessRule>());
            }

            if (!preValidationBusinessRulesForObjects[commandType][domainObjectType].Contains(businessRule))
            {
                preValidationBusinessRulesForObjects[commandType][domainObjectType].Add(businessRule);
            }
        }

        /// <summary>
        /// Skips a rule already present. PostValidate casts every entry to
        /// PostValidationBusinessRuleBase, so rules registered here must derive from it.
        /// </summary>
        internal void Register(Type domainObjectType, IBusinessRule businessRule)
        {
            if (!postValidationBusinessRules[domainObjectType].Contains(businessRule))
            {
                postValidationBusinessRules[domainObjectType].Add(businessRule);
            }
        }

        /// <summary>
        /// Runs the post-validation rules for the target's exact runtime type that filterRule
        /// accepts. It checks neither the suspend flag nor the rule's BusinessRuleType, so the
        /// filter alone decides which rules run. Earlier errors are cleared first, so the target
        /// afterwards holds only this pass's errors. A type with no registered list returns before
        /// clearing, leaving existing errors in place.
        /// </summary>
        public void ValidateCrossSystemConnectionRules(IDomainObject target, Func<IBusinessRule, bool> filterRule)
        {
            if (!postValidationBusinessRules.ContainsKey(target.GetType()))
            {
                return;
            }
            target.ValidationState.ClearValidationErrors();

            postValidationBusinessRules[target.GetType()]
                .Where(rule => filterRule(rule))
                .ToList()
                .ForEach(businessRule => 
                {
                    var validationError = businessRule.Validate(target);
                    // A null result or an empty ValidationError means the rule passed; only real
                    // errors are stored.
                    if (validationError != null && !ValidationError.IsEmpty(validationError))
                    {
                        target.ValidationState.AddValidationError(validationError);
                    }
                });

            // Derived from the stored count, so it is false when every rule passed.
            target.ValidationState.HasBrokenRules = target.ValidationState.GetValidationErrors().Count > 0;
        }

        /// <summary>
        /// Validates the rule for a property. Does nothing if there are no registered rules for this type and property pair.
        /// </summary>
        /// <param name="ruleType">determines the keys in the property and command preValidation dictionaries</param>
        /// <param name="target">the object on which the rule is preValidationBusinessRulesForProperties</param>
        /// <param name="propertyName">the property on the preValidationBusinessRulesForProperties object to preValidation</param>
        /// <param name="propertyValue">the new value for the property being preValidationBusinessRulesForProperties</param>
        public void PreValidate(Type ruleType, IDomainObject target, string propertyName, object propertyValue)
        {
            // The bool each rule returns is discarded, so a failing rule can report only by
            // throwing. The first exception stops the loop and reaches the caller. Nothing runs
            // when validation is suspended or no rules are registered.
            foreach (var businessRule in GetBusinessRules(ruleType, propertyName))
            {
                businessRule.Validate(target, propertyValue);
            }
        }

        /// <summary>
        /// Validates the rule for a property. Does nothing if there are no registered rules for this type and property pair.
        /// </summary>
        /// <param name="ruleType">Determines the keys in the property and command preValidation dictionaries.</param>
        /// <param name="target">The object on which the rule is preValidationBusinessRulesForProperties.</param>
        /// <param name="propertyName">The property on the preValidationBusinessRulesForProperties object to preValidation.</param>
        /// <param name="propertyValue">The new value for the property being preValidationBusinessRulesForProperties..</param>
        /// <param name="validationRuleType">Specific rule type to validate</param>
        public void PreValidate(Type ruleType, IDomainObject target, string propertyName, object propertyValue, Type validationRuleType)
        {
            // Only rules whose exact runtime type equals validationRuleType run; subclasses of it
            // do not match.
            foreach (var businessRule in GetBusinessRules(ruleType, propertyName, validationRuleType))
            {
                businessRule.Validate(target, propertyValue);
            }
        }

        public void PreValidate(ICommand command, IDomainObject target, Type validationRuleType)
        {
            // Takes only the first matching rule. It does nothing when none is registered or
            // validation is suspended.
            var businessRule = GetBusinessRules(command.GetType(), target.GetType(), validationRuleType).FirstOrDefault();

            businessRule?.Validate(command, target);
        }

        /// <summary>
        /// Validates the command against each target.  This runs all BusinessRules defined for the combination of CommandType and TargetType.  If you know the rule type, 
        /// you can run this the typed PreValidate overloads to preValidationBusinessRulesForObjects for a single rule.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target">the type of target must always corrispond to the command that is peovided.  Ensure to use appropriate caution when calling
        /// this method.</param>
        /// <returns>error codes of all prevalidation exceptions found.</returns>
        public List<BusinessRulesErrorCodeEnum> PreValidateAll(ICommand command, IDomainObject target)
        {
            List<BusinessRulesErrorCodeEnum> errors = new List<BusinessRulesErrorCodeEnum>();

            foreach (var businessRule in GetBusinessRules(command.GetType(), target.GetType()))
            {
                // Unlike PreValidate, a PreValidationException does not stop the loop: its error
                // code is collected and the next rule runs. For example, three rules where the
                // first and third throw give a two-item list in rule order, and an empty list
                // means all passed. Other exception types, including a BusinessRuleException that
                // is not a PreValidationException, still propagate.
                try
                {
                    businessRule.Validate(command, target);
                }
                catch (PreValidationException ex )
                {
                    errors.Add(ex.BusinessRulesErrorCodeEnum);
                }
            }

            return errors;             
        }

        /// <summary>
        /// Validates the command against the target.  This runs all BusinessRules defined for the combination of CommandType and TargetType.  If you know the rule type, 
        /// you can run this the typed PreValidate overload to execute a single rule.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target">the type of target must always correspond to the command that is provided.  Ensure to use appropriate caution when calling
        /// this method.</param>
        public void PreValidate(ICommand command, IDomainObject target)
        {
            // Stops at the first rule that throws, so the rules after it do not run.
            foreach (var businessRule in GetBusinessRules(command.GetType(), target.GetType()))
            {
                businessRule.Validate(command, target);
            }
        }

        /// <summary>
        /// Executes all post-validation rules against the domain object and adds any errors to the domain object's ValidationState.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="runAuditRules"></param>
        public void PostValidate(IDomainObject target, bool runAuditRules = false)
        {
            // byte.MaxValue cast to BusinessRuleSeverity sets all eight low bits. Every audit rule
            // whose severity lies in those bits therefore passes the mask.
            PostValidate(target, runAuditRules, (BusinessRuleSeverity)byte.MaxValue);
        }

        /// <summary>
        /// Executes all post-validation rules against the domain object and adds any errors to the domain object's ValidationState.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="runAuditRules"></param>
        /// <param name="severitiesBitMask"><see cref="BusinessRuleSeverity"/> specified post-validation rules with severities having bit set in the mask will be executed.</param>
        public void PostValidate(IDomainObject target, bool runAuditRules, BusinessRuleSeverity severitiesBitMask)
        {
            // Returns before clearing. When validation is suspended, or no rules exist for the
            // exact runtime type, the target keeps whatever errors it already had.
            if (suspendValidation || !postValidationBusinessRules.ContainsKey(target.GetType()))
            {
                return;
            }

            target.ValidationState.ClearValidationErrors();
            // The cast throws InvalidCastException for any registered rule not derived from
            // PostValidationBusinessRuleBase.
            foreach (PostValidationBusinessRuleBase businessRule in postValidationBusinessRules[target.GetType()])
            {
                // Cross-system connection rules are left to ValidateCrossSystemConnectionRules.
                if (!businessRule.IsCrossSystemConnectionValidationErrorRule && !businessRule.IsCrossSystemConnectionValidationWarningRule)
                {
                    // && binds tighter than ||, so non-audit rules always run. Audit rules run
                    // only when runAuditRules is true and their severity shares a bit with the
                    // mask. For example, with runAuditRules false no audit rule runs whatever the
                    // mask. With it true and a mask holding one severity bit, audit rules of other
                    // severities are skipped.
                    if (!businessRule.IsAuditRule || runAuditRules && (businessRule.Severity & severitiesBitMask) != 0)
                    {
                        ValidationError validationError = businessRule.Validate(target);
                        if (validationError != null && !ValidationError.IsEmpty(validationError))
                        {
                            target.ValidationState.AddValidationError(validationError);
                        }
                    }
                }
            }

            target.ValidationState.HasBrokenRules = target.ValidationState.GetValidationErrors().Count > 0;
        }


        /// <summary>
        /// Finds the instance of the BusinessRuleManager.  THIS METHOD IS PROVIDED FOR REFLECTION PURPOSES ONLY.
        /// </summary>
        /// 
        /// <returns>the one instance of the BusinessRuleManager</returns>
        [Obsolete("Use .Instance instead.")]
        public static BusinessRuleManager GetInstance()
        {
            return Instance;
        }

        private IEnumerable<IBusinessRule> GetBusinessRules(Type ruleType, string propertyName, Type validationRuleType = null)
        {
            // All three conditions must hold. The ContainsKey checks mean a lookup for an
            // unregistered type or property reads no entry and yields an empty list.
            if (!suspendValidation && preValidationBusinessRulesForProperties.ContainsKey(ruleType) && preValidationBusinessRulesForProperties[ruleType].ContainsKey(propertyName))
            {
                return validationRuleType == null
                    ? preValidationBusinessRulesForProperties[ruleType][propertyName]
                    : preValidationBusinessRulesForProperties[ruleType][propertyName].Where(br => br.GetType().Equals(validationRuleType));
            }
            return new List<IBusinessRule>();
        }

        private IEnumerable<IBusinessRule> GetBusinessRules(Type command, Type target, Type validationRuleType = null)
        {
            // Both keys are exact runtime types supplied by the callers. Rules registered for a
            // base command or target type therefore do not apply to a derived one.
            if (!suspendValidation && preValidationBusinessRulesForObjects.ContainsKey(command) && preValidationBusinessRulesForObjects[command].ContainsKey(target))
            {
                return validationRuleType == null
                    ? preValidationBusinessRulesForObjects[command][target]
                    : preValidationBusinessRulesForObjects[command][target].Where(br => br.GetType().Equals(validationRuleType));
            }

            return new List<IBusinessRule>();
        }
    }
}
