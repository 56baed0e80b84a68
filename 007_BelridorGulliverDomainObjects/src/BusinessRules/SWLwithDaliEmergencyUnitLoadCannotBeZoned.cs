/*
 * Blocks emergency-unit loads from ending up in a zone, checking both property changes and
 * commands before they are applied. The property overload handles fixture assignments, fixtures,
 * fixture groups and zones; it resets the message key on each call and picks a narrower key for
 * each failing case. The command overload mostly asks each load type whether it supports zoning.
 * Both overloads share ValidateFixture, which finds a fixture's zoned owner in one of three ways,
 * depending on how the fixture is modeled.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class SWLwithDaliEmergencyUnitLoadCannotBeZoned : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// This message is used unless a branch below swaps in a narrower key. The property
        /// overload restores it on every call, so a key set by an earlier failure does not carry
        /// over.
        /// </summary>
        private static readonly I18NStringKey DefaultErrorString = I18NStringKey.DomainObjects_BusinessRules_SWLwithDaliEmergencyUnitLoadCannotBeZoned_ErrorMessage;

        private SWLwithDaliEmergencyUnitLoadCannotBeZoned(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SWLwithDaliEmergencyUnitLoadCannotBeZoned;
        }

        private SWLwithDaliEmergencyUnitLoadCannotBeZoned(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SWLwithDaliEmergencyUnitLoadCannotBeZoned;
        }

        public static SWLwithDaliEmergencyUnitLoadCannotBeZoned Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SWLwithDaliEmergencyUnitLoadCannotBeZoned(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static SWLwithDaliEmergencyUnitLoadCannotBeZoned Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new SWLwithDaliEmergencyUnitLoadCannotBeZoned(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns false when the load type being applied is the emergency-unit type and the
        /// fixture already has a zoned owner; any other load type passes without looking at the
        /// fixture. User-defined fixtures find their owner through assignments, emitter-capable
        /// load types through the ancestor emitter, and other fixtures through the ancestor switch
        /// leg.
        /// </summary>
        private bool ValidateFixture(Fixture fixture, LoadType loadType)
        {
            bool isValid = true;
            if (loadType == LoadType.LoadTypeDALIEmergencyUnitLoad)
            {
                if (fixture.IsUserDefined)
                {
                    // Each assignment whose parent is zoned marks the fixture invalid; the loop
                    // keeps scanning, but once false the result stays false. This branch leaves
                    // the current message key unchanged.
                    foreach (FixtureAssignment fixtureAssignment in fixture.GetAllFixtureAssignments())
                    {
                        if (fixtureAssignment.AssignedFixture.Equals(fixture) && (fixtureAssignment.BelridorParent as IZonable).AssociatedZone != null)
                        {
                            isValid = false;
                        }
                    }
                }
                else if (fixture.LoadType.SupportsEmitter())
                {
                    // The emitter counts only when it is linked to a ballast, lists this fixture
                    // among its associated fixtures and has a zone.
                    Emitter emitter = fixture.GetAncestorObject(ObjectType.Emitter) as Emitter;
                    if (emitter.AssociatedBallastLink != null && emitter.GetAssociatedFixtures().Contains(fixture) && emitter.AssociatedZone != null)
                    {
                        errorMessageStringKey = I18NStringKey.DomainObjects_BusinessRules_SWLwithDaliEmergencyUnitLoadCannotBeZoned_FixtureZonedMessage;
                        isValid = false;
                    }
                }
                else
                {
                    // A plain fixture fails only when its ancestor switch leg both lists it as
                    // assigned and has a zone.
                    SwitchLeg switchLeg = fixture.GetAncestorObject(ObjectType.SwitchLeg) as SwitchLeg;
                    if (switchLeg.AssignedFixture.Contains(fixture) && switchLeg.AssociatedZone != null)
                    {
                        errorMessageStringKey = I18NStringKey.DomainObjects_BusinessRules_SWLwithDaliEmergencyUnitLoadCannotBeZoned_FixtureZonedMessage;
                        isValid = false;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Property-change overload. propertyValue is read as a Fixture for fixture assignments, as
        /// a LoadType for fixtures and fixture groups, and according to the property name for
        /// zones.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            errorMessageStringKey = DefaultErrorString;

            if (target is FixtureAssignment fixtureAssignment)
            {
                Fixture fixture = (Fixture)propertyValue;
                SwitchLeg switchLeg = fixtureAssignment.BelridorParent as SwitchLeg;
                // Assigning an emergency-unit fixture to a switch leg that already has a zone
                // fails. Clearing the fixture (null) passes, and so does any assignment on a
                // switch leg without a zone.
                if (fixture != null && fixture.LoadType == LoadType.LoadTypeDALIEmergencyUnitLoad && switchLeg.AssociatedZone != null)
                {
                    errorMessageStringKey = I18NStringKey.DomainObjects_BusinessRules_SWLwithDaliEmergencyUnitLoadCannotBeZoned_FixtureCannotBeZoned;
                    return false;
                }
            }
            else if (target is Fixture targetFixture)
            {
                LoadType loadType = (LoadType)propertyValue;
                return ValidateFixture(targetFixture, loadType);
            }
            else if (target is FixtureGroup fixtureGroup)
            {
                LoadType loadType = (LoadType)propertyValue;
                foreach (Fixture groupFixture in fixtureGroup.ObservableAssignedFixtures)
                {
                    if (!ValidateFixture(groupFixture, loadType))
                    {
                        return false;
                    }
                }
            }
            else if (target is Zone)
            {
                if (propertyValue == null)
                {
                    return true;
                }

                // Only the LoadType and AssignedFixture properties are checked on a zone; any
                // other property name passes. For example, setting LoadType to the emergency-unit
                // type fails with the load-type message.
                switch (PropertyName)
                {
                    case "LoadType":
                        if ((LoadType)propertyValue == LoadType.LoadTypeDALIEmergencyUnitLoad)
                        {
                            errorMessageStringKey = I18NStringKey.DomainObjects_BusinessRules_SWLwithDaliEmergencyUnitLoadCannotBeZoned_ZoneLoadTypeNotSupported;
                            return false;
                        }
                        break;
                    case "AssignedFixture":
                        if (((Fixture)propertyValue).LoadType == LoadType.LoadTypeDALIEmergencyUnitLoad)
                        {
                            errorMessageStringKey = I18NStringKey.DomainObjects_BusinessRules_SWLwithDaliEmergencyUnitLoadCannotBeZoned_FixtureCannotBeZoned;
                            return false;
                        }
                        break;
                    default:
                        return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Command overload. The first block applies only when the target is a zone; the second
        /// chain inspects the command type whatever the target is. This overload does not reset the
        /// message key, so it reports whichever key is current.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (target is Zone)
            {
                if (command is AddNewSwitchLegAndAssignToZoneCommand addNewSwitchLegCommand)
                {
                    // A new switch leg created directly inside a zone must have a load type that
                    // supports zoning.
                    if (!addNewSwitchLegCommand.LoadType.DoesLoadTypeSupportZoning())
                    {
                        return false;
                    }
                }
                else if (command is AssignItemCommand assignItemCommand)
                {
                    SwitchLeg switchLeg = null;
                    // Assigning a switch leg checks its own load type. Assigning a fixture
                    // assignment checks the load type of the switch leg that owns it, and only
                    // when that switch leg is already zoned.
                    if (assignItemCommand.Child is SwitchLeg)
                    {
                        switchLeg = assignItemCommand.Child as SwitchLeg;
                        if (switchLeg != null && !switchLeg.LoadType.DoesLoadTypeSupportZoning())
                        {
                            return false;
                        }
                    }
                    else if (assignItemCommand.Child is SwitchLegFixtureAssignment)
                    {
                        switchLeg = assignItemCommand.Child.BelridorParent as SwitchLeg;
                        if (switchLeg.AssociatedZone != null && !switchLeg.LoadType.DoesLoadTypeSupportZoning())
                        {
                            return false;
                        }
                    }
                }
                else if (command is UpdateAssignedFixtureCommand updateAssignedFixtureCommand)
                {
                    // Clearing the assigned fixture always passes. Otherwise a fixture group fails
                    // if any member cannot be zoned, and a single fixture fails on its own load
                    // type.
                    if (updateAssignedFixtureCommand.NewFixtureObject == null)
                    {
                        return true;
                    }

                    if (updateAssignedFixtureCommand.NewFixtureObject is FixtureGroup newFixtureGroup)
                    {
                        if (newFixtureGroup.GetAssignedFixtures().Any(fixture => !fixture.LoadType.DoesLoadTypeSupportZoning()))
                        {
                            return false;
                        }
                    }
                    else if (updateAssignedFixtureCommand.NewFixtureObject is Fixture newFixture && !newFixture.LoadType.DoesLoadTypeSupportZoning())
                    {
                        return false;
                    }
                }
            }

            // The switch leg to test is the target itself or, for a switch-leg group, its first
            // associated switch leg. First throws if the group has no switch legs.
            if (command is AssignFixtureGroupCommand assignFixtureGroupCommand)
            {
                SwitchLeg switchLeg = null;
                Fixture unsupportedFixture = null;
                if (target is SwitchLegGroup switchLegGroup)
                {
                    if (assignFixtureGroupCommand.Child is FixtureGroup childFixtureGroup)
                    {
                        switchLeg = switchLegGroup.GetAssociatedSwitchLegs().First();
                        unsupportedFixture = childFixtureGroup.GetAssignedFixtures().FirstOrDefault(fix => !fix.LoadType.DoesLoadTypeSupportZoning());
                    }
                    else if (assignFixtureGroupCommand.Child is Fixture childFixture)
                    {
                        unsupportedFixture = childFixture;
                        switchLeg = switchLegGroup.GetAssociatedSwitchLegs().First();
                    }
                }
                else if (target is SwitchLeg targetSwitchLeg)
                {
                    switchLeg = targetSwitchLeg;
                    // A fixture-group child is scanned for an unsupported fixture; a single
                    // fixture child is taken as is and tested by the load-type check below.
                    if (assignFixtureGroupCommand.Child is FixtureGroup targetChildFixtureGroup)
                    {
                        unsupportedFixture = targetChildFixtureGroup.GetAssignedFixtures().FirstOrDefault(fix => !fix.LoadType.DoesLoadTypeSupportZoning());
                    }
                    else if (assignFixtureGroupCommand.Child is Fixture targetChildFixture)
                    {
                        unsupportedFixture = targetChildFixture;
                    }
                }

                // Fails only when there is a zoned switch leg and a fixture that cannot be zoned.
                // The final load-type test matters for the single-fixture case, where
                // unsupportedFixture is set without checking its load type.
                if (switchLeg != null && unsupportedFixture != null && switchLeg.AssociatedZone != null && !unsupportedFixture.LoadType.DoesLoadTypeSupportZoning())
                {
                    return false;
                }
            }
            else if (command is MoveZonablesToZoneCommand moveZonablesToZoneCommand)
            {
                // Fails if any switch leg in the moved list has a load type that cannot be zoned;
                // zonables that are not switch legs are ignored.
                if (moveZonablesToZoneCommand.ListOfZonables.OfType<SwitchLeg>().Any(sl => !sl.LoadType.DoesLoadTypeSupportZoning()))
                {
                    return false;
                }
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand updateMultiZoneCommand)
            {
                if (updateMultiZoneCommand.NewFixtureObject == null)
                {
                    return true;
                }

                if (updateMultiZoneCommand.NewFixtureObject is FixtureGroup newFixtureGroup)
                {
                    if (newFixtureGroup.GetAssignedFixtures().Any(fixture => !fixture.LoadType.DoesLoadTypeSupportZoning()))
                    {
                        return false;
                    }
                }
                else if (updateMultiZoneCommand.NewFixtureObject is Fixture newFixture && !newFixture.LoadType.DoesLoadTypeSupportZoning())
                {
                    return false;
                }
            }
            else if (command is ChangeZoneTypeCommand changeZoneTypeCommand)
            {
                // A zone type change reuses ValidateFixture with the load type about to be set, so
                // the target must be a Fixture or the cast throws.
                LoadType loadTypeToSet = changeZoneTypeCommand.LoadTypeToSet;
                Fixture targetFixture = (Fixture)target;
                return ValidateFixture(targetFixture, loadTypeToSet);
            }

            return true;
        }
    }
}
