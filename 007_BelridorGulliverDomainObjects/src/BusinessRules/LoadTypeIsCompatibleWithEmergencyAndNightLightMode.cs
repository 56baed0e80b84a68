/*
 * Rejects load type, fixture, fixture group and zone type changes that would leave a switch leg's
 * night-light or emergency mode, or an emitter's emergency mode, on a load type that cannot
 * support it. The property path dispatches on the target type and the command path dispatches on
 * the command type. Both paths reduce to the two CheckCompatibleLoadType overloads, which run per
 * switch leg or emitter. Those overloads also write errorMessageStringKey on the rule instance, so
 * the message reported is the one set by the last check that ran.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

internal partial class LoadTypeIsCompatibleWithEmergencyAndNightLightMode : PreValidationBusinessRuleBase
{
    private LoadTypeIsCompatibleWithEmergencyAndNightLightMode(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
    {
        this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadTypeIncompatibleWithOverrideMode;
    }

    public static LoadTypeIsCompatibleWithEmergencyAndNightLightMode Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
    {
        return new LoadTypeIsCompatibleWithEmergencyAndNightLightMode(domainObjectType, propertyName, errorMessageStringKey);
    }

    private LoadTypeIsCompatibleWithEmergencyAndNightLightMode(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
    {
        this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadTypeIncompatibleWithOverrideMode;
    }

    public static LoadTypeIsCompatibleWithEmergencyAndNightLightMode Create(System.Type domainObjectType, System.Type commandType, I18NStringKey errorMessageStringKey)
    {
        return new LoadTypeIsCompatibleWithEmergencyAndNightLightMode(domainObjectType, commandType, errorMessageStringKey);
    }

    #region overriding ValidateRule from PreValidationBusinessRuleBase
    /// <summary>
    /// Property path: propertyValue is a LoadType for fixtures and groups, and a LoadType or a
    /// Fixture for zones depending on PropertyName.
    /// </summary>
    protected override bool ValidateRule(IDomainObject target, object propertyValue)
    {
        if (target is Fixture)
        {
            var fixture = (Fixture)target;
            var propertyValueLoadType = (LoadType)propertyValue;
            return ValidateFixture(fixture, propertyValueLoadType);
        }
        if (target is FixtureGroup)
        {
            var loadType = (LoadType)propertyValue;

            // Fixtures in a white-tunable group take different load types by role, so the group's
            // load type is split before the fixtures are checked. In other groups every assigned
            // fixture is checked against the same load type.
            if (((FixtureGroup)target).IsWhiteTunableFixtureGroup)
            {
                if (!ValidateWhiteTuningFixtureGroup(((FixtureGroup)target), loadType))
                {
                    return false;
                }
            }
            else
            {
                foreach (Fixture fixture in ((FixtureGroup)target).ObservableAssignedFixtures)
                {
                    if (!ValidateFixture(fixture, loadType))
                    {
                        return false;
                    }
                }
            }
        }
        else if (target is Zone)
        {
            if (propertyValue is null)
            {
                // Load Group is just getting created. Skip validation
                return true;
            }
            Zone zone = (Zone)target;
            LoadType loadTypeToSet;
            // Only "LoadType" and "AssignedFixture" are checked on a zone; any other property
            // passes. Every switch leg assigned to the zone must accept the resulting load type.
            switch (PropertyName)
            {
                case "LoadType":
                    loadTypeToSet = (LoadType)propertyValue;
                    break;
                case "AssignedFixture":
                    loadTypeToSet = ((Fixture)propertyValue).LoadType;
                    break;
                default:
                    return true;
            }
            foreach (SwitchLeg switchLegInZone in zone.GetAssignedSwitchLegs())
            {
                if (!CheckCompatibleLoadType(switchLegInZone, loadTypeToSet))
                {
                    return false;
                }
            }
        }
        else if (target is FixtureAssignment)
        {
            return ValidateFixtureAssignment(target, propertyValue);
        }
        return true;
    }

    /// <summary>
    /// The fixture's load type is checked against the switch leg that owns the assignment.
    /// </summary>
    private bool ValidateFixtureAssignment(IDomainObject target, object propertyValue)
    {
        FixtureAssignment fixtureAssignment = (FixtureAssignment)target;
        if (propertyValue is null)
        {
            // Fixture is just getting created. Skip validation
            return true;
        }

        Fixture fixture = (Fixture)propertyValue;
        return CheckCompatibleLoadType(fixtureAssignment.BelridorParent as SwitchLeg, fixture.LoadType);
    }

    private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
    {
        LoadType colorTuningLoadType;
        LoadType intensityLoadType;

        bool result = true;
        // The group's load type is split into a colour-tuning and an intensity load type. Each
        // fixture is then re-validated through ValidateRule with a Fixture target, which ends in
        // ValidateFixture.
        FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);
        result = fixtureGroup.GetAssignedFixtures()
            .Where(fix => fix.LoadType.IsColorTempLoad())
            .All(fixture => ValidateRule(fixture, colorTuningLoadType));

        // Intensity fixtures are checked only if all colour-temperature fixtures passed.
        if (result)
        {
            result = fixtureGroup.GetAssignedFixtures()
            .Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune())
            .All(fixture => ValidateRule(fixture, intensityLoadType));
        }
        return result;
    }

    private bool ValidateFixture(Fixture fixture, LoadType loadTypeToSet)
    {

        // Only switch-leg assignments that actually hold this fixture are checked, each against
        // its owning switch leg.
        foreach (SwitchLegFixtureAssignment fixtureAssignment in fixture.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>())
        {
            if (fixtureAssignment.AssignedFixture is not null && fixtureAssignment.AssignedFixture.Equals(fixture))
            {
                if (!CheckCompatibleLoadType(fixtureAssignment.BelridorParent as SwitchLeg, loadTypeToSet))
                {
                    return false;
                }
            }
        }

        // Smart lamps are checked through their emitter, so only the emitter's emergency mode
        // matters for them.
        if (fixture.GetSmartLamps().OfType<SmartLamp>().Any(sl => !CheckCompatibleLoadType(sl.Emitter, loadTypeToSet)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Three checks run in order, and a later one can overwrite both the result and the error key.
    /// Example: a switch leg that is night light and emergency, given a load supporting neither,
    /// fails all three and ends with the combined emergency/night-light key.
    /// </summary>
    private bool CheckCompatibleLoadType(SwitchLeg parentSwitchLeg, LoadType loadTypeToBeSet)
    {
        bool isPropertyValueCompatible = true;
        if (parentSwitchLeg.IsNightLight && !loadTypeToBeSet.SupportsNightlight())
        {
            this.errorMessageStringKey = I18NStringKey.ErrorLoadtypeIncompatibleWithOverrideMode_Group_Property;
            isPropertyValueCompatible = false;
        }

        if (parentSwitchLeg.EmergencyModeType.IsEmergencyModeType())
        {
            // The switch-leg message key is set whenever the leg is in an emergency mode, even if
            // the load turns out to be compatible.
            this.errorMessageStringKey = I18NStringKey.ErrorLoadtypeIncompatibleWithOverrideMode_SwitchLeg_Property;
            // A load that supports emergency only with an emergency controller is accepted only
            // when the switch leg's current load type is of the same kind.
            if (loadTypeToBeSet.SupportsEmergencyOnlyWithEmergencyController())
            {
                isPropertyValueCompatible = parentSwitchLeg.LoadType.SupportsEmergencyOnlyWithEmergencyController();
            }
            else if (!loadTypeToBeSet.SupportsEmergencyMode())
            {
                isPropertyValueCompatible = false;
            }
        }

        if (parentSwitchLeg.IsNightLight &&
            parentSwitchLeg.EmergencyModeType.IsEmergencyModeType() &&
            (!loadTypeToBeSet.SupportsEmergencyMode() &&
             !loadTypeToBeSet.SupportsNightlight()))
        {
            this.errorMessageStringKey = I18NStringKey.ErrorLoadtypeInvalidEmergencyNightlightSwitchLeg_Group_Property;
            isPropertyValueCompatible = false;
        }
        return isPropertyValueCompatible;
    }

    private bool CheckCompatibleLoadType(Emitter emitter, LoadType loadTypeToBeSet)
    {
        bool isPropertyValueCompatible = true;


        // Emitters have no night-light check; only an emergency mode makes the load type matter.
        if (emitter.EmergencyModeType.IsEmergencyModeType())
        {
            this.errorMessageStringKey = I18NStringKey.ErrorLoadtypeIncompatibleWithOverrideMode_SwitchLeg_Property;
            isPropertyValueCompatible = loadTypeToBeSet.SupportsEmergencyMode();
        }

        return isPropertyValueCompatible;
    }

    /// <summary>
    /// Command path, which covers assignments, white-tuning data updates and zone type changes.
    /// Targets or commands not matched below pass.
    /// </summary>
    protected override bool ValidateRule(ICommand command, IDomainObject target)
    {
        if (command is AssignFixtureGroupCommand)
        {
            var assignFixtureGroupCommand = (AssignFixtureGroupCommand)command;
            if (target is SwitchLegGroup)
            {
                var switchLegGroup = (SwitchLegGroup)target;
                if (!ValidateAssigningFixtureObjectOnSwitchLegGroup(assignFixtureGroupCommand.Child, switchLegGroup))
                {
                    return false;
                }
            }
            else if (target is SwitchLeg)
            {
                var switchLeg = (SwitchLeg)target;
                FixtureGroup fixtureGroup = (FixtureGroup)assignFixtureGroupCommand.Child;
                // For a single switch leg, the group is represented by the load type of its first
                // assigned fixture. That load type is checked against the switch leg owning the
                // command's assignment.
                return CheckCompatibleLoadType(assignFixtureGroupCommand.FixtureAssignment.BelridorParent as SwitchLeg, fixtureGroup.GetAssignedFixtures()[0].LoadType);
            }
        }
        else if (command is UpdateAssignedFixtureCommand)
        {
            var updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;
            // A null new fixture means the assignment is being removed, which cannot break an
            // override mode.
            if (updateAssignedFixtureCommand.NewFixtureObject is null)
            {
                // this is a delete assingment operation, catch when  assignment gets deleted.
                // and not NewFixtureObject new fixture object is null
                return true;
            }
            // Distinct keeps a switch leg shared by several assignments from being checked twice.
            // Grouped switch legs are checked through their groups, and ungrouped ones directly.
            IEnumerable<SwitchLeg> sws = updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent).Distinct();
            // to the switch leg in switch leg group and the fixture is being assigned to the switch leg group
            foreach (SwitchLegGroup switchLegGroup in sws.SelectMany(swl => swl.GetAssociatedSwitchLegGroups()))
            {
                if (!ValidateAssigningFixtureObjectOnSwitchLegGroup(updateAssignedFixtureCommand.NewFixtureObject, switchLegGroup))
                {
                    return false;
                }
            }

            // to the switch leg which is not in a switchleg group and the fixture is being directly assigned to the switchleg
            foreach (SwitchLeg switchLeg in sws.Where(swl => swl.GetAssociatedSwitchLegGroups().Count == 0))
            {
                if (!ValidateAssigningFixtureObjectOnSwitchLeg(updateAssignedFixtureCommand.NewFixtureObject, switchLeg))
                {
                    return false;
                }
            }
        }
        else if (command is UpdateMultiZoneFixtureAssignmentCommand updateMultiZoneFixtureAssignmentCommand)
        {
            DomainObjectBase newFixtureObject = updateMultiZoneFixtureAssignmentCommand.NewFixtureObject;
            if (newFixtureObject is not null)
            {
                // A single fixture is always checked. A fixture group is checked only when at
                // least one of its fixtures lacks night-light or emergency support.
                if (newFixtureObject is Fixture
                    || ((FixtureGroup)newFixtureObject).GetAssignedFixtures().Any(fixture => !fixture.LoadType.SupportsNightlight()
                        || !fixture.LoadType.SupportsEmergencyMode()))
                {
                    IEnumerable<SwitchLeg> sws = updateMultiZoneFixtureAssignmentCommand.FixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent).Distinct();
                    // check if the fixturegroup is being associated to the switch leg in switch leg group and 
                    // the fixture is being assigned to the switch leg group
                    foreach (SwitchLeg switchLeg in sws)
                    {
                        // A switch leg whose new load type is null is skipped.
                        LoadType? newLoadType = updateMultiZoneFixtureAssignmentCommand.GetNewLoadType(switchLeg);
                        if (newLoadType.HasValue && !CheckCompatibleLoadType(switchLeg, newLoadType.Value))
                        {
                            return false;
                        }
                    }
                }
            }
        }
        else if (command is AssignItemCommand && target is Fixture)
        {
            // The switch leg is the parent of the assigned child. A child with no switch-leg
            // parent passes.
            SwitchLeg switchleg = ((AssignItemCommand)command).Child.BelridorParent as SwitchLeg;
            return switchleg == null || CheckCompatibleLoadType(switchleg, ((Fixture)target).LoadType);
        }
        else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
        {
            var whiteTuningFixtureGroupData =
                ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
            foreach (Fixture fixture in ((FixtureGroup)target).GetAssignedFixtures())
            {
                // Each fixture's load type is looked up in the command's data by the fixture's
                // white-tune type.
                if (!ValidateFixture(fixture, whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()].LoadType))
                {
                    return false;
                }
            }
        }
        else if (command is ChangeZoneTypeCommand)
        {
            ChangeZoneTypeCommand changeZoneTypeCommand = command as ChangeZoneTypeCommand;
            if (target is Fixture)
            {
                return ValidateFixture(target as Fixture, changeZoneTypeCommand.LoadTypeToSet);
            }
            else if (target is SmartLamp)
            {
                bool isValidRule = true;
                // Only emergency smart lamps are checked. LoadType.Other marks that neither a
                // fixture nor a group was supplied, and in that case the lamp passes.
                if (((SmartLamp)target).IsEmergency)
                {
                    LoadType loadType = LoadType.Other;
                    if (changeZoneTypeCommand.FixtureToSet != null)
                    {
                        loadType = changeZoneTypeCommand.FixtureToSet.LoadType;
                    }
                    else if (changeZoneTypeCommand.FixtureGroupToSet != null)
                    {
                        loadType = changeZoneTypeCommand.FixtureGroupToSet.GetAssignedFixtures()[0].LoadType;
                    }
                    if (loadType != LoadType.Other)
                    {
                        isValidRule = loadType.SupportsEmergencyMode();
                    }
                }
                return isValidRule;
            }
            else if (target is Zone)
            {
                // A fixture supplied with the command takes precedence over the command's plain
                // load type.
                LoadType loadTypeToSet = changeZoneTypeCommand.FixtureToSet != null ? changeZoneTypeCommand.FixtureToSet.LoadType : changeZoneTypeCommand.LoadTypeToSet;
                Zone zone = target as Zone;
                // Load groups check their switch legs and emitter load groups check their
                // emitters. Zones of any other object type pass.
                if (zone.ObjectType == ObjectType.LoadGroup)
                {
                    foreach (SwitchLeg switchLegInZone in zone.GetAssignedSwitchLegs())
                    {
                        if (!CheckCompatibleLoadType(switchLegInZone, loadTypeToSet))
                        {
                            return false;
                        }
                    }
                }
                else if (zone.ObjectType == ObjectType.EmitterLoadGroup)
                {
                    foreach (Emitter emitterInZone in zone.GetAssignedZonables().OfType<Emitter>())
                    {
                        if (!CheckCompatibleLoadType(emitterInZone, loadTypeToSet))
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }
    #endregion
}
