/*
 * Represents one switch leg (a controllable load circuit) and keeps its state consistent with the
 * fixtures assigned to it. It loads legs from the project database, either one at a time by id or
 * in a two-step batch: every row is read and cached first, and the values that refer to other
 * objects are applied only afterwards. When the first fixture's load type changes,
 * RecalculateLoadType updates the dependent settings in a fixed order: controller channels, area
 * function validation, high and low end, emergency level, absolute minimum level, zone control
 * type, presets and feed. Deleting a leg unregisters it and removes its group associations, zone
 * and zonable controller links.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    #region Switch Leg

    /// <summary>
    /// This class encapsulates an switch leg.  All interactions to
    /// the switch leg should go through this class.
    /// </summary>
    public partial class SwitchLeg : AssignableObjectBase, ILampSettingsContainerOwner, IObjectActivationState, IZonable, IDaylightable, IAssignableObject, IBelridorCloudSyncable, IMyProjectSyncable, IEmergencyLoad
    {
        /// <summary>
        /// Gathers the ballast model of every lighting fixture on this leg, once each, in
        /// first-seen order; fixtures without a ballast model are skipped, and a leg with no
        /// lighting fixtures yields an empty collection.
        /// </summary>
        public ReadOnlyCollection<ModelInfo> BallastInfo
        {
            get
            {
                var ballastInfo = new List<ModelInfo>();
                foreach (var fixture in this.AssignedFixture)
                {
                    if(fixture.CurrentLoadTypePropertiesType.IsLighting() &&
                            fixture.BallastInfo != null)
                    {
                        // Contains keeps the list distinct, so two fixtures sharing a ballast
                        // model add it only once.
                        if(!ballastInfo.Contains(fixture.BallastInfo))
                            ballastInfo.Add(fixture.BallastInfo);
                    }
                }
                return ballastInfo.AsReadOnly();
            }
        }

        /// <summary>
        /// Refreshes reference text on drawings, using only the first fixture assignment; the leg
        /// must have at least one, or the [0] index throws.
        /// </summary>
        private void UpdateAllConnectedObjectReferenceText()
        {
            var graphicalObject = this.GetFixtureAssignments()[0].GetAssignedGraphicalObject();
            // When the first assignment has its own graphical object, that object updates all
            // cross-sheet references; otherwise the reference notes on its neighbours are
            // refreshed instead.
            if (graphicalObject != null)
            {
                graphicalObject.UpdateAllCrossSheetReferences();
            }
            else
            {
                var graphicalObjects = new List<GraphicalDomainObjectBase>() ;
                // Collects graphical objects from the assignment's directly connected objects,
                // dropping any that are not GraphicalDomainObjectBase.
                graphicalObjects.AddRange(this.GetFixtureAssignments()[0].GetConnectedObjects().Select(connectable => connectable.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>());
                // Also follows each connectable's connections to their owning objects and takes
                // those owners' graphical objects, so both ends of every connection get their
                // reference note added or removed.
                graphicalObjects.AddRange(this.GetFixtureAssignments()[0].GetConnectables().SelectMany(connectable => connectable.ConnectedTo()).Select(connectedTo => connectedTo.ConnectionOwner).OfType<IConnectionOwner>().Select(connectionOwner => ( connectionOwner).GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>());
                graphicalObjects.ForEach(graphicalObject => graphicalObject.AddOrRemoveReferenceNote());
            }
        }

        public IEnumerable<ReceptacleControlStationDevice> GetAllAssociatedReceptacleDevices()
        {
            // Flattens the receptacle devices of every fixture assignment into one lazily
            // evaluated sequence; a leg without assignments yields an empty sequence.
            return this.GetFixtureAssignments().SelectMany(fa => fa.GetAssociatedReceptacleDevices());
        }

        internal void ClearGraphicalData()
        {
            graphicalData = null;
        }
        
        /// <summary>
        /// Raise the SmartLoadType when we changed the props same as the clone object
        /// </summary>
        internal void RaiseSmartLoadType()
        {
            // Only smart loads raise the change, so IsSmartLoadType listeners are notified and the
            // leg is marked dirty; other legs are left untouched.
            if(IsSmartLoad)
            {
                this.RaisePropertyChangeAndMarkDirty("IsSmartLoadType");
            }
        }

        
        /// <summary>
        /// Derives the leg's load type from its first fixture and, only when that differs from the
        /// stored type, runs every dependent update. Each step relies on the ones before it.
        /// </summary>
        internal void RecalculateLoadType()
        {
            // Read through the LoadType property before anything changes; later it decides whether
            // preference defaults are reapplied.
            var previousLoadType = this.LoadType;
            // A leg with no fixture assignments, or whose first assignment has no fixture, falls
            // back to DALI_DISABLED.
            LoadType loadType = LoadType.DALI_DISABLED;
            if (this.ChildFixtureAssignments.Any() && this.ChildFixtureAssignments.First().AssignedFixture != null)
            {
                loadType = this.ChildFixtureAssignments.First().AssignedFixture.LoadType;
            } 

            // An unchanged load type returns at once, so repeated calls cost nothing.
            if(loadType != currentLoadType)
            {
                if(this.ZonableControllerAssignedTo is ChannelSwitchLegController channelSwitchLegController)
                {
                    // Exterior 0-10V and exterior switched loads release the B and C channels of a
                    // channel controller.
                    if (loadType == LoadType.Exterior_0To10V || loadType == LoadType.Exterior_Switched)
                    {
                        channelSwitchLegController.BChannel = null;
                        channelSwitchLegController.CChannel = null;
                    }
                }
                var oldLoadType = currentLoadType;
                // The parent area is looked up once here and is used below for the area function
                // checks on both the old and the new type.
                var parentArea = (Area)this.GetAncestorObject(ObjectType.Area);

                currentLoadType = loadType;

                // For astro-dim exterior loads the A channel is released too, and the controller
                // recomputes which channel numbers are still available.
                if (currentLoadType == LoadType.Exterior_AstroDim)
                {
                    var channelSwitchLeg = ZonableControllerAssignedTo as ChannelSwitchLegController;
                    if (channelSwitchLeg != null)
                    {
                        channelSwitchLeg.AChannel = null;
                        channelSwitchLeg.SetAvailableChannelNumbers();
                    }
                }

                if (SwitchLegControllerAssignedTo != null)
                {
                    SwitchLegControllerAssignedTo.UpdateDimmingCurveType();
                }
                if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported())
                {
                    // The old type's area function items are validated as removed before the new
                    // type's are validated as added, so the area's counts move from one category
                    // to the other.
                    ValidateLoadType(parentArea, oldLoadType, false);
                    ValidateLoadType(parentArea, currentLoadType, true);
                }
                BallastCalculator.GetDefaultBallastForLoadType(loadType);

                if (LoadTypeExtensionMethods.IsSmartLoadType(loadType))
                {
                    
                    // The load interface is updated, and the smart-load change raised, only when
                    // the controller carries a power booster model.
                    if (this.SwitchLegControllerAssignedTo?.PowerBoosterModelInfo != null)
                    {
                        this.SwitchLegControllerAssignedTo.UpdateLoadInterface(null, 0);
                        this.RaiseSmartLoadType();
                    }
                }

                // The current ends are saved before the recalculation overwrites them; the
                // emergency level below is stored relative to these old ends.
                var tempHighEnd = HighEnd;
                var tempLowEnd = LowEnd;
                this.RecalculateLowEndAndHighEnd(loadType);

                if (this.EmergencyModePresetAssignment != null)
                {
                    var emergencyLoadBehavior = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(oldLoadType);
                    // When control moves from step to forward phase, the stored emergency level is
                    // turned into a percent using the saved old ends.
                    if (emergencyLoadBehavior == ControlType.StepWithZeroCrossDetection && this.ControlType == ControlType.ForwardPhase)
                    {
                        EmergencyModePresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Level, (int)Utilities.ConvertValueToPercent(tempHighEnd, tempLowEnd, (ushort)EmergencyModePresetAssignment.GetAppropriateLevelValue()));
                    }
                    else if (emergencyLoadBehavior == ControlType.ForwardPhase && this.ControlType == ControlType.StepWithZeroCrossDetection)
                    {
                        // When control moves from forward phase to step, the percent level is
                        // turned back into a raw value between the new ends, and the old ends are
                        // passed too.
                        EmergencyModePresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Level, (int)Utilities.ConvertPercentToValue(HighEnd, LowEnd, (ushort)EmergencyModePresetAssignment.GetAppropriateLevelValue(), tempLowEnd, tempHighEnd));
                    }
                }

                // A leg that is always emergency has emergency mode set on itself and on its
                // assigned graphical objects.
                if (IsAlwaysEmergency())
                {
                    this.SetEmergencyForSWLAndGraphicalItem(EmergencyModeType.Emergency, GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
                }

                // A leg that leaves DALI_Emergency for any type other than DALI_DISABLED gets an
                // entry in the area's emergency mode, or keeps the one it already has.
                if (currentLoadType != LoadType.DALI_DISABLED && oldLoadType == LoadType.DaliEmergency)
                {
                    ((Area)this.GetAncestorObject(ObjectType.Area)).EmergencyMode.AddNewModeAssignmentOrReturnExisting(this);
                }

                // The allowed absolute minimum range depends on the new load type, so a level kept
                // from the previous type may now fall outside it.
                var minLevel = LoadTypeDefaultValues.GetMinAllowableAbsoluteMinimumLevel(loadType);
                var maxLevel = LoadTypeDefaultValues.GetMaxAllowableAbsoluteMinimumLevel(loadType);

                // Zero is exempt from the lower clamp. For example, with a range of 5 to 25, a
                // level of 3 becomes 5, 30 becomes 25, and 0 stays 0.
                if(absoluteMinimumLevel < minLevel && absoluteMinimumLevel != 0)
                {
                    AbsoluteMinimumLevel = minLevel;
                }
                else if(absoluteMinimumLevel > maxLevel)
                {
                    AbsoluteMinimumLevel = maxLevel;
                }

                if (this.AssociatedZone != null)
                {
                    // The zone's control type can change with this leg's type. An illegal mixed
                    // result or a null controller makes the zone raise its own LoadType change,
                    // but only for product types that need that refresh.
                    this.AssociatedZone.RecalculateControlType();
                    if (this.AssociatedZone.ControlType == ControlType.IllegalMixedZonable ||
                        this.AssociatedZone.ControlType == ControlType.NullController)
                    {
                        if (GulliverConfiguration.Instance.ProductType.LoadTypePropertyNeedsRefresh())
                        {
                            this.AssociatedZone.RaisePropertyChangeAndMarkDirty("LoadType");
                        }
                    }
                }
                // Presets are reloaded only after the ends, levels and zone are settled, and then
                // the emergency preset re-checks its default command against the new type.
                PresetAssignment.LoadAllPresetAssignments(this);
                if (this.EmergencyModePresetAssignment != null)
                {
                    this.EmergencyModePresetAssignment.VerifyAndSetDefaultCommand();
                }
                // Preference defaults are reapplied to the leg, and to its zone, only when the leg
                // is leaving a real load type rather than being set for the first time from
                // DALI_DISABLED.
                if (previousLoadType != LoadType.DALI_DISABLED &&
                    previousLoadType != this.LoadType)
                {
                    this.InitializeDefaultValuesFromPreference(false, previousLoadType);
                    if (this.AssociatedZone != null)
                    {
                        this.AssociatedZone.InitializeZoneWithUserPreferences();
                    }
                }

                // Smart loads keep their own feed; the feed of a non-smart leg is rebuilt from the
                // non-smart legs on the same device when an update is required.
                if (!IsSmartLoad)
                {
                    if (IsFeedUpdationRequired())
                    {
                        Feed = GetFeedValueFromNonSmartSwitchLegsAssignedToDevice();
                    }
                }
                UpdateELCDInfo(false);

                // The LoadType change is raised last, so listeners see every dependent value
                // already updated.
                this.RaisePropertyChangeAndMarkDirty("LoadType");
            }
        }

        /// <summary>
        /// Step (zero-cross) loads take the narrowest range every fixture supports, and all other
        /// loads take the product defaults for the type. For example, fixture highs of 100 and 90
        /// with lows of 5 and 10 give a high end of 90 and a low end of 10.
        /// </summary>
        internal void RecalculateLowEndAndHighEnd(LoadType loadType)
        {
            if (LoadTypeReference.Instance.GetControlTypeForGivenLoadType(loadType) == ControlType.StepWithZeroCrossDetection)
            {
                // Min and Max throw on an empty sequence, and every assignment must have a
                // fixture, so this step path needs at least one populated assignment.
                SetHighEndAndLowEndValues(ChildFixtureAssignments.Min(fa => fa.AssignedFixture.PhysicalHighEnd), ChildFixtureAssignments.Max(fa => fa.AssignedFixture.PhysicalLowEnd));

            }
            else
            {
                SetHighEndAndLowEndValues(ProductInfoHelper.GetHighEnd(loadType), ProductInfoHelper.GetLowEnd(loadType));
            }
        }

        /// <summary>
        /// Adds or removes one load's contribution to the area's function items; isAdded picks
        /// which. Daylight is always affected, and at most one category comes from each of the two
        /// chains below, so a load can count in two categories.
        /// </summary>
        private void ValidateLoadType(Area parentArea, LoadType loadType, bool isAdded)
        {
            parentArea.ValidateAreaItemType(isAdded, AreaItemType.Daylight);
            if (loadType.IsCCOLoadType())
            {
                parentArea.ValidateAreaItemType(isAdded, AreaItemType.CCO);
            }
            else if (loadType.IsLoadTypeDimmableForAreaFunctions())
            {
                parentArea.ValidateAreaItemType(isAdded, AreaItemType.DimmedLoads);
            }
            else if (loadType.IsLoadTypeSwitchedForAreaFunctions())
            {
                parentArea.ValidateAreaItemType(isAdded, AreaItemType.SwitchedLoads);
            }
            else if (loadType.IsOblaniaLinearOrSmartLamp())
            {
                parentArea.ValidateAreaItemType(isAdded, AreaItemType.OblaniaLoads, AreaItemType.NaturalShow);
            }
            else if (loadType.IsReceptacleLoad())
            {
                parentArea.ValidateAreaItemType(isAdded, AreaItemType.Receptacles);
            }
            // This chain is separate from the one above, so a dimmed emergency or
            // colour-temperature load also counts under EmergencyLights or WhiteTuningLoads.
            if (loadType.IsDALIEmergency())
            {
                parentArea.ValidateAreaItemType(isAdded, AreaItemType.EmergencyLights);
            }
            else if (loadType.IsColorTempLoad())
            {
                parentArea.ValidateAreaItemType(isAdded, AreaItemType.WhiteTuningLoads);
            }


        } 
        /// <summary>
        /// Sets LowEnd, raising values below the first fixture's dimming range when the ends are
        /// editable for this load type.
        /// </summary>
        private void SetLowEnd(ushort lowEndValue)
        {
            // Stays zero when there is no fixture assignment, the fixture is not lighting, or its
            // dimming range is Unknown, so the given value is then used as is.
            var minDimmingRangeValue = 0.0;
            var fixtureAssignment = childFixtureAssignments.FirstOrDefault() as FixtureAssignment;

            if (fixtureAssignment != null)
            {
                if (fixtureAssignment.AssignedFixture.CurrentLoadTypePropertiesType.IsLighting() &&
                    fixtureAssignment.AssignedFixture.DimmingRange != DimmingRangeType.Unknown)
                {
                    // The dimming range's display string has its percent symbol replaced by a
                    // space and is parsed with the invariant culture; for example "10%" becomes
                    // "10 " and then 10.0.
                    minDimmingRangeValue = Convert.ToDouble(BelridorEnum.GetValueString(AssignedFixture[0].DimmingRange).Replace(
                                I18NUtilities.PercentSymbol, " "), CultureInfo.InvariantCulture);
                }
            }
            if (LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(LoadType) && lowEndValue < minDimmingRangeValue)
            {
                // Rounded up so the low end never drops below the range; for example a minimum of
                // 7.5 makes the low end 8.
                LowEnd = Convert.ToUInt16(Math.Ceiling(minDimmingRangeValue));
            }
            else
            {
                LowEnd = lowEndValue;
            }
            // Listeners of IsCustomized are told whenever the low end is set, whether or not it
            // was raised.
            OnPropertyChanged("IsCustomized");
        }
        #region Public Methods

        #region Object Creation and Initialization

        /// <summary>
        /// Create a new switch leg object
        /// </summary>
        /// <param name="parent">The parent object for this switch leg.</param>
        /// <returns>A new switch leg</returns>
        internal static SwitchLeg Create(string name, Area parent)
        {
            SwitchLeg switchLeg = new SwitchLeg(ObjectType.SwitchLeg, name, parent);
            return switchLeg;
        }

        internal static SwitchLeg Create(string name, Area parent, LoadType loadType)
        {
            var switchLeg = new SwitchLeg(ObjectType.SwitchLeg, name, parent ,loadType);
            return switchLeg;
        }
         
        /// <summary>
        /// Reads the id first so a leg that is already cached is returned instead of being built
        /// again from this row.
        /// </summary>
        internal static SwitchLeg CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader, bool onlyDoPartOneOfInitializeFromDB, out bool onlyFetchedHalf)
        {
            var id = GetSwitchLegIdFromReader(reader); //id
            return FetchInternal(id, reader, onlyDoPartOneOfInitializeFromDB, out onlyFetchedHalf);
        }

        /// <summary>
        /// Retrieves an instance of the switch leg with the appropriate info.
        /// </summary>
        /// <param name="id">Id of the switch leg to retrieve</param>
        /// <returns>Concrete instance of an switch leg</returns>
        public new static SwitchLeg Fetch(uint id)
        {
            bool onlyFetchedHalf;
            return FetchInternal(id, null, false, out onlyFetchedHalf);
        }

        private static SwitchLeg FetchInternal(uint id, IBelridorDataReader reader, bool onlyDoPartOneOfInitializeFromDB, out bool onlyFetchedHalf)
        {
            // All switch leg types are checked together, so an id is matched whatever its subtype.
            var t = AvailableSwitchLegTypes.ToArray();
            onlyFetchedHalf = false;
            // A leg that the delete manager holds as deleted is returned as null, even if it is
            // still in the cache.
            if (DeleteManager.IsContained(t, id))
            {
                return null;
            }

            //first, see if the switch leg is already loaded as an instance.
            SwitchLeg switchLeg = Cache.GetCache().Get(t, id) as SwitchLeg;
            if (switchLeg == null)
            {
                switchLeg = new SwitchLeg();
                // Without a reader, the leg is queried by id on its own provider; a caller that
                // passes a reader must have it positioned on this leg's row.
                if (reader == null)
                {
                    using (var dataProvider = DataAccessManager.NewProjectProvider("sel_SwitchLeg"))
                    {
                        dataProvider.Add("@InpSwitchLegID", new uint?(id));
                        reader = dataProvider.ExecuteReader();
                        if (reader.Read())
                        {
                            switchLeg = FetchSwitchLeg(reader, onlyDoPartOneOfInitializeFromDB, out onlyFetchedHalf);
                        }
                    }
                }
                else
                {
                    switchLeg = FetchSwitchLeg(reader, onlyDoPartOneOfInitializeFromDB, out onlyFetchedHalf);
                }
            }

            return ValidateAndReturn(switchLeg);
        }

        private static SwitchLeg FetchSwitchLeg(IBelridorDataReader reader, bool onlyDoPartOneOfInitializeFromDB, out bool onlyFetchedHalf)
        {
            onlyFetchedHalf = false;
            SwitchLeg switchLeg;
            // The ObjectType column picks the concrete class; both shade kinds share
            // ShadeSwitchLeg, which receives the exact type.
            var objectType = (ObjectType)reader.GetUInt32("ObjectType").Value;
            switch (objectType)
            {
                case ObjectType.ShadeSwitchLeg:
                case ObjectType.ShadeSwitchLegMotorizedDrapery:
                case ObjectType.VenetianBlindSwitchLeg:
                    switchLeg = new ShadeSwitchLeg(objectType);
                    break;
                case ObjectType.DeviceSwitchLeg:
                    switchLeg = new DeviceSwitchLeg();
                    break;
                default:
                    switchLeg = new SwitchLeg();
                    break;
            }            

            // In batch loading only step one runs here, and onlyFetchedHalf tells the caller to
            // run step two later.
            if (onlyDoPartOneOfInitializeFromDB)
            {
                switchLeg.InitializeFromDatabase_Step1(reader);
                onlyFetchedHalf = true;
            }
            else
            {
                switchLeg.InitializeFromDatabase(reader);
            }
            return switchLeg;
        }

        public static uint GetSwitchLegIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("SwitchLegID").Value;
        }

        /// <summary>
        /// Loads every switch leg row in every result set of the reader in two passes. A null
        /// reader throws.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Parameter_00_cannot_be_null, new object[] { @"reader" });
            }

            Dictionary<SwitchLeg, Dictionary<string, object>> initDBStep2InfoList = new Dictionary<SwitchLeg, Dictionary<string, object>>();
            SwitchLeg switchLeg = null;
            do
            {
                // In the first pass every leg is created or taken from the cache, registered for
                // device connections, and cached during step one, before any of them resolves
                // zone, controller or gain group ids.
                while (reader.Read())
                {
                    bool onlyFetchedHalf = false;
                    switchLeg = CreateNewIfNotInCacheElseReturnCachedVersion(reader, true, out onlyFetchedHalf);
                    Singleton<GraphicalDeviceConnectionDataManager>.Instance.Register(switchLeg);
                    if(Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // Reading the property and discarding the result forces the runtime object
                        // to be created while the cache is set to load them.
                        _ = switchLeg.RuntimeDomainObject;
                    }
                    if (onlyFetchedHalf)
                    {
                        // Step two values are copied out now, because the reader moves on to the
                        // next row; cached legs report onlyFetchedHalf as false and are never
                        // added, so Add meets no duplicate.
                        initDBStep2InfoList.Add(switchLeg, GetInitFromDBStep2InfoFromReader(reader));
                    }
                }
            } while (reader.NextResult());

            // The second pass runs only after every result set has been read, so the other legs
            // the ids point to are already loaded.
            foreach (SwitchLeg swl in initDBStep2InfoList.Keys)
            {
                swl.InitializeFromDatabase_Step2(initDBStep2InfoList[swl]);
            }
        }

        /// <summary>
        /// This method is to set properties which are specific to a child class.
        /// This way, InitializeFromDatabase does not need to be overridden in all classes.
        /// This makes this class feel less abstract, but I think it is a more elegant solution overall.
        /// </summary>
        /// <param name="reader"></param>
        protected virtual void InitializeSpecificProperties(IBelridorDataReader reader)
        {
        }
        #endregion

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Only fixture assignments can be loaded as children; any other type throws.
            if (child.ObjectType == ObjectType.FixtureAssignment)
            {
                this.ChildFixtureAssignments.LoadItem((FixtureAssignment)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Child_objects_of_type_00_cannot_be_added_to_this_parent, new object[] { typeof(Domain).ToString() });
            }
        }

        /// <summary>
        /// Adds a child to the switch leg.  The child must be of type
        /// SwitchLegGroupSwitchLegAssociation.
        /// </summary>
        /// <param name="child">The object of type SwitchLegGroupSwitchLegAssociation to load.</param>
        /// <exception cref="BelridorInvalidArgumentException">
        /// Throws BelridorInvalidArgumentException if the child object is not
        /// of the appropriate type.
        /// </exception>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            // Only group associations are accepted here; any other type throws.
            if (child.ObjectType == ObjectType.SwitchLegGroupSwitchLegAssociation)
            {
                AssignedSwitchLegGroupSwitchLegAssociations.LoadItem((SwitchLegGroupSwitchLegAssociation)child);
            }
            else
            { 
                throw new BelridorInvalidArgumentException(I18NStringKey.Child_objects_of_type_00_cannot_be_loaded_into_this_parent, new object[] {typeof (SwitchLeg).ToString()});
            }
        }

        /// <summary>
        /// Deletes this switch leg, removing all of its children.
        /// </summary>
        protected override void DeleteInternal()
        {
            //Used as a reference as the association deleted based on loading level.
            SwitchLegController txLSC = SwitchLegControllerAssignedTo;
            
            //If the leg was part of a hvac zone and was added as an external device, delete the same if it was
            //imported as part of the device. Else leave it as it is.
            bool shouldDeleteTxlsc = this.AssociatedZone is PhantomHVACZone && !(txLSC == null) && txLSC.CanBeDeletedExternally();

            // Unregistered first, so the connection data manager no longer tracks a leg that is
            // being removed.
            Singleton<GraphicalDeviceConnectionDataManager>.Instance.Unregister(this);
            // The list is copied with ToList before the loop because each Delete changes the
            // associations; each group's parent is captured before its association is deleted and
            // is then told to unassign its fixture group.
            this.GetAssignedSwitchLegGroupSwitchLegAssociations().ToList().ForEach(swlgAssociation =>
            {
                SwitchLegGroup belridorParent = (SwitchLegGroup)swlgAssociation.BelridorParent;
                swlgAssociation.Delete();
                belridorParent.UnassignFixtureGroup();
            });
            base.DeleteInternal();
            // Zone and controller links are cleared after the base delete; shouldDeleteTxlsc was
            // computed earlier because clearing the zone here would change its result.
            if (AssociatedZone != null)
            {
                SetAssociatedZone(null);
            }

            if (ZonableControllerAssignedTo != null)
            {
               SetAssociatedZonableController(null);
            }

            // The captured controller is deleted only in the phantom HVAC case decided above.
            if (shouldDeleteTxlsc)
            {
                txLSC?.Delete();
            }
        }

        /// <summary>
        /// Removes the enclosure, zone and gain group assignments once the last
        /// fixture assignment has been deleted.
        /// </summary>
        internal void OnLastFixtureAssignmentDeleted()
        {
            // Run once no fixture assignments remain: the enclosure is removed, and the leg leaves
            // its zone and gain group if it has them.
            this.DeleteAssociatedEnclosure();
            if (AssociatedZone != null)
            {
                AssociatedZone.UnassignZonable(this);
            }

            if(GainGroupAssignedTo != null)
            {
                GainGroupAssignedTo.UnassignDaylightable(this);
            }
        }

        /// <summary>
        /// Initialize switch leg from given reader.
        /// The reader returns just the switchleg record 
        /// We use this method to load all 1000+ switch legs together at start
        /// </summary>
        /// <param name="reader">the record with all the information from the 
        /// Database</param>
        private void InitializeFromDatabase_Step1(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are set directly from the row, so loading fires
            // no property changes and marks nothing dirty.
            SuppressEvent = true;

            id = GetSwitchLegIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId); 
            name = reader.GetNotNullString("Name");
            // The parent is kept as a lazy reference, so the area is fetched only when it is first
            // accessed.
            SetParent(reader.GetUInt32("ParentID"));

            sortOrder = reader.GetInt32("SortOrder").Value;
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");

            outputNumberOnLink = reader.GetUInt16("OutputNumberOnLink");

            absoluteMinimumLevel = reader.GetByte("AbsoluteMinimumLevel");
            burnInTime = reader.GetByte("BurnInTime");
            electronicBypassLevel = reader.GetByte("ElectronicBypassLevel");
            inrushDelay  = reader.GetByte("InrushDelay");
            lampRunHoursThreshold = (ushort)reader.GetNotNullInt16("LampRunHoursThreshold");
            manualOverrideLevel = reader.GetByte("ManualOverrideLevel");
            absoluteMaximumLevel = reader.GetByte("AbsoluteMaximumLevel");
            programmedOffLevel  = reader.GetByte("ProgrammedOffLevel");
            // The load type is read straight into the field, so RecalculateLoadType later compares
            // fixtures against the stored value.
            currentLoadType = (LoadType) reader.GetByte("LoadType");
            controllableOutputNumber = reader.GetString("ControllableOutputNumber");
            feed = reader.GetString("Feed");
            afci  = reader.GetBool("AFCI");

            // A null BallastInterfaceID leaves the leg without a ballast interface.
            if (reader.GetUInt32("BallastInterfaceID") != null)
            {
                ballastInterface = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("BallastInterfaceID"));
            }
            else
            {
                ballastInterface = null;
            }
            this.LampSettingsContainer.InitializeFromDatabase(reader);
            objectActivationState = (ObjectActivationState) reader.GetByte(ObjectActivationStatePropertyName);

            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID"); 
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            graphicalData = GraphicalDataFactory.FetchGraphicalData(this, reader);

            // Marked as not new, since the values came from the database.
            MarkOld();

            xid = reader.GetString("Xid");
            // A row without an Xid gets one generated.
            if (xid == null)
            {
                generateXID(true);
            }
            // Events are turned back on before the leg is cached, so the cached instance behaves
            // normally when others fetch it.
            SuppressEvent = false;
            Cache.GetCache().Add(this);

            // Subclasses read their own columns after the shared fields and the cache entry are in
            // place.
            InitializeSpecificProperties(reader);
        }

        /// <summary>
        /// Subclasses may override this to resolve the parent with a different fetch method.
        /// </summary>
        protected virtual void SetParent(uint? parentID)
        {
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,
                new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(Area.Fetch)));
        }

        /// <summary>
        /// Copies the step two columns, the ends and the ids of the zone, controller and gain
        /// group, into a dictionary keyed by column name, so step two can run after the reader has
        /// moved on.
        /// </summary>
        private static Dictionary<string, object> GetInitFromDBStep2InfoFromReader(IBelridorDataReader reader)
        {
            return new Dictionary<string, object>
            {
                { "HighEnd", reader.GetNotNullUInt16("HighEnd") },
                { "LowEnd", reader.GetNotNullUInt16("LowEnd") },
                { "AssociatedZoneID", reader.GetUInt32("AssociatedZoneID") },
                { "ControllerID", reader.GetUInt32("ControllerID") },
                { "ControllerType", reader.GetInt32("ControllerType") },
                { "Gain", reader.GetUInt32("Gain") },
                { "GainGroupID", reader.GetUInt32("GainGroupID") },
                { "IsNightLight", reader.GetBool("IsNightLight") },
                { "EmergencyModeType", (EmergencyModeType)reader.GetByte("EmergencyModeType") },
                { "DaylightingDesignType", reader.GetInt32("DaylightingDesignType") }
            };
        }

        #endregion
    }

    #endregion
}
