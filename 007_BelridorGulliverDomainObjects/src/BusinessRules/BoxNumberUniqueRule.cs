/*
 * Pre-validation rule that rejects a box number already used by another control station in the
 * same area tree. It walks from the station's root area to every leaf area, gathers their control
 * stations and compares their box numbers with the proposed value.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Business rule to ensure the BoxNumber property of the control station is unique.
    /// </summary>
    internal class BoxNumberUniqueRule : PreValidationBusinessRuleBase
    {
        #region Constructor(s)

        /// <summary>
        /// Constructor for BoxNumberUniqueRule
        /// </summary>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="propertyName">name of the property on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        private BoxNumberUniqueRule(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion
        #region Method(s)

        /// <summary>
        /// Static method for object creation.
        /// </summary>
        /// <param name="domainObjectType">type of domain object on which business rule will be applied.</param>
        /// <param name="propertyName">name of the property on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        /// <returns>new instance of BoxNumberUniqueRule</returns>
        public static BoxNumberUniqueRule Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Only a property-bound factory exists, so this rule runs on property changes, not on
            // commands.
            return (new BoxNumberUniqueRule(domainObjectType, propertyName, errorMessageStringKey));
        }

        /// <summary>
        /// This method is used to perform any business logic before commit.
        /// </summary>
        /// <param name="target"> domain object that should be pre-validated. </param>
        /// <param name="propertyValue"> Changed property value based on which validation needs to be performed </param>
        /// <returns> true if pre-validation succeeds, false otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool result = true;
            // The target is cast directly, so the rule must only be registered for ControlStation;
            // any other type throws InvalidCastException.
            ControlStation currentControlStation = (ControlStation)target;

            // Stations with an empty box number are dropped before comparing, and the station
            // being edited is excluded via Equals, so re-entering its own number passes. The
            // comparison is an ordinal, case-sensitive match on propertyValue.ToString(): if
            // another station has "12", the value "12" fails while "012" passes. An empty proposed
            // value never matches and always passes.
            if (currentControlStation.RootAreaParent.RootArea.GetAllLeafAreas(false).SelectMany(t => t.GetControlStations()).Where(p => p.BoxNumber != string.Empty).ToList().Any(c => !c.Equals(currentControlStation) && c.BoxNumber == propertyValue.ToString()))
            {
                result = false;
            }

            return result;
        }

        #endregion
    }
}
