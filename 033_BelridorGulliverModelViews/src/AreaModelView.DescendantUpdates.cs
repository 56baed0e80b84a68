/*
 * Keeps the screen-side state of one node in an area tree and moves changes between that node and
 * the Area domain object it wraps. Counts and notices climb toward the root: each method does its
 * work on this area, then calls the same method on ParentAreaModelView until IsRoot stops the
 * climb. Resets and BACnet flags go the other way, recursing down the child area collections.
 * Paste, move, duplicate and template calls mostly hand the work to the domain objects (Area,
 * ControlStation, sensors, AreaTemplate). The model view then mirrors the result, for example by
 * setting AssociatedAreaTemplate after the domain assignment succeeds.
 */
using Unity;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json.Linq;
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, ISharedSceneParentModelView
    {
        #region HyperionValues 

        /// <summary>
        /// Updates HyperionStateValue of Leaf(including Instance) and Nontemplated Non Leaf Areas
        /// 1. Clear modifiedValueLocally flag which will indicate that state has been loaded from presets
        /// 2. Update state from preset on leaf Areas
        /// 3. For non leaf Areas, update from all leaf Areas
        /// </summary>
        protected void UpdateHyperionStateValueForAllAreas()
        {
            // The reset runs before the root check, so the root area is reset too even though it
            // never rebuilds a value.
            ResetHyperionStateValue();
            // The root neither aggregates nor recurses, which is what ends the upward recursion at
            // the end of this method.
            if (IsRoot)
                return;
            if (IsLeaf)
            {
                // A leaf with no preset assignment keeps whatever state the reset above left it
                // with.
                if (HyperionStatePresetAssignment != null)
                {
                    // Selects the level parameter whose DisplayValue equals the preset's Level
                    // text. If none matches, FirstOrDefault yields null and the value becomes
                    // null, yet IsVaryingHyperionStateValue is still set to false.
                    HyperionStateValue = HyperionStatePresetAssignment.LevelParameterCollection.FirstOrDefault(levelParameter => levelParameter.DisplayValue == HyperionStatePresetAssignment.Level);
                    IsVaryingHyperionStateValue = false;
                }
            }
            else
            {
                // A non-leaf area folds in every leaf below it that has a non-null value, one at a
                // time, through UpdateHyperionState. Leaves with no value are skipped. The false
                // argument is passed to GetAllLeafAreas as it stands.
                GetAllLeafAreas(false)
                .Where(area => area.HyperionStateValue != null)
                .ToList()
                .ForEach(area => UpdateHyperionState(area.HyperionStateValue));
            }
            // After this area is rebuilt its parent rebuilds too, so one leaf change reaches every
            // ancestor. Each ancestor scans all of its own leaves again, so a chain three levels
            // deep does three full scans.
            ParentAreaModelView.UpdateHyperionStateValueForAllAreas();
        }

        /// <summary>
        /// Updates HyperionModeValue of Leaf(including Instance) and Nontemplated Non Leaf Areas
        /// 1. Clear modifiedValueLocally flag which will indicate that mode has been loaded from presets
        /// 2. Update mode from preset on leaf Areas
        /// 3. For non leaf Areas, update from all leaf Areas
        /// </summary>
        protected void UpdateHyperionModeValueForAllAreas()
        {
            // Same order as the state method: the reset comes first, the root returns, leaves read
            // their preset, and non-leaves fold in their leaves.
            ResetHyperionModeValue();
            if (IsRoot)
                return;
            if (IsLeaf)
            {
                if (HyperionModePresetAssignment != null)
                {
                    // If no level parameter's DisplayValue matches the preset's Level, the mode
                    // value becomes null while IsVaryingHyperionModeValue is still cleared.
                    HyperionModeValue = HyperionModePresetAssignment.LevelParameterCollection.FirstOrDefault(levelParameter => levelParameter.DisplayValue == HyperionModePresetAssignment.Level);
                    IsVaryingHyperionModeValue = false;
                }
            }
            else
            {
                // Only leaves with a non-null mode value feed UpdateHyperionMode; ToList takes the
                // set before ForEach runs.
                GetAllLeafAreas(false)
                .Where(area => area.HyperionModeValue != null)
                .ToList()
                .ForEach(area => UpdateHyperionMode(area.HyperionModeValue));
            }
            // The parent rebuilds after this area, up to the root, which returns without
            // recursing.
            ParentAreaModelView.UpdateHyperionModeValueForAllAreas();
        }
        #endregion
        /// <summary>
        /// Get Unique Name
        /// how we can add following branches
        /// 0.by copy the source Object then try to add it at root area
        /// 1.the source is a new name,then add it to root area
        /// 2.the source duplacate with a root area child,the see who's entry point,then add a source to it
        /// 3.source name not duplacate itself,but when we add it to targetObjectModelView,whether the name will be duplacate with old Object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="domainObj"></param>
        /// <param name="pasteDomainObjectElements"></param>
        /// <param name="cutDomainObjectElements"></param>
        /// <param name="domainObjectName"></param>
        /// <param name="similarObjectCount"></param>
        /// <returns></returns>
        protected static string GetUniqueName<T>(T domainObj, ReadOnlyCollection<T> pasteDomainObjectElements, ReadOnlyCollection<T> cutDomainObjectElements, string domainObjectName, int similarObjectCount) where T : DomainObjectBase
        {
            // Hands all four naming cases to UniqueNameUtility; the parameter is reassigned only
            // so its result can be returned.
            domainObjectName = UniqueNameUtility.GetUniqueName(domainObj, pasteDomainObjectElements, cutDomainObjectElements, domainObjectName, similarObjectCount);
            return domainObjectName;
        }

        /// <summary>
        /// Refreshes this area's aggregate, raises its change notice, then repeats the same on each
        /// ancestor. A change deep in the tree therefore updates every count on the path to the
        /// root.
        /// </summary>
        public void UpdateDescendantDimmedAndSwitchedZones()
        {
            //Update the counts
            DescendantDimmedAndSwitchedZones.UpdateProperties();
            this.RaisePropertyChangedEvent("DescendantDimmedAndSwitchedZones");

            // Update the count for all of parent areas.
            if (!this.IsRoot)
                ParentAreaModelView.UpdateDescendantDimmedAndSwitchedZones();

        }

        #region update DescendantOccupancysensors and FixturesWithExternalKeypadLeds

        /// <summary>
        /// Filtered lazily, so each enumeration re-reads SensorsAndCSDSensorsModelViewCollection
        /// and keeps only sensors whose SensorTypes report occupancy/vacancy.
        /// </summary>
        public IEnumerable<SensorBaseModelView> ChildOccupancySensor
        {
            get
            {
                return SensorsAndCSDSensorsModelViewCollection.Where(sensor => sensor.SensorTypes.IsOccVacSensor());
            }
        }

        /// <summary>
        /// Returns the model views of all the doors of this area
        /// </summary>
        public IEnumerable<DoorModelView> ChildDoors
        {
            // Builds a new list on every read; callers that enumerate repeatedly get fresh lists,
            // each filled from ModelViewCache by the area's observable doors, in their order.
            get
            {
                var doors = new List<DoorModelView>();
                foreach (Door door in Area.ObservableDoors)
                {
                    doors.Add(ModelViewCache.GetModelView<DoorModelView>(door));
                }
                return doors;
            }
        }

        /// <summary>
        /// Both names are raised together, because a change to the sensor set can change either
        /// value a binding shows.
        /// </summary>
        protected void RaiseOccupancySensorPropertyChange()
        {
            OnPropertyChanged("ChildOccupancySensor");
            OnPropertyChanged("HasSensorProgrammed");
        }
        #endregion

        /// <summary>
        /// Only enables; nothing here sets IsEnabled back to false.
        /// </summary>
        public void SetIsEnabledToTrueForDeviceGroup()
        {
            foreach (DeviceGroupModelViewBase deviceGroup in DeviceGroupModelViewCollection)
            {
                deviceGroup.IsEnabled = true;
            }
        }

        /// <summary>
        /// Sort Child Areas By Name
        /// </summary>
        public void SortChildAreasByName()
        {
            // Sorting happens on the domain Area; the model view collections pick up the new order
            // only through whatever change events the Area raises.
            Area.SortChildAreasByName();
        }

        /// <summary>
        /// Unassigns on the domain side only when a template is linked; the model-view property is
        /// cleared either way. Calling this on an area with no template just sets the property to
        /// null.
        /// </summary>
        public void UnassignAreaTemplate()
        {
            if (Area.AssociatedAreaTemplate != null)
            {
                Area.AssociatedAreaTemplate.UnassignArea(Area);
            }
            AssociatedAreaTemplate = null;
        }
        /// <summary>
        /// Passes the wrapped domain object to the Area, which does the unassignment.
        /// </summary>
        public void UnassignTouchscreenAreaUserInterface(TouchscreenAreaUserInterfaceModelView touchscreenAreaUserInterface)
        {
            Area.UnassignTouchscreenAreaUserInterface(touchscreenAreaUserInterface.TouchscreenAreaUserInterface);
        }
        /// <summary>
        /// This method validates whether any change has been done in template causing a conflict when the 
        /// Area is already associated to a template.
        /// </summary>
        public void ValidateAreaForAreaTemplate()
        {
            // Validation is done by the domain Area against its assigned template; this wrapper
            // adds nothing.
            Area.ValidateAssignedTemplate();
        }

        /// <summary>
        /// Add and Move both run UpdateAddedItems, since NewItems holds the affected areas in both
        /// cases. Remove, Replace and Reset are ignored, so NewItems, which can be null for them,
        /// is never read.
        /// </summary>
        private void AreaModelViewCollectionOfRootArea_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    UpdateAddedItems(e);
                    break;
                case NotifyCollectionChangedAction.Move:
                    UpdateAddedItems(e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// For each area entering the root's collection, only non-leaf areas get their occupancy
        /// settings recalculated; leaves are skipped. It is static, so it touches only the added
        /// items and never the area that owns the handler.
        /// </summary>
        private static void UpdateAddedItems(NotifyCollectionChangedEventArgs e)
        {
            foreach (AreaModelView newItem in e.NewItems)
            {
                if (!newItem.IsLeaf)
                {
                    newItem.AreaOccupancySettings.UpdateOccupancySettingsOnAreaDeletion();
                }
            }
        }
        #region update DescendantEngravableDevicecount and DescendantEngravedDeviceCount

        /// <summary>
        /// Update Descendant Engravable Device Count
        /// </summary>
        /// <param name="updateCount"></param>
        public void UpdateDescendantEngravableDeviceCount(int updateCount, uint id)
        {
            // The id-keyed dictionary stops a device from being counted twice. A decrease applies
            // only if the id is present, and an increase only if it is absent. Example: (1, 7)
            // twice raises the count once, then (-1, 7) removes id 7 and lowers it again. The
            // count moves by updateCount, so (2, 9) adds 2 while storing one entry.
            if (DescendantEngravableDevices.ContainsKey(id) && updateCount < 0)
            {
                DescendantEngravableDevices.Remove(id);
                DescendantEngravableDeviceCount = DescendantEngravableDeviceCount + updateCount;
            }
            else if (!DescendantEngravableDevices.ContainsKey(id) && updateCount > 0)
            {
                DescendantEngravableDevices.Add(id, true);
                DescendantEngravableDeviceCount = DescendantEngravableDeviceCount + updateCount;
            }

            // Every ancestor runs the same check against its own dictionary, whether or not this
            // level changed its count.
            if (!IsRoot)
                ParentAreaModelView.UpdateDescendantEngravableDeviceCount(updateCount, id);
        }

        /// <summary>
        /// Update Descendant Engraved Device Count
        /// </summary>
        /// <param name="updateCount"></param>
        public void UpdateDescendantEngravedDeviceCount(int updateCount, uint id)
        {
            // Same rule as the engravable count: one dictionary entry per device id, a decrease
            // only for a known id and an increase only for a new one.
            if (DescendantEngravedDevices.ContainsKey(id) && updateCount < 0)
            {
                DescendantEngravedDevices.Remove(id);
                DescendantEngravedDeviceCount = DescendantEngravedDeviceCount + updateCount;
            }
            else if (!DescendantEngravedDevices.ContainsKey(id) && updateCount > 0)
            {
                DescendantEngravedDevices.Add(id, true);
                DescendantEngravedDeviceCount = DescendantEngravedDeviceCount + updateCount;
            }

            // The call is passed up regardless of the local outcome, so each ancestor decides for
            // itself.
            if (!IsRoot)
                ParentAreaModelView.UpdateDescendantEngravedDeviceCount(updateCount, id);
        }
        #endregion

        /// <summary>
        /// Each descendant aggregate is refreshed only if it has been created; the notices below
        /// are raised whether or not the collection exists. Unlike the dimmed-and-switched method,
        /// this one works on this area only and does not climb to parents.
        /// </summary>
        public void UpdateDescendentZoneProperties()
        {
            if (DescendantZones != null)
                DescendantZones.UpdateProperties();
            if (DescendantSecurityModeProgrammableZones != null)
                DescendantSecurityModeProgrammableZones.UpdateProperties();
            if (DescendantDimmedZones != null)
                DescendantDimmedZones.UpdateProperties();
            if (DescendantContactClosuresZones != null)
                DescendantContactClosuresZones.UpdateProperties();
            if (DescendantFanLoadZones != null)
                DescendantFanLoadZones.UpdateProperties();
            if (DescendantMotorLoadZones != null)
                DescendantMotorLoadZones.UpdateProperties();
            if (DescendantAllHvacZones != null)
                DescendantAllHvacZones.UpdateProperties();
            if (DescendantOnlyZones != null)
                DescendantOnlyZones.UpdateProperties();
            if (DescendantAllZones != null)
                DescendantAllZones.UpdateProperties();
            if (DescendantAllDMXIntegrationZones != null)
                DescendantAllDMXIntegrationZones.UpdateProperties();
            if (DescendantLightingDaylightables != null)
                DescendantLightingDaylightables.UpdateProperties();
            if (DescendantEmergencyZonables != null)
                DescendantEmergencyZonables.UpdateProperties();
            if (DescendantAllReceptacleZones != null)
                DescendantAllReceptacleZones.UpdateProperties();
            if (DescendantReceptacleZones != null)
                DescendantReceptacleZones.UpdateProperties();
            if (DescendantShadeGroupsVenetianandSawDust != null)
                DescendantShadeGroupsVenetianandSawDust.UpdateProperties();

            // HVAC aggregates are refreshed by their own method, which can also be called alone
            // when only HVAC zones change.
            UpdateDescendantHVACZoneProperties();

            // Some names raised here, such as DescendantDimmedAndSwitchedZones and
            // DescendantAreaScenes, are not refreshed above; only bindings are told to re-read
            // them.
            RaisePropertyChangedEvent("DescendantZones");
            RaisePropertyChangedEvent("DescendantSecurityModeProgrammableZones");
            RaisePropertyChangedEvent("DescendantDimmedAndSwitchedZones");
            RaisePropertyChangedEvent("DescendantDimmedZones");
            RaisePropertyChangedEvent("DescendantContactClosuresZones");
            RaisePropertyChangedEvent("DescendantFanLoadZones");
            RaisePropertyChangedEvent("DescendantMotorLoadZones");
            RaisePropertyChangedEvent("DescendantAllHvacZones");
            RaisePropertyChangedEvent("DescendantOnlyZones");
            RaisePropertyChangedEvent("DescendantAreaScenes");
            RaisePropertyChangedEvent("DescendantAllZones");
            RaisePropertyChangedEvent("DescendantAllDMXIntegrationZones");
            RaisePropertyChangedEvent("DescendantShadeGroupsCollectionForVenetianandSawDust");
            RaisePropertyChangedEvent("DescendantInFixtureDaylightingZonableCount");
            RaisePropertyChangedEvent("DescendantAllReceptacleZones");
            RaisePropertyChangedEvent("DescendantReceptacleZones");
            RaisePropertyChangedEvent("DescendantShadeGroups");
            RaisePropertyChangedEvent("DescendantInstanceAndNormalAreasShadeGroups");
            RaisePropertyChangedEvent("DescendantShadeGroupsCollection");
            RaisePropertyChangedEvent("DescendantAllSpectrumZones");
            RaisePropertyChangedEvent("DescendantEmergencyZonables");
        }

        /// <summary>
        /// Refreshes the single-setpoint HVAC aggregate if it exists. It then raises it along with
        /// three related counts, so bindings read them again.
        /// </summary>
        public void UpdateDescendantHVACZoneProperties()
        {
            if (DescendantAllSingleSetPointHvacZones != null)
                DescendantAllSingleSetPointHvacZones.UpdateProperties();

            RaisePropertyChangedEvent("DescendantAllSingleSetPointHvacZones");
            RaisePropertyChangedEvent("DescendantAllDualSetPointHvacZonesCount");
            RaisePropertyChangedEvent("DescendantActiveSingleSetPointHvacZoneCount");
            RaisePropertyChangedEvent("DescendantAllHvacZonesExceptPhantomHVACZonesCount");

        }

        /// <summary>
        /// Refreshes the daylightable and emergency aggregates if they exist. It raises only the
        /// emergency notice directly and leaves the two in-fixture daylighting counts to their own
        /// update methods.
        /// </summary>
        public void UpdateDescendentLoadProperties()
        {
            if (DescendantLightingDaylightables != null)
                DescendantLightingDaylightables.UpdateProperties();
            if (DescendantEmergencyZonables != null)
                DescendantEmergencyZonables.UpdateProperties();
            RaisePropertyChangedEvent("DescendantEmergencyZonables");
            UpdateDescendantInFixtureDaylightingZonableCountProperty();
            UpdateDescendantInFixtureDaylightingProgrammedZonableCountProperty();
        }

        /// <summary>
        /// Refreshes both shade group aggregates and raises their notices. Only after that does the
        /// refresh described below run.
        /// </summary>
        public void UpdateDescendentShadeSwitchLegProperties()
        {
            if (DescendantShadeGroupsCollection != null)
                DescendantShadeGroupsCollection.UpdateProperties();
            if (DescendantInstanceAndNormalAreasShadeGroups != null)
                DescendantInstanceAndNormalAreasShadeGroups.UpdateProperties();
            RaisePropertyChangedEvent("DescendantShadeGroups");
            RaisePropertyChangedEvent("DescendantShadeGroupsCollection");
            RaisePropertyChangedEvent("DescendantInstanceAndNormalAreasShadeGroups");

            //// JIRA Item:- 61895
            //// Scenario:- If a switchleg is removed from an area, it impacts the switchlegs implicitly attached at root area level aswell.
            ////            But as the implicitly attached switchleg is not part of any area, UI should not allow to associate any shade group to it.
            //// Solution:- The below refresh ensures that any switchleg which is not part of any area does not get implicitly associated to any area
            ////              based on desired shade type
            if (DescendantShadeGroupsCollection != null)
                DescendantShadeGroupsCollection.RefreshValues();
        }

        /// <summary>
        /// Raises only; the DescendantShadeGroupsVenetianandSawDust aggregate is refreshed by
        /// UpdateDescendentZoneProperties, not here.
        /// </summary>
        public void UpdateShadeGroupsCollectionForVenetianandSawDust()
        {
            RaisePropertyChangedEvent("DescendantShadeGroupsVenetianandSawDust");
            RaisePropertyChangedEvent("DescendantShadeGroupsCollectionForVenetianandSawDust");


            //// JIRA Item:- 61895
            //// Scenario:- If a switchleg is removed from an area, it impacts the switchlegs implicitly attached at root area level aswell.
            ////            But as the implicitly attached switchleg is not part of any area, UI should not allow to associate any shade group to it.
            //// Solution:- The below refresh ensures that any switchleg which is not part of any area does not get implicitly associated to any area
            ////              based on desired shade type
            if (DescendantShadeGroupsCollectionForVenetianandSawDust != null)
                DescendantShadeGroupsCollectionForVenetianandSawDust.RefreshValues();
        }

        /// <summary>
        /// Update Descendant Ordered Engraved Device Count
        /// </summary>
        /// <param name="updateCount"></param>
        public void UpdateDescendantOrderedEngravedDeviceCount(int updateCount, uint id)
        {
            // Same id-keyed rule for ordered engraved devices: the count moves only when the
            // dictionary gains or loses that id.
            if (DescendantOrderedEngravedDevices.ContainsKey(id) && updateCount < 0)
            {
                DescendantOrderedEngravedDevices.Remove(id);
                DescendantOrderedEngravedDeviceCount = DescendantOrderedEngravedDeviceCount + updateCount;
            }
            else if (!DescendantOrderedEngravedDevices.ContainsKey(id) && updateCount > 0)
            {
                DescendantOrderedEngravedDevices.Add(id, true);
                DescendantOrderedEngravedDeviceCount = DescendantOrderedEngravedDeviceCount + updateCount;
            }

            // Passed to the parent unconditionally; each ancestor applies the dictionary check to
            // its own set.
            if (!IsRoot)
                ParentAreaModelView.UpdateDescendantOrderedEngravedDeviceCount(updateCount, id);
        }

        /// <summary>
        /// The walk starts from the model view ModelViewCache holds for this Area, not from this
        /// instance. Both notices are raised at each level up to and including the root. A null
        /// from the cache means nothing is raised.
        /// </summary>
        public void NotifyParentAreasForActivatedShadeGroupChange()
        {
            AreaModelView parent = ModelViewCache.GetModelView<AreaModelView>(Area);

            // The loop ends either after the root is notified or when a parent comes back null.
            while (parent != null)
            {
                parent.OnPropertyChanged("ActivatedZonesAndShadeGroups");
                parent.OnPropertyChanged("ActivatedShadeGroups");
                if (parent.IsRoot)
                    break;
                else
                    parent = parent.ParentAreaModelView;
            }
        }

        /// <summary>
        /// Same upward walk as the shade group notice, but it raises ActivatedZones with the
        /// combined name.
        /// </summary>
        public void NotifyParentAreasForActivatedZonesChange()
        {
            AreaModelView parent = ModelViewCache.GetModelView<AreaModelView>(Area);

            while (parent != null)
            {
                parent.OnPropertyChanged("ActivatedZonesAndShadeGroups");
                parent.OnPropertyChanged("ActivatedZones");
                if (parent.IsRoot)
                    break;
                else
                    parent = parent.ParentAreaModelView;
            }
        }

        /// <summary>
        /// Same walk, calling RaiseCuratedContentTemplateNameChanged on every area from this one up
        /// to the root.
        /// </summary>
        public void NotifyParentAreasForCuratedContentTemplateChange()
        {
            AreaModelView parent = ModelViewCache.GetModelView<AreaModelView>(Area);

            while (parent != null)
            {
                parent.RaiseCuratedContentTemplateNameChanged();
                if (parent.IsRoot)
                    break;
                else
                    parent = parent.ParentAreaModelView;
            }
        }

        
        /// <summary>
        /// Notifies this area only. The last call adds the programming-dependent names, so the
        /// device list and its programmable subset stay in step.
        /// </summary>
        public void RaiseDescendantDevicePropertiesChanged()
        {
            RaisePropertyChangedEvent("DescendantSeeTempKeypads");
            RaisePropertyChangedEvent("DescendantWiredDimmers");
            RaisePropertyChangedEvent("DescendantDevices");
            RaisePropertyChangedEvent("DescendantDeviceWithoutHvacComponentCount");
            RaisePropertyChangedEvent("DescendantLeafAreaCount");
            RaisePropertyChangedEvent("DescendantAreasWithoutInstanceAreasCount");
            RaiseProgrammingDependentProperties();
        }
        /// <summary>
        /// Kept apart so callers that change only programming, and not the device set, can raise
        /// just these two.
        /// </summary>
        public void RaiseProgrammingDependentProperties()
        {
            RaisePropertyChangedEvent("DescendantProgrammableDevices");
            RaisePropertyChangedEvent("HasAnyProgrammableDevicesExceptUnprogrammedDimmers");
        }


        /// <summary>
        /// Method to Raise Descendent Count Properties Changed
        /// </summary>
        public void RaiseDescendentCountPropertiesChanged()
        {
            // Raises notices on this area only and refreshes no collection. Callers that need
            // ancestors updated must call it on each ancestor, or use the recursive method below
            // for a single name.
            RaisePropertyChangedEvent("DescendantControlStations");
            RaisePropertyChangedEvent("DescendantShadeGroups");
            RaisePropertyChangedEvent("DescendantShadeGroupsCollection");
            RaisePropertyChangedEvent("DescendantInstanceAndNormalAreasShadeGroups");
            RaisePropertyChangedEvent("DescendantZones");
            RaisePropertyChangedEvent("DescendantSecurityModeProgrammableZones");
            RaisePropertyChangedEvent("DescendantDimmedAndSwitchedZones");
            RaisePropertyChangedEvent("DescendantActiveSecurityModeProgrammableZoneCount");
            RaisePropertyChangedEvent("DescendantActiveDimmedAndSwitchedZoneObjectCount");
            RaisePropertyChangedEvent("CuratedContentTemplateId");
            RaisePropertyChangedEvent("CuratedContentTemplateName");
            RaisePropertyChangedEvent("DescendantDimmedZones");
            RaisePropertyChangedEvent("DescendantContactClosuresZones");
            RaisePropertyChangedEvent("DescendantFanLoadZones");
            RaisePropertyChangedEvent("DescendantMotorLoadZones");
            RaisePropertyChangedEvent("DescendantAllHvacZones");
            RaisePropertyChangedEvent("DescendantOnlyZones");
            RaisePropertyChangedEvent("DescendantAreaScenes");
            RaisePropertyChangedEvent("DescendantAllZones");
            RaisePropertyChangedEvent("DescendantCeilingDevices");
            RaisePropertyChangedEvent("DescendantAllDMXIntegrationZones");
            RaisePropertyChangedEvent("DescendantAllSingleSetPointHvacZones");
            RaisePropertyChangedEvent("DescendantAllDualSetPointHvacZonesCount");
            RaisePropertyChangedEvent("DescendantAllHvacZonesExceptPhantomHVACZonesCount");
            RaisePropertyChangedEvent("DescendantDaylightingSensors");
            RaisePropertyChangedEvent("DescendantReceptacleZones");
            RaisePropertyChangedEvent("DescendantAllReceptacleZones");
            RaisePropertyChangedEvent("DescendantOrderedEngravableButtonKitCount");
            RaisePropertyChangedEvent("DescendantEngravableButtonKitCount");
            RaisePropertyChangedEvent("DescendantOrderedEngravableFaceplateCount");
            RaisePropertyChangedEvent("DescendantEngravableFaceplateCount");
            RaisePropertyChangedEvent("DescendantEngravableDeviceCount");
            RaisePropertyChangedEvent("DescendantEngravedDeviceCount");
            RaisePropertyChangedEvent("DescendantOrderedEngravableDeviceCount");
            RaisePropertyChangedEvent("DescendantOrderedEngravedDeviceCount");
            RaisePropertyChangedEvent("DescendantSensorsForSensorReport");
            RaisePropertyChangedEvent("DescendantSequenceCount");
            RaisePropertyChangedEvent("DescendantEthernetDevices");
            RaisePropertyChangedEvent("DescendantAssignedEthernetDevices");
            RaisePropertyChangedEvent("TemplateAndNormalSharedSceneCollection");
            RaisePropertyChangedEvent("SharedPresetModelViewCollection");
            RaisePropertyChangedEvent("DescendantAllSpectrumZones"); 
            RaisePropertyChangedEvent("DescendantNLOAreasCount");
            RaisePropertyChangedEvent("DescendantActiveNLOAreasCount");
            RaisePropertyChangedEvent("DescendantEmergencyZonables");
            RaisePropertyChangedEvent("PalladiomKeypadsCount");
            RaisePropertyChangedEvent("PreEngravedPalladiomKeypadsCount");
        }

        /// <summary>
        /// Method to Raise Property Changed event for Parent AreaModelViews
        /// </summary>
        /// <param name="propertyName"></param>
        public void RaisePropertyChangedRecursivelyTillRootArea(string propertyName)
        {
            // Raises on this area first, then on each parent, ending with the root.
            RaisePropertyChangedEvent(propertyName);

            if (!IsRoot)
                ParentAreaModelView.RaisePropertyChangedRecursivelyTillRootArea(propertyName);
        }

        /// <summary>
        /// Paste device/source into selected/destination areamodelview
        /// </summary>
        public void PasteDevice(ControlStationDeviceModelView source)
        {
            // The device's own PasteObjectIn does the work, with this area's domain Area as the
            // target.
            source.ControlStationDevice.PasteObjectIn(Area);
        }

        /// <summary>
        /// Paste sensor into selected/destination areamodelview
        /// </summary>
        /// <param name="source">SensorModelView</param>
        public void PasteSensor(SensorModelView source)
        {
            // Same hand-off for a sensor: the domain Sensor pastes itself into this area's Area.
            source.Sensor.PasteObjectIn(Area);
        }

        /// <summary>
        /// Paste sensor into selected/destination areamodelview
        /// </summary>
        /// <param name="source">SensorBaseModelView</param>
        public void PasteSensorBase(SensorBaseModelView source)
        {
            // Uses the SensorBase domain object, so sensor kinds reached through
            // SensorBaseModelView take the same paste path.
            source.SensorBase.PasteObjectIn(Area);
        }

        /// <summary>
        /// Paste device location from one area to area or station
        /// </summary>
        /// <param name="source">source controlstation which caller intend to move</param>
        /// <param name="destination">destination controlstation which caller want move to</param>
        public void PasteDeviceLocation(ControlStationModelView source, ControlStationModelView destination)
        {

            // With a destination station, the source station is pasted into it. With null, the
            // source is pasted into this area.
            if (destination != null)
            {
                source.ControlStation.PasteObjectIn(destination.ControlStation);
            }
            else
            {
                source.ControlStation.PasteObjectIn(Area);
            }
        }

        /// <summary>
        /// Override to setup area for engraving
        /// </summary>
        public virtual void SetupAreaForEngraving()
        {

        }

        /// <summary>
        /// Override to Refresh Area for Engraving
        /// </summary>
        public virtual void RefreshAreaForEngraving()
        {

        }

        /// <summary>
        /// The type checks run in order and the first match wins, so a type that passes more than
        /// one test goes to the earliest branch. A source of any other type is ignored.
        /// duplicateCount is passed on unchanged.
        /// </summary>
        public void DuplicateObjects(DomainObjectModelViewBase sourceObject, int duplicateCount)
        {
            if (sourceObject is ShadeZoneModelView)
            {
                DuplicateShadeZone(sourceObject as ShadeZoneModelView, duplicateCount);
            }
            else if (sourceObject is SwitchLegModelView)
            {
                DuplicateObject(sourceObject as SwitchLegModelView, duplicateCount);
            }
            else if (sourceObject is ZoneModelView)
            {
                DuplicateZone(sourceObject as ZoneModelView, duplicateCount);
            }
            else if (sourceObject is ShadeGroupModelView)
            {
                DuplicateObject(sourceObject as ShadeGroupModelView, duplicateCount);
            }
            else if (sourceObject is SmartLampModelView)
            {
                DuplicateObject((SmartLampModelView)sourceObject, duplicateCount);
            }
        }

        /// <summary>
        /// Unassigning first means the domain Area is never linked to the old template and the new
        /// one at once. The model-view property is set last, so it is set only if the domain
        /// assignment did not throw.
        /// </summary>
        public void AssignAreaTemplate(AreaTemplateModelView areaTemplateModelView)
        {
            UnassignAreaTemplate();
            areaTemplateModelView.AreaTemplate.AssignArea(Area);
            AssociatedAreaTemplate = areaTemplateModelView;
        }


        /// <summary>
        /// Walks every telnet port of every processor system in the domain. It adds an association
        /// for this area only where one is missing, so repeated calls do not add duplicates.
        /// </summary>
        public void AssociateAreaWithAllTelnetPorts()
        {
            foreach (ProcessorSystemModelView processorSystemModelView in DomainModelView.AllProcessorSystemModelViewCollection)
            {
                foreach (TelnetPortModelView telnetPortModelView in processorSystemModelView.TelnetPortModelViewCollection)
                {
                    // The area is looked up in ModelViewCache for both the check and the add, so
                    // the port is linked to the cached model view of this Area.
                    if (!telnetPortModelView.IsAreaAssociated(ModelViewCache.GetModelView<AreaModelView>(this.Area)))
                    {
                        telnetPortModelView.AddNewTelnetPortAreaAssociation(ModelViewCache.GetModelView<AreaModelView>(this.Area));
                    }
                }
            }
        }


        /// <summary>
        /// Attach changed event to existing plug in power supplyias this area is copied
        /// </summary>
        public void AttachPropertyChangedToPluginPowerSupply()
        {
            // Picks plug-in power supplies in this area's enclosures that are not powering a
            // shade, and hooks each one's power supply link changes. ToList takes a snapshot, so
            // the live query is not enumerated while the handlers are attached.
            foreach (EnclosureDeviceModelView enclosureDeviceModelView in EnclosureModelViewCollection.SelectMany(p => p.DeviceModelViewCollection).OfType<EnclosureDeviceModelView>().Where(p => p.EnclosureDeviceType == EnclosureDeviceType.PluInPowerSupply && p.IsPowerSupplyDeviceProvidingPowerToShade == false).ToList())
                this.AddPowerSupplyLinkAssociationCollectionChange(enclosureDeviceModelView);
        }

        /// <summary>
        /// Good to call after the new Area has been pasted or Area import operation is complete.
        /// Auto-assigns Power Supply to Shade Systems in this Area
        /// </summary>
        public void AutoAssignPowerSupplyToShades()
        {
            // The domain Area makes the assignments; this is meant to run after a paste or import
            // has finished.
            Area.AutoAssignPowerSupplyToShades();
        }

        /// <summary>
        /// This method adds child loads to a zone.
        /// </summary>
        /// <param name="baseName">
        /// Pass the base name of the zone that will be added
        /// </param>
        /// <param name="firstLoadNumber">
        /// Pass the first loadnumber of the child loads.
        /// </param>
        /// <param name="lastLoadNumber">
        /// Pass the last loadnumber.
        /// </param>
        public void AddChildLoads(SwitchLegModelView copiedObject, string baseName, int firstLoadNumber, int lastLoadNumber)
        {
            // Adds lastLoadNumber - firstLoadNumber + 1 switchlegs. If last is below first, the
            // loop does not run. Names are the base plus the number padded to two digits: base
            // "Hall", 1 to 3 gives "Hall 01", "Hall 02", "Hall 03", while 12 stays "12" and 100
            // stays "100".
            string childObjectName;

            for (int i = 0; i < (lastLoadNumber - firstLoadNumber + 1); i++)
            {
                string displayLoadNumber = (firstLoadNumber + i).ToString(CultureInfo.CurrentCulture);
                childObjectName = baseName + " " + displayLoadNumber.PadLeft(2, '0');

                SwitchLegModelView switchleg;
                // The switchleg is created before the try so the catch can delete it if
                // configuration fails.
                switchleg = AddNewSwitchLegModelView(childObjectName);

                try
                {
                    // A user-defined fixture on the copied switchleg is reused: the new switchleg
                    // takes the first fixture of the last zonable in the copied zone. This needs
                    // that zone to hold at least one zonable with at least one fixture, or
                    // indexing and First throw.
                    if (copiedObject.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined)
                    {
                        switchleg.FixtureAssignmentModelView.AssignedFixtureModelView = copiedObject.AssociatedZone.AssociatedZonableModelViewCollection[copiedObject.AssociatedZone.AssociatedZonableModelViewCollection.Count - 1].GetAssociatedFixtures().First();
                    }
                    else if (copiedObject.AssociatedZone.LoadType == LoadType.NotApplicable)
                    {
                        // A zone whose load type is NotApplicable gives no usable type, so the new
                        // fixture copies the load type of the last zonable's first fixture
                        // instead.
                        switchleg.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType = copiedObject.AssociatedZone.AssociatedZonableModelViewCollection[copiedObject.AssociatedZone.AssociatedZonableModelViewCollection.Count - 1].GetAssociatedFixtures().First().LoadType;
                    }
                    else
                    {
                        // Otherwise the new fixture takes the zone's load type.
                        switchleg.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType = copiedObject.AssociatedZone.LoadType;
                    }

                    //Apply the nightlight level and emergency level of copied switchleg to all switchlegs
                    switchleg.NightlightLevel = copiedObject.NightlightLevel;
                    // Set before assignment, so the zone receives a switchleg that is already
                    // fully configured.
                    switchleg.EmergencyLevel = copiedObject.EmergencyLevel;
                    copiedObject.AssociatedZone.AssignSwitchLeg(switchleg);
                }
                catch (PreValidationException)
                {
                    // Only the switchleg that failed is deleted; those made in earlier passes stay
                    // assigned. Other exception types are not caught, and they leave the new
                    // switchleg in place.
                    switchleg.Delete();
                    throw;
                }
            }
        }

    
        /// <summary>
        /// This method associates a generated template to an Area.
        /// </summary>
        public void AddGeneratedAreaTemplate(AreaTemplateModelView areaTemplateModelView)
        {
            // Links the generated template's domain object to the Area; AssociatedAreaTemplate is
            // not touched here.
            Area.AddGeneratedAreaTemplate(areaTemplateModelView.AreaTemplate);
        }

        /// <summary>
        /// This method removes a generated template to an Area.
        /// </summary>
        public void RemoveGeneratedAreaTemplate(AreaTemplateModelView areaTemplateModelView)
        {
            // Reverses AddGeneratedAreaTemplate on the domain Area only.
            Area.RemoveGeneratedAreaTemplate(areaTemplateModelView.AreaTemplate);
        }

        public void MoveProcessorSystem(ProcessorSystemModelView processorSystemModelView)
        {
            // The domain Area carries out the move of the processor system's domain object.
            Area.MoveProcessorSystem(processorSystemModelView.ProcessorSystem);
        }

        public static void ReassignSwitchLegs(ZoneModelView sourceZone, ZoneModelView targetZone)
        {
            // Each pass takes the zonable at index 0 and assigns it to the target zone. The loop
            // ends only when the source collection is empty, so assigning to the target is
            // expected to take the zonable out of the source.
            while (sourceZone.AssociatedZonableModelViewCollection.Any())
            {
                IZonableModelView zonable = sourceZone.AssociatedZonableModelViewCollection[0];
                targetZone.AssignZonable((IZonableModelView)zonable);
            }

            // The source zone is deleted only after all of its zonables have moved.
            sourceZone.Delete();
        }

        /// <summary>
        /// Refreshes the state of the devices of the area, without the ballasts.
        /// </summary>
        /// <param name="cancellationToken"></param>
        public void RefreshDeviceStateWithoutBallasts(CancellationToken cancellationToken)
        {
            // The runtime must be active before AreaRuntimeDomainObject is used. The token is
            // passed through so the refresh can be cancelled.
            ActivateRuntime();
            AreaRuntimeDomainObject.RefreshDeviceStateWithoutBallasts(cancellationToken);
        }

        public void RefreshBallastState(CancellationToken cancellationToken)
        {
            // activate the runtime object
            ActivateRuntime();
            // Same order as the device refresh: the runtime is activated, then the ballast refresh
            // gets the caller's token.
            AreaRuntimeDomainObject.RefreshBallastState(cancellationToken);
        }

        /// <summary>
        ///  Reset Ajust Setpoints value
        /// </summary>
        public void ResetAdjustSetPointsValue()
        {
            // The varying flag is set to true while the value is cleared, the opposite of a preset
            // load, which sets a value and clears the flag.
            IsVaryingAdjustSetPoints = true;
            AdjustSetPoints = null;
        }

        /// <summary>
        ///  Resets all the template descendant values 
        /// </summary>
        public void ResetAllTemplateDescendantValues()
        {
            // Zeroes the three template counters on this area, then on every child area in
            // AreaModelViewCollection, so the whole subtree is reset. Recursion stops at areas
            // with no children.
            DescendantTemplateActiveLeafAreaCount = 0;
            DescendantTemplateActiveZoneObjectCount = 0;
            DescendantTemplateActiveShadeGroupCount = 0;

            foreach (AreaModelView areaModelView in AreaModelViewCollection)
            {
                areaModelView.ResetAllTemplateDescendantValues();
            }
        }

        public void ResetBACnetId(bool value)
        {
            if (IsLeaf)
            {
                // Only leaves store the flag; non-leaf areas just pass it down.
                HasBACNetId = value;
            }
            // Recurses only through InstanceAndNonTemplatedAreaCollection, so children outside
            // that collection, and everything below them, keep their current flag.
            foreach (AreaModelView area in InstanceAndNonTemplatedAreaCollection)
            {
                area.ResetBACnetId(value);
            }
        }

        /// <summary>
        /// Reset CoolSetPointValue value
        /// </summary>
        private void ResetCoolSetPointValue()
        {

            // Sets the varying flag and clears the value, the same pattern as the adjust-setpoint
            // and fade resets.
            IsVaryingCoolSetPointValue = true;
            CoolSetPointValue = null;
        }

        /// <summary>
        /// Reset FadeValue value
        /// </summary>
        public void ResetFadeValue()
        {
            // Fade is reset on this area only; no child or parent area is touched.
            IsVaryingFadeValue = true;
            FadeValue = null;
        }
    }
}
