/*
 * Blocks colour-temperature fixtures that are not in a fixture group. The property form checks a
 * fixture being set on a fixture assignment, or a fixture whose load type is being changed. The
 * command form checks a new child on a switch leg, a switch leg pasted into an area, and a fixture
 * assignment onto a fixture. Every path ends in the same test, where a colour-temperature load
 * with no associated fixture group fails, and failures return false rather than throwing.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business Rule to validate the values for the Tunable Fixture (Color Temperature) 
    /// For Switchleg it is validated for command type that are needed to be validated here.
    /// For SwitchLeg command types are 
    /// AddNewChildCommand -There is no fixture in switchleg and new fixture is being created.
    /// UpdateChildCommand -Switchleg does not have to handle this since we preemptively verify the expected fixture type
    ///  when Phase and Dimmer type changes.
    /// PasteCommand - When switchleg from one project is being pasted to another if the destinationArea os TunableWhite area then 
    /// switchleg fixture would rollback to mono fixture.
    /// </summary>
    internal class TunableFixtureMustBeInFixtureGroup : PreValidationBusinessRuleBase
    {
        #region Constructor
        /// <summary>
        /// Property-name form; it and the command form below set the same error code.
        /// </summary>
        private TunableFixtureMustBeInFixtureGroup(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            ((BusinessRuleBase)this).businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.TUNABLE_FIXTURE_ERROR_CODE;
        }
        /// <summary>
        /// Takes the domain object type first but passes the command type first to the base
        /// constructor, so callers must keep the factory's order.
        /// </summary>
        private TunableFixtureMustBeInFixtureGroup(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            ((BusinessRuleBase)this).businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.TUNABLE_FIXTURE_ERROR_CODE;
        }
        #endregion

        #region Internal Function

        public static TunableFixtureMustBeInFixtureGroup Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new TunableFixtureMustBeInFixtureGroup(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static TunableFixtureMustBeInFixtureGroup Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new TunableFixtureMustBeInFixtureGroup(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion Internal Function

        #region Overriden Function
        /// <summary>
        /// For a fixture assignment, the value is the fixture being set, and a null fixture passes.
        /// For a fixture, the value is its new load type, checked against the fixture's current
        /// group. Other targets pass.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (target is FixtureAssignment)
            {
                // Direct cast: a value that is not a Fixture throws instead of returning false.
                Fixture newFixture = (Fixture)propertyValue;
                if(newFixture != null )
                 return ValidateFixture(newFixture);
            }
            else if(target is Fixture)
            {
                Fixture existingFixture = (Fixture)target;
                LoadType newLoadType = (LoadType)propertyValue;
                if(existingFixture != null)
                 return ValidateFixture(existingFixture,newLoadType);
            }
            
            return true;
        }

        /// <summary>
        /// Each target type is checked for only one command type; any other pairing passes.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (target is SwitchLeg)
            {
                if (command is AddNewChildCommand)
                {
                    // A new child on a switch leg is judged by the load type the switch leg would
                    // end up with.
                    SwitchLeg switchLeg = target as SwitchLeg;
                    if (switchLeg != null)
                        return VerifyResultantLoadTypeSupported(switchLeg);
                }
            }
            else if (target is Area)
            {
                if (command is PasteCommand)
                {
                    // Only a pasted switch leg is checked. Each of its fixtures must already have
                    // a fixture group, and the first one that fails stops the loop.
                    PasteCommand command2 = (PasteCommand)command;
                    if (command2.Source is SwitchLeg)
                    {
                        foreach (Fixture newFixture in ((SwitchLeg)command2.Source).AssignedFixture)
                        {
                            if (!ValidateFixture(newFixture))
                                return false;
                        }
                    }
                }
            }
            else if(target is Fixture)
            {
                if (command is AssignItemCommand)
                {
                    // Only an assignment whose child is a fixture assignment checks the target
                    // fixture's group.
                    if (((AssignItemCommand)command).Child is FixtureAssignment)
                    {     
                        Fixture assignedFixture = target as Fixture;
                        if (!ValidateFixture(assignedFixture))
                            return false;
                    }
                }

            }
            
            return true;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// The fixture's own current load type decides.
        /// </summary>
        private bool ValidateFixture(Fixture fixture)
        {
            if (fixture.LoadType.IsColorTempLoad() && fixture.AssociatedFixtureGroup == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the supplied load type rather than the fixture's current one, together with the
        /// fixture's existing group.
        /// </summary>
        private bool ValidateFixture(Fixture fixture, LoadType loadType)
        {
            if (loadType.IsColorTempLoad() && fixture.AssociatedFixtureGroup == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Verifying that the Node always supports the resultant loadType
        /// Phase and :LoadType :DimmerType :ControlType are the determining factor .
        /// This is an overkill only for the status quo at time of Handling this rule
        /// But there might be a situation where we need to validate SwitchLeg Type
        /// in that case this could be the function that needs modification.
        /// If there is no fixture assignment then it derives from Zone or ProductInfo Property
        /// If there are multiple FixtureAssignments then the one which is lowest gets priority - 
        /// as it gets applied on the switchleg.
        /// </summary>
        /// <param name="switchLeg"></param>
        /// <returns>true if the switch leg is still supporting custom loads</returns>
        private bool VerifyResultantLoadTypeSupported(SwitchLeg switchLeg)
        {
            // Starts from the not-specified load type, which every branch below replaces.
            LoadType loadToVerify = LoadType.LoadTypeNotSpecified;
            if (switchLeg.ChildFixtureAssignments.Any() == false)
            {

                // With no fixture assignments, the zone's control type supplies the default load
                // type, or the product-wide default does when the switch leg has no zone.
                if (switchLeg.AssociatedZone != null)
                {
                    //need to obtain new dimmer type and validate
                    loadToVerify = LoadTypeReference.Instance.GetDefaultLoadTypeForControlType(switchLeg.AssociatedZone.ControlType);
                }
                else
                {
                    loadToVerify =  ProductInfo.Instance.DefaultLoadType;
                }
            }
            else
            {
                //Assuming the top fixtureTypes are LoadTypes
                loadToVerify = switchLeg.ChildFixtureAssignments.Last().AssignedFixture.LoadType;
            }

            // Any colour-temperature result fails regardless of grouping; every other load type
            // passes.
            if (loadToVerify.IsColorTempLoad())
            {
                return false;
            }

            return true;

        }
        
        #endregion
    }
}
