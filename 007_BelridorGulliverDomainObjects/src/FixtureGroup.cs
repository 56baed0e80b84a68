/*
 * Gathers fixtures and switched-leg groups under one named group, keeps every member's name and
 * load type in step with the group's own, and persists the group through the shared domain-object
 * framework. The static constructor registers business rules once per type. Some rules fire when
 * the name or load type is set; the others are tied to the white-tuning update command. Both
 * member lists are built lazily as association lists, and their fill callbacks query the project
 * database. During that fill, events are suppressed and the dirty flag is restored, so loading
 * never looks like an edit. Fetching checks the delete manager and the cache before the database,
 * and member changes run as commands.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    ///  It can contain one or more fixtures.
    /// </summary>
    public partial class FixtureGroup : ProjectDomainObjectBase
    {
        /// <summary>
        /// Backing list for member fixtures. It is null until the AssignedFixtures property or
        /// InitializeFromDatabase creates it, and the fetch method below is wired in as its fill
        /// callback.
        /// </summary>
        private AssociationList<Fixture, FixtureGroup> assignedFixtures;
        /// <summary>
        /// Backing list for assigned switch-leg groups, created lazily in the same way as the
        /// fixture list.
        /// </summary>
        private AssociationList<SwitchLegGroup, FixtureGroup> assignedSwitchLegGroups;
        /// <summary>
        /// Per-sheet count of switch-leg groups, keyed by sheet id. It is created on first use of
        /// SwitchLegGroupCountOnFloors and filled through GetCountOnSheetMapping.
        /// </summary>
        private ContextualCount switchLegGroupCountOnFloors;

        /// <summary>
        /// Runs once, before the type is first used, so each rule below is registered against
        /// FixtureGroup a single time. Rules created with UpdateWhiteTuningFixtureGroupDataCommand
        /// are tied to that command. Rules created with a property name are tied to that property,
        /// which SetPropertyInternal passes to PreValidate.
        /// </summary>
        static FixtureGroup()
        {
            // Add static constraints for the fixture group name
            StringValidationRules.Create(typeof(FixtureGroup),
                "Name",
                I18NStringKey.FixturegrpNameErr,
                "^.{0,15}$");

            // Add static constraints for the fixture group name to unique
            UserdefinedFixtureOrFixtureGroupNameUnique.Create(typeof(FixtureGroup), "Name", I18NStringKey.FixtureGroupNameShouldBeUnique);

            // The white-tuning command checks start here. Each call binds a rule to FixtureGroup
            // and the update command, together with the message key used when the rule fails.
            HighEndsWithinRange.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.FixtureHighEndInvalid);

            LowEndsWithinRange.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.FixtureHighEndInvalid);

            // Add static constraints for the load type
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.LoadMixingErrorMessage);

            FixtureLoadTypeChangeIsCompatible.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.FixtureLoadTypeChangeError);

            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.FixtureVoltageLoadDiscrepancyError);

            // These three calls take the command type first and FixtureGroup second, the reverse
            // of their neighbours, so keep that order when editing them.
            MaxNumberOfSwitchLegOnZone.Create(typeof(UpdateWhiteTuningFixtureGroupDataCommand), typeof(FixtureGroup), I18NStringKey.InvalidnumberofswitchlegOnLink);

            MaxNumOfLoadsPerLinkRule.Create(typeof(UpdateWhiteTuningFixtureGroupDataCommand), typeof(FixtureGroup), I18NStringKey.WiringGroupTotalLoadEcoSIPassMessage);

            MaxAssignedZoneCountOnLink.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.TooManyZonesassignedToArealink);

            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.SwitchLegAssignedToInvalidController);

            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.Switchlegandmultiswitchedlinkcannotbeassigned);

            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.EmergencyLoadTypeIncompatibleErrMsg);

            MaxChannelCountOnDMX.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.DMXMaxCountExceeding);

            // This rule is registered with no message key, unlike the others around it.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand));

            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.LoadsinanEcoLoopCannotBeAssignedwithaNewControllerErr);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.LoadsonswitchlegcontrollerpoweranVoltageincompatible);

            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.FixtureWattageExceedMaxAvailablePower);

            LUTELICompatibleDeviceRule.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.FixtureLoadTypeTakeCareOfLUTELICompatiblity);

            IsSensorCompatibleToNonEcoDevice.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.IncompatibleSensorError);

            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.BallastError);

            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.ZoneAssignedEmergencyToNonEmergencyErr);

            ZoneCompatibleToRemoteMaestro.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.RemoteMaestroIncompatible);

            ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.SwitchLegAssignedToInvalidController);

            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.LoadMixingErrorMessage);

            MaximumPowerLimitForEnclosure.Create(typeof(FixtureGroup), typeof(UpdateWhiteTuningFixtureGroupDataCommand), I18NStringKey.LoadsCannotBeAssignedMaxPowerError);

            // Add static constraints for the high end
            HighEndsWithinRange.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.FixtureHighEndInvalid);

            // Add static constraints for the load type
            LowEndsWithinRange.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.FixtureHighEndInvalid);

            // Add static constraints for the load type
            LoadTypeCompatibleWithFixtureGroup.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.LoadNotCompatibleWithFixtureGroup);

            // Add static constraints for the load type
            MaxNumOfLoadsPerLinkRule.Create(typeof(FixtureGroup), "LoadType", I18NStringKey.WiringGroupTotalLoadEcoSIPassMessage);

            // Add static constraints for the load type
            LoadAssignedToCompatibleLinkRule.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.LoadAssignedToInvalidLink);

            // Add static constraints for the load type
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.SwitchLegAssignedToInvalidController);

            // Add static constraints for the load type
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.Switchlegandmultiswitchedlinkcannotbeassigned);

            // Add static constraints for the load type
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.EmergencyLoadTypeIncompatibleErrMsg);

            // Add static constraints for the load type
            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.SwitchedlegWithDaliEmergencyUnitCannotBeZoned);

            // Add static constraints for the load type
            LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.LoadTypeInvalidForCurrentProductType);

            // This load-type rule also takes no message key.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(FixtureGroup),
                "LoadType");

            // Add static constraints for the load type
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.LoadsonswitchlegcontrollerpoweranVoltageincompatible);

            // From here to the end, each rule is bound to the "LoadType" property name, so it
            // takes part in the PreValidate call when a new load type is set on the group.
            LUTELICompatibleDeviceRule.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.FixtureLoadTypeTakeCareOfLUTELICompatiblity);

            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.BallastError);

            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.ZoneAssignedEmergencyToNonEmergencyErr);

            ZoneCompatibleToRemoteMaestro.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.RemoteMaestroIncompatible);

            ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.SwitchLegAssignedToInvalidController);

            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.LoadMixingErrorMessage);

            MaximumPowerLimitForEnclosure.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.LoadsCannotBeAssignedMaxPowerError);

            // The zone-count and range rules that follow are also keyed to "LoadType", not to a
            // zone property.
            MaxZonesPerLoopRule.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.MaxZonesPerLoopError);

            // Add static constraints for the load type
            MaxAssignedZoneCountOnLink.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.TooManyZonesassignedToArealink);

            ZoneNumberRangeChecking.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.ZoneExceedErrorMsg);

            MaxNumberOfZonesPerArea.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.SelectedZoneTypeExceedsMaxZoneErr);

            // This rule reuses the invalid-link message key that LoadAssignedToCompatibleLinkRule
            // uses above.
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.LoadAssignedToInvalidLink);

            // Add static constraints for the load type
            FixtureLoadTypeChangeIsCompatible.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.FixtureLoadTypeChangeError);

            // This is the only generic rule in the list. It is closed over PresetAssignment and is
            // also keyed to the LoadType property.
            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(FixtureGroup),
                "LoadType",
                I18NStringKey.AssignmentErrorMsg);
        }

        /// <summary>
        /// Used by FetchInternal on a cache miss. It sets only the object type; id, name, parent
        /// and the member lists are filled in later by InitializeFromDatabase.
        /// </summary>
        protected FixtureGroup()
        {
            ObjectType = ObjectType.FixtureGroup;
        }

        /// <summary>
        /// Used by Create for a new group; the base constructor takes the object type, the name and
        /// the parent.
        /// </summary>
        protected FixtureGroup(string name, ProjectDomainObjectBase parent)
            : base(ObjectType.FixtureGroup, name, parent)
        {
        }

        #region Properties
        /// <summary>
        /// Lazy accessor. On first use it creates the list and wires in the database fill callback,
        /// so members should be reached through this property and not through the field.
        /// </summary>
        private AssociationList<Fixture, FixtureGroup> AssignedFixtures
        {
            get
            {
                if (assignedFixtures == null)
                {
                    CreateAssignedFixtureList();
                }

                return assignedFixtures;
            }
        }

        /// <summary>
        /// Lazy accessor for switch-leg groups, following the same pattern as AssignedFixtures.
        /// </summary>
        private AssociationList<SwitchLegGroup, FixtureGroup> AssignedSwitchLegGroups
        {
            get
            {
                if (assignedSwitchLegGroups == null)
                {
                    CreateAssignedSwitchLegGroupsList();
                }

                return assignedSwitchLegGroups;
            }
        }

        /// <summary>
        /// Gets the isMultiSingleFixtureQtyFixture value based on the fixtures assigned to the fixture group
        /// </summary>
        public FixtureGroupType FixtureGroupType
        {
            // The result starts as single and the members are scanned once. A fixture that allows
            // multiple quantities turns the result to multi, or to mixed if a single-quantity
            // fixture was seen before it; after that, a fixture that does not turns it to mixed
            // and ends the scan. For example, [multi, single] and [single, multi] give mixed,
            // [multi, multi] stays multi, and an empty group stays single.
            get
            {
                var fgType = FixtureGroupType.IsSingleFixtureQtyFixture;
                var hasSingle = false;

                foreach (Fixture fixture in GetAssignedFixtures())
                {
                    hasSingle |= !fixture.CanAllowMultipleFixtures;
                    if (fixture.CanAllowMultipleFixtures && fgType != FixtureGroupType.IsMultiFixtureQtyFixture)
                    {
                        fgType = hasSingle ? FixtureGroupType.IsMultiAndSingleFixtureQtyFixture : FixtureGroupType.IsMultiFixtureQtyFixture;
                        // The second test cannot match a fixture that allows multiples, so the
                        // loop moves straight to the next member.
                        continue;
                    }

                    if (!fixture.CanAllowMultipleFixtures && fgType == FixtureGroupType.IsMultiFixtureQtyFixture)
                    {
                        fgType = FixtureGroupType.IsMultiAndSingleFixtureQtyFixture;
                        // Mixed is the final state, so there is no need to look at the remaining
                        // members.
                        break;
                    }
                }

                return fgType;
            }
        }

        /// <summary>
        /// Switchleg Group count per sheet 
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength", Justification = "This is a false positive")]
        public ContextualCount SwitchLegGroupCountOnFloors
        {
            get
            {
                if (switchLegGroupCountOnFloors == null)
                {
                    // Sets the static initialization flag on ContextualCount before this group's
                    // instance is built.
                    ContextualCount.IsInitializedForCurrentProject = true;

                    // GetCountOnSheetMapping is passed as the callback that fills the per-sheet
                    // totals, along with a key name and this group as owner.
                    switchLegGroupCountOnFloors = new ContextualCount(GetCountOnSheetMapping, "SwitchLegGroupCountOnFloors", this);
                }

                return switchLegGroupCountOnFloors;
            }
        }

        /// <summary>
        /// Gets the list of fixture voltage types assigned to this fixture group.
        /// </summary>
        public List<VoltageTypes> FixtureVoltages
        {
            get
            {
                // Takes each member's voltage and keeps one entry per distinct value. For example,
                // three 120 V members and one 277 V member give two entries, and an empty group
                // gives an empty list.
                var voltages = from item in ObservableAssignedFixtures select item.Voltage;
                return voltages.Distinct().ToList();
            }
        }

        public Dictionary<ControlType, List<Fixture>> ControlTypeToFixtureListMap
        {
            // Groups the members by the control type that LoadTypeReference maps their load type
            // to. Each key lists its fixtures, and an empty group yields an empty dictionary.
            get { return GetAssignedFixtures().GroupBy(f => LoadTypeReference.Instance.GetControlTypeForGivenLoadType(f.LoadType)).ToDictionary(f => f.Key, f => f.ToList()); }
        }

        /// <summary>
        /// True when any member has an integrated controller. HasIntegratedControl below instead
        /// tests whether any member has controller model info. Both are false for an empty group.
        /// </summary>
        public bool HasIntegratedController => AssignedFixtures.Any(fixture => fixture.HasIntegratedController);
        public bool HasIntegratedControl
        {
            get
            {
                return AssignedFixtures.Any(fixture => fixture.FixtureControllerModelInfo != null);
            }
        }
        #endregion Properties

        #region Handling assigned Fixtures
        /// <summary>
        /// Wraps the assignment in an AssignItemCommand and executes it at once, instead of editing
        /// the list directly.
        /// </summary>
        internal void AssignFixture(Fixture fixture)
        {
            AssignItemCommand assignItemCommand = new AssignItemCommand(this, fixture);
            assignItemCommand.Execute();
        } // AssignFixture()

        /// <summary>
        /// The counterpart of AssignFixture, run through an UnassignItemCommand.
        /// </summary>
        internal void UnassignFixture(Fixture fixture)
        {
            UnassignItemCommand unassignItemCommand = new UnassignItemCommand(this, fixture);
            unassignItemCommand.Execute();
        } // UnassignFixture()

        /// <summary>
        /// Returns the members as a read-only collection. Because it goes through AssignedFixtures,
        /// the first call can trigger the database fill.
        /// </summary>
        public ReadOnlyCollection<Fixture> GetAssignedFixtures()
        {
            return AssignedFixtures.GetContents();
        } // GetAssignedFixtures()

        /// <summary>
        /// Observable view of the same list; the load-type, voltage, clone and white-tuning logic
        /// all read members through it.
        /// </summary>
        public BelridorObservableReadOnlyCollection<Fixture> ObservableAssignedFixtures
        {
            get
            {
                return AssignedFixtures.GetObservableContents();
            }
        }

        /// <summary>
        /// True as soon as any member is a colour-temperature fixture. SetPropertyInternal uses it
        /// to decide how a new load type is applied to members, and AssignItemInternal raises a
        /// change notice for it.
        /// </summary>
        public bool IsWhiteTunableFixtureGroup => ObservableAssignedFixtures.Any(fixture => fixture.IsColorTempFixture);
        #endregion Handling assigned Fixtures

        #region Handling assigned SwitchlegGroups.

        /// <summary>
        /// Switch-leg groups are assigned through a command too, just like fixtures.
        /// </summary>
        internal void AssignSwitchLegGroup(SwitchLegGroup switchLegGroup)
        {
            var assignItemCommand = new AssignItemCommand(this, switchLegGroup);
            assignItemCommand.Execute();
        } // AssignSwitchLegGroup()

        internal void UnassignSwitchLegGroup(SwitchLegGroup switchLegGroup)
        {
            UnassignItemCommand unassignItemCommand = new UnassignItemCommand(this, switchLegGroup);
            unassignItemCommand.Execute();
        } // UnassignSwitchLegGroup()

        /// <summary>
        /// Read-only access to the switch-leg groups; the first call can load them from the
        /// database.
        /// </summary>
        public ReadOnlyCollection<SwitchLegGroup> GetAssignedSwitchLegGroups()
        {
            return AssignedSwitchLegGroups.GetContents();
        } // GetAssignedSwitchLegGroups()

        public BelridorObservableReadOnlyCollection<SwitchLegGroup> ObservableAssignedSwitchLegGroups
        {
            get
            {
                return AssignedSwitchLegGroups.GetObservableContents();
            }
        }

        /// <summary>
        /// Adjusts the count for the switch-leg group's default parent floor by delta, and ignores
        /// a group that has no floor. The sign of delta chooses add or subtract, and Math.Abs gives
        /// the amount. For example, delta 3 adds 3, delta -2 subtracts 2, and delta 0 goes to the
        /// subtract branch and subtracts 0.
        /// </summary>
        internal void UpdateSwitchLegGroupCountCountBy(SwitchLegGroup switchLegGroup, int delta)
        {
            var sheet = switchLegGroup.DefaultParentFloor;
            if (sheet != null)
            {
                if (delta > 0)
                {
                    SwitchLegGroupCountOnFloors[sheet.Id] += (uint) Math.Abs(delta);
                }
                else
                {
                    SwitchLegGroupCountOnFloors[sheet.Id] -= (uint) Math.Abs(delta);
                }
            }
        }
        #endregion Handling assigned SwitchlegGroups.

        #region Database Fetching Methods

        /// <summary>
        /// Fill callback for SwitchLegGroupCountOnFloors. Each row gives a parent id, a count and a
        /// floor flag. A floor row adds its count to that floor. The parent id is also looked up as
        /// an area, and the count is added to that area's default parent floor. For example, the
        /// row (7, 3, not a floor), where area 7 lies on floor 2, adds 3 to floor 2.
        /// </summary>
        private void GetCountOnSheetMapping()
        {
            using (IDBProvider writer = DataAccessManager.NewProjectProvider("sel_SwitchlegGroupCountOnFloor"))
            {
                writer.Add("@FixtureGroupId", Id);

                IBelridorDataReader reader = writer.ExecuteReader();
                // These variables are declared once and overwritten on every row.
                uint parentId = 0;
                uint switchlegGroupCount = 0;

                while (reader.Read())
                {
                    parentId = reader.GetNotNullUInt32("PARENTID");
                    switchlegGroupCount = reader.GetNotNullUInt32("SWITCHLEGGROUPCOUNT");

                    if (reader.GetBool("ISFLOOR"))
                    {
                        SwitchLegGroupCountOnFloors[parentId] += switchlegGroupCount;
                    }

                    // The parent id is looked up as an area. A null area, or an area with no
                    // default parent floor, adds nothing.
                    var area = Area.Fetch(parentId);
                    var floor = area?.DefaultParentFloor;
                    if (floor != null)
                    {
                        SwitchLegGroupCountOnFloors[floor.Id] += switchlegGroupCount;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the list with this group as owner, the name "AssignedFixtures", and the fetch
        /// method below as its fill callback.
        /// </summary>
        private void CreateAssignedFixtureList()
        {
            assignedFixtures = new AssociationList<Fixture, FixtureGroup>(this, "AssignedFixtures", FetchAssignedFixturesForThisFixtureGroup);
        }

        /// <summary>
        /// Fill callback that loads member fixtures. The caller's event-suppression setting and the
        /// dirty flag are saved first, so loading through LoadItemInternal raises no change notices
        /// and does not mark the group as edited. A new group has nothing stored, so the query is
        /// skipped for it.
        /// </summary>
        private void FetchAssignedFixturesForThisFixtureGroup()
        {
            bool isModified = false;
            bool suppressEvent = SuppressEvent;
            SuppressEvent = true;
            isModified = IsDirty; // Please ensure that this never calls save and release.

            if (!IsNew)
            {
                using (IDBProvider reader = DataAccessManager.NewProjectProvider("sel_FixturesInFixtureGroup"))
                {
                    reader.Add("@FixtureGroupID", Id);

                    IBelridorDataReader sqlDataReader = reader.ExecuteReader();
                    // Walks every result set that the query returns, not just the first one.
                    do
                    {
                        while (sqlDataReader.Read())
                        {
                            // Reuses a cached fixture when there is one, and skips a null result.
                            Fixture fixture = Fixture.CreateNewIfNotInCacheElseReturnCachedVersion(sqlDataReader);

                            if (fixture != null)
                            {
                                LoadItemInternal(fixture);
                            }
                        }
                    } while (sqlDataReader.NextResult());

                }
            }

            // Only a group that was clean before the load is marked clean again, so edits made
            // earlier are not lost.
            if (!isModified)
            {
                MarkClean();
            }

            // Restores the caller's suppression setting rather than forcing it off.
            SuppressEvent = suppressEvent;
        } // FetchAssignedFixturesForThisFixtureGroup()

        private void CreateAssignedSwitchLegGroupsList()
        {
            assignedSwitchLegGroups = new AssociationList<SwitchLegGroup, FixtureGroup>(this, "AssignedSwitchLegGroups", FetchAssignedSwitchLegGroupsForThisFixtureGroup);
        }

        /// <summary>
        /// Same pattern as the fixture fill, but it reads a single result set.
        /// </summary>
        private void FetchAssignedSwitchLegGroupsForThisFixtureGroup()
        {
            bool isModified = false;
            bool suppressEvent = SuppressEvent;
            SuppressEvent = true;

            isModified = IsDirty; // Please ensure that this never calls save and release.

            if (!IsNew)
            {
                using (IDBProvider reader = DataAccessManager.NewProjectProvider("sel_SwitchLegGrpsInFixtureGroup"))
                {
                    reader.Add("@InpFixtureGroupId", Id);

                    IBelridorDataReader sqlDataReader = reader.ExecuteReader();
                    while (sqlDataReader.Read())
                    {
                        SwitchLegGroup child = SwitchLegGroup.CreateNewIfNotInCacheElseReturnCachedVersion(sqlDataReader);

                        if (child != null)
                        {
                            this.LoadItemInternal(child);
                        }
                    }
                }
            }

            if (!isModified)
            {
                MarkClean();
            }

            SuppressEvent = suppressEvent;
        } // FetchAssignedSwitchLegGroupsForThisFixtureGroup()

        /// <summary>
        /// Builds a new group under the given parent through the protected constructor.
        /// </summary>
        internal static FixtureGroup Create(string name, ProjectDomainObjectBase parent)
        {
            return new FixtureGroup(name, parent);
        }

        /// <summary>
        /// Reads the group id from the current row and passes the row on, so an object already in
        /// the cache takes priority over the row's data.
        /// </summary>
        internal static FixtureGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetNotNullUInt32("FixtureGroupId"), reader);
        }
        #endregion Database Fetching Methods

        #region  Fetching
        /// <summary>
        /// Return FixtureGroup object by using its Id stored in cache or database
        /// </summary>
        public static FixtureGroup Fetch(uint id)
        {
            // With no reader, FetchInternal queries the database by id whenever the object is not
            // cached.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Internal method which either fetches FixtureGroup object from the cache if it can else look into the database 
        /// </summary>
        /// <param name="id">FixtureGroup Id</param>
        /// <param name="reader">Reader containg the FixtureGroup's Id and properties.
        /// datareader should be called with Read() before calling this methods</param>
        private static FixtureGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A group queued for deletion is treated as absent, and null is returned even if the
            // object is still in the cache.
            if (DeleteManager.IsContained(ObjectType.FixtureGroup, id))
            {
                return null;
            }

            FixtureGroup fixtureGroupObject = Cache.GetCache().Get(ObjectType.FixtureGroup, id) as FixtureGroup;

            if (fixtureGroupObject == null)
            {
                // On a cache miss, an empty object is built and filled either by its own query or
                // from the caller's row. Both paths go through InitializeFromDatabase, which adds
                // the object to the cache.
                fixtureGroupObject = new FixtureGroup();

                if (reader == null)
                {
                    fixtureGroupObject.DBFetch(id);
                }
                else
                {
                    fixtureGroupObject.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(fixtureGroupObject);
        }
        #endregion Fetching

        #region Data member Initialization

        /// <summary>
        /// Method used to load all the objects and populate the cache using the result set from the database
        /// 
        /// ReaderRule:
        /// Before using this method, client has to call Read() on the reader object
        /// (client has to call Read() only once to be consistent)
        /// </summary>
        /// 
        /// ReaderRule:
        /// Reader should contain the contents from the FixtureGroup sp
        /// <param name="reader">Reader containing the FixtureGroups to fetch
        /// NOTE: 
        ///     Before invoking this method, the caller is supposed to call Read() on the reader
        ///     to advance the reader to first record</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with an invalid-argument exception before any reading
            // starts.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException((I18NStringKey)ExceptionMessageKeys.IDS_CS_FRM_INVALID_ARGUMENTS_ERR, "reader");
            }

            // Every row of every result set goes through the cache lookup, so groups that are
            // already cached keep their current state.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }


        /// <summary>
        /// Used only while loading from the database. It adds the child with LoadItem, while
        /// AssignItemInternal uses AddItem and also renames fixtures. Every fixture subtype goes
        /// into the fixture list, and any other type throws.
        /// </summary>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.SingleColorFixture:
                case ObjectType.BiColorFixture:
                case ObjectType.ColorMixingFixture:
                case ObjectType.NonDimmableFixture:
                case ObjectType.MyRoomOnOffFixture:
                case ObjectType.TwoWireFixture:
                case ObjectType.FiveWireFixture:
                    {
                        AssignedFixtures.LoadItem((Fixture)child);
                        break;
                    }
                case ObjectType.SwitchLegGroup:
                    {
                        AssignedSwitchLegGroups.LoadItem((SwitchLegGroup)child);
                        break;
                    }
                default:
                    {
                        throw new BelridorInvalidArgumentException((I18NStringKey)ExceptionMessageKeys.IDS_CS_GEN_UNEXPECTED_CASE_ERR, typeof(FixtureGroup).ToString());
                    }
            }
        }

        /// <summary>
        /// Initialise the object's properties from the database.
        /// Also registers the object in the cache.
        /// </summary>
        /// <param name="reader">Database reader to process the result from the query</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are set directly, so loading raises no
            // change notices.
            SuppressEvent = true;

            id = (uint) reader.GetUInt32("FixtureGroupId");

            var whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = (int)reader.GetInt32("SortOrder");

            // The parent is held as a lazy reference to its id, with Project.Fetch as the loader,
            // so the project is not fetched while this row is read.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                reader.GetUInt32("ParentId"),
                Project.Fetch));

            // MarkOld runs before the object enters the cache, so a later fetch for this id
            // returns this instance.
            MarkOld();
            Cache.GetCache().Add(this);

            SuppressEvent = false;

            // The lists are created after suppression is lifted; creating them wires in the fetch
            // methods as fill callbacks.
            CreateAssignedFixtureList();
            CreateAssignedSwitchLegGroupsList();
        } // InitializeFromDatabase()

        #endregion Initilization

        #region Property Accessors
        /// <summary>
        /// Get/Set the value of the specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="propertyValue">The value of the property.</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Every property change is checked against the rules registered for its property name,
            // using the proposed value, before anything is changed.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object previousPropertyValue;
            switch (propertyName)
            {
                case "Name":
                    {
                        // The group name is stored first and then copied into every member whose
                        // name differs from it.
                        previousPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);

                        int changeCount = 0;

                        GetAssignedFixtures().ToList().ForEach(fixture =>
                        {
                            if (fixture.Name != Name)
                            {
                                fixture.Name = Name;
                                ++changeCount;
                            }
                        });

                        // The assigned switch-leg groups are redrawn only if at least one member
                        // was renamed. For example, three members that already carry the new name
                        // give a count of 0 and no redraw.
                        if (changeCount > 0)
                        {
                            foreach (SwitchLegGroup switchLegGroup in GetAssignedSwitchLegGroups())
                            {
                                // Only switch-leg groups that have a graphical object are
                                // refreshed, and that object is cast to GraphicalSwitchLegGroup.
                                if (switchLegGroup.GetAssignedGraphicalObject() != null)
                                {
                                    ((GraphicalSwitchLegGroup)(switchLegGroup.GetAssignedGraphicalObject())).UpdateGraphicalData(true);
                                }
                            }
                        }

                        break;
                    } // Name property
                case "LoadType":
                    {
                        // Validation is suspended for this block, so the member updates inside it
                        // are not checked one by one; the group-level PreValidate has already run.
                        using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                        {
                            // The previous value returned is the first member's load type, so the
                            // group is expected to have at least one member when its load type is
                            // set.
                            previousPropertyValue = ObservableAssignedFixtures[0].LoadType;

                            //If the fixture group is white tunable,then we need to update the assigned fixture loadtypes based on the loadType selected by user.
                            if (IsWhiteTunableFixtureGroup)
                            {
                                // A white-tunable group holds colour-temperature and intensity
                                // members that need different load types, so the chosen value is
                                // split into a pair.
                                UpdateAssignedFixtureLoadTypes((LoadType)propertyValue);
                            }
                            else
                            {
                                //If its a intensity fixture load type only then we will set the loadtypes of the assigned fixture else we will do the same for color temperature.
                                foreach (Fixture fixture in ObservableAssignedFixtures)
                                {
                                    // Any other group gives every member the same load type
                                    // through the fixture's normal setter.
                                    fixture.LoadType = (LoadType)propertyValue;
                                }
                            }
                        }
                        break;
                    } // LoadType property

                default:
                    {
                        // All other properties go straight to the base implementation.
                        previousPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }

            return previousPropertyValue;
        }

        //Updates the colorTemperature & intensity fixture loadtype for the white tuning fixture group loadtypes for a newly selected loadType.
        private void UpdateAssignedFixtureLoadTypes(LoadType newLoadType)
        {
            //Gets the load types to be applied on color temperature and intensity light fixtures for the updated load type.
            GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(newLoadType, out var colorTuningLoadType, out var intensityLoadType);

            //update the field level load type for the color temperature fixture.
            AssignedFixtures.Where(fix => fix.LoadType.IsColorTempLoad()).ForEach(fixture => fixture.SetPropertyInternalWithoutValidation("LoadType", colorTuningLoadType));

            //update the field level load type for the intensity fixture.
            AssignedFixtures.Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).ForEach(fixture => fixture.SetPropertyInternalWithoutValidation("LoadType", intensityLoadType));
        }

        //Gets the loadTypes for white tuning fixture group for given newly selected loadType.
        internal static void GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(LoadType newLoadType, out LoadType colorTuningLoadType, out LoadType intensityLoadType)
        {
            //If the color temperature load type for white tuning fixture group has been updated then the dependent loadtype(intensity fixture load type) must be set as selected new dependent LoadType ,
            //if dependent load type not available then set it to default value.
            //Vice versa 
            if (newLoadType.IsColorTempLoad())
            {
                // A colour-temperature value is kept as it is, and its dependent type becomes the
                // intensity type. If there is no dependent (LoadType.None),
                // DefaultLoadTypeForIntensity is used instead.
                colorTuningLoadType = newLoadType;
                intensityLoadType = newLoadType.GetDependentLoadType();

                if (intensityLoadType == LoadType.None)
                {
                    intensityLoadType = DefaultLoadTypeForIntensity;
                }
            }
            else
            {
                // Any other value is treated as the intensity type. The colour-temperature type is
                // then derived in the same way, falling back to DefaultLoadTypeForColorTemprature.
                intensityLoadType = newLoadType;
                colorTuningLoadType = newLoadType.GetDependentLoadType();

                if (colorTuningLoadType == LoadType.None)
                {
                    colorTuningLoadType = DefaultLoadTypeForColorTemprature;
                }
            }
        }

        /// <summary>
        /// Fallbacks used when a load type has no dependent type. These fields are public, static
        /// and writable, so changing one affects every later split.
        /// </summary>
        public static LoadType DefaultLoadTypeForColorTemprature = LoadType.TuningColorTemperatureWarmCool;
        public static LoadType DefaultLoadTypeForIntensity = LoadType.TuningIntensityVoltageDrop0_10V;

        #endregion Property Accessors

        #region Deletion
        /// <summary>
        /// Deleting the group does not cascade to its members here; the two Delete methods below
        /// remove members explicitly.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Adds nothing to the base deletion.
        /// </summary>
        protected override void DeleteInternal()
        {
            base.DeleteInternal();
        } // DeleteInternal()
        /// <summary>
        /// Deletes the Fixture Group and the associated Fixtures from the project.
        /// </summary>
        public void DeleteFixtureGroupAndAssignedFixtures()
        {
            // Autosave is off for the whole block. Switch-leg groups are unassigned rather than
            // deleted, then fixtures are deleted, and the group is deleted last. ToList copies
            // each set of members first, so a loop never walks a collection that the unassign or
            // delete step may change.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                // Delete SwitchlegGroups
                GetAssignedSwitchLegGroups().ToList().ForEach(swlg => swlg.UnassignFixtureGroup());

                // Delete fixtures
                GetAssignedFixtures().ToList().ForEach(fixture => fixture.Delete());
                // Delete fixture group
                Delete();
            }
        }

        /// <summary>
        /// Deletes the Fixture Group and the associated Fixtures from the project.
        /// </summary>
        public void DeleteFixtureGroupAndAssociatedLoadsFromProject()
        {
            // Unlike the method above, this one deletes the switch legs linked to each assigned
            // switch-leg group, and it does not unassign the switch-leg groups themselves.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                //Delete associated switchlegs in control pages
                GetAssignedSwitchLegGroups().SelectMany(swlg => swlg.GetAssociatedSwitchLegs()).ToList().ForEach(swl => swl.Delete());

                // Delete fixtures
                GetAssignedFixtures().ToList().ForEach(fixture => fixture.Delete());
                // Delete fixture group
                Delete();
            }
        }
        #endregion Deletion

        #region Persistence
        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written, and the other fields only when the group is not deleted,
            // so a deleted group is persisted as its id alone.
            writer.Write("Id", Id); ;
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ObjectType", (ushort)ObjectType);
                // The parent's id and type are read at save time, so a group that is not deleted
                // must have a parent when it is written.
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("Name", Name);
                // DesignRevision is always written as 1, while DatabaseRevision carries the value
                // loaded from the row.
                ushort val = 1;
                writer.Write("DesignRevision", val);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
            }
        }
        #endregion Persistence

        #region Association Handling
        /// <summary>
        /// Adds the child to the matching list. A fixture also takes the group's name if it
        /// differs, so it matches the rename done by the Name setter. Any other type throws.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.SingleColorFixture:
                case ObjectType.BiColorFixture:
                case ObjectType.ColorMixingFixture:
                case ObjectType.NonDimmableFixture:
                case ObjectType.MyRoomOnOffFixture:
                case ObjectType.TwoWireFixture:
                case ObjectType.FiveWireFixture:
                    {
                        var assignItem = (Fixture)child;
                        AssignedFixtures.AddItem(assignItem);
                        if (assignItem.Name != Name)
                        {
                            assignItem.Name = Name;
                        }

                        //Raising this property, to update the IsWhiteTunableFixtureGroup, as the fixture has already unassigned from the fixture group and assigning to the new one.
                        OnPropertyChanged(nameof (IsWhiteTunableFixtureGroup));
                        break;
                    }
                case ObjectType.SwitchLegGroup:
                    {
                        AssignedSwitchLegGroups.AddItem((SwitchLegGroup)child);
                        break;
                    }
                default:
                    {
                        throw new BelridorInvalidArgumentException((I18NStringKey)ExceptionMessageKeys.IDS_CS_GEN_UNEXPECTED_CASE_ERR, typeof(FixtureGroup).ToString());
                    }
            }
        }

        /// <summary>
        /// Removes the child from the matching list. A removed fixture keeps the group's name, and
        /// no white-tunable change notice is raised here. Any other type throws.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.SingleColorFixture:
                case ObjectType.BiColorFixture:
                case ObjectType.ColorMixingFixture:
                case ObjectType.NonDimmableFixture:
                case ObjectType.MyRoomOnOffFixture:
                case ObjectType.TwoWireFixture:
                case ObjectType.FiveWireFixture:
                    {
                        var unassignItem = (Fixture)child;
                        AssignedFixtures.RemoveItem(unassignItem);
                        break;
                    }
                case ObjectType.SwitchLegGroup:
                    {
                        AssignedSwitchLegGroups.RemoveItem((SwitchLegGroup)child);
                        break;
                    }
                default:
                    {
                        throw new BelridorInvalidArgumentException((I18NStringKey)ExceptionMessageKeys.IDS_CS_GEN_UNEXPECTED_CASE_ERR, typeof(FixtureGroup).ToString());
                    }
            }
        }

        #endregion Assosiation Handling

        public override void CompileProcessorsToTransferTo()
        {
            // Records only this group's id in the processor map; no member ids are added here.
            ObjectToProcessorMap.Add(Id);
        }

        #region clone Methods
        /// <summary>
        /// Creates a new group in the project, named by GetDefaultNewFixtureName. Each member
        /// fixture is pasted into that fixture's own parent, and the copy is assigned to the new
        /// group through the assignment command.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            var fixtureGroup = Project.Fetch().AddNewFixtureGroupInternal(GetDefaultNewFixtureName());

            foreach (var fixture in ObservableAssignedFixtures)
            {
                var newFixture = fixture.PasteObjectIn(fixture.BelridorParent) as Fixture;

                fixtureGroup.AssignFixture(newFixture);
            }

            return fixtureGroup;
        }

        /// <summary>
        /// Empty, because the member links are made inside CloneInternal.
        /// </summary>
        internal override void CloneAssociations()
        {
        }

        /// <summary>
        /// Compares members pairwise by position: fixture i here against fixture i in the other
        /// group, stopping at the first mismatch. Another object type, a group with a different
        /// number of members, or a group with no members, gives false.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            var fixtureGroup = cloneDomainObject as FixtureGroup;
            var isCloned = false;
            if (fixtureGroup != null && fixtureGroup.GetAssignedFixtures().Count == GetAssignedFixtures().Count)
            {
                var i = 0;

                foreach (var fixture in ObservableAssignedFixtures)
                {
                    isCloned = fixture.IsCloneOf(fixtureGroup.ObservableAssignedFixtures[i++]);
                    if (!isCloned)
                    {
                        break;
                    }
                }
            }

            return isCloned;
        }


        /// <summary>
        /// For the product types accepted by the check, this returns the next free name in the
        /// project, built from the localized fixture name string; for any other product type it
        /// returns null.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions", Justification = "Not required")]
        public string GetDefaultNewFixtureName()
        {
            return GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()
                ? Project.Fetch().GetNextAvailableNameInList(ObjectType.Fixture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FixtureNameString, null)) : null;
        }

        /// <summary>
        /// Queries one group by id and initializes the object from the first row only; if there is
        /// no row, the object is left as it is.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider writer = DataAccessManager.NewProjectProvider("sel_FixtureGroup"))
            {
                writer.Add("@InpFixtureGroupId", id);

                IBelridorDataReader reader = writer.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        #region FixtureGroup methods for UI interaction
        /// <summary>
        /// Passes only the given dimension to the shared WhiteTuningFixtureCalculator and returns
        /// its match.
        /// </summary>
        public WhiteTuningFixtureGroupData GetMatchingWhiteTuningFixtureGroupData(WhiteTuningFixtureDimension manufactureModelNum)
        {
            return Singleton<WhiteTuningFixtureCalculator>.Instance.GetMatchingWhiteTuningFixtureGroupData(manufactureModelNum);
        }

        /// <summary>
        /// Runs as an UpdateWhiteTuningFixtureGroupDataCommand, the command type that the static
        /// constructor binds its white-tuning rules to.
        /// </summary>
        public void UpdateWhiteTuningFixtureGroupData(WhiteTuningFixtureGroupData whiteTuningFixtureGroupData)
        {
            UpdateWhiteTuningFixtureGroupDataCommand command = new UpdateWhiteTuningFixtureGroupDataCommand(this, whiteTuningFixtureGroupData);
            command.Execute();
        }

        internal void UpdateWhiteTuningFixtureGroupDataInternal(WhiteTuningFixtureGroupData whiteTuningFixtureGroupData)
        {
            // The first colour-temperature member and the first other member form the pair. A
            // group missing either one leaves every fixture unchanged.
            Fixture colorTemperatureFixture = GetAssignedFixtures().FirstOrDefault(fx => fx.IsColorTempFixture);
            Fixture intensityFixture = GetAssignedFixtures().FirstOrDefault(fx => !fx.IsColorTempFixture);

            if (colorTemperatureFixture != null && intensityFixture != null)
            {
                // Populate Intensity Fixture Data.
                WhiteTuneFixtureData intensityFixtureData = whiteTuningFixtureGroupData[WhiteTuneFixtureType.Intensity];

                // Manufacturer name and model are copied only when a name is given, so empty data
                // keeps the existing pair.
                if (!String.IsNullOrEmpty(intensityFixtureData.ManufactureName))
                {
                    intensityFixture.ManufacturerName = intensityFixtureData.ManufactureName;
                    intensityFixture.ManufacturerModel = intensityFixtureData.ManufactureModelNumber;
                }
                intensityFixture.Voltage = intensityFixtureData.VoltageType;
                // The load type is set without validation, before the high/low-end check, so that
                // check sees the new load type.
                intensityFixture.SetPropertyInternalWithoutValidation("LoadType", intensityFixtureData.LoadType);

                // Range values are copied only when the new load type uses high and low ends. The
                // intensity fixture gets HighEnd and LowEnd, while the colour-temperature fixture
                // gets PhysicalHighEnd and PhysicalLowEnd.
                if (intensityFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.HighEndLowEnd)
                {
                    intensityFixture.HighEnd = (ushort)intensityFixtureData.HighEnd;
                    intensityFixture.LowEnd = (ushort)intensityFixtureData.LowEnd;
                }
                intensityFixture.LampWattage = intensityFixtureData.LampWattage;

                // Populate Color Temperature Fixture Data.
                WhiteTuneFixtureData colorTemperatureFixtureData = whiteTuningFixtureGroupData[WhiteTuneFixtureType.ColorTemperature];

                if (!String.IsNullOrEmpty(colorTemperatureFixtureData.ManufactureName))
                {
                    colorTemperatureFixture.ManufacturerName = colorTemperatureFixtureData.ManufactureName;
                    colorTemperatureFixture.ManufacturerModel = colorTemperatureFixtureData.ManufactureModelNumber;
                }
                colorTemperatureFixture.Voltage = colorTemperatureFixtureData.VoltageType;
                colorTemperatureFixture.SetPropertyInternalWithoutValidation("LoadType", colorTemperatureFixtureData.LoadType);

                if (colorTemperatureFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.HighEndLowEnd)
                {
                    colorTemperatureFixture.PhysicalHighEnd = (ushort)colorTemperatureFixtureData.HighEnd;
                    colorTemperatureFixture.PhysicalLowEnd = (ushort)colorTemperatureFixtureData.LowEnd;
                }
                colorTemperatureFixture.LampWattage = colorTemperatureFixtureData.LampWattage;

            }
        }

        /// <summary>
        /// Raises a change notice named FixtureControllerModelInfo on the group, so anything
        /// listening for that name refreshes.
        /// </summary>
        internal void RaiseFixtureGroupPropertyChange()
        {
            OnPropertyChanged("FixtureControllerModelInfo");
        }
        #endregion
    }
}
