/*
 * Checks switch-leg Feed and output-number values. A non-blank value passes only if it is at most
 * MaxFeedLength characters long. A blank Feed is refused by throwing when the switch leg cannot
 * take an empty feed. When the target is a fixture, the same empty-feed check runs for every
 * distinct switch leg that holds one of its fixture assignments. Empty-feed failures throw
 * PreValidationException with their own message key rather than returning false.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    // Business rule to validate Feed and ControllabelOutputNumber property value
    class SwitchLegFeedAndControllableOutputNumberValidationRule : PreValidationBusinessRuleBase
    {
        internal const int MaxFeedLength = 16; //G: 648305 Feed and controllable output number must be 16 characters or less.
        /// <summary>
        /// Builds a pattern matching 0 to MaxFeedLength characters, so a 16-character value passes
        /// and a 17-character one fails.
        /// </summary>
        static string regexPattern = "^.{0,"+ MaxFeedLength + "}$";
        //Constructor
        private SwitchLegFeedAndControllableOutputNumberValidationRule(Type domainObjectType,string propertyName, I18NStringKey errorMessageStringKey) 
            : base(domainObjectType,propertyName,errorMessageStringKey)
        {
        }
        // Creates instance of the business rule.
        public static SwitchLegFeedAndControllableOutputNumberValidationRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SwitchLegFeedAndControllableOutputNumberValidationRule(domainObjectType, propertyName, errorMessageStringKey);
        }

       

        /// <summary>
        ///  Validate rule
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool bReturn = false;
            if(target is Fixture)
            {
                Fixture fixture = target as Fixture;
                // Each fixture assignment is mapped to its parent, and OfType drops parents that
                // are not switch legs. Distinct keeps a switch leg shared by several assignments
                // from being checked twice. The property value is not read on this path.
                foreach(SwitchLeg distinctSwitchLeg in (from FixtureAssignment fixtureAssignment in fixture.GetAllFixtureAssignments() select fixtureAssignment.BelridorParent).OfType<SwitchLeg>().Distinct().ToList())
                {
                    if(!distinctSwitchLeg.CanSetEmptyFeed() && string.IsNullOrWhiteSpace(distinctSwitchLeg.Feed))
                    {                        
                        throw new PreValidationException((I18NStringKey)MessageID.FeedAndControllableOutputNumberCannotBeEmpty);
                    }
                }
                // A fixture that gets past the empty-feed check always validates true.
                bReturn = true;
            }
            else if (target is SwitchLeg)
            {
                string strPropertyValue = (string)propertyValue;
                SwitchLeg switchleg = target as SwitchLeg;

                if (string.IsNullOrWhiteSpace(strPropertyValue))
                {
                    // Only Feed can be refused for being empty, so a blank output number always
                    // passes.
                    if (PropertyName == "Feed" && switchleg != null && !switchleg.CanSetEmptyFeed())
                    {
                        throw new PreValidationException((I18NStringKey)MessageID.FeedAndControllableOutputNumberCannotBeEmpty);
                    }

                    bReturn = true;    // Setting property to empty is to set default value. 
                }
                else
                {
                    // For example, a 17-character feed returns false and yields the rule's own
                    // error message.
                    bReturn = Regex.IsMatch(strPropertyValue, regexPattern);
                }
            }
            // Targets that are neither Fixture nor SwitchLeg fail.
            return bReturn;
        }
    }
}
