/*
 * Loads areas from the cache or the project database, pushes occupancy-sensor settings down from
 * the area to the sensors in its fixtures, and tears an area down when it is deleted.
 * Sensor-setting edits use a pattern: the area keeps its own settings only while they differ from
 * the project-wide ones, and devices keep theirs only while needed. Each public sensor method runs
 * a command that calls the matching internal method. Deletion runs in a fixed order. Associations,
 * links and references are released or moved before the base deletion; the parent area is repaired
 * after it.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;

#region Added for PCD Server Prototype
using Belridor.Gulliver.DomainObjects.Serialization;
#endregion

using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// This clas represents Area object in ILogics database.
	/// </summary>
	public partial class Area : AssignableObjectBase, ISelfRecursive, 
		IAssociationObject<Area, OccupancyGroup>, 
		IAssociationObject<Area, DaylightingGroup>, 
		IAssociationObject<Area, Processor>,
		IAssociationObject<Area, NaturalLightOptimizer>, 
		IAssociationObject<Area, AreaTemplate>, 
		IComponent,
		IAssociationObject<Area, GraphicalSheet>,  
        ILampSettingsContainerOwner,
        IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, 
        IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>,
        IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
        IAreaBasedAssignableObject,
        ISpaceType,
        IObjectActivationState,
        ISharedSceneParent,
        IGloballyUniquelyIdentifiable,
        IBelridorCloudSyncable,
        IMyProjectSyncable,
        IInstanceDataProvider<AreaInstanceData>
	{
        #region Sensor Settings

        /// <summary>
        /// Replaces the area's sensor settings with a fresh object and returns it.
        /// </summary>
        internal SensorSettings AddSensorSettingsInternal()
        {
            return SensorSettingsSingleChild.SetNew();
        }

        /// <summary>
        /// Applies the given sensor settings to this area.
        /// </summary>
        /// <param name="sensorSettingsToApply">The sensor settings to apply.</param>
        public void ApplySensorSettings(SensorSettings sensorSettingsToApply)
        {
            // The command calls ApplySensorSettingsInternal, so both paths share the same
            // copy-or-assign rules.
            ApplySensorSettingsCommand command = new ApplySensorSettingsCommand(this, sensorSettingsToApply);
            command.Execute();
        }

        /// <summary>
        /// Sensor settings owned by the project are the project defaults, so the area takes a copy
        /// rather than the shared project object. Any other settings object is assigned directly.
        /// Device-level settings in the area's own enclosures are then dropped so the area settings
        /// govern them.
        /// </summary>
        internal void ApplySensorSettingsInternal(SensorSettings sensorSettingsToApply)
        {
            // When the area already has settings, only their property values are overwritten, so
            // the existing child object is kept. Otherwise a new copy is pasted in.
            if (sensorSettingsToApply.BelridorParent is Project)
            {
                if (SensorSettings == null)
                    sensorSettingsToApply.PasteIn(this);
                else
                    sensorSettingsToApply.CopySingleChildProperty(SensorSettings);
            }
            else
            {
                SensorSettings = sensorSettingsToApply;
            }

            // Runs in both branches, so a device never keeps an override after area settings are
            // applied.
            RemoveChildDeviceSensorSettings();
        }

        /// <summary>
        /// Example: the project timeout is 15 and the area has no settings. Applying 20 pastes a
        /// copy of the project settings into the area and sets it to 20. Applying 15 leaves the
        /// area untouched. In both cases every device that has its own settings gets the new
        /// timeout.
        /// </summary>
        internal void ApplyInFixtureSensorSettingsTimeoutToArea(ushort timeoutToApply)
        {
            // The effective timeout is the area's own, or the project's when the area has none.
            // Only a real change creates an area-level override.
            if ((SensorSettings ?? Project.Fetch().SensorSettings).TimeoutInMinutes != timeoutToApply)
            {
                // The area settings are null here until the paste, so the project copy must come
                // first or the next line would fail.
                if (SensorSettings == null)
                    Project.Fetch().SensorSettings.PasteIn(this);

                SensorSettings.TimeoutInMinutes = timeoutToApply;
            }

            // Only devices that already hold their own settings are updated. Devices without
            // settings keep inheriting.
            GetEnclosureDevices().Where(device => device.SensorSettings != null)
                .ForEach(device => device.SensorSettings.TimeoutInMinutes = timeoutToApply);

            // Clean-up runs last so that settings now equal to the project defaults are dropped
            // again.
            RemoveUnnecessarySensorSettings();
        }

        /// <summary>
        /// Applies the given sensitivity to the in-fixture sensors of this area.
        /// </summary>
        /// <param name="sensorSensitivityToApply">The sensitivity to apply.</param>
        public void ApplyInFixtureSensorSensitivity(MotionSensitivityType sensorSensitivityToApply)
        {
            // The command calls ApplyInFixtureSensorSensitivityInternal.
            ApplyInFixtureSensorSensitivityCommand command = new ApplyInFixtureSensorSensitivityCommand(this, sensorSensitivityToApply);
            command.Execute();
        }

        /// <summary>
        /// Devices with their own settings are updated first. The area override is then created or
        /// changed only when the effective sensitivity differs, and duplicates are removed at the
        /// end.
        /// </summary>
        internal void ApplyInFixtureSensorSensitivityInternal(MotionSensitivityType sensorSensitivityToApply)
        {
            GetEnclosureDevices().Where(device => device.SensorSettings != null)
                .ForEach(device => device.SensorSettings.Sensitivity = sensorSensitivityToApply);

            // When the area has no settings, this is the project object itself. PasteIn below
            // copies it into the area, and the area's own copy is the one changed, never the
            // project's.
            SensorSettings effectiveSensorSettings = SensorSettings ?? Project.Fetch().SensorSettings;
            if (effectiveSensorSettings.Sensitivity != sensorSensitivityToApply)
            {
                if (SensorSettings == null)
                    effectiveSensorSettings.PasteIn(this);

                SensorSettings.Sensitivity = sensorSensitivityToApply;
            }

            RemoveUnnecessarySensorSettings();
        }

        /// <summary>
        /// Devices clean up first; the area then drops its settings when they are a clone of the
        /// project settings. Example: if the area timeout was set back to the project value of 15,
        /// the area returns to inheriting.
        /// </summary>
        internal void RemoveUnnecessarySensorSettings()
        {
            GetEnclosureDevices().Where(device => device.SensorSettings != null)
                .ForEach(device => device.RemoveUnnecessarySensorSettings());

            if (SensorSettings != null && SensorSettings.IsCloneOf(Project.Fetch().SensorSettings))
                RemoveAreaSensorSettingsOnly();
        }

        /// <summary>
        /// Clears only this area's settings; child areas and devices are left alone.
        /// </summary>
        internal void RemoveAreaSensorSettingsOnly()
        {
            SensorSettingsSingleChild.Clear();
        }

        /// <summary>
        /// Covers only devices in this area's direct child enclosures, not those of child areas.
        /// </summary>
        private void RemoveChildDeviceSensorSettings()
        {
            ChildEnclosures.SelectMany(enclosure => enclosure.ObservableEnclosureDevices)
                .ForEach(device => device.RemoveSensorSettings());
        }

        /// <summary>
        /// Recursive. Every area in the subtree loses its settings, and only leaf areas clear their
        /// devices, because only leaves are treated as holding enclosures here.
        /// </summary>
        internal void RemoveSensorSettings()
        {
            SensorSettingsSingleChild.Clear();
            // Non-leaf areas recurse into their child areas without touching devices directly.
            if (!IsLeaf)
            {
                ChildAreas.ForEach(childArea => childArea.RemoveSensorSettings());
            }
            else
            {
                RemoveChildDeviceSensorSettings();
            }
        }

        /// <summary>
        /// The manual timeout sets the area and device sensor-settings timeout. Both timeouts are
        /// then written to the occupancy group of every in-fixture occupancy or vacancy sensor.
        /// </summary>
        internal void ApplyInFixtureTimeoutsToArea(int manualTimeoutToApply, int sensorTimeoutToApply)
        {
            // The int is cast to ushort, so only values from 0 to 65535 keep their meaning. In the
            // default unchecked context, larger values keep only their low 16 bits.
            ApplyInFixtureSensorSettingsTimeoutToArea((ushort)manualTimeoutToApply);
            // Several sensors can share one group, so the same group may be written more than once
            // with identical values.
            foreach (Sensor sensor in GetAllOccVaccSensors().Where(s => SensorExtensionMethods.IsInFixtureSensor(s)))
            {
                (sensor as OccupancySensor).OccupancyGroupAssignedTo.SensorManualTimeout = manualTimeoutToApply;
                (sensor as OccupancySensor).OccupancyGroupAssignedTo.SensorTimeout = sensorTimeoutToApply;
            }
        }

        #endregion

        /// <summary>
        /// Gets the daylighting group assigned to.
        /// </summary>
        public DaylightingGroup DaylightingGroupAssignedTo
        {
            // A null reference holder means no group was ever set. Otherwise the lazy holder
            // resolves the group when it is read.
            get
            {
                if (daylightingGroupAssignedTo == null)
                {
                    return null;
                }
                return daylightingGroupAssignedTo.Value;
            }
            // Reuses the existing lazy holder when there is one, and creates it on first
            // assignment.
            private set
            {
                if (daylightingGroupAssignedTo != null)
                {
                    daylightingGroupAssignedTo.Value = value;
                }
                else
                {
                    daylightingGroupAssignedTo = new ReferenceLazyLoad<uint, ObjectType, DaylightingGroup>(value);
                }
            }
        }


        #region Public Instance Methods

        /// <summary>
        /// Areas queued for deletion are never returned. A cached instance wins over the reader and
        /// the database. On a miss, a new area is filled from the reader's current row, or from a
        /// query by id when no reader is given.
        /// </summary>
        private static Area FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.Area, id))
                return null;

            // A cache hit ignores the reader, so the reader's row is not consumed here.
            Area retVal = Cache.GetCache().Get(ObjectType.Area, id) as Area;
            if (retVal == null)
            {
                retVal = new Area();
                if (reader == null)
                    retVal.DBFetch(id);
                else
                    retVal.InitializeFromDatabase(reader);
            }

            // Every path that finds or builds an area, cache hit included, returns through
            // ValidateAndReturn.
            return ValidateAndReturn(retVal);
        }

        /// <summary>
        /// Lookup by the string identifier: null or empty returns null. Otherwise all cached areas
        /// are scanned linearly for a matching Xid before falling back to the reader or the
        /// sel_AreaByXid query.
        /// </summary>
        private static Area FetchInternal(string xid, IBelridorDataReader reader)
        {
            if (string.IsNullOrEmpty(xid))
                return null;

            // The null-conditional chain yields null when the cache has no area list, and the code
            // then loads from the database.
            Area retVal = Cache.GetCache().GetAll(ObjectType.Area)?.Cast<Area>()?.ToList()?.Find(delegate(Area area) { return area.Xid == xid; });
            if (retVal != null)
                return ValidateAndReturn(retVal);
            retVal = new Area();
            if (reader == null)
                retVal.DBFetch(xid);
            else
                retVal.InitializeFromDatabase(reader);

            return ValidateAndReturn(retVal);
        }

        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <returns></returns>
        /// 
        internal static Area Create(string name, ProjectDomainObjectBase belridorParent)
        {
            // Only constructs the area under the given parent; no command or validation runs here.
            return new Area(name, belridorParent);
        }

        /// <summary>
        /// Deletes this area together with its associations.
        /// </summary>
        protected override void DeleteInternal()
        {
            // CALCRXT-35.  This is the start of deleting Area hierarchies, so if we are running the Setup DataMgr, lazy load
            // all the descendants before touching anything.
            if (GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.SetupDataManager ||
                GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.SetupDataManagerUnitLoader)
            {
                // Pre-loading applies only when deleting a non-leaf area and not every area is
                // cached yet. One bulk load of each type replaces many lazy loads during the
                // recursive delete.
                if (!IsLeaf && !Cache.GetCache().AreAllObjectsLoaded(ObjectType.Area))
                {
                    // Loading all areas also brings in their enclosures and devices, so those
                    // types are only marked as loaded and are not queried again.
                    CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Area);
                    // Once the areas are loaded with children, set the other lists to be loaded so they don't do anything.
                    Cache.GetCache().SetAllObjectsLoaded(ObjectType.Enclosure, true);
                    Cache.GetCache().SetAllObjectsLoaded(ObjectType.EnclosureDevice, true);

                    // Switch legs are loaded in bulk, and switches and control stations are then
                    // marked as loaded in the same way.
                    CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.SwitchLeg);
                    Cache.GetCache().SetAllObjectsLoaded(ObjectType.Switch, true);
                    Cache.GetCache().SetAllObjectsLoaded(ObjectType.ControlStation, true);

                    CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Emitter);

                    CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Door);
                    CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Sensor);

                }
            }

            // Captured before base deletion, because the parent is needed afterward to move HVAC
            // zone associations.
            Area parent = BelridorParent as Area;
            // An instance area is detached from its template, and a template area detaches all its
            // instances, before anything else is removed.
            if (TemplateUsedID != null)
            {
                UnassignAreaFromTemplate();
            }

            if (IsTemplateArea)
            {
                UnassignAllInstancesFromTemplate();
            }

            // These lists of affected time-clock areas and daylighting groups must be built while
            // the area and its links still exist.
            PopulateAffectedAreasListAtTimeClockEventBeforeDelete();
            PopulateAffectedDaylightingGroupBeforeDelete();

            // Handlers are detached first so that the removals during deletion do not run this
            // area's collection-change logic.
            ObservableSwitchLegs.CollectionChanged -= ObservableSwitchLegs_CollectionChanged;
            ObservableSensors.CollectionChanged -= ObservableSensors_CollectionChanged;
            ObservableControlStations.CollectionChanged -= ObservableControlStations_CollectionChanged;
            ObservableSmartLamps.CollectionChanged -= ObservableSmartLamps_CollectionChanged;
            ObservableDoors.CollectionChanged -= ObservableDoors_CollectionChanged;
            ObservableEmitters.CollectionChanged -= ObservableEmitters_CollectionChanged;

            // Each association collection is copied into a List before the loop, because deleting
            // an association changes the live collection being walked.
            List<TimeclockAssignableObjectAssociation> taoAssociations = new List<TimeclockAssignableObjectAssociation>();
            taoAssociations.AddRange(TimeclockAssignableObjectAssociations.GetContents());
            foreach (TimeclockAssignableObjectAssociation taoAssociation in taoAssociations)
            {
                taoAssociation.Delete();
            }

            DeleteAllIntegrationPortAreaAssociations();
            NaturalLightOptimizer?.Delete();
            List<TelnetPortAreaAssociation> observableTelnetPortAreaAssociations = new List<TelnetPortAreaAssociation>();
            observableTelnetPortAreaAssociations.AddRange(TelnetPortAreaAssociations.GetContents());
            foreach (TelnetPortAreaAssociation subscription in observableTelnetPortAreaAssociations)
            {
                subscription.Delete();
            }

            List<PartitionWallAreaAssociation> areaPartitionWallAssociations = new List<PartitionWallAreaAssociation>();
            areaPartitionWallAssociations.AddRange(PartitionWallAreaAssociations.GetContents());
            foreach (PartitionWallAreaAssociation observableAreaPartitionWallAssociation in areaPartitionWallAssociations)
            {
                // Deletes the object that owns each partition-wall association, not just the
                // association.
                observableAreaPartitionWallAssociation.BelridorParent.Delete();
            }

            List<TouchscreenAreaUserInterface> tsAreaUI = new List<TouchscreenAreaUserInterface>();
            tsAreaUI.AddRange(AssociatedTouchscreenAreaUserInterfaces.GetContents());
            foreach (TouchscreenAreaUserInterface association in tsAreaUI)
            {
                association.Delete();
            }

            DeleteUserAreaAssociationsIfAnyForThisArea();

            List<AreaAlertConfigurationAssociation> alertAssociation = new List<AreaAlertConfigurationAssociation>();
            alertAssociation.AddRange(AreaAlertConfigurationAssociations.GetContents());
            foreach (AreaAlertConfigurationAssociation association in alertAssociation)
            {
                association.Delete();
            }

            DeleteNonChildGraphicalObjectsWithAssociatedDomainObjects();

            List<SpaceTypeAreaAssociation> spaceTypeAssociations = new List<SpaceTypeAreaAssociation>();
            spaceTypeAssociations.AddRange(SpaceTypeAreaAssociations.GetContents());
            foreach (SpaceTypeAreaAssociation association in spaceTypeAssociations)
            {
                association.Delete();
            }

            List<RentableSpaceAreaAssociation> rentableSpaceAreaAssociations = new List<RentableSpaceAreaAssociation>();
            rentableSpaceAreaAssociations.AddRange(AssignedRentableSpaceAreaAssociations.GetContents());
            foreach (RentableSpaceAreaAssociation association in rentableSpaceAreaAssociations)
            {
                association.Delete();
            }

            OccupancyGroupAssignedTo?.AssociatedMembers();

            // Snapshot of assigned graphical objects, taken before base deletion and deleted after
            // it.
            List<GraphicalDomainObjectBase> assignedGraphicalObjects = new List<GraphicalDomainObjectBase>(AssignedGraphicalObjectReadOnlyCollection);

            // Capture, in a fully-materialized List, the response from a call to 
            // GetLinks() in case there are Links whose AssignedObject tells 
            // this Area to Unassign from the deleted ControlLink.  This call must 
            // be made after the previously existing ControlLink(Area-to-object) 
            // Association has been deleted but before the Area is deleted.  That 
            // way the ControlLink(Area-to-object) Association is no longer returned 
            // by Link.GetLinks() (that causes this call to Area.GetAssignedLinks() 
            // to return WITHOUT that ControlLink(Area-to-object) Association in it.)
            // and, after this Area has been deleted, the List still contains the 
            // previously retrieved ControlLink(Area-to-object) Association, which this 
            // method then deletes from the database before returning.

            List<Link> copyOfControlLinksWithEndpointInArea = new List<Link>(GetAssignedLinks().Where(link => link.LinkInfo.LinkType == LinkType.ControlLinkArea));

            // Area-group, RFI, remote-area, companion-thermostat and curated-template references
            // are all resolved while the area still exists.
            UpdateAreaGroupAreaAssociationBeforeDeletion();

            UpdateRFIAreaAssociationBeforeDeletion();

            DeleteRemoteAreaDomainObjectAssociationOnAreaDelete();
            
            UpdateCrossAreaCompanionThermostatsToMaster();

            ClearCuratedContentTemplateAreaReferencesBeforeDeletion();

            // Base deletion runs only after every association above has been released. The steps
            // below use only values captured earlier or the parent.
            base.DeleteInternal();

            // Handle the ControlLink-Link(Area -object association) that pointed to this Area before the Area was deleted.
            copyOfControlLinksWithEndpointInArea.ForEach(deleteLink => deleteLink.Delete());

            // Cleared after base deletion so the group no longer refers to the deleted area.
            if (OccupancyGroupAssignedTo != null)
            {
                SetAssociatedOccupancyGroup(null);
            }

            // Objects already deleted by the cascade above are skipped, so no object is deleted
            // twice.
            foreach (GraphicalDomainObjectBase ogpo in assignedGraphicalObjects)
            {
                if (ogpo != null && !ogpo.IsDeleted)
                    ogpo.Delete();
            }

            // If this area was the last child area of the parent and the parent is not a region,
            // create a DG for the parent and, if it has none, an OG, and assign them to the parent.
            if (!IsRoot && !BelridorParent.IsDeleted && ((Area)BelridorParent).GetAreas().Count == 0 && !IsRegion)
            {
                // Runs only when the parent still exists and now has no child areas, so it becomes
                // a leaf. It always gets a new daylighting group, and gets an occupancy group only
                // if it has none.
                IRootAreaParent rootAreaParent = RootAreaParent;
                rootAreaParent.AddNewDaylightingGroup().AssignArea((Area)BelridorParent);
                if (((Area)BelridorParent).OccupancyGroupAssignedTo == null)
                    rootAreaParent.AddNewOccupancyGroup().AssignArea((Area)BelridorParent);
            }


			// Runs only when the parent is an area and the product type supports HVAC zone
			// associations on the root area.
			if (parent != null && GulliverConfiguration.Instance.ProductType.IsHVACZoneAreaAssociationSupportedWithRootArea())
			{
				parent.MoveHvacZoneAreaAssociationToParentArea();
			}

            // These two handlers are removed last, after base deletion has finished.
            ObservableAssignedRFIAreaAssociations.CollectionChanged -= ObservableAssignedRFIAreaAssociations_CollectionChanged;
            ObservableEnclosures.CollectionChanged -= ObservableEnclosures_CollectionChanged;
        }

        /// <summary>
        /// Floor: RFIs on the floor and all its descendant areas move to the root area of the
        /// project's first domain. Sheet: they move to its parent floor. Any other area moves only
        /// its own RFIs, to its default parent floor's area, or to that root area when there is
        /// none.
        /// </summary>
        private void UpdateRFIAreaAssociationBeforeDeletion()
        {
            Area parentContextAreaForRFI = null;
            // Floors and sheets carry their descendants' RFIs too, since the whole subtree goes
            // with them.
            if (IsFloor())
            {
                parentContextAreaForRFI = Project.Fetch().GetDomains()[0].RootArea;

                foreach (Area childArea in GetAllChildAreas(false))
                    MoveRFIOnAreaDelete(childArea, parentContextAreaForRFI);

                MoveRFIOnAreaDelete(this, parentContextAreaForRFI);
            }
            else if (IsSheet())
            {
                // A sheet's RFIs go to the floor that contains it.
                parentContextAreaForRFI = GetParentFloor();

                foreach (Area childArea in GetAllChildAreas(false))
                    MoveRFIOnAreaDelete(childArea, parentContextAreaForRFI);

                MoveRFIOnAreaDelete(this, parentContextAreaForRFI);
  
            }
            else
            {
                // Plain areas fall back to the root area when no default parent floor is set.
                parentContextAreaForRFI = DefaultParentFloor != null ?
                    DefaultParentFloor.AssociatedDomainObject :
                    Project.Fetch().GetDomains()[0].RootArea;

                MoveRFIOnAreaDelete(this, parentContextAreaForRFI);
            }
        }

        /// <summary>
        /// Finds curated content templates that refer to this area through the
        /// sel_CuratedContentTemplatesInArea query and deletes them.
        /// </summary>
        private void ClearCuratedContentTemplateAreaReferencesBeforeDeletion()
        {
            List<CuratedContentTemplate> curatedContentTemplatesAssociatedWithArea = new List<CuratedContentTemplate>();
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_CuratedContentTemplatesInArea"))
            {
                dbProvider.Add("@InpAreaId", Id);

                // Templates are only collected while the reader is open. Deletion waits until the
                // provider is disposed, so no delete runs during the read.
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    CuratedContentTemplate curatedContentTemplate = CuratedContentTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (curatedContentTemplate != null)
                        curatedContentTemplatesAssociatedWithArea.Add(curatedContentTemplate);
                }
            }

            // Deleting the template removes its reference to the area before the area itself is
            // deleted.
            foreach (CuratedContentTemplate curatedContentTemplate in curatedContentTemplatesAssociatedWithArea)
                curatedContentTemplate.Delete();
        }

        /// <summary>
        /// Works on a copy of the RFI list, because deleting or adding context associations changes
        /// what the area reports.
        /// </summary>
        private void MoveRFIOnAreaDelete(Area area, Area parentConextAreaForRFI)
        {
            // An RFI whose only context is this area would be left with no context, so it is
            // re-homed. An RFI with several contexts just loses this area's.
            foreach (RFI rfiObject in new List<RFI>(area.GetRFIsAssociatedWithArea()))
            {
                // If the RFI has context for only one Area, we need to move it to its parent floor.
                if (rfiObject.GetAreasAssociatedWithRFI().Count() == 1)
                {
                    // With one context, its first and only context association is deleted before
                    // the new one is added, so the RFI never ends up with two contexts.
                    rfiObject.GetContextRFIList().FirstOrDefault().Delete();

                    // Example: an RFI that points only at a room on floor F ends up pointing only
                    // at F.
                    rfiObject.AddNewContextRFIAssociationInternal(parentConextAreaForRFI);
                }
                else
                {
                    // If the RFI has context for multiple area, we need to remove the context (ContextRFIAssociation) of the area being deleted.
                    rfiObject.GetContextRFIList().First(a => a.AssociatedArea == area).Delete();
                }
            }
        }

        /// <summary>
        /// Called on the parent after a child was deleted. For every zone that
        /// GetHvacZonesControllingAllAreas returns for the remaining child areas, that zone's
        /// associations with those children are replaced by one association with this parent.
        /// </summary>
        private void MoveHvacZoneAreaAssociationToParentArea()
        {
            // Materialized so the filter below compares against a fixed set of child areas.
            var childAreas = GetAreas().ToList();
            GetHvacZonesControllingAllAreas(childAreas).ForEach(zone =>
            {
                // Where is deferred, so Count and First re-run the filter on every pass against
                // the zone's current associations.
                var associationsToDelete =
                    zone.GetAssignedHvacZoneAreaAssociations().Where(association => childAreas.Contains(association.AssociatedArea));

                while (associationsToDelete.Count() > 0)
                {
                    associationsToDelete.First().Delete();
                }

                // Example: a zone linked to rooms A and B under this area loses both links and
                // gains one link to this area.
                zone.CreateAreaAssociation(this);
            });
        }

        /// <summary>
        /// The live collection is copied first, because each Delete removes an association from it.
        /// </summary>
        private void DeleteAllIntegrationPortAreaAssociations()
        {
            List<IntegrationPortAreaAssociation> integrationPortAreaAssociations = new List<IntegrationPortAreaAssociation>();
            integrationPortAreaAssociations.AddRange(IntegrationPortAreaAssociations.GetContents());
            foreach (IntegrationPortAreaAssociation integrationPortAreaAssociation in integrationPortAreaAssociations)
            {
                integrationPortAreaAssociation.Delete();
            }
            integrationPortAreaAssociations.Clear();
        }

        /// <summary>
        /// Creates the new if not in cache else return cached version.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        internal static Area CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads the id from the current row and passes the reader along, so a cache miss
            // builds the area from that row without another query.
            return FetchInternal(GetAreaIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches a domain object from the database associated with this one based on
        /// the id passed in. 
        /// </summary>
        /// <param name="id">It tells which Area is to be fetched</param>
        /// <returns></returns>
        public static Area Fetch(uint id)
        {
            // Passing no reader makes a cache miss query the database by id.
            return FetchInternal(id, null);
        }

        /// <inheritdoc />
        public static Area Fetch(string xid) { return FetchInternal(xid, null); }

        /// <summary>
        /// Appends the subtree in depth-first pre-order and never clears the list. Example: A with
        /// children B(C) and D yields B, C, D.
        /// </summary>
        public void GetDescendants(List<Area> listOfDescendants)
        {
            if (ChildAreas.Count == 0)
            {
                return;
            }
            foreach (Area area in ChildAreas)
            {
                listOfDescendants.Add(area);
                area.GetDescendants(listOfDescendants);
            }
            return;
        }

        /// <summary>
        /// Fetches the area with the given id if it is a key of the user/area association data.
        /// </summary>
        /// <param name="id">The area id.</param>
        /// <param name="userAreaAssociationDictionary"></param>
        /// <returns></returns>
        public static Area Fetch(uint id, Dictionary<Area, UserAreaAssociation> userAreaAssociationDictionary)
        {
            // Returns the area only if it is a key of the dictionary; otherwise it returns null,
            // as it does for missing or deleted areas.
            Area area = Fetch(id);
            if (area != null && userAreaAssociationDictionary.ContainsKey(area))
            {
                return area;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Fetches the area id from reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private static uint GetAreaIdFromReader(IBelridorDataReader reader)
        {
            // Reads the AreaID column of the reader's current row.
            return reader.GetUInt32("AreaID").Value;
        }

        /// <summary>
        /// Gets all of the SensorMode Managers in this area
        /// </summary>
        /// <returns>IEnumerable of SensorModeManager</returns>
        internal IEnumerable<SensorModeManager> GetAllSensorModeManagers()
        {
            // Enumerated lazily: control-station devices that are thermostats, their sensors
            // flagged as Thermostat, and each sensor's event handler.
            return GetControlStationDevices().Where(device => device.IsPalladiomThermostat)
                .SelectMany(device => device.ObservableSensors)
                .Where(sensor => sensor.SensorTypes.HasFlag(SensorTypes.Thermostat)).Select(sensor => sensor.SensorEventHandler);
        }

        /// <summary>
        /// Fetcheses this instance.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        protected void DBFetch(uint id)
        {
            // Only the first row is read. If no row matches, the area stays uninitialized.
            uint inpID = id;
            using (IDBProvider database = DataAccessManager.NewProjectProvider("sel_Area"))
            {
                database.Add("@InpAreaID", inpID);
                IBelridorDataReader reader = database.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }

        /// <summary>
        /// Same as the id overload, but it queries by the string identifier.
        /// </summary>
        protected void DBFetch(string xid)
        {
            string inpXid = xid;
            using (IDBProvider database = DataAccessManager.NewProjectProvider("sel_AreaByXid"))
            {
                database.Add("@InpXid", inpXid);
                IBelridorDataReader reader = database.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }
        #endregion
    }
}
