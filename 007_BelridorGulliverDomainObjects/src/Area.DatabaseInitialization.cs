/*
 * Builds an Area from one database reader row, turning each optional foreign-key column into a
 * lazy reference that is resolved only when first used. It then creates the area's association
 * lists and fetches its sync metadata. Deletion works through the area's child collections,
 * single-child holders and owned shapes before removing that sync metadata. Rentable-space
 * associations are loaded at most once per instance, and the dirty flag is put back if loading
 * them changed a clean area. Events stay off while fields are read, and the area is marked old and
 * cached before its references and lists are built.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects.HyperionSettingProperties;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// NAME: Area
    /// PURPOSE: Represents an area in the tree structure.
    /// </summary>
    public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>, 
									IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>, 
									IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>, IComponent, 
									IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner,
                                                                        IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>,
                                                                        IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
                                                                        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>,
                                                                        IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>, 
                                                                        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>,
                                                                        IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
                                                                        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>,
                                                                        IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
                                                                        IAreaBasedAssignableObject,ISpaceType,
                                                                        IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable,
                                                                        IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>

    {
        #region Belridor.Gulliver.DomainObjects.Area class Constructors, Destructors
        /// <summary>
        /// NAME: InitializeFromDatabase
        /// PURPOSE: Initializes children from the reader.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off while the fields, references and Xid are set, and are turned back on
            // before the association lists are created.
            SuppressEvent = true;

            id = GetAreaIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            hierarchyLevel = reader.GetByte("HierarchyLevel");
            userUniqueId = reader.GetNotNullString("UserUniqueID");

            // ParentType decides which fetch function will later resolve ParentID: Domain goes
            // through Domain.Fetch, Processor through ProcessorSystem.Fetch, and Area through this
            // class's own Fetch. Any other value leaves belridorParent unassigned by this switch.
            switch((ObjectType)reader.GetByte("ParentType"))
            {
                case ObjectType.Domain:
                    belridorParent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Domain.Fetch);
                    break;

                case ObjectType.Processor:
                    belridorParent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), ProcessorSystem.Fetch);
                    break;

                case ObjectType.Area:
                    belridorParent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Fetch);
                    break;
            }
            
            minimumLightLevel = reader.GetNotNullUInt16("MinimumLightLevel");

            // SortOrder must be non-null, because reading Value from an empty nullable throws
            // InvalidOperationException; CustomSortOrder below has the same requirement.
            sortOrder = reader.GetInt32("SortOrder").Value;
            
            daylightingDesignType = (DaylightingDesignType)reader.GetByte("DaylightingDesignType");
            daylightingType = (DaylightingType)reader.GetByte("DaylightingType");                   
            
            nighttimeDaylightCommissioningDone = reader.GetBool("NighttimeDLCommissioningDone");
            daytimeDaylightCommissioningDone = reader.GetBool("DaytimeDLCommissioningDone");
            
            areaOccupancyControlType = (OccupancyControlType)reader.GetByte("OCCUPANCYCONTROLTYPE");

            needsTransfer = reader.GetBool("NeedsTransfer");
            
            isPartitioned = reader.GetBool("IsPartitioned");
            loadShedAllowed = reader.GetBool("LoadShedAllowed");

            // When GoalLoadShedAmount is null the field is not assigned and keeps whatever value
            // it already held.
            if (reader.GetUInt32("GoalLoadShedAmount").HasValue)
            {
                goalLoadShedAmount = reader.GetNotNullUInt32("GoalLoadShedAmount");
            }
                     
            // Unlike the lazy references below, the active set point is fetched right away while
            // the row is being read.
            activeTargetSetPoint = DaylightingSetPointDefinition.Fetch(reader.GetNotNullUInt32("ActiveTargetSetPoint"));
            daylightingAlwaysEnabled = reader.GetBool("DaylightingAlwaysEnabled");
            daylightingToOff = reader.GetBool("DaylightingToOff");
            isRegion = reader.GetBool("IsRegion");
            customSortOrder = reader.GetInt32("CustomSortOrder").Value;
            squareFeet = reader.GetUInt32(SquareFeetDataBasePropertyName);
            quickTestTimeStamp = reader.GetDateTime("QuickTestTimeStamp");
            
            // The area is marked as persisted and registered in the cache before any lazy
            // reference or list is created for it.
            this.MarkOld();
            Cache.GetCache().Add(this);
            // The shape container reference is always created and is keyed by this area's own Id,
            // not by a column value, so it is looked up by area.
            shapeContainer = new ReferenceLazyLoad<uint,ObjectType, ShapeContainer>(this.Id, ShapeContainer.FetchByArea);
			
			// Create the reference to OccupancyGroup
            if (reader.GetUInt32("OccupancyGroupAssignedToID").HasValue == true)
            {
                this.occupancyGroupAssignedTo = new ReferenceLazyLoad<uint, ObjectType, OccupancyGroup>(reader.GetNotNullUInt32("OccupancyGroupAssignedToID"), OccupancyGroup.Fetch);
            }

            // Create the reference to DaylightingGroup
            if (reader.GetUInt32("DaylightingGroupAssignedToID").HasValue == true)
            {
                this.daylightingGroupAssignedTo = new ReferenceLazyLoad<uint, ObjectType, DaylightingGroup>(reader.GetNotNullUInt32("DaylightingGroupAssignedToID"), DaylightingGroup.Fetch);
            }
            
            // Each optional foreign key follows the same rule: a reference is created only when
            // the column is non-null, so a null field here means nothing is assigned.
            if (reader.GetUInt32("ProcessorAssignedToID").HasValue == true)
            {
                this.processorAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Processor>(reader.GetNotNullUInt32("ProcessorAssignedToID"), Processor.FetchProcessor);
            }

            if (reader.GetUInt32("AssociatedAreaTemplateId").HasValue == true)
            {
                this.associatedAreaTemplate = new ReferenceLazyLoad<uint, ObjectType, AreaTemplate>(reader.GetNotNullUInt32("AssociatedAreaTemplateId"), AreaTemplate.Fetch);
            }            

            // A null FullOnContribution leaves the existing field value in place rather than
            // setting it to zero.
            uint? tempFullOnContribution = reader.GetUInt32("FullOnContribution");
            if (tempFullOnContribution.HasValue)
            {
                this.fullOnContribution = tempFullOnContribution.Value;
            }

            this.areaType = (AreaType)reader.GetByte(AreaTypeProperty);

            if (reader.GetUInt32("AssociatedGraphicalFloorplanId").HasValue == true)
            {
                // The floorplan reference uses the AssociatedGraphicalFloorplanId column, and
                // GraphicalSheet.Fetch resolves it on first access.
                this.lazyLoadedAssociatedGraphicalSheet = new ReferenceLazyLoad<uint, ObjectType, GraphicalSheet>(reader.GetNotNullUInt32("AssociatedGraphicalFloorplanId"), GraphicalSheet.Fetch);
            }

            uint? naturalLightOptimizerId = reader.GetUInt32("NaturalLightOptimizerID");
            if (naturalLightOptimizerId.HasValue)
            {
                this.associatedNaturalLightOptimizer = new ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizer>(naturalLightOptimizerId.Value, NaturalLightOptimizer.Fetch);
            }

            // Casting the nullable result to int throws if the MultiplierCount column is null, so
            // the column must always hold a value.
            multiplierCount = (int)reader.GetInt32("MultiplierCount");
            this.objectActivationState = (ObjectActivationState)reader.GetByte(ObjectActivationStatePropertyName);

            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            string ics = reader.GetString("IntegrationCommandSystem");
            // The raw IntegrationCommandSystem text is handed, together with this area as owner,
            // to the list that parses and holds it.
            childIntegrationCommandSystemList = new IntegrationCommandSystemList<Area>(ics, this);

            this.guid = reader.GetGuid("Guid");

            // The area is marked old again once the remaining columns are read. Xid generation
            // comes after this call, so anything generateXID changes is not reset by it.
            this.MarkOld();
            xid = reader.GetString("Xid");
            if (xid == null)
            {
                generateXID(true);
            }
            
            this.SuppressEvent = false;

            #region Create Api Assign Objects Lists
            CreateSpaceTypeAreaAssociationsList();
            CreateAssignedGraphicalObjects();
            this.CreateAssignedLinkList();
            this.CreateAssignedRFIList();
            this.CreateRemoteDeviceAssociationList();
            // The assigned instance count is set only for multiplied areas: a count of 3 runs it,
            // while 0 or 1 skips it.
            if (multiplierCount > 1)
            {
                SetAssignedInstanceCount();
            }

            #endregion
            // Cloud-sync details and the project item map are both fetched by this area's Id, and
            // DeleteDescendants removes both again.
            cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(this.Id);
            myProjectItemsToDomainObjectMap = MyProjectItemsToDomainObjectMap.Fetch(this.Id);
            // Rentable-space associations are loaded last, after events are back on and the object
            // has already been marked old.
            this.FetchAssignedRentableSpaceAreaAssociations();
        }
        
        /// <summary>
        /// NAME: DeleteDescendents
        /// PURPOSE: Calls DeleteAll on the child list.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Presets and sequences are deleted first, then the child object hierarchy, and after
            // that the single-child holders are cleared.
            this.ChildPresets.DeleteAll();
            this.ChildSequences.DeleteAll();
            this.DeleteChildren();
            this.SceneControllerSingleChild.Clear();
            this.SensorSettingsSingleChild.Clear();
            this.AreaTemplateSingleChild.Clear();
            this.ChildAreaModes.DeleteAll();
            this.ChildPartitionWalls.DeleteAll();

            // ShapeContainer and AssignedAreaPointShape are each checked for null, so an area with
            // neither shape skips those deletions.
            if (this.ShapeContainer != null)
            {
                this.ShapeContainer.Delete(false);
            }

            if (AssignedAreaPointShape != null)
            {
                this.AssignedAreaPointShape.Delete(false);
            }
            // Set-point level assignments are removed after the shapes, followed by Hyperion
            // settings, time-clock verification settings and HVAC zone associations.
            this.ChildDaylightingSetPointLevelAssignments.DeleteAll();

            this.AreaHyperionSettings.Clear();
            this.TimeClockVerificationSettingsSingleChild.Clear();
            this.ChildHvacZoneAreaAssociations.DeleteAll();
            // Sync metadata is deleted last, once every child collection has been processed.
            this.DeleteCloudSyncableObjectDetails();
            this.DeleteMyProjectItemsToDomainObjectMap();
        }
        /// <summary>
        /// NAME: Area::DeleteChildren()
        /// PURPOSE: DeleteAll
        /// NOTES: 
        /// </summary>
        private void DeleteChildren()
        {
            // DeleteChildren is called only from DeleteDescendants, between the sequence deletions
            // and the clearing of the scene controller holder. Child areas go first and line items
            // last.
            this.ChildAreas.DeleteAll();
            this.ChildZones.DeleteAll();
            this.ChildSwitchLegs.DeleteAll();

            this.ChildEmitters.DeleteAll();

            this.ChildSwitchLegGroups.DeleteAll();
            this.ChildControlStations.DeleteAll();
            this.ChildSmartLamps.DeleteAll();

            this.ChildSensors.DeleteAll();
            this.ChildEnclosures.DeleteAll();
            this.ChildDaylightingRegions.DeleteAll();
            this.ChildProcessorSystems.DeleteAll();
            this.ChildShadeGroups.DeleteAll();

            this.ChildLineItems.DeleteAll();            
        }

        private void FetchAssignedRentableSpaceAreaAssociations()
        {
            // The null guard makes this a one-time load per instance, so a second call leaves the
            // existing list unchanged.
            if (this.assignedRentableSpaceAreaAssociations == null)
            {
                // The dirty state is recorded before the list is built and filled, because those
                // steps may mark the area as modified.
                bool areaWasAlreadyDirty = this.IsDirty;
                this.assignedRentableSpaceAreaAssociations = new AssociationList<RentableSpaceAreaAssociation, Area>(this, "RentableSpaceAreaAssociationsAssignedToAssociatedObjects");
                // A new area has no saved rows, so it gets an empty list and no query is run.
                if (this.IsNew == false)
                {
                    // Existing associations are fetched by this area's Id and passed to LoadItem
                    // one at a time.
                    foreach (RentableSpaceAreaAssociation item in RentableSpaceAreaAssociation.FetchRentableSpaceAreaAssociationsForAnArea(this.Id))
                    {
                        this.assignedRentableSpaceAreaAssociations.LoadItem(item);
                    }
                }

                // Only an area that was clean before the load is marked clean again. For example,
                // right after InitializeFromDatabase the area is clean and stays clean, while an
                // area that already had edits stays dirty.
                if (false == areaWasAlreadyDirty)
                {
                    this.MarkClean();
                }
            }
        }        

        #endregion
    }

}
