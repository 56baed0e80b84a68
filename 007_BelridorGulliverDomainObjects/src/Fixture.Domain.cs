/*
 * Keeps per-floor fixture counts in step with a fixture's assignments and smart lamps. Each count
 * goes to exactly one tally: the fixture's own contextual count when it is user-defined, the
 * project's undefined HVAC count for HVAC loads, or the sheet's undefined count when
 * ShouldUpdateUndefinedFixtureCount allows it. Set points are checked in two stages: the drift
 * range is checked first, then, on request, the target plus drift is checked against the heat and
 * cool limits; any failure throws PreValidationException. Typed accessors hand out the current
 * load-type property object only when its kind matches. A nested comparer orders fixtures by sort
 * order within a shared group and by name otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Fixture : ProjectDomainObjectBase, IAssociationObject<Fixture, FixtureGroup>, IConfigurableProduct
    {
        /// <summary>
        /// The sheet falls back to the assignment's DefaultParentFloor when none is passed. If
        /// there is still no sheet, or the assignment is deleted or belongs to another fixture,
        /// this fixture's entry is cleared instead of recalculated.
        /// </summary>
        internal void RecalculateFixtureAssignmentCount(FixtureAssignment fixtureAssignment, GraphicalSheet defaultSheet = null)
        {
            GraphicalSheet parentDefaultSheet = defaultSheet == null ? fixtureAssignment.DefaultParentFloor : defaultSheet;
            if (parentDefaultSheet != null)
            {
                if (!fixtureAssignment.IsDeleted && fixtureAssignment.AssignedFixture.Equals(this))
                {
                    // The sheet's undefined entry is zeroed before any branch runs, so an earlier
                    // undefined tally cannot linger when the count moves to the user-defined or
                    // HVAC tally below.
                    parentDefaultSheet.UpdateUndefinedFixtureAssignmentCount(fixtureAssignment.Id, 0);

                    if (IsUserDefined)
                    {
                        // Clearing before updating drops entries for sheets the assignment no
                        // longer appears on.
                        FixtureAssignmentsCountOnFloors.ClearContextualCount(fixtureAssignment.Id);
                        // Old-style or non-graphical assignments record NumberOfFixtures against
                        // the single default sheet. New-style ones record one per graphical object
                        // on each sheet instead. For example, a new-style assignment with two
                        // graphical objects on sheet A and one on sheet B records 2 for A and 1
                        // for B, whatever NumberOfFixtures holds.
                        if (fixtureAssignment.DefaultAssignedGraphicalObject == null || !((GraphicalFixtureAssignment)fixtureAssignment.DefaultAssignedGraphicalObject).IsNewStyleAssignment)
                        {
                            FixtureAssignmentsCountOnFloors.UpdateContextualCount(fixtureAssignment.Id,
                                parentDefaultSheet.Id, fixtureAssignment.NumberOfFixtures);
                            return;
                        }

                        var graphicalFixtureAssignmentGroupedBySheet =
                                  fixtureAssignment.AssignedGraphicalObjectReadOnlyCollection.GroupBy(gDO => gDO.BelridorParent);
                        foreach (var group in graphicalFixtureAssignmentGroupedBySheet)
                        {
                            // Every BelridorParent of a graphical object must be a GraphicalSheet,
                            // or this cast throws.
                            parentDefaultSheet = (GraphicalSheet)group.Key;
                            uint fixtureAssignmentCount = (uint)group.Count();

                            FixtureAssignmentsCountOnFloors.UpdateContextualCount(fixtureAssignment.Id,
                                                                parentDefaultSheet.Id, fixtureAssignmentCount);
                        }
                        return;
                    }

                    // Non-user-defined fixtures that pass the gate keep their count on the sheet
                    // itself, not in a project-level tally.
                    if (ShouldUpdateUndefinedFixtureCount())
                    {
                        parentDefaultSheet.UpdateUndefinedFixtureAssignmentCount(fixtureAssignment.Id, fixtureAssignment.NumberOfFixtures);
                        return;
                    }

                    // HVAC loads always fail the gate above, so they reach this branch. An
                    // assignment with zero fixtures has its entry cleared and records nothing here.
                    if (LoadType.IsHvac())
                    {
                        Project.Fetch().UndefinedHVACFixtureAssignmentsCountOnFloors.ClearContextualCount(fixtureAssignment.Id);
                        if (fixtureAssignment.NumberOfFixtures > 0)
                        {
                            Project.Fetch().UndefinedHVACFixtureAssignmentsCountOnFloors.UpdateContextualCount(fixtureAssignment.Id,
                                parentDefaultSheet.Id, fixtureAssignment.NumberOfFixtures);
                        }
                    }
                }
                else
                {
                    // The assignment is deleted or now points to another fixture, so only this
                    // fixture's contribution is removed.
                    ClearFixtureCount(fixtureAssignment.Id, parentDefaultSheet);
                }
            }
            else
            {
                ClearFixtureCount(fixtureAssignment.Id, null);
            }
        }

        /// <summary>
        /// Picks the tally in the same priority as the recalculation methods: user-defined first,
        /// then HVAC, then the project-wide undefined tally when no sheet is known, and last the
        /// sheet's undefined entry if the gate passes. The change notification is raised in every
        /// case, even when no branch cleared anything.
        /// </summary>
        private void ClearFixtureCount(uint objectId, GraphicalSheet sheet = null)
        {
            Project project = Project.Fetch();
            if (IsUserDefined)
            {
                FixtureAssignmentsCountOnFloors.ClearContextualCount(objectId);
            }
            else if (LoadType.IsHvac())
            {
                project.UndefinedHVACFixtureAssignmentsCountOnFloors.ClearContextualCount(objectId);
            }
            else if (sheet == null)
            {
                // With no sheet, the per-sheet entry cannot be reached, so the project-wide
                // undefined tally is cleared.
                project.UndefinedFixtureAssignmentsCountOnFloors.ClearContextualCount(objectId);
            }
            else if (ShouldUpdateUndefinedFixtureCount())
            {
                sheet.UpdateUndefinedFixtureAssignmentCount(objectId, 0);
            }

            OnPropertyChanged(nameof(FixtureAssignmentsCountOnFloors));
        }

        /// <summary>
        /// Follows the same flow as RecalculateFixtureAssignmentCount, but a smart lamp always
        /// counts as one. With no graphical object it records 1 on the default sheet; otherwise it
        /// records one per graphical object per sheet. There is no new-style check and no HVAC
        /// branch.
        /// </summary>
        internal void RecalculateSmartLampCount(SmartLampBase smartLamp, GraphicalSheet defaultSheet = null)
        {
            GraphicalSheet parentDefaultSheet = defaultSheet == null ? smartLamp.DefaultParentFloor : defaultSheet;
            if (parentDefaultSheet != null)
            {
                if (!smartLamp.IsDeleted && smartLamp.AssignedFixture.Equals(this))
                {
                    parentDefaultSheet.UpdateUndefinedFixtureAssignmentCount(smartLamp.Id, 0);

                    if (IsUserDefined)
                    {
                        FixtureAssignmentsCountOnFloors.ClearContextualCount(smartLamp.Id);
                        if (smartLamp.DefaultAssignedGraphicalObject == null)
                        {
                            FixtureAssignmentsCountOnFloors.UpdateContextualCount(smartLamp.Id,
                                parentDefaultSheet.Id, 1);
                            return;
                        }

                        var graphicalFixtureAssignmentGroupedBySheet =
                                  smartLamp.AssignedGraphicalObjectReadOnlyCollection.GroupBy(gDO => gDO.BelridorParent);
                        foreach (var group in graphicalFixtureAssignmentGroupedBySheet)
                        {
                            parentDefaultSheet = (GraphicalSheet)group.Key;
                            uint fixtureAssignmentCount = (uint)group.Count();

                            FixtureAssignmentsCountOnFloors.UpdateContextualCount(smartLamp.Id,
                                                                parentDefaultSheet.Id, fixtureAssignmentCount);
                        }
                    }
                    else if (ShouldUpdateUndefinedFixtureCount())
                    {
                        // A smart lamp's undefined count is always 1, not a NumberOfFixtures
                        // value.
                        parentDefaultSheet.UpdateUndefinedFixtureAssignmentCount(smartLamp.Id, 1);
                    }
                }
                else
                {
                    ClearFixtureCount(smartLamp.Id, parentDefaultSheet);
                }
            }
            else
            {
                ClearFixtureCount(smartLamp.Id, null);   
            }
        }

        /// <summary>
        /// Returns true only when all of these hold: the load is not a shade or HVAC load, it is
        /// not a receptacle load on a product type that supports receptacle devices with loads, and
        /// no device switch leg is an ancestor. For example, a receptacle load counts as undefined
        /// only when the configured product type lacks that support.
        /// </summary>
        public bool ShouldUpdateUndefinedFixtureCount()
        {
            var parentSwitchLeg = GetAncestorObject(ObjectType.DeviceSwitchLeg) as DeviceSwitchLeg;
            return !LoadType.IsShadeLoadType() && !LoadType.IsHvac() &&
                   (!LoadType.IsReceptacleLoad() || !GulliverConfiguration.Instance.ProductType.IsReceptacleDeviceWithLoadSupported()) &&
                   parentSwitchLeg == null;
        }

        public bool IsAssociatedWithSingleSetpointHVACZone
        {
            get
            {
                // A null or non-HVAC zone fails this type test, so it yields false.
                if (!(AssociatedZone is HVACZone))
                {
                    return false;
                }
                var singleSetPointZone = (HVACZone)AssociatedZone;
                return singleSetPointZone.DoesSupportSingleSetPoint;
            }
        }

        /// <summary>
        /// Only user-defined fixtures are deleted, through the command; for any other fixture the
        /// call does nothing.
        /// </summary>
        public virtual void DeleteFixtureAndAssociatedLoadsFromProject()
        {
            if (IsUserDefined)
            {
                var cmd = new DeleteFixtureAndAssociatedLoadsCommand(this);
                cmd.Execute();
            }
        }

        /// <summary>
        /// This overload checks only the target plus drift against the limits and skips the drift
        /// range check.
        /// </summary>
        internal bool ValidateSetPoint(int targetSetPoint, int negativeDeltaValue, int positiveDeltaValue)
        {
            return ValidateTargetSetPoint(targetSetPoint, negativeDeltaValue, positiveDeltaValue);
        }

        /// <summary>
        /// The drift range is always checked first, and the target only when adjustTarget is set.
        /// The method returns true or throws PreValidationException; it never returns false.
        /// </summary>
        public bool ValidateSetPoint(bool adjustTarget, int targetSetPoint, int negativeDeltaValue, int positiveDeltaValue)
        {
            ValidateDelta(negativeDeltaValue, positiveDeltaValue);
            if (adjustTarget)
            {
                ValidateTargetSetPoint(targetSetPoint, negativeDeltaValue, positiveDeltaValue);
            }
            return true;
        }

        /// <summary>
        /// Both drifts are added to the converted target, so a negative drift must arrive as a
        /// negative value. The limits are MinHeatSetpoint and MaxCoolSetpoint, converted as
        /// absolute temperatures into the project unit. For example, a converted target of 22 with
        /// drifts of -3 and +2 is checked as 19 against the minimum and 24 against the maximum.
        /// </summary>
        private bool ValidateTargetSetPoint(int targetSetPoint, int negativeDeltaValue, int positiveDeltaValue)
        {
            double absoluteTargetSetPoint = PresetAssignment.GetTargetSetPointInTemperatureUnit(targetSetPoint);
            double absoluteTargetSetPointNegativeDelta = absoluteTargetSetPoint + PresetAssignment.GetDriftValueInTemperatureUnit(negativeDeltaValue);
            double absoluteTargetSetPointPositiveDelta = absoluteTargetSetPoint + PresetAssignment.GetDriftValueInTemperatureUnit(positiveDeltaValue);
            TemperatureUnitType temperatureUnit = Project.Fetch().TemperatureUnits;
            double minTemperature = Convert.ToDouble(TemperatureConverter.GetAbsoluteTemperature(temperatureUnit, MinHeatSetpoint));
            double maxTemperature = Convert.ToDouble(TemperatureConverter.GetAbsoluteTemperature(temperatureUnit, MaxCoolSetpoint));

            if (absoluteTargetSetPointNegativeDelta < minTemperature || absoluteTargetSetPointPositiveDelta > maxTemperature)
            {
                // Phantom zones that support drift get their own message. Both messages show the
                // same minimum and maximum, each followed by the unit notation.
                var phantomHVACZone = AssociatedZone as PhantomHVACZone;
                if (phantomHVACZone != null && phantomHVACZone.DoesSupportDrift)
                {
                    throw new PreValidationException(
                        I18NStringKey.ExceptionMessage_Preset_milesta_ID26560_outOFSetPointRangeForDristyPhantom,
                        BusinessRulesErrorCodeEnum.LAPInvalidSetPoint,
                        string.Format("{0} {1}", minTemperature, temperatureUnit.Notation()),
                        string.Format("{0} {1}", maxTemperature, temperatureUnit.Notation()));
                }

                throw new PreValidationException(
                    I18NStringKey.ExceptionMessage_Preset_milesta_ID26057_outOFSetPointRange,
                    BusinessRulesErrorCodeEnum.LAPInvalidSetPoint,
                    string.Format("{0} {1}", minTemperature, temperatureUnit.Notation()),
                    string.Format("{0} {1}", maxTemperature, temperatureUnit.Notation()));
            }
            return true;
        }

        /// <summary>
        /// The limits of -15 and 15 are Celsius differences, so they pass through
        /// GetRelativeTemperature rather than the absolute conversion used for set points. Only the
        /// negative drift is compared with the minimum and only the positive drift with the
        /// maximum.
        /// </summary>
        private static void ValidateDelta(int negativeDeltaValue, int positiveDeltaValue)
        {
            const int MinDeltaInCelcius = -15;
            const int MaxDeltaInCelcius = 15;
            double negativeDelta = PresetAssignment.GetDriftValueInTemperatureUnit(negativeDeltaValue);
            double positiveDelta = PresetAssignment.GetDriftValueInTemperatureUnit(positiveDeltaValue);
            TemperatureUnitType temperatureUnit = Project.Fetch().TemperatureUnits;
            double minTemperature = Convert.ToDouble(TemperatureConverter.GetRelativeTemperature(temperatureUnit, MinDeltaInCelcius));
            double maxTemperature = Convert.ToDouble(TemperatureConverter.GetRelativeTemperature(temperatureUnit, MaxDeltaInCelcius));
            if ((negativeDelta < minTemperature) || (positiveDelta > maxTemperature))
            {
                throw new PreValidationException(
                    I18NStringKey.ExceptionMessage_Preset_milesta_ID26952_outOFDriftRange,
                    BusinessRulesErrorCodeEnum.LAPInvalidSetPoint,
                    string.Format("{0} {1}", minTemperature, temperatureUnit.Notation()),
                    string.Format("{0} {1}", maxTemperature, temperatureUnit.Notation()));
            }
        }

        /// <summary>
        /// Checks whether the HighEndLowEndTrim and PhysicalHighEndLowEndTrim values are interchangeable.
        /// </summary>
        /// <returns>true if physical and non-physical values are interchangeable, otherwise, false.</returns>
        public bool IsPhysicalHighEndLowEndSupported()
        {
            var loadType = LoadType;
            return loadType.IsColorTempLoad();
        }

        /// <summary>
        /// Returns one fixed curve id for the listed load types and null for all others. The method
        /// is virtual, so subclasses can replace the mapping.
        /// </summary>
        public virtual int? SpecialDimCurveId()
        {
            switch (LoadType)
            {
                case LoadType.AnniversarySPUR2WireF1:
                case LoadType.Soraa_R20_2Wire_120:
                case LoadType.Soraa_BR30_2Wire_120:
                case LoadType.Soraa_A19_2Wire_120:
                case LoadType.PhilipsRAtlasWW2Wire120:
                    return 5;
            }

            return null;
        }

        /// <summary>
        /// Merge compatibility is judged entirely by the current load-type properties objects of
        /// the two fixtures. The out list receives whatever mismatches that comparison reports.
        /// </summary>
        internal bool IsValidForMergingInLoad(Fixture fixture,
            out IReadOnlyList<string> mismatchedProperties) =>
            CurrentLoadTypeProperties.IsValidForMergingInLoad(fixture.CurrentLoadTypeProperties, out mismatchedProperties);

        /// <summary>
        /// Does nothing in the base class and exists for subclasses to override.
        /// </summary>
        internal virtual void UpdateFixture(string manufacturerModel) { }

        /// <summary>
        /// The voltage changes only when the lighting properties allow it and the current voltage
        /// is missing from the project's compatible smart-lamp voltages. It then takes the first
        /// entry, so that list must be non-empty here or First throws.
        /// </summary>
        private void ChangeToCompatibleVoltageType()
        {
            var currentLoadProperties = currentLoadTypeProperties as LightingLoadTypeProperties;
            if (currentLoadProperties != null && currentLoadProperties.CanChangeToCompatibleVoltageType() && !Project.Fetch().CompatibleVoltagesForSmartLamps.Contains(Voltage))
            {
                Voltage = Project.Fetch().CompatibleVoltagesForSmartLamps.First();
            }
        }

        /// <summary>
        /// Sets a new value to the field, marks the object as dirty, and notifies if there's a change.
        /// </summary>
        private void SetAndMarkDirty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The static Equals handles nulls. An unchanged value neither marks the object dirty
            // nor raises a notification.
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            RaisePropertyChangeAndMarkDirty(propertyName);
        }

        /// <summary>
        /// CallerMemberName lets a property setter call this without naming itself; the name is
        /// forwarded to the base setter.
        /// </summary>
        private void SetProperty(object value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            SetProperty(propertyName, value);
        }

        private void SetPropertyInternal(object value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            SetPropertyInternal(propertyName, value);
        }

        /// <summary>
        /// Writes only when the requirement holds. Otherwise it throws
        /// InvalidLoadTypePropertyException with the calling property's name, so properties that
        /// don't apply to the load type cannot be set.
        /// </summary>
        private void SetInternalIf(bool requirement, object value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (requirement)
            {
                SetPropertyInternal(propertyName, value);
                return;
            }

            throw new InvalidLoadTypePropertyException(loadType, propertyName);
        }

        /// <summary>
        /// The lighting accessor accepts any type for which IsLighting holds, whereas the accessors
        /// below each match one exact LoadTypePropertiesType. On a mismatch every accessor throws
        /// with the caller's property name rather than returning null.
        /// </summary>
        private LightingLoadTypeProperties LightingProperties([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (CurrentLoadTypePropertiesType.IsLighting())
            {
                return (LightingLoadTypeProperties)currentLoadTypeProperties;
            }

            throw new InvalidLoadTypePropertyException(loadType, propertyName);
        }

        private FanLoadTypeProperties FanProperties([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.Fan)
            {
                return (FanLoadTypeProperties)currentLoadTypeProperties;
            }

            throw new InvalidLoadTypePropertyException(loadType, propertyName);
        }

        private QedShadeLoadTypeProperties QedShadeProperties([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.QedShade)
            {
                return (QedShadeLoadTypeProperties)currentLoadTypeProperties;
            }

            throw new InvalidLoadTypePropertyException(loadType, propertyName);
        }

        private HighVoltage3WireMotorLoadTypeProperties HighVoltage3WireMotorProperties([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.HighVoltage3WireMotor)
            {
                return (HighVoltage3WireMotorLoadTypeProperties)currentLoadTypeProperties;
            }

            throw new InvalidLoadTypePropertyException(loadType, propertyName);
        }

        private ContactClosureOutputLoadTypeProperties ContactClosureOutputProperties([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.ContactClosureOutput)
            {
                return (ContactClosureOutputLoadTypeProperties)currentLoadTypeProperties;
            }

            throw new InvalidLoadTypePropertyException(loadType, propertyName);
        }

        private HeatingVentilationAirConditioningLoadTypeProperties HeatingVentilationAirConditioningProperties([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.HeatingVentilationAirConditioning)
            {
                return (HeatingVentilationAirConditioningLoadTypeProperties)currentLoadTypeProperties;
            }

            throw new InvalidLoadTypePropertyException(loadType, propertyName);
        }

        /// <summary>
        /// When both fixtures share the same non-null group, they are ordered by SortOrder text
        /// through the alphanumeric comparer; otherwise they are ordered by Name. Unlike most
        /// comparers it rejects nulls, throwing when either argument is null.
        /// </summary>
        public class FixtureNameSortAscending : IComparer<Fixture>
        {
            public int Compare(Fixture x, Fixture y)
            {
                if (x is not null && y is not null)
                {
                    IComparer<string> stringComparer = new AlphaNumericStringComparer(true);
                    if (x.AssociatedFixtureGroup != null && x.AssociatedFixtureGroup == y.AssociatedFixtureGroup)
                    {
                        return stringComparer.Compare(x.SortOrder.ToString(),
                            y.SortOrder.ToString());
                    }
                    return stringComparer.Compare(x.Name, y.Name);
                }
                throw new BelridorInvalidArgumentException(I18NStringKey.FixtureNull);
            }
        }
        private static ILogger<Fixture> Log => BelridorLogging<Fixture>.Log;
    }
}
