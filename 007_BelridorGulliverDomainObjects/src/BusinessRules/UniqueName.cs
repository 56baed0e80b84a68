/*
 * Rejects a name that a sibling of the same kind already uses, ignoring case. There are two entry
 * points. The property overload checks a proposed name on an existing object, choosing the sibling
 * collection from the target's exact type or its ObjectType. The command overload checks the name
 * a command is about to create or move, comparing it with the children of the command's target.
 * Both report a duplicate by returning false, and both constructors tag the rule with
 * DUPL_NAMEERROR.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using System.Collections.Concurrent;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class UniqueName : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// This message key replaces the configured one when a Variable's parent is not a
        /// ProcessorSystem; ValidateRule casts the number to I18NStringKey.
        /// </summary>
        private const int errorMessageStringIdForVariableInDomain = 19388;

        private readonly I18NStringKey configuredErrorMessageStringKey;

        private UniqueName(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) 
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DUPL_NAMEERROR;
            configuredErrorMessageStringKey = errorMessageStringKey;
        }

        /// <summary>
        /// This is the command-bound form. The base receives commandType first and the domain type
        /// second, the reverse of the property form, so the rule is tied to a command rather than
        /// to a property.
        /// </summary>
        private UniqueName(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DUPL_NAMEERROR;
        }

        /// <summary>
        /// Public factories wrap the private constructors. The overload is chosen by whether the
        /// second argument is a property name string or a command Type.
        /// </summary>
        public static UniqueName Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new UniqueName(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static UniqueName Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new UniqueName(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// The method builds objectToLook, the siblings of target, then compares their names with
        /// the proposed value. Most branches test the exact runtime type with GetType(), so a
        /// derived type does not enter its base type's branch and needs a branch of its own.
        /// Several later branches test ObjectType instead.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var targetObj = target as DomainObjectBase;

            IEnumerable objectToLook = null;
            // A report template may belong to a user or to the project, and it is compared only
            // within its owner's list.
            if (target.GetType() == typeof(ReportTemplate))
            {
                var parentObject = ((ReportTemplate)target).BelridorParent;
                if (parentObject is User)
                {
                    objectToLook = ((User)parentObject).GetReportTemplates() as IEnumerable;
                }
                else if (parentObject is Project)
                {
                    objectToLook = ((Project)parentObject).GetReportTemplates() as IEnumerable;
                }
            }
            else if (target.GetType() == typeof(Sequence))
            {
                // The IRootAreaParent test comes first, so a parent that is both an
                // IRootAreaParent and an Area uses the IRootAreaParent list.
                var parent = ((Sequence)target).BelridorParent;
                if (parent is IRootAreaParent)
                {
                    objectToLook = ((IRootAreaParent)parent).GetChildSequences();
                }
                else if (parent is Area)
                {
                    objectToLook = ((Area)parent).GetChildSequences();
                }
            }
            else if (target.GetType() == typeof(SequenceStep))
            {
                var parentObject = ((SequenceStep)target).BelridorParent as Sequence;
                objectToLook = parentObject.GetChildSequenceSteps();
            }
            else if (target.GetType() == typeof(HvacDailySchedule))
            {
                // A disabled schedule always passes. An enabled schedule is compared only with
                // enabled siblings, so a disabled schedule never blocks a name.
                if (((HvacDailySchedule)target).ScheduleEnabled)
                {
                    var parentObject = ((HvacDailySchedule)target).BelridorParent as HVACZone;
                    objectToLook = parentObject.GetChildHvacDailySchedules().Where(dailySchedule => dailySchedule.ScheduleEnabled);
                }
                else
                {
                    return true;
                }
            }
            else if (target.GetType() == typeof(TimeClockEvent))
            {
                var parentObject = ((TimeClockEvent)target).BelridorParent as TimeClock;
                objectToLook = parentObject.GetChildTimeClockEvents();
            }
            else if (target.GetType() == typeof(TimeClockMode))
            {
                var parentObject = ((TimeClockMode)target).BelridorParent as Domain;
                objectToLook = parentObject.GetChildTimeClockModes();
            }
            else if (target.GetType() == typeof(Variable))
            {
                // Variables under a ProcessorSystem are compared with that system's variables. Any
                // other parent is treated as a Domain.
                if (((Variable)target).BelridorParent is ProcessorSystem)
                {
                    objectToLook = ((ProcessorSystem)((Variable)target).BelridorParent).GetChildVariables();
                    errorMessageStringKey = configuredErrorMessageStringKey;
                }
                else
                {
                    var parentObject = ((Variable)target).BelridorParent as Domain;
                    objectToLook = parentObject.GetChildVariables();
                    // This switches the reported message to the text for a variable in a domain.
                    errorMessageStringKey = (I18NStringKey)errorMessageStringIdForVariableInDomain;
                }
            }
            else if (target.GetType() == typeof(VariableState))
            {
                var parentObject = ((VariableState)target).BelridorParent as Variable;
                objectToLook = parentObject.GetChildVariableStates();
            }
            else if (target.GetType() == typeof(ReusableRoutine))
            {
                var parentObject = ((ReusableRoutine)target).BelridorParent as TimeClock;
                objectToLook = parentObject.GetExceptionReusableRoutines();
            }
            else if (target.GetType() == typeof(Link))
            {
                // Only RFRepeaterSystem links are name-checked, against the RFRepeaterSystem links
                // of the parent Domain. Every other link type passes.
                if (((Link)target).LinkInfo.LinkType == LinkType.RFRepeaterSystem)
                {
                    var parentObject = ((Link)target).BelridorParent as Domain;
                    objectToLook = parentObject.GetLinks(LinkType.RFRepeaterSystem);
                }
                else
                {
                    return true;
                }
            }
            else if (target.GetType() == typeof(TimeClock))
            {
                var parentObject = ((TimeClock)target).BelridorParent as Domain;
                objectToLook = parentObject.GetChildTimeclocks();
            }
            else if (target.GetType() == typeof(IntegrationCommandSet))
            {
                var parentObject = ((IntegrationCommandSet)target).BelridorParent as IRootAreaParent;
                objectToLook = parentObject.GetChildIntegrationCommandSets();
            }
            else if (target.GetType() == typeof(IntegrationCommand))
            {
                var parentObject = ((IntegrationCommand)target).BelridorParent as IntegrationCommandSet;
                objectToLook = parentObject.GetChildIntegrationCommands();
            }
            else if (target.GetType() == typeof(AreaTemplate))
            {
                // Area templates are checked only when the Project owns them; under any other
                // parent they pass.
                if (targetObj.BelridorParent is Project)
                {
                    var parentObject = ((AreaTemplate)target).BelridorParent as Project;
                    objectToLook = parentObject.GetAreaTemplates();
                }
                else
                {
                    return true;
                }
            }
            else if(target.GetType() == typeof(ControlStationDevice))
            {
                    if (targetObj.BelridorParent is ControlStation)
                    {
                        var parentObject = ((ControlStationDevice)target).BelridorParent as ControlStation;
                        objectToLook = parentObject.GetControlStationDevices();
                    }              
            }
            else if (target.GetType() == typeof(SliderControlStationDevice))
            {
                // The exact GetType() test above does not match this type, so it repeats the same
                // control-station lookup here.
                if (targetObj.BelridorParent is ControlStation)
                {
                    var parentObject = ((SliderControlStationDevice)target).BelridorParent as ControlStation;
                    objectToLook = parentObject.GetControlStationDevices();
                }
            }
            else if (target.ObjectType.Equals(ObjectType.SwitchLegGroup))
            {
                var parentObject = ((SwitchLegGroup)target).BelridorParent as Area;
                objectToLook = parentObject.GetSwitchLegGroups();
            }
            else if (target.ObjectType.Equals(ObjectType.SwitchLegGroupLSAssociation))
            {
                var parentObject = ((SwitchLegGroupSwitchLegAssociation)target).BelridorParent as SwitchLegGroup;
                objectToLook = parentObject.GetSwitchLegGroupSwitchLegAssociations();
            }
            else if (target.GetType() == typeof(GraphicalSheet))
            {
                var parentObject = ((GraphicalSheet)target).BelridorParent as Project;
                objectToLook = parentObject.ObservableGraphicalFloorPlans;
            }
            else if (target.GetType() == typeof(SensorMode))
            {
                var parentObject = ((SensorMode)target).BelridorParent as SensorModeManager;
                objectToLook = parentObject.ObservableSensorModes;
            }
            else if (target.GetType() == typeof(SpaceType))
            {
                var parentObject = ((SpaceType)target).BelridorParent as Domain;
                objectToLook = parentObject.GetChildSpaceTypes();
            }
            else if (target.GetType() == typeof(Door))
            {
                var parentObject = ((Door)target).BelridorParent as Area;
                objectToLook = parentObject.ObservableDoors;
            }
            else if (target.ObjectType.Equals(ObjectType.AreaGroup))
            {
                var parentObject = ((AreaGroup)target).BelridorParent as Project;
                objectToLook = parentObject.GetAreaGroups();
            }
            else if (target.ObjectType.Equals(ObjectType.AreaGroupAreaAssociation))
            {
                var parentObject = ((AreaGroupAreaAssociation)target).BelridorParent as AreaGroup;
                objectToLook = parentObject.GetAreaGroupAreaAssociations();
            }
            else if (targetObj.ObjectType == ObjectType.Sensor ||
                     targetObj.ObjectType == ObjectType.Remote)
            {
                if (targetObj.BelridorParent is Enclosure)
                {
                    var parentObject = (targetObj.BelridorParent as Enclosure);
                    objectToLook = parentObject.GetEnclosureDevices();
                }                
            }
            else if (targetObj.ObjectType == ObjectType.Riser)
            {
                var parentObject = ((Riser)target).BelridorParent as Project;
                objectToLook = parentObject.GetRisers();
            }
            else if (targetObj.ObjectType == ObjectType.ColorSwatchTemplate)
            {
                var parentObject = ((ColorSwatchTemplate)target).BelridorParent as Project;
                objectToLook = parentObject.GetColorSwatchTemplates();
            }
            else if (targetObj.ObjectType == ObjectType.NaturalShow)
            {
                var parentObject = ((NaturalShow)target).BelridorParent as Project;
                objectToLook = parentObject.ObservableNaturalShows;
            }
            else if (targetObj.ObjectType == ObjectType.DaliEmergencyTestGroup)
            {
                var parentObject = ((DaliEmergencyTestGroup)target).BelridorParent as Domain;
                objectToLook = parentObject.GetChildDaliEmergencyTestGroups();
            }            
            else if (targetObj.ObjectType == ObjectType.NaturalLightOptimizerShow)
            {
                var parentObject = ((NaturalLightOptimizerShow)target).BelridorParent as Domain;
                objectToLook = parentObject.ObservableNaturalLightOptimizerShows;
            }
            else
            {
                // Any target type without a branch throws, so a new type that uses this rule needs
                // a branch here.
                throw new NotImplementedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.Exception_GeneralException));
            }
            // Every element is cast to DomainObjectBase, whatever the collection's declared
            // element type is.
            foreach (DomainObjectBase obj in objectToLook)
            {
                // The target is skipped by reference, so keeping the current name or changing only
                // its case passes. For example, renaming "Lobby" to "LOBBY" passes unless a
                // different sibling is already called "lobby". This String.Compare overload uses
                // the current culture.
                if (targetObj != obj && String.Compare(obj.Name, (string)propertyValue, true) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the name a command proposes against the existing children of target, which acts
        /// as the parent here. The command's type, and for AddNewChildCommand its ChildObjectType,
        /// chooses both the collection and the cast applied to target. Commands and child types
        /// with no branch pass.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            string childName = string.Empty;
            // The first matching branch wins. A command that also derives from a type tested
            // further down is handled here and never reaches the later branch.
            if (command is AddNewReportTemplateChildCommand)
            {
                var parentObject = (User)target;
                var reportTemplateCommand = command as AddNewReportTemplateChildCommand;

                if(reportTemplateCommand != null)
                {
                    childName = Utilities.TrimString(reportTemplateCommand.ChildName);

                    foreach (var reportTemplate in parentObject.GetReportTemplates())
                    {
                        // A name that is empty after Utilities.TrimString never conflicts, even if
                        // an existing template has an empty name.
                        if (!string.IsNullOrEmpty(childName) && string.Compare(reportTemplate.Name, childName, true) == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            else if (command is AddNewTimeClockEventCommand && !GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                var parentObject = (TimeClock)target;
                var timeClockEventCommand = command as AddNewTimeClockEventCommand;

                if (timeClockEventCommand != null)
                {
                    childName = Utilities.TrimString(timeClockEventCommand.EventName);

                    foreach (var timeClock in parentObject.GetObservableTimeClockEvents())
                    {
                        if (!string.IsNullOrEmpty(childName) && string.Compare(timeClock.Name, childName, true) == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            else if (command is AddNewChildCommand)
            {
                var childCommand = command as AddNewChildCommand;
                childName = Utilities.TrimString(childCommand.ChildName);
                // Schedules follow the same rule as the property check: only enabled schedules are
                // compared, and an empty name never conflicts.
                if (childCommand.ChildObjectType == ObjectType.HvacDailySchedule)
                {
                    var parentObject = (HVACZone)target;
                    foreach (var schedule in parentObject.ObservableHvacDailySchedules)
                    {
                        if (schedule.ScheduleEnabled && !string.IsNullOrEmpty(childName) && string.Compare(schedule.Name, childName, true) == 0)
                        {
                            return false;
                        }
                    }
                }
                else if (childCommand.ChildObjectType == ObjectType.TimeClock)
                {
                    // Time clocks are checked only when the target is a Domain. Unlike the
                    // schedule branch, an empty name is compared as well.
                    if (target is Domain)
                    {
                        var parentObject = (Domain)target;
                        foreach (var timeClock in parentObject.GetChildTimeclocks())
                        {
                            if (string.Compare(timeClock.Name, childName, true) == 0)
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (childCommand.ChildObjectType == ObjectType.IntegrationCommandSet)
                {
                    var parentObject = (IRootAreaParent)target;
                    foreach (var integrationCommandSet in parentObject.GetChildIntegrationCommandSets())
                    {
                        if (string.Compare(integrationCommandSet.Name, childName, true) == 0)
                        {
                            return false;
                        }
                    }
                }
                else if (childCommand.ChildObjectType == ObjectType.IntegrationCommand)
                {
                    var parentObject = (IntegrationCommandSet)target;
                    foreach (var integrationCommand in parentObject.GetChildIntegrationCommands())
                    {
                        if (string.Compare(integrationCommand.Name, childName, true) == 0)
                        {
                            return false;
                        }
                    }
                }
                else if (childCommand.ChildObjectType == ObjectType.SwitchLegGroup)
                {
                    var parentObject = (Area)target;
                    // Any stops at the first match, and the negation turns a found duplicate into
                    // false.
                    return !parentObject.ObservableSwitchLegGroups.Any(switchLegGroup => string.Compare(switchLegGroup.Name, childName, true) == 0);
                }
                else if (childCommand.ChildObjectType == ObjectType.SwitchLegGroupLSAssociation)
                {
                    var parentObject = (SwitchLegGroup)target;
                    return !parentObject.ObservableSwitchLegGroupSwitchLegAssociations.Any(switchLegGroupAssociation => string.Compare(switchLegGroupAssociation.Name, childName, true) == 0);
                }
                else if (childCommand.ChildObjectType == ObjectType.ColorSwatchTemplate)
                {
                    var parentObject = ((Project)target);
                    ReadOnlyCollection<ColorSwatchTemplate> swatchTemplateList = parentObject.GetColorSwatchTemplates();
                    // This branch and the NaturalShow branch set their own message key before
                    // returning, whether or not a duplicate is found.
                    errorMessageStringKey = I18NStringKey.ColorSwatchTemplate_Observable_AddNewChild;
                    return !swatchTemplateList.Any(colorSwatchTemplate => string.Compare(colorSwatchTemplate.Name, childName, true) == 0);
                }
                else if (childCommand.ChildObjectType == ObjectType.NaturalShow)
                {
                    var parentObject = ((Project)target);
                    errorMessageStringKey = I18NStringKey.NaturalShow_Observable_RenameOrAddNewChild;
                    return !parentObject.ObservableNaturalShows.Any(show => string.Compare(show.Name, childName, true) == 0);
                }
            }
            else if (command is EnableNextHvacDailyScheduleCommand)
            {
                var nextScheduleCommand = command as EnableNextHvacDailyScheduleCommand;
                var parentObject = (HVACZone)target;
                var schedules = parentObject.ObservableHvacDailySchedules;
                childName = Utilities.TrimString(nextScheduleCommand.ScheduleName);
                foreach (var schedule in schedules)
                {
                    if (schedule.ScheduleEnabled && !string.IsNullOrEmpty(childName) && string.Compare(schedule.Name, childName, true) == 0)
                    {
                        return false;
                    }
                }
            }
            else if (command is AddNewFixtureGroupAndAssignFixtureCommand)
            {
                var projectTarget = (Project)target;
                var fixtureGroupCommand = (AddNewFixtureGroupAndAssignFixtureCommand)command;
                childName = Utilities.TrimString(fixtureGroupCommand.ChildName);
                // Fixture group names must be unique across the whole project target.
                return !projectTarget.ObservableFixtureGroups.Any(fG => string.Compare(fG.Name, childName, true) == 0);
            }
            else if (command is MoveChildCommand && target is TimeClock)
            {
                var parentObject = (TimeClock)target;                    
                var fixtureGroupCommand = (MoveChildCommand)command;
                childName = Utilities.TrimString(fixtureGroupCommand.Child.Name);
                foreach (var timeClock in parentObject.GetObservableTimeClockEvents()) 
                {
                    //Note that for quantum, in the tree view in loadshedding drag and drop of a timeclock event 
                    //on another time clock event of a timeclock is allowed
                    //In this case we do not want to check for already exisiting isitem of that name
                    if (!timeClock.Equals(fixtureGroupCommand.Child)
                        && string.Compare(timeClock.Name, childName, true) == 0 
                        && !GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                    {
                        return false;
                    }
                }
            }
            else if (command is MergeSpaceTypesCommand)
            {
                var parentObject = (Domain)target;
                var mergeSpaceTypesCommand = (MergeSpaceTypesCommand)command;

                // When merging space types, the new name must not equal the name of any space type
                // outside the merge. Equals here is case-sensitive. For example, merging "Office"
                // and "Open Office" into "Office" passes, while "Corridor" fails if an unmerged
                // "Corridor" exists, but "corridor" does not.
                if (parentObject.ObservableSpaceTypes.Any(spaceType =>
                    !mergeSpaceTypesCommand.SpaceTypesToMerge.Contains(spaceType) && spaceType.Name.Equals(mergeSpaceTypesCommand.NewName)))
                {
                    return false;
                }

                // A second test applies the same exclusion and case-sensitive match to NewColor.
                if (parentObject.ObservableSpaceTypes.Any(spaceType =>
                    !mergeSpaceTypesCommand.SpaceTypesToMerge.Contains(spaceType) && spaceType.Name.Equals(mergeSpaceTypesCommand.NewColor)))
                {
                    return false;
                }
            }
            else if (command is AddNewSpaceTypeCommand)
            {
                var parentObject = (Domain)target;
                var spaceTypeCommand = command as AddNewSpaceTypeCommand;
                // A new space type name is compared, ignoring case, with every space type of the
                // Domain, and an empty name is compared too.
                childName = Utilities.TrimString(spaceTypeCommand.Name);
                foreach (var spaceType in parentObject.GetChildSpaceTypes())
                {
                    if (string.Compare(spaceType.Name, childName, true) == 0)
                    {
                        return false;
                    }
                }
            }
            // Commands with no matching branch, and branches that found no clash, pass.
            return true;
        }
    }
}
