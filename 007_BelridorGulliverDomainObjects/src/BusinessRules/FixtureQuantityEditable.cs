/*
 * Decides whether a fixture assignment's quantity can be set to a new value. The value is parsed
 * as an unsigned integer, and zero is always refused. Any quantity above one is refused for
 * stairwell fixtures and for assignments with associated receptacle devices, and otherwise needs a
 * fixture that allows multiple fixtures. A quantity of exactly one passes.
 */
using System.Linq;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;



namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates editability of <see cref="Quantity"/> of Fixture & FixtureAssignment
    /// If we enter for FixtureAssignment.Quantity business rule is checked against fixture as well
    /// </summary>
    internal class FixtureQuantityEditable : PreValidationBusinessRuleBase
    {
        #region Constructor(s)
        /// <summary>
        /// Constructor to validate a property
        /// </summary>
        /// <param name="domainObjectType">Domain object type to which the business rule should be applied</param>
        /// <param name="propertyName">Name of the property that should trigger this rule. If this is <see cref="Null"/>, rule will be fired each time property of <see cref="domainObjectType"/> is accessed.</param>
        /// <param name="errorMessageStringKey">I18N string key of associated error message</param>
        private FixtureQuantityEditable(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {

        }
        #region Create
        /// <summary>
        /// Creates an instance of Business Rule
        /// </summary>
        /// <param name="domainObjectType">Domain object type to which the business rule should be applied</param>
        /// <param name="propertyName">Name of the property that should trigger this rule. If this is <see cref="Null"/>, rule will be fired each time property of <see cref="domainObjectType"/> is accessed.</param>
        /// <param name="errorMessageStringKey">I18N string key of associated error message</param>
        /// <returns></returns>
        public static FixtureQuantityEditable Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new FixtureQuantityEditable(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion
        #endregion
        #region Protected Methods
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The target is always treated as a FixtureAssignment, and the cast throws for any
            // other domain object.
            var fixtureAssignment = (FixtureAssignment)target;
            // uint.Parse throws on negative, non-numeric or out-of-range text instead of returning
            // false.
            var newQuantity = uint.Parse(propertyValue.ToString());
            if (newQuantity > 0)
            {
                if (newQuantity > 1)
                {
                    if (fixtureAssignment.AssignedFixture.IsStairwellFixture)
                    {
                        return false;
                    }
                    if (fixtureAssignment.GetAssociatedReceptacleDevices().Any())
                    {
                        return false;
                    }
                }
                // For example, quantity 1 always passes here. Quantity 3 on a fixture that is not
                // a stairwell fixture and has no receptacle devices passes only when
                // CanAllowMultipleFixtures is true.
                if (fixtureAssignment.AssignedFixture.CanAllowMultipleFixtures || newQuantity == 1)
                {
                    return true;
                }
            }
            // Reached for quantity 0, and for quantities above one when the fixture does not allow
            // multiple fixtures.
            return false;
        }
        #endregion
    }
}
