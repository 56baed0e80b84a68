/*
 * Blocks a change to a switchleg's interface property while any of its fixtures is user defined
 * and carries a ballast interface. The rule is built through Create with a property name, so its
 * ValidateRule receives the target and the proposed property value instead of a command, and it
 * hands the fixture scan to IsAnyChildFixtureHasBallastInterface. The constructor sets no error
 * code of its own.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// class <c>CanModifySwitchlegInterface</c> checks whether to modify switchleg interface or not.
    /// </summary>
    internal class CanModifySwitchlegInterface : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor of CanModifySwitchlegInterface
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="propertyName">The name of the property being validated.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        private CanModifySwitchlegInterface(Type domainObjectType, 
            string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create method of CanModifySwitchlegInterface
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="propertyName">The name of the property being validated.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        /// <returns>CanModifySwitchlegInterface</returns>
        public static CanModifySwitchlegInterface Create(Type domainObjectType,
            string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CanModifySwitchlegInterface(domainObjectType,
                propertyName, errorMessageStringKey);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Validation rule method to determine whether a <c>Switchleg</c> can change the interface between Dimmer and Switching.
        /// </summary>
        /// <param name="target">The <c>IDomainObject</c> being validated.</param>
        /// <param name="propertyValue"> Interface property value </param>
        /// <returns>True if Switchleg can change the interface between Dimmer and Switching, otherwise False</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Any non-null value triggers the fixture scan; the value itself is never compared,
            // and a null value or a target that is not a SwitchLeg passes.
            if (target is SwitchLeg && propertyValue != null)
            {
                if(IsAnyChildFixtureHasBallastInterface(target as SwitchLeg))
                {
                    return false;
                }
            }
            // Reached for non-SwitchLeg targets, null values and switchlegs whose fixtures pass
            // the scan.
            return true;
        }

        /// <summary>
        /// Checks child fixture's ballast interface, if it is not null,returns True. Otherwise False
        /// </summary>
        /// <param name="target"> Switchleg whose child fixture's ballast interface to be checked </param>
        /// <returns> True if any child fixture has ballast interface, false otherwise </returns>
        private bool IsAnyChildFixtureHasBallastInterface(SwitchLeg target)
        {
            // Returns on the first matching fixture, so a switchleg with no fixture assignments
            // yields false and the change is allowed.
            foreach (FixtureAssignment fixtureAssignment in target.ChildFixtureAssignments)
            {
                // Fixtures that are not user defined are skipped even if they have a ballast
                // interface.
                if (fixtureAssignment.AssignedFixture.IsUserDefined)
                {
                    // Example: of three fixtures, only a user-defined one with a non-null
                    // BallastInterface makes the scan return true and ValidateRule return false.
                    if (fixtureAssignment.AssignedFixture.BallastInterface != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
