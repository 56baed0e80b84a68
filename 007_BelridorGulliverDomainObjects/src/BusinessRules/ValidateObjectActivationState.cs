/*
 * Blocks one activation-state change: an object whose current ObjectActivationState is Tentative
 * may not be set directly to Actual. Every other pair of current and new states passes, including
 * Actual back to Tentative and setting a state to its current value. The current state is read
 * from the target through IObjectActivationState, and the new state is the value about to be set.
 */
using System;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates rule for ObjectActivationState.
    /// </summary>
    internal class ValidateObjectActivationState : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ValidateObjectActivationState class.
        /// </summary>
        /// <param name="domainObjectType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateObjectActivationState(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create method of ValidateObjectActivationState instance,you must use this method to create instance.
        /// </summary>
        /// <param name="domainObjectType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateObjectActivationState instance.</returns>
        public static ValidateObjectActivationState Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The private constructor makes this the only way to build the rule.
            return new ValidateObjectActivationState(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        #region User Methods
        /// <summary>
        /// Validate rule execution.
        /// </summary>
        /// <param name="target">Target domain object.</param>
        /// <param name="property">Propery Value.</param>
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValidActivationState = true;

            // Unboxing requires a boxed ObjectActivationState, so a null value throws
            // NullReferenceException rather than failing the rule.
            ObjectActivationState valueToBeSet = (ObjectActivationState)propertyValue;
            
            // This is a direct cast, so a target that does not implement IObjectActivationState
            // throws InvalidCastException.
            ObjectActivationState currentActivationState = ((IObjectActivationState)target).ObjectActivationState;

            // Both conditions must hold. Tentative to Actual fails, while Tentative to Tentative
            // and Actual to Actual both pass.
            if (currentActivationState == ObjectActivationState.Tentative &&
                valueToBeSet == ObjectActivationState.Actual)
            {
                isValidActivationState = false;
            }

            return isValidActivationState;
        }
        #endregion
    }
}
