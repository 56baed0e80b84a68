/*
 * Resolves which domain object holds the references for an assigned output, applies and removes
 * area templates, and keeps per-floor device counts in step when areas or devices change sheets.
 * Template work runs through command objects. Their internal counterparts rewrite TemplateUsedID,
 * TemplateReferenceID and TemplateInstanceNumber on this area and its child areas, adjust the
 * template's AssignedInstanceCount and MultiplierCount, and then refresh the parent area. Instance
 * numbers are derived from every cached Area already using the same template. Sheet and floor
 * lookups walk the BelridorParent chain. The count helpers move a count of one between sheet Ids in
 * floor-keyed tallies held by templates, fixture groups, shade fixtures or the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using Autofac;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The Area class represents one location where lighting is to be controlled.
    /// <para />
    /// Areas are part of a single hierarchy containing every location where lighting is to
    /// be controlled.  All Areas except the root have a parent. Areas can also have
    /// children.  Only leaf areas (those with no children) can have lighting control stations,
    /// ectclosuers (but not transmitters, which belong to the control stations) and loads, though
    /// loads may indirectly affect multiple Areas (via Process Zones).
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
       IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType,
       IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable,
       IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
    {
        #region Public Methods

        /// <summary>
        /// Find the containing domain object of the desired type that will be the 
        /// recipient of references for the given assigned output, and get the set of 
        /// areas that must be updated if the assigned output is moved to or from
        /// a new containing object.
        /// </summary>
        /// <param name="assignedOutput">The assigned output in question (e.g. a zone)</param>
        /// <param name="memberAreas">The output parameter representing the location where references to the assigned output will be stored</param>
        /// <returns>The root domain object for the member areas containing the assigned object</returns>
        public static DomainObjectBase FindContainingDomainObjectAndMemberAreas(ProjectDomainObjectBase assignedOutput, ref ReadOnlyCollection<Area> memberAreas)
        {
            // The cast throws InvalidCastException when the output does not implement
            // IAssignableObject, so callers must pass assignable objects only.
            IAssignableObject assignedObject = (IAssignableObject)assignedOutput;

            // Stays null for occupancy groups, daylighting groups and unexpected control types, so
            // callers must be ready for a null return.
            DomainObjectBase rootMemberAreaObject = null;

            // Each case chooses how many BelridorParent steps separate the output from the object
            // that holds its references. The group cases fill memberAreas instead and leave the
            // return value null.
            switch (assignedObject.ControlType)
            {
                // An Area's default assigned graphical object will be itself
                case ControlType.AreaInstanceType:
                    // Area instance types are their own root, so the output itself is returned
                    // without any parent lookup.
                    rootMemberAreaObject = assignedOutput;
                    break;

                case ControlType.ProcessOutput:
                    {
                        // output belongs to Processor and processor belongs to area
                        rootMemberAreaObject = assignedOutput.BelridorParent;
                    }
                    break;

                case ControlType.ZoneType:
                case ControlType.ZoneVirtual:
                case ControlType.ZoneVirtualGroup:
                case ControlType.ZoneVirtualUnnamedGroup:
                case ControlType.HvacZoneType:
                case ControlType.HvacZoneVirtual:
                case ControlType.ZoneType2:
                case ControlType.ZoneVirtual2:
                case ControlType.PalladiomZone:
                case ControlType.PalladiomHvacZone:
                    {
                        // Zone's AssociatedArea is the containing Area
                        rootMemberAreaObject = assignedOutput.BelridorParent;
                    }
                    break;

                case ControlType.ElectronicShade:
                    {
                        // Electronic shades resolve one level up, the same way ordinary zones do.
                        rootMemberAreaObject = assignedOutput.BelridorParent;
                    }
                    break;

                // Shared virtual zones and multi-zones sit two levels below their root, so the
                // grandparent is returned.
                case ControlType.ZoneVirtualShared:
                case ControlType.ZoneVirtual2Shared:
                case ControlType.MultiZone:
                case ControlType.MultiZoneVShare:
                    {
                        // Zone_VirtualShared's AssociatedArea is the containing Area, the PA Area is a grandparent
                        rootMemberAreaObject = assignedOutput.BelridorParent.BelridorParent;
                    }
                    break;

                // Advanced virtual zones also resolve two levels up, past the containing advanced
                // virtual zone.
                case ControlType.ZoneAdvirt:
                case ControlType.PalladiomAdvirtZone:
                    {
                        // Zone_AdVirt's AssociatedArea is the containing Advanced Virtual Zone
                        rootMemberAreaObject = assignedOutput.BelridorParent.BelridorParent;     
                    }
                    break;

                // Both hold visor zone types resolve to their direct parent output.
                case ControlType.GQ50VAnalogueHoldVisor:
                case ControlType.GQ50V5AnalogueHoldVisor:
                    {
                        // Hold Visor Zone's AssociatedArea is the containing Hold Visor Output
                        rootMemberAreaObject = assignedOutput.BelridorParent;
                    }
                    break;

                case ControlType.Table:
                    {
                        // Table's AssociatedArea is the containing Room
                        rootMemberAreaObject = assignedOutput.BelridorParent;
                    }
                    break;

                case ControlType.PalladiomGeneric:
                    {
                        rootMemberAreaObject = assignedOutput.BelridorParent;
                    }
                    break;

                // For groups the caller receives the group's members through the ref parameter,
                // which replaces whatever collection was passed in, while the return value stays
                // null.
                case ControlType.OccupancyGroup:
                    {
                        // This method stores references in the occupancy group
                        memberAreas = ((OccupancyGroup)assignedOutput).GetMembers();
                    }
                    break;

                case ControlType.DaylightingGroup:
                    {
                        // This method stores references in the daylighting group
                        memberAreas = ((DaylightingGroup)assignedOutput).GetMembers();
                    }
                    break;

                // Unlisted control types only trigger a debug assertion; release builds fall
                // through and return null with memberAreas unchanged.
                default:
                    {
                        System.Diagnostics.Debug.Assert(false, "Unexpected output type from Area constructor");
                    }
                    break;
            }

            return rootMemberAreaObject;
        }

        /// <summary>
        /// Collects lockable devices from this area's control station devices and then from its
        /// enclosure devices, in that order. Devices whose IsLockable returns false are left out,
        /// and an area with neither kind of device yields an empty list.
        /// </summary>
        public List<DomainDeviceBase> GetAllControllableDevices()
        {
            List<DomainDeviceBase> domainDeviceBaseList = new List<DomainDeviceBase>();
            foreach (ControlStationDevice cstDevice in this.GetControlStationDevices())
            {
                if(cstDevice.IsLockable())
                    domainDeviceBaseList.Add(cstDevice);
            }

            foreach (EnclosureDevice enclDevice in this.GetEnclosureDevices())
            {
                if (enclDevice.IsLockable())
                    domainDeviceBaseList.Add(enclDevice);
            }

            return domainDeviceBaseList;
        }

        /// <summary>
        /// Check if the default graphical object of the area is an exception.
        /// </summary>
        /// <returns></returns>
        public bool IsAreaExcludedFromVue()
        {
            // Only a GraphicalArea default object can be hidden. A sheet, any other graphical type
            // or a null default object reports false.
            if (DefaultAssignedGraphicalObject is GraphicalArea && ((GraphicalArea)DefaultAssignedGraphicalObject).HideShape)
            {
                return true;
            }
            else
            {
                return false; 
            }
        }
        
        /// <summary>
        /// Get all the child palladium thermostats to handle q-show
        /// </summary>
        /// <returns></returns>
        public List<ControlStationDevice> GetAllPalladiomThermostats()
        {
            // Filters this area's control station devices by the Palladiom thermostat class type
            // and returns an empty list when none match.
            List<ControlStationDevice> palladiumList = this.GetControlStationDevices().Where((d) => d.DeviceClassType == DeviceClass.PalladiomThermostat).ToList();
            return palladiumList;
        }

        public void AssignAreaToTemplate(Area templateToAssign)
        {
            // Wraps the assignment in an AssignAreaToTemplateCommand built from the template and
            // this area, then executes it at once.
            new AssignAreaToTemplateCommand(templateToAssign, this).Execute();
        }

        internal void AssignAreaToTemplateInternal(Area templateToAssign)
        {
            // The unassignment runs before the null check, so a null template still detaches the
            // area from its current template and assigns nothing new.
            UnassignAreaFromTemplate();
            if (templateToAssign != null)
            {
                // decrement assigned instance count for the current TemplateUsedID
                // as we are going to apply it on something else
                if (TemplateUsedID != null && TemplateUsedID != templateToAssign.Id)
                {
                    // Fetch can return null when the previous template area no longer exists; the
                    // decrement is then skipped.
                    Area currentTemplateArea = Fetch(TemplateUsedID.Value);
                    if (currentTemplateArea != null)
                    {
                        currentTemplateArea.AssignedInstanceCount = currentTemplateArea.AssignedInstanceCount - 1;
                    }
                }

                // The number is computed before this area's own fields change, so it reflects only
                // the other areas already using the template. For example, existing instance
                // numbers 1, 2 and 4 give this area 5.
                uint? instanceNumber = GetInstanceNumber(templateToAssign);

                // assign Area reference on child instance areas
                AssignTemplateToChildAreas(templateToAssign, instanceNumber);

                // For the top instance area, TemplateReferenceID and TemplateUsedID both point at
                // the template itself. Child instances instead reference their matching child
                // template area in TemplateReferenceID.
                this.TemplateReferenceID = templateToAssign.Id;
                this.TemplateInstanceNumber = instanceNumber;
                this.TemplateUsedID = templateToAssign.Id;
                // The count is raised only when the template is a root template, that is, when its
                // TemplateID equals its own Id.
                UpdateTemplateAssignedInstanceCount(templateToAssign);
                (this.BelridorParent as Area).UpdateAllImmediateChildTemplateAndNormalAreas();
            }
        }

        public void UnassignAreaFromTemplate()
        {
            // Wraps the removal in an UnassignAreaFromTemplateCommand for this area and executes
            // it immediately.
            new UnassignAreaFromTemplateCommand(this).Execute();
        }

        internal void UnassignAreaFromTemplateInternal()
        {
            // An area with no TemplateUsedID skips all clearing, but the parent area is still
            // refreshed afterwards.
            if (this.TemplateUsedID.HasValue)
            {
                Area templateUsedArea = Fetch(this.TemplateUsedID.Value);
                if (templateUsedArea != null)
                {
                    // A missing template area leaves no count to decrement.
                    templateUsedArea.AssignedInstanceCount = templateUsedArea.AssignedInstanceCount - 1;
                }

                this.TemplateReferenceID = null;
                this.TemplateInstanceNumber = null;
                this.TemplateUsedID = null;
                // Integration IDs are refreshed with false after the template fields are cleared
                // and before the child areas are detached.
                IntegrationIdManager.GetManager().UpdateIntegrationIdOfAreaAndItsDependents(this, false);
                // Clears the template fields of the direct child areas only.
                UnassignTemplateFromChildAreas();
                UpdateHVACZoneNamesForCurrentAndChildAreas();
            }
            (this.BelridorParent as Area).UpdateAllImmediateChildTemplateAndNormalAreas();
        }

        /// <summary>
        /// Acts only on a root template area, meaning IsTemplateArea is set and TemplateID equals
        /// its own Id. Every area applying it is unassigned and raises an IsInstanceArea change
        /// notification so bound views refresh.
        /// </summary>
        void UnassignAllInstancesFromTemplate()
        {
            // Allow unassignment only for a template area when the User selects a wrong template area
            if (this.IsTemplateArea && this.TemplateID == this.Id)
            {
                foreach (Area appliedArea in GetListOfInstancesApplyingCurrentArea())
                {
                    appliedArea.UnassignAreaFromTemplate();
                    appliedArea.OnPropertyChanged("IsInstanceArea");
                }
                return;
            }
        }

        //assigns Area template references to child instance areas and create child instance areas if required
        void AssignTemplateToChildAreas(Area templateToAssign, uint? templateInstanceNumberToAssign)
        {
            // Nothing happens when the template has no child areas. A leaf instance gets a fresh
            // copy of the template's child tree, while an instance that already has children is
            // matched against the template's children instead.
            if (templateToAssign.IsLeaf == false && templateToAssign.ChildAreas.Count > 0)
            {
                if (this.IsLeaf)//create child instance areas and assing template and template instance number to them
                    CreateChildAreasAndAssignTemplate(templateToAssign.Id, this, templateToAssign.ChildAreas, templateInstanceNumberToAssign);
                else//assign template and instance number to existing exact instances
                    AssignTemplateReferencesToChildAreas(templateToAssign, templateInstanceNumberToAssign);
            }
        }

        /// <summary>
        /// Recurses depth-first. Each template child yields one new area under parentInstanceArea,
        /// and that child's own children are copied beneath the new area, all sharing the same
        /// template Id and instance number.
        /// </summary>
        void CreateChildAreasAndAssignTemplate(uint? templateIDToAssign, Area parentInstanceArea, AreaList childTemplateAreas, uint? templateInstanceNumberToAssign)
        {
            foreach (var childTemplateArea in childTemplateAreas)
            {
                var newChildArea = CreateChildAreaAndApplyTemplate(parentInstanceArea, childTemplateArea, templateIDToAssign, templateInstanceNumberToAssign);
                //assign template to child instance areas only if Child Template Area has childs
                if (childTemplateArea.ChildAreas.Count > 0)
                    CreateChildAreasAndAssignTemplate(templateIDToAssign, newChildArea, childTemplateArea.ChildAreas, templateInstanceNumberToAssign);
            }
        }

        void AssignTemplateReferencesToChildAreas(Area templateToAssign, uint? templateInstanceNumberToAssign)
        {
            foreach (var childTemplateArea in templateToAssign.ChildAreas)
            {
                // Children are matched by SortOrder, not by name. The first child with an equal
                // SortOrder wins, and a template child with no match gets a newly created area.
                var childArea = this.ChildAreas.FirstOrDefault(a => a.SortOrder == childTemplateArea.SortOrder);
                if (childArea != null)
                    this.AddTemplateReference(childArea, childTemplateArea, templateToAssign.Id, templateInstanceNumberToAssign);
                else
                    CreateChildAreaAndApplyTemplate(this, childTemplateArea, templateToAssign.Id, templateInstanceNumberToAssign);
            }
        }

        Area CreateChildAreaAndApplyTemplate(Area parentInstanceArea, Area childTemplateArea, uint? templateIdToAssign, uint? templateInstanceNumberToAssign)
        {
            // The new area takes the template child's name and is created on the parent instance
            // before its template fields are set.
            var newChildArea = parentInstanceArea.AddNewArea(childTemplateArea.Name);
            this.AddTemplateReference(newChildArea, childTemplateArea, templateIdToAssign, templateInstanceNumberToAssign);
            return newChildArea;
        }

        // in data base in templateusedid will be set to id of the template area on which instance is getting created
        void AddTemplateReference(Area childInstanceArea, Area childTemplateArea, uint? templateIdToAssign, uint? templateInstanceNumberToAssign)
        {
            // TemplateID is cleared because an instance child does not act as a template.
            // TemplateUsedID points to the root template and TemplateReferenceID to the matching
            // child template area. For example, applying template 10 with child 11 gives the new
            // child TemplateUsedID 10 and TemplateReferenceID 11.
            childInstanceArea.TemplateID = null;
            childInstanceArea.TemplateUsedID = templateIdToAssign;
            childInstanceArea.TemplateReferenceID = childTemplateArea.Id;
            childInstanceArea.TemplateInstanceNumber = templateInstanceNumberToAssign;
        }

        void UnassignTemplateFromChildAreas()
        {
            if (this.ChildAreas.Count > 0)
            {
                foreach (var childArea in this.ChildAreas)
                {
                    // Each direct child loses its template fields, and its integration ID is then
                    // refreshed with false.
                    childArea.TemplateUsedID = null;
                    childArea.TemplateReferenceID = null;
                    childArea.TemplateInstanceNumber = null;
                    IntegrationIdManager.GetManager().UpdateIntegrationIdOfAreaAndItsDependents(childArea, false);
                }
            }
        }

        void SetAssignedInstanceCount()
        {
            // Reads the stored count through the sel_TemplateAssignedCount query keyed by this
            // area's Id; the provider is disposed when the using block ends.
            using(IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TemplateAssignedCount"))
            {
                dbProvider.Add("@TemplateAreaID", this.Id);
                IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                // With no row returned the count falls back to zero. The backing field is written
                // directly, so the property setter is not used.
                if (dataReader.Read())
                    assignedInstanceCount = dataReader.GetNotNullInt32("Instances");
                else
                    assignedInstanceCount = 0;
            }
        }

        uint? GetInstanceNumber(Area templateToAssign)
        {
            // Scans every cached Area, so the result depends on the cache holding all areas of the
            // project.
            var allAreas = Cache.GetCache().GetAll(ObjectType.Area).Cast<Area>();
            var allChildInstancesOfGivenTemplate = allAreas.Where(a => a.TemplateUsedID == templateToAssign.Id);
            // When no area uses the template yet, numbering starts at 1.
            if (allChildInstancesOfGivenTemplate.Count() == 0)
                return 1;
            var allInstanceNumber = allChildInstancesOfGivenTemplate.Select(a => a.TemplateInstanceNumber);
            if (allInstanceNumber.Count() == 0)
                return 1;
            // Max over uint? ignores null entries and is null only when every instance number is
            // null, in which case this method returns null. For example, the numbers null and 3
            // give 4.
            uint? MaxValue = allInstanceNumber.Max();
            if (MaxValue != null)
                return MaxValue + 1;
            else
                return null;
        }

        private void UpdateTemplateAssignedInstanceCount(Area templateArea)
        {
            // A null argument and child template areas, whose TemplateID differs from their Id,
            // are ignored.
            if (templateArea == null || templateArea.TemplateID != templateArea.Id)
                return;
            templateArea.AssignedInstanceCount = templateArea.AssignedInstanceCount + 1;
            // MultiplierCount is raised to match whenever the instances outnumber it, and it is
            // never lowered here. For example, a multiplier of 2 with the count rising to 3
            // becomes 3.
            if (templateArea.MultiplierCount < templateArea.AssignedInstanceCount)
                templateArea.MultiplierCount = templateArea.AssignedInstanceCount;
        }

        private void UpdateHVACZoneName(List<Zone> allHVACZones)
        {
            // Only this area's zones whose load types include an HVAC type are considered; they
            // are copied to a list before the loop because names may change inside it.
            foreach (Zone hvacZone in GetZones().Where(zone => zone.LoadTypes.Any(loadtype => loadtype.IsHvac())).ToList())
            {
                // Each zone is removed from the shared list before the comparison, so it is not
                // matched against itself, and the caller's list no longer contains it afterwards.
                allHVACZones.Remove(hvacZone);
                // Names are compared case-insensitively under the invariant culture. On a clash
                // the zone is renamed with HVACZone.GetUniqueNameForHVACZone, which receives this
                // area's Name.
                if (allHVACZones.Any(child => !child.Equals(hvacZone) && String.Compare(child.Name, hvacZone.Name, true, I18NManager.InvariantCulture) == 0))
                {
                    hvacZone.Name = HVACZone.GetUniqueNameForHVACZone(Name);
                }
            }
        }

        public void DeleteCloudSyncableObjectDetails()
        {
            // Deletes the details only when they were created or loaded. The field is then nulled,
            // so the next GetCloudSyncableObjectDetails call builds a fresh instance.
            if (cloudSyncableObjectDetails != null)
            {
                this.cloudSyncableObjectDetails.Delete();
                this.cloudSyncableObjectDetails = null;
            }
        }

        public CloudSyncableObjectDetails GetCloudSyncableObjectDetails()
        {
            // Created lazily on first request from this area's Id and its ObjectType narrowed to
            // ushort; the two remaining constructor arguments are null.
            if (this.cloudSyncableObjectDetails == null)
            {
                this.cloudSyncableObjectDetails = new CloudSyncableObjectDetails(this.Id, (ushort)this.ObjectType, null, null);
            }
            return this.cloudSyncableObjectDetails;
        }

        internal HvacZoneAreaAssociation AddNewHvacZoneAreaAssociation()
        {
            // The command's result is cast to the area. The new association is taken as the last
            // entry of ChildHvacZoneAreaAssociations, so it depends on the command appending it at
            // the end.
            Area area = (Area)(new AddNewChildCommand(this, ObjectType.HvacZoneAreaAssociation).Execute());
            return area.ChildHvacZoneAreaAssociations[area.ChildHvacZoneAreaAssociations.Count - 1];
        }

        internal void ZoneNameModified(Zone modifiedZone)
        {
            // Hands the renamed zone to ChildZones.RearrangeZone so the child zone collection can
            // reposition it after the name change.
            ChildZones.RearrangeZone(modifiedZone);
        }

        /// <summary>
        /// This method will return list of hvac zones controling all the areas passed in argument.
        /// </summary>
        /// <param name="areas">list of areas</param>
        /// <returns>the list of zones controlling all the areas</returns>
        List<Zone> GetHvacZonesControllingAllAreas(List<Area> areas)
        {
            // A null value marks that no area has been processed yet, which keeps the first area's
            // full list distinct from an empty intersection.
            List<Zone> zoneList = null;

            foreach (Area area in areas)
            {
                if (zoneList == null)
                {
                    zoneList = area.GetChildHvacZoneAreaAssociations().Select(association => association.AssociatedZone).ToList();
                }
                else
                {
                    // Intersect keeps only the zones common to every area so far and drops
                    // duplicates. For example, {1,2,3} and {2,3,4} leave {2,3}.
                    zoneList = zoneList.Intersect(area.GetChildHvacZoneAreaAssociations().Select(association => association.AssociatedZone).ToList()).ToList();
                }

                // Once the intersection is empty, no later area can add to it, so the loop stops
                // early.
                if (zoneList.Count == 0)
                {
                    break;
                }
            }

            // An empty areas list leaves zoneList null, so an empty list is returned instead.
            if (zoneList == null)
            {
                zoneList = new List<Zone>();
            }

            return zoneList;
        }

        /// <summary>
        /// Delete all the hvac zone area associations of the current area and of all the child areas
        /// </summary>
        private void DeleteAllHvacZoneAreaAssociation()
        {
            // The association list is read again on every pass because Delete changes it; the loop
            // ends when this area has none left.
            while (GetChildHvacZoneAreaAssociations().Count > 0)
            {
                GetChildHvacZoneAreaAssociations().First().Delete();
            }

            // Then recurses into every child area, so the whole subtree loses its associations.
            foreach (Area childArea in GetAreas())
            {
                childArea.DeleteAllHvacZoneAreaAssociation();
            }
        }

        #endregion

        #region Public Properties

        public AreaType AreaType
        {
            get
            {
                return areaType;
            }
            set
            {
                // Always routed through SetProperty, unlike SquareFeet, which checks for a change
                // first.
                SetProperty(AreaTypeProperty, value);
            }
        }

        public uint? SquareFeet
        {
            get
            {
                return squareFeet;
            }
            set
            {
                // SetProperty is skipped when the value is unchanged, including null to null.
                if (squareFeet != value)
                {
                    SetProperty(SquareFeetDataBasePropertyName, value);
                }
            }
        }
        #endregion

        #region Private methods

        void UpdateCountForSheetOnCopyingArea(Area area, GraphicalSheet oldSheet, GraphicalSheet newSheet)
        {
            // A leaf area that is itself a sheet has its own devices moved directly. Otherwise
            // only non-sheet child areas are processed, and only when the two sheets differ; child
            // areas that are sheets are skipped.
            if (area.IsSheet() && area.IsLeaf)
            {
                UpdateCountForDevices(area, oldSheet, newSheet);
            }
            else
            {
                foreach (Area childArea in area.ChildAreas)
                {
                    if (oldSheet != newSheet && !childArea.IsSheet())
                    {
                        if (childArea.IsLeaf)
                        {
                            UpdateCountForDevices(childArea, oldSheet, newSheet);
                        }
                        else
                        {
                            // Non-leaf children are not updated themselves. Their non-sheet leaf
                            // child areas have devices moved directly, and every other child area
                            // goes through the full check again.
                            childArea.ChildAreas.ToList().ForEach(a =>
                            {
                                if (a.IsLeaf && !a.IsSheet())
                                    this.UpdateCountForDevices(a, oldSheet, newSheet);
                                else
                                    this.UpdateCountForSheetOnCopyingArea(a, oldSheet, newSheet);
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike UpdateCountForDevices, the old sheet here is each device's own DefaultParentFloor
        /// rather than one shared sheet.
        /// </summary>
        void UpdateCountForDevicesOnAreaMove(Area area, GraphicalSheet newSheet)
        {
            //Since in stand alone we can have single floor, The default sheet is ensured not null.
            area.ChildControlStations.ToList().ForEach(movedDevice =>
            this.UpdateControlStationCountForSheet(movedDevice, movedDevice.DefaultParentFloor, newSheet));
            // Enclosures and sensors each count as a single device against their own
            // DefaultParentFloor.
            area.ChildEnclosures.ToList().ForEach(movedEnclosure =>
            this.UpdateMovingDeviceCountForSheet(movedEnclosure, movedEnclosure.DefaultParentFloor, newSheet));
            area.ChildSensors.ToList().ForEach(movedSensor =>
            this.UpdateMovingDeviceCountForSheet(movedSensor, movedSensor.DefaultParentFloor, newSheet));
        }

        void UpdateCountForDevices(Area area, GraphicalSheet oldSheet, GraphicalSheet newSheet)
        {
            // Control stations count through their contained control station devices, while
            // enclosures and sensors count as one device each. Each list is copied with ToList
            // before iterating.
            area.ChildControlStations.ToList().ForEach(movedDevice =>
                this.UpdateControlStationCountForSheet(movedDevice, oldSheet, newSheet));
            area.ChildEnclosures.ToList().ForEach(movedEnclosure =>
                this.UpdateMovingDeviceCountForSheet(movedEnclosure, oldSheet, newSheet));
            area.ChildSensors.ToList().ForEach(movedSensor =>
                this.UpdateMovingDeviceCountForSheet(movedSensor, oldSheet, newSheet));
        }

        /// <summary>
        /// Whether this is a floor
        /// </summary>
        /// <returns></returns>
        public bool IsSheet()
        {
            // True only when the default assigned graphical object is a GraphicalSheet; a null
            // object returns false.
            if ((DefaultAssignedGraphicalObject != null) && DefaultAssignedGraphicalObject is GraphicalSheet)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decides if the area is floor or not. Invoke only after checking if the area is parent
        /// </summary>
        /// <returns></returns>
        public bool IsFloor()
        {
            // A sheet is never a floor. A non-sheet area is a floor when at least one direct child
            // is a sheet.
            if (!this.IsSheet())
            {
                return this.ChildAreas.Any(area => area.IsSheet());
            }
            return false;
        }

        /// <summary>
        /// Get the parent floor of an area
        /// </summary>
        /// <returns></returns>
        public Area GetParentFloor()
        {
            // The root is returned as its own floor.
            if (this.IsRoot)
            {
                return this;
            }
            Area parentArea = this.BelridorParent as Area;
            // Where canvas advance features are not supported, a sheet area returns its parent
            // directly as the floor.
            if(!GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() && this.IsSheet())
            {
                //Standlone case assigns a sheet, pick the parent
                return parentArea;
            }
            // A direct child of the root is treated as its own floor.
            if (parentArea.IsRoot)
            {
                return this;
            }
            // Otherwise the walk goes up one level at a time until a parent is a floor or it
            // reaches a child of the root. For example, for root, building, floor, sheet, room,
            // the room's lookup passes the sheet and returns the floor.
            if (parentArea.IsFloor())
            {
                return parentArea;
            }
            parentArea = parentArea.GetParentFloor();
            return parentArea;
        }

        /// <summary>
        /// Get the parent sheet of an area
        /// </summary>
        /// <returns></returns>
        public Area GetParentSheet()
        {
            // Sheets and the root are their own sheet. Otherwise the parent chain is walked until
            // a sheet is found, and the root is returned when no sheet lies above.
            if (this.IsSheet() || this.IsRoot)
            {
                return this;
            }
            Area parentArea = this.BelridorParent as Area;
            if (parentArea.IsSheet())
            {
                return parentArea;
            }
            parentArea = parentArea.GetParentSheet();
            return parentArea;
        }

        /// <summary>
        /// Gets all the sheets of an area
        /// </summary>
        /// <returns></returns>
        private List<GraphicalSheet> GetAllChildGraphicalSheets(bool includeSelf = false)
        {
            // With includeSelf, this area's own sheet is listed first. Every sheet child is then
            // added, and each child's nested sheets come from GetGraphicalSheets.
            var allSheets = new List<GraphicalSheet>();
            if (includeSelf && IsSheet())
                allSheets.Add((GraphicalSheet)DefaultAssignedGraphicalObject);
            foreach (var area in ChildAreas)
            {
                if (area.IsSheet())
                {
                    allSheets.Add((GraphicalSheet)area.DefaultAssignedGraphicalObject);
                }
                allSheets.AddRange(area.GetGraphicalSheets());
            }
            return allSheets;
        }

        /// <summary>
        /// Gets the graphical sheets of an area
        /// </summary>
        /// <returns></returns>
        public List<GraphicalSheet> GetGraphicalSheets()
        {
            List<GraphicalSheet> allSheets = new List<GraphicalSheet>();
            // Descends only through children that are sheets, so sheets beneath a non-sheet child
            // are not listed.
            foreach (Area area in this.ChildAreas.Where(a => a.IsSheet()))
            {
                allSheets.Add((GraphicalSheet)area.DefaultAssignedGraphicalObject);
                allSheets.AddRange(area.GetGraphicalSheets());
            }
            return allSheets;
        }

        /// <summary>
        /// Update Count for Control Station when device moved from one sheet to another
        /// </summary>
        /// <param name="movedDevice"></param>
        /// <param name="oldSheet"></param>
        /// <param name="newSheet"></param>
        void UpdateControlStationCountForSheet(ControlStation movedDevice, GraphicalSheet oldSheet, GraphicalSheet newSheet)
        {
            // Each control station device of the station is counted on its own.
            foreach (ControlStationDevice csDevice in movedDevice.ObservableControlStationDevices)
            {
                UpdateMovingDeviceCountForSheet(csDevice, oldSheet, newSheet);
            }
        }

        /// <summary>
        /// Update Count for indirect shade when moved from one sheet to another
        /// </summary>
        /// <param name="smartLampBase"></param>
        /// <param name="oldSheet"></param>
        /// <param name="newSheet"></param>
        void UpdateSmartLampBaseCountForSheet(SmartLampBase smartLampBase, GraphicalSheet oldSheet, GraphicalSheet newSheet)
        {
            // The lamp's fixture count is recalculated only when the sheets differ; the sheet
            // arguments serve only for this comparison.
            if (oldSheet != newSheet)
            {
                smartLampBase.RecalculateFixtureCount();
            }
        }

        /// <summary>
        /// Update Count for emitter/smartlamp fixtureAssignment when moved from one sheet to another
        /// </summary>
        /// <param name="emitter"></param>
        /// <param name="oldSheet"></param>
        /// <param name="newSheet"></param>
        void UpdateEmitterCountForSheet(Emitter movedEmitter, GraphicalSheet oldSheet, GraphicalSheet newSheet)
        {
            if (oldSheet != newSheet)
            {
                // For every fixture assignment of the emitter, the assigned fixture recalculates
                // its assignment count with null as the second argument.
                foreach (FixtureAssignment fixtureAssignment in movedEmitter.ObservableFixtureAssignments)
                {
                    fixtureAssignment.AssignedFixture.RecalculateFixtureAssignmentCount(fixtureAssignment, null);
                }
            }
        }

        /// <summary>
        /// Update Count for Dashers with switch leg association when moved from one sheet to another
        /// </summary>
        /// <param name="movedSwitchLegGroup"></param>
        /// <param name="oldSheet"></param>
        /// <param name="newSheet"></param>
        void UpdateSwitchLegCountForSheet(SwitchLeg movedSwitchLeg, GraphicalSheet oldSheet, GraphicalSheet newSheet)
        {
            if (oldSheet != newSheet)
            {
                // Works the same way as the emitter update, but over the switch leg's fixture
                // assignments.
                foreach (FixtureAssignment fixtureAssignment in movedSwitchLeg.ObservableFixtureAssignments)
                {
                    fixtureAssignment.AssignedFixture.RecalculateFixtureAssignmentCount(fixtureAssignment, null);
                }
            }
        }

        /// <summary>
        /// Update Count for Dashers without switch leg association when moved from one sheet to another
        /// </summary>
        /// <param name="movedSwitchLegGroup"></param>
        /// <param name="oldSheet"></param>
        /// <param name="newSheet"></param>
        void UpdateSwitchLegGroupCountForSheet(SwitchLegGroup movedSwitchLegGroup, GraphicalSheet oldSheet, GraphicalSheet newSheet)
        {
            if (oldSheet != newSheet)
            {
                // Null sheets map to null floor Ids, so a move to or from no sheet passes a null
                // key to the tally.
                uint? oldfloorID = oldSheet?.Id;
                uint? newfloorID = newSheet?.Id;

                // A group without an associated fixture group has no tally to adjust.
                if (movedSwitchLegGroup.AssociatedFixtureGroup != null)
                    movedSwitchLegGroup.AssociatedFixtureGroup.SwitchLegGroupCountOnFloors.Move(oldfloorID, newfloorID, 1);
            }
        }

        /// <summary>
        /// Set Assigned Door along with the sensor while moving access control sensors
        /// </summary>
        private void MoveAssociatedDeviceWithSensor(Sensor sensor, Door storedDoor = null)
        {
            // A door passed in by the caller takes priority over the sensor's current door. With
            // no door at all, a sensor assigned to a power supply output moves that output's
            // grandparent instead.
            Door assignedDoor = storedDoor ?? (sensor.AssociatedDoor);
            if (assignedDoor != null)
                this.MoveChildInternal(assignedDoor);
            else if (sensor.PowerSupplyOutputAssignedTo !=null )
                this.MoveChildInternal(sensor.PowerSupplyOutputAssignedTo.BelridorParent.BelridorParent);
        }

        /// <summary>
        /// Set Assigned Door or ThirdParty device along with the Enclosure while moving the enclosures
        /// </summary>
        private void MoveAssociatedDoorWithEthernetDevice(Enclosure enclosure)
        {
            // Only enclosure devices of type MAP_DIN_00001_ThirdPartyDevice are checked, and each
            // one's assigned door, if any, is moved into this area.
            foreach (var enclosureDevice in enclosure.GetEnclosureDevices().Where(ed => ed.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.MAP_DIN_00001_ThirdPartyDevice))
            {
                var AssignedDevice = enclosureDevice as ThirdPartyDevice;
                if (AssignedDevice.GetAssignedDoor() != null)
                    this.MoveChildInternal(AssignedDevice.GetAssignedDoor());
            }
        }

        /// <summary>
        /// Update Count for Access Control Devices when moved from one sheet to another
        /// </summary>
        /// <param name="movedDevice"></param>
        /// <param name="oldSheet"></param>
        /// <param name="newSheet"></param>
        void UpdateMovingDeviceCountForSheet(IDeviceTemplateUser movedDevice, GraphicalSheet oldSheet, GraphicalSheet newSheet)
        {
            // Devices without an associated template have no tally, and equal sheets leave the
            // counts untouched. For example, a move from sheet 5 to sheet 7 shifts one from key 5
            // to key 7 in TemplateUsersCountOnFloors.
            if (oldSheet != newSheet && movedDevice.AssociatedTemplate != null)
            {
                uint? oldfloorID = oldSheet?.Id;
                uint? newfloorID = newSheet?.Id;
                movedDevice.AssociatedTemplate.TemplateUsersCountOnFloors.Move(oldfloorID, newfloorID, 1);
            }
        }

        /// <summary>
        /// Update Count for Shades Switch legs without switch leg links when moved from one sheet to another
        /// </summary>
        /// <param name="shadeSwitchleg"></param>
        /// <param name="oldSheet"></param>
        /// <param name="newSheet"></param>
        void UpdateShadeSwitchLegCountOnSheet(ShadeSwitchLeg shadeSwitchleg, GraphicalSheet oldSheet, GraphicalSheet newSheet)
        {
            if (oldSheet != newSheet)
            {
                uint? oldSheetID = oldSheet?.Id;
                uint? newSheetID = newSheet?.Id;

                // Only the first assigned fixture decides which tally changes. A user-defined
                // fixture moves its own per-floor shade switch leg count; otherwise the
                // project-wide undefined shade count is moved.
                if (shadeSwitchleg.AssignedFixture[0].IsUserDefined)
                {
                    (shadeSwitchleg.AssignedFixture[0] as ShadeFixture).ShadeSwitchLegCountOnFloors.Move(oldSheetID, newSheetID, 1);
                }
                else
                {
                    Project.Fetch().UndefinedShadeCountOnFloors.Move(oldSheetID, newSheetID, 1);
                }
            }
        }
        #endregion

    }
}
