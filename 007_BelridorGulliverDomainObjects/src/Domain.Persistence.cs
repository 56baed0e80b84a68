/*
 * Persists the domain's settings and loads domain rows into the cache. It keeps the domain's
 * children in step: it creates or deletes the system timeclock for DALI emergency test groups,
 * copies two daylighting flags down the area tree, and lazily loads the alert-configuration and
 * integration-command-set lists. Child objects are added through AddNewChildCommand and moved
 * through MoveChildCommand, and each added object is then read back from the child list. Other
 * helpers recount gcuCount by enclosure model ID, map IP addresses in use to their owners' Ids,
 * and copy a subset of settings to and from DomainInstanceData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Net;
using static Belridor.Gulliver.DomainObjects.Domain;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain management class.  Domain may manage areas and processors
    /// </summary>
    public partial class Domain : ConditionDomainObjectBase, IRootAreaParent, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IInstanceDataProvider<DomainInstanceData>
    {
        #region Local DB methods
        /// <summary>
        /// Writes the domain row. Id and NeedsTransfer are always written, but every other column
        /// is written only while the domain is not deleted, so a deleted domain's row carries just
        /// those two values.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ObjectType", (UInt16)ObjectType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (UInt16)BelridorParent.ObjectType);
                // DesignRevision is always written as 1, whatever the domain's own state.
                UInt16 designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);

                writer.Write("Name", Name);

                // Time zone, latitude and longitude come from the ancestor Project, not from the
                // domain, so the domain row repeats the project's location. The cast relies on the
                // ancestor lookup returning a Project.
                var project = (Project)GetAncestorObject(ObjectType.Project);

                writer.Write("TimeZoneString", project.TimeZoneString);
                writer.Write("Latitude", project.Latitude);
                writer.Write("Longitude", project.Longitude);
                writer.Write("OccupiedLevel", this.OccupiedLevel);
                writer.Write("UnoccupiedLevel", this.UnoccupiedLevel);
                writer.Write("GracePeriod", this.GracePeriod);
                writer.Write("PreCondition", this.PreCondition);
                writer.Write("SensorTimeout", this.SensorTimeout);
                writer.Write("AfterHoursTimeout", (byte)this.AfterHoursTimeout);
                writer.Write("WarningLevelTimeout", (byte)this.WarningLevelTimeout);

                writer.Write("OccGroupsWithGlobalValues", this.AllOccupancyGroupsHaveGlobalValue);
                writer.Write("StopQSShadesIfMoving", this.StopQSShadesIfMoving);

                writer.Write("DaylightingToOff", this.DaylightingToOff);
                writer.Write("DaylightingAlwaysEnabled", this.DaylightingAlwaysEnabled);
                writer.Write("DaylightingPropertiesDefinitionLevel", (byte)this.DaylightingPropertiesDefinitionLevel);

                writer.Write("BaseAddress", this.BaseAddress);

                writer.Write("IsBACNetSettingEnabled", this.IsBACNetSettingEnabled);
                writer.Write("IsEmergencyGroupDefinitionAutomatic", this.IsEmergencyGroupDefinitionAutomatic);
                writer.Write("FunctionTestRecurrence", (byte)this.FunctionTestRecurrence);
                writer.Write("DurationTestRecurrence", (byte)this.DurationTestRecurrence);
                writer.Write("DaliEmergencyProlongTime", (byte)this.DaliEmergencyProlongTime);
                writer.Write("EcoSystemLimitedRestrike", this.EcoSystemLimitedRestrike);
                writer.Write("FailureNotificationDelay", this.FailureNotificationDelay);
                writer.Write("SeenzaCompatibilityMode", this.SeenzaCompatibilityMode);
                writer.Write("DaliEmergencyDurationTestTimeout", this.DaliEmergencyDurationTestTimeout);
                writer.Write("DaliEmergencyFunctionTestTimeout", this.DaliEmergencyFunctionTestTimeout);

                writer.Write("NextObjectId", this.NextObjectId);
            }
            // Written from the needsTransfer field, for deleted and live domains alike.
            writer.Write("NeedsTransfer", this.needsTransfer);
        }

        /// <summary>
        /// Load all the Domain objects from the DB
        /// </summary>
        /// <param name="reader">the reader to read the domain from the database</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with BelridorInvalidArgumentException before any row is
            // read.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.BelridorInvalidArgumentException_ExceptionMessage_ArgumentNullOrEmpty, "reader");
            }

            // Walks every result set: the inner loop reads all rows of the current set, then
            // NextResult moves on until no set remains.
            do
            {
                while (reader.Read())
                {
                    // A row whose domain is already cached yields that cached instance instead of
                    // a new Domain.
                    var domain = Domain.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // The RuntimeDomainObject getter is invoked for each loaded domain only when
                    // the cache's LoadRuntimeDomainObjects flag is set. The returned value is not
                    // kept here.
                    if (domain != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        var runtimeDomainObject = domain.RuntimeDomainObject;
                    }
                }
            }
            while (reader.NextResult());
        }
        #endregion Local DB methods

        /// <summary>
        /// Creates the system timeclock and links every test group to it with the
        /// DaliEmergencyTestGroup command group. It does this only when the first test
        /// group has no timeclock associations, and the other groups are not checked. At least one
        /// test group must exist, because the first entry is read directly.
        /// </summary>
        private void AddDaliEmergencyTestingSystemTimeclock()
        {
            if (ChildDaliEmergencyTestGroups[0].GetAssignedTimeclockAssignableObjectAssociations().Count == 0)
            {
                // The new timeclock comes from SystemTimeClockSingleChild.SetNew. It is stored in
                // DaliEmergencyTestingSystemTimeclock before the associations are added.
                DaliEmergencyTestingSystemTimeclock = this.SystemTimeClockSingleChild.SetNew();
                foreach (DaliEmergencyTestGroup testGroup in ChildDaliEmergencyTestGroups)
                {
                    DaliEmergencyTestingSystemTimeclock.AddNewTimeclockAssignableObjectAssociation(testGroup, AssignmentCommandGroup.DaliEmergencyTestGroup);
                }
            }
        }

        /// <summary>
        /// Matches the test-system timeclock to whether the test groups have DALI emergency
        /// switch-leg controllers assigned. If they do and no timeclock exists, one is created, and
        /// its events are configured only if it has none. If they do not, an existing timeclock is
        /// deleted. Calling it again in the same state changes nothing.
        /// </summary>
        public void ConfigureDaliEmergencyTestingSystemTimeclock()
        {
            if (DoDaliEmergencyTestGroupsHaveAssignedDaliEmergencySWLC)
            {
                if (DaliEmergencyTestingSystemTimeclock == null)
                {
                    AddDaliEmergencyTestingSystemTimeclock();

                    if (DaliEmergencyTestingSystemTimeclock.GetChildTimeClockEvents().Count == 0)
                    {
                        ConfigureDaliEmergencyTestingSystemTimeclockEvents();
                    }
                }
            }
            else
            {
                if (DaliEmergencyTestingSystemTimeclock != null)
                {
                    // BACNetIdManager's EndEdit is called before the timeclock is deleted.
                    BACNetIdManager.GetManager().EndEdit();
                    DaliEmergencyTestingSystemTimeclock.Delete();
                }
            }
        }

        /// <summary>
        /// Each test group sets up its own timeclock events; this method only walks the groups in
        /// list order.
        /// </summary>
        public void ConfigureDaliEmergencyTestingSystemTimeclockEvents()
        {
            foreach (DaliEmergencyTestGroup item in ChildDaliEmergencyTestGroups)
            {
                item.ConfigureTestGroupTimeclockEvents();
            }
        }

        /// <summary>
        /// Decides whether a daylighting flag change on the domain is copied down to the areas.
        /// Outside the processor-system hierarchy, the copy happens only when child areas are not
        /// grouped for daylighting. Inside that hierarchy it always happens, and in both cases it
        /// starts at RootArea.
        /// </summary>
        private void SetDaylightingFlagsForChildAreas(String propertyName)
        {
            if (!IsUsingProcessorSystemBasedHierarchy)
            {
                if (!IsChildAreasGroupedForDaylighting)
                {
                    SetDaylightingFlagsForChildAreas(propertyName, RootArea);
                }
            }
            else
            {
                SetDaylightingFlagsForChildAreas(propertyName, RootArea);
            }
        }

        private void SetDaylightingFlagsForChildAreas(String propertyName, Area RootArea)
        {
            // Only DaylightingAlwaysEnabled and DaylightingToOff are copied down; any other
            // property name leaves the areas unchanged. Both cases start from the domain's
            // RootArea.
            switch (propertyName)
            {
                case "DaylightingAlwaysEnabled":
                    SetDaylightingAlwaysEnabledForArea(this.RootArea);
                    break;
                case "DaylightingToOff":
                    SetDaylightingToOffForArea(this.RootArea);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the area's flag from the domain's daylightingAlwaysEnabled field, then recurses
        /// into each child from GetAreas, so the whole subtree takes the domain's value. For
        /// example, a root with child A and grandchild A1 ends with root, A and A1 all set.
        /// </summary>
        private void SetDaylightingAlwaysEnabledForArea(Area area)
        {
            area.DaylightingAlwaysEnabled = daylightingAlwaysEnabled;
            foreach(Area lArea in area.GetAreas())
            {
                SetDaylightingAlwaysEnabledForArea(lArea);
            }
        }

        private void SetDaylightingToOffForArea(Area area)
        {
            // Uses the same depth-first walk to copy the domain's DaylightingToOff property to the
            // given area and every area below it.
            area.DaylightingToOff = this.DaylightingToOff;
            foreach (Area lArea in area.GetAreas())
            {
                SetDaylightingToOffForArea(lArea);
            }
        }

        /// <summary>
        /// Removes every DALI emergency switch-leg controller assignment from every test group; the
        /// groups themselves remain.
        /// </summary>
        private void ClearAllDaliEmergencyTestGroups()
        {
            foreach (DaliEmergencyTestGroup testGroup in ChildDaliEmergencyTestGroups)
            {
                testGroup.UnassignAllDaliEmergencySwitchLegControllers();
            }
        }

        /// <summary>
        /// Returns a unique name built from baseName, using the matching child list for timeclocks,
        /// sequences and natural light optimizer shows. For any other object type, baseName comes
        /// back unchanged.
        /// </summary>
        public string GetNextAvailableNameInList(ObjectType objectType, string baseName)
        {
            string newBaseName = baseName;

            switch (objectType)
            {
                case ObjectType.TimeClock:
                    // Generate the next available timeclock name
                    newBaseName = ChildTimeClocks.GenerateNextObjectNameInList(baseName);
                    break;
                case ObjectType.Sequence:
                    // Generate the next available sequence name
                    newBaseName = ChildSequences.GenerateNextObjectNameInList(baseName);
                    break;
                case ObjectType.NaturalLightOptimizerShow:
                    newBaseName = ChildNaturalLightOptimizerShows.GenerateNextObjectNameInList(baseName);
                    break;
                default:
                    break;
            }
            return newBaseName;
        }

        private List<Area> GetTemplates()
        {
            // Keeps only template areas that have no TemplateUsedID value and are not children of
            // a multi-connected area.
            return RootArea.GetAllChildAreas(false).Where(a => a.IsTemplateArea && !a.TemplateUsedID.HasValue && !a.IsAreaIsChildOfMultiConnectedArea).ToList();
        }
        
        /// <summary>
        /// Add a UserAreaAlertConfiguration under here.
        /// </summary>
        internal UserAreaAlertConfiguration AddUserAreaAlertConfiguration()
        {
                // The result of Execute is cast to Domain, and the new configuration is taken as
                // the last entry in that domain's list. This relies on the command appending at
                // the end.
                var command = new AddNewChildCommand(this, ObjectType.UserAreaAlertConfiguration);
                var domain = (Domain)command.Execute();
                return domain.ChildUserAreaAlertConfigurations[domain.ChildUserAreaAlertConfigurations.Count - 1];
        }

        /// <summary>
        /// Created and fetched only on first access. Later calls return the same list, so both
        /// accessors below share one loaded copy.
        /// </summary>
        private UserAreaAlertConfigurationList ChildUserAreaAlertConfigurations
        {
            get
            {
                if (childUserAreaAlertConfigurations == null)
                {
                    childUserAreaAlertConfigurations = new UserAreaAlertConfigurationList(this, "UserAreaAlertConfigurations");
                    childUserAreaAlertConfigurations.Fetch();
                }

                return childUserAreaAlertConfigurations;
            }
        }
        
        internal ReadOnlyCollection<UserAreaAlertConfiguration> GetChildUserAreaAlertConfigurations()
        {
            return ChildUserAreaAlertConfigurations.GetContents();
        }


        public BelridorObservableReadOnlyCollection<UserAreaAlertConfiguration> ObservableChildUserAreaAlertConfigurations
        {
            get
            {
                return ChildUserAreaAlertConfigurations.GetObservableContents();
            }
        }

        /// <summary>
        /// Adds one integration command set, but only for product types that are not
        /// processor-system based and that support third-party devices.
        /// </summary>
        private void CreateDefaultIntegrationCommandSet()
        {
            if (!GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy() && GulliverConfiguration.Instance.ProductType.IsThirdPartyDeviceSupported())
            {
                AddNewIntegrationCommandSet();
            }
        }

        public BelridorObservableReadOnlyCollection<IntegrationCommandSet> ObservableIntegrationCommandSets
        {
            get
            {
                return ChildIntegrationCommandSets.GetObservableContents();
            }
        }

        public ReadOnlyCollection<IntegrationCommandSet> GetChildIntegrationCommandSets()
        {
            return ChildIntegrationCommandSets.GetContents();
        }

        private IntegrationCommandSetList ChildIntegrationCommandSets
        {
            get
            {
                if (childIntegrationCommandSets == null)
                {
                    childIntegrationCommandSets = new IntegrationCommandSetList(this, "ChildIntegrationCommandSets");
                    childIntegrationCommandSets.Fetch();
                }

                return childIntegrationCommandSets;
            }
        }

        /// <summary>
        /// The two overloads without an index return the last entry after the command runs. The two
        /// with an index pass it to the command and read the set back at that index, so the index
        /// must be a valid position after the insert.
        /// </summary>
        public IntegrationCommandSet AddNewIntegrationCommandSet()
        {
            AddNewChildCommand command = new AddNewChildCommand(this, ObjectType.IntegrationCommandSet);
            Domain domain = (Domain)command.Execute();
            return domain.ChildIntegrationCommandSets[domain.ChildIntegrationCommandSets.Count - 1];
        }

        public IntegrationCommandSet AddNewIntegrationCommandSet(string name)
        {
            AddNewChildCommand command = new AddNewChildCommand(this, ObjectType.IntegrationCommandSet, name);
            Domain domain = (Domain)command.Execute();
            return domain.ChildIntegrationCommandSets[domain.ChildIntegrationCommandSets.Count - 1];
        }

        public IntegrationCommandSet AddNewIntegrationCommandSet(int index)
        {
            AddNewChildCommand command = new AddNewChildCommand(this, ObjectType.IntegrationCommandSet, index);
            Domain domain = (Domain)command.Execute();
            return domain.ChildIntegrationCommandSets[index];
        }

        public IntegrationCommandSet AddNewIntegrationCommandSet(int index, string name)
        {
            AddNewChildCommand command = new AddNewChildCommand(this, ObjectType.IntegrationCommandSet, name, index);
            Domain domain = (Domain)command.Execute();
            return domain.ChildIntegrationCommandSets[index];
        }

        /// <summary>
        /// This overload passes no index to MoveChildCommand; the next one passes the target index.
        /// </summary>
        public void MoveIntegrationCommandSet(IntegrationCommandSet child)
        {
            MoveChildCommand command = new MoveChildCommand(this, child);
            command.Execute();
        }

        public void MoveIntegrationCommandSet(int index, IntegrationCommandSet child)
        {
            MoveChildCommand command = new MoveChildCommand(this, child, index);
            command.Execute();
        }

        /// <summary>
        /// Recounts gcuCount from scratch. It resets the field to zero, reads every row from
        /// sel_EnclosureAll, and adds one for each enclosure whose ModelInfoID is in the fixed
        /// list. Two enclosures with the same listed ModelInfoID count as two.
        /// </summary>
        private void InitializeGCUCountFromDatabase()
        {
            List<uint> gculist = new List<uint> { 4029u,
                                                  4389u,
                                                  4397u,
                                                  4398u };
            this.gcuCount = 0;

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EnclosureAll"))
            {
                IBelridorDataReader dataReader = provider.ExecuteReader();
                while (dataReader.Read())
                {
                    uint enclosureModelInfoId = dataReader.GetNotNullUInt32("ModelInfoID");
                    if (gculist.Contains(enclosureModelInfoId))
                    {
                        this.gcuCount++;
                    }
                }
            }
        }

        internal Dictionary<IPAddress, uint> GetIPAddressesInUse()
        {
            Dictionary<IPAddress, uint> iPAddressList = new Dictionary<IPAddress, uint>();
            foreach (ProcessorSystem processorSystem in this.ObservableProcessorSystems)
            {
                if (!iPAddressList.ContainsKey(processorSystem.DefaultGateway))
                {
                    iPAddressList.Add(processorSystem.DefaultGateway, processorSystem.Id);
                }
                foreach (Processor processor in processorSystem.ObservableAssignedProcessors)
                {
                    if (null != processor.IPAddress && !iPAddressList.ContainsKey(processor.IPAddress))
                    {
                        iPAddressList.Add(processor.IPAddress, processor.Id);
                    }
                }
            }
            return iPAddressList;
        }

        internal NaturalLightOptimizer CreateNLO()
        {
            return ChildNaturalLightOptimizer.AddNew();
        }

        /// <summary>
        /// Applies only XId, IsBACNetSettingEnabled and BaseAddress. Id, ObjectType and Name in the
        /// data are ignored, although GetInstanceData fills them in.
        /// </summary>
        public void SetInstanceData(DomainInstanceData instanceData)
        {
            this.Xid = instanceData.XId;
            this.IsBACNetSettingEnabled = instanceData.IsBACNetSettingEnabled;
            this.BaseAddress = instanceData.BaseAddress;
        }

        public DomainInstanceData GetInstanceData()
        {
            DomainInstanceData data = new DomainInstanceData()
            {
                Id = this.Id,
                XId = this.Xid,
                ObjectType = this.ObjectType,
                Name = this.Name,
                IsBACNetSettingEnabled = this.IsBACNetSettingEnabled,
                BaseAddress = this.BaseAddress
            };

            return data;
        }
    }
}
