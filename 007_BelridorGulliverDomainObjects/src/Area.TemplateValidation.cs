/*
 * Loads an area's stored associated items and child objects into typed collections chosen by
 * object type, lazily fetches the area templates generated from it and its time-clock verification
 * settings, and checks the area's items against an applied template. The validation result object
 * is cached; item and template validation update it and raise an IsAreaTemplateValid change toward
 * the root area, while tree-wide flags such as missing or unused devices recurse through child
 * areas and read only leaf results. Per-user alert settings are kept as alert-configuration
 * associations on areas. Aggregation lifts a user configuration shared by all children onto the
 * parent, and splitting pushes a configuration held by an ancestor back down one branch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.DomainObjects.Alerts.Wrappers;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;




namespace Belridor.Gulliver.DomainObjects
{
    #region Area
    /// <summary>
    /// A branch object within a design project that represents commonly controlled areas.
    /// </summary>
    public partial class Area : AssignableObjectBase, ISelfRecursive,
        IAssociationObject<Area, OccupancyGroup>,
        IAssociationObject<Area, DaylightingGroup>,
        IAssociationObject<Area, Processor>,
        IAssociationObject<Area, NaturalLightOptimizer>,
        IAssociationObject<Area, AreaTemplate>, IComponent,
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
        #region NaturalLightOptimizer

        /// <summary>
        /// Sets the associated natural light optimizer
        /// </summary>
        /// <param name="newNaturalLightOptimizerAssignedTo">The natural light optimizer to be assigned to</param>
        internal void SetAssociatedNaturalLightOptimizer(NaturalLightOptimizer newNaturalLightOptimizerAssignedTo)
        {
            // The reference comparison skips both the assignment and the NaturalLightOptimizerShow
            // notification when the same optimizer is passed again, including null over null, so
            // repeated calls with an unchanged value raise nothing.
            if (LazyLoadedAssociatedNaturalLightOptimizer != newNaturalLightOptimizerAssignedTo)
            {
                // The field is assigned before the change is raised, so handlers that read the
                // optimizer during the notification already see the new value.
                LazyLoadedAssociatedNaturalLightOptimizer = newNaturalLightOptimizerAssignedTo;
                //Raise event for the UI to refresh the NLO
                RaisePropertyChangeAndMarkDirty("NaturalLightOptimizerShow");
            }
        }

        #endregion
        #region AssignmentInfrastructure

        /// <summary>
        /// Routes an already-loaded associated item into the collection that matches its
        /// ObjectType. Each case casts to that collection's item type, so an object whose
        /// ObjectType disagrees with its runtime class fails with an InvalidCastException instead
        /// of being stored. Any ObjectType not listed reaches the default branch and throws
        /// BelridorInvalidArgumentException naming the Area type.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase itemToAssign)
        {
            // The switch is on the ObjectType value rather than on the runtime class, which is why
            // each type must be listed explicitly here to be accepted.
            switch (itemToAssign.ObjectType)
            {
                //Must be EXACTLY just the AreaPointShape, no subclass
                case ObjectType.AreaPointShape:
                    AssignedAreaPointShapeRef.LoadItem((AreaPointShape)itemToAssign); 
                    break;
                case ObjectType.TelnetPortAreaAssociation:
                    TelnetPortAreaAssociations.LoadItem((TelnetPortAreaAssociation)itemToAssign);
                    break;
                case ObjectType.PartitionWallAreaAssociation:
                    PartitionWallAreaAssociations.LoadItem((PartitionWallAreaAssociation)itemToAssign);
                    break;
                case ObjectType.AssignedTimeclockAssignableObject:
                    TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)itemToAssign);
                    break;
                case ObjectType.IntegrationPortAreaAssociation:
                    IntegrationPortAreaAssociations.LoadItem((IntegrationPortAreaAssociation)itemToAssign);
                    break;
                case ObjectType.TouchScreenAreaInterfaceAssociation:
                    AssociatedTouchscreenAreaUserInterfaces.LoadItem((TouchscreenAreaUserInterface)itemToAssign);
                    break;
                // A shade group is accepted both as an associated item here and as a child in
                // LoadChildInternal, and both paths put it into ChildShadeGroups.
                case ObjectType.ShadeGroup:
                    ChildShadeGroups.LoadItem((ShadeGroup)itemToAssign);
                    break;
                // Reading GeneratedAreaTemplates here triggers its lazy fetch the first time, so
                // for an area that is not new the database query for generated templates runs
                // before this template is added to the list.
                case ObjectType.AreaTemplate:
                    GeneratedAreaTemplates.LoadItem((AreaTemplate)itemToAssign);
                    break;
                case ObjectType.UserAreaAssociation:
                    UserAreaAssociations.LoadItem((UserAreaAssociation)itemToAssign);
                    break;
                case ObjectType.SpaceTypeAreaAssociation:
                    SpaceTypeAreaAssociations.LoadItem((SpaceTypeAreaAssociation)itemToAssign);
                    break;
                case ObjectType.Link:
                    AssignedLinks.LoadItem((Link)itemToAssign);
                    break;
                case ObjectType.AreaGroupAreaAssociation:
                    AssignedAreaGroupAreaAssociations.LoadItem((AreaGroupAreaAssociation)itemToAssign);
                    break;
                case ObjectType.ContextRFIAssociation:
                    AssignedRFIAreaAssociations.LoadItem((ContextRFIAssociation)itemToAssign);
                    break;
                case ObjectType.RemoteAreaDomainObjectAssociation:
                    RemoteDomainObjectAssociations.LoadItem((RemoteAreaDomainObjectAssociation)itemToAssign);
                    break;
                case ObjectType.RentableSpaceAreaAssociation:
                    AssignedRentableSpaceAreaAssociations.LoadItem((RentableSpaceAreaAssociation)itemToAssign);
                    break;
                default:
                    // Reached for every ObjectType with no case above, so a new associated item
                    // kind must get its own case before it can be loaded.
                    throw new BelridorInvalidArgumentException(I18NStringKey.Fmt_Gen_Invalid_Argument_Exception, typeof(Area).ToString());
            }
        }

        /// <summary>
        /// Routes a loaded child object into the collection for its ObjectType. Several types share
        /// one collection: the zone family, from Zone through SceneZone, is stored as Zone in
        /// ChildZones, sensor kinds and windows as SensorBase in ChildSensors, and the switch-leg
        /// kinds in ChildSwitchLegs. SceneController, AreaTemplate and SensorSettings go to
        /// single-child holders through Set instead of being appended.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                // Child areas loaded here form the tree that the recursive validation and alert
                // methods below walk through ChildAreas and GetAreas.
                case ObjectType.Area:
                    ChildAreas.LoadItem((Area)child);
                    break;
                case ObjectType.Zone:
                case ObjectType.ConstantToneZone:
                case ObjectType.OblaniaRuleLight:
                case ObjectType.SensorRule:
                case ObjectType.ZoneBasedShade:
                case ObjectType.Room:
                case ObjectType.SceneZone:
                    ChildZones.LoadItem((Zone)child);
                    break;
                case ObjectType.Door:
                    ChildDoors.LoadItem((Door)child);
                    break;
                case ObjectType.LineItem:
                    ChildLineItems.LoadItem((LineItem)child);
                    break;
                case ObjectType.ControlStation:
                    ChildControlStations.LoadItem((ControlStation)child);
                    break;               
                case ObjectType.SensorBase:
                case ObjectType.Sensor:
                case ObjectType.Window:
                    ChildSensors.LoadItem((SensorBase)child);
                    break;
                case ObjectType.Enclosure:
                    ChildEnclosures.LoadItem((Enclosure)child);
                    break;
                case ObjectType.SwitchLeg:
                case ObjectType.StandardSwitchLeg:
                case ObjectType.PulseSwitchLeg:
                    ChildSwitchLegs.LoadItem((SwitchLeg)child);
                    break;
                case ObjectType.DaylightingRegion:
                    ChildDaylightingRegions.LoadItem((DaylightingRegion)child);
                    break;
                case ObjectType.PartitionWall:
                    ChildPartitionWalls.LoadItem((PartitionWall)child);
                    break;
                case ObjectType.ShadeGroup:
                    ChildShadeGroups.LoadItem((ShadeGroup)child);
                    break;
                case ObjectType.ProcessorSystem:
                    ChildProcessorSystems.LoadItem((ProcessorSystem)child);
                    break;
                case ObjectType.SceneController:
                    // A scene controller is held as a single child; GetConditionOperandValue reads
                    // its scenes for the Area_OwnedScenes property.
                    SceneControllerSingleChild.Set((SceneController)child);
                    break;
                case ObjectType.AreaTemplate:
                    // Unlike LoadItemInternal, which files an AreaTemplate into
                    // GeneratedAreaTemplates, a template arriving as a child goes into the
                    // single-child holder.
                    AreaTemplateSingleChild.Set((AreaTemplate)child);
                    break;
                case ObjectType.SensorSettings:
                    SensorSettingsSingleChild.Set((SensorSettings)child);
                    break;
                case ObjectType.DaylightingSetPointLevelAssignment:
                    ChildDaylightingSetPointLevelAssignments.LoadItem((DaylightingSetPointLevelAssignment)child);
                    break;
                case ObjectType.HyperionSettings:
                    // Hyperion settings are handed to the settings object's own LoadChildInternal
                    // rather than stored in a collection on the area.
                    AreaHyperionSettings.LoadChildInternal((AreaHyperionSettings)child);
                    break;
                // Both AreaMode and AreaStatus objects are stored in ChildAreaModes, cast as
                // AreaMode.
                case ObjectType.AreaMode:
                case ObjectType.AreaStatus:
                    ChildAreaModes.LoadItem((AreaMode)child);
                    break;
                case ObjectType.Preset:
                    ChildPresets.LoadItem((Preset)child);
                    break;
                case ObjectType.Sequence:
                    ChildSequences.LoadItem((Sequence)child);
                    break;
                default:
                    // Any child type without a case, such as a type added to the model later,
                    // throws rather than being silently dropped.
                    throw new BelridorInvalidArgumentException(I18NStringKey.Fmt_Gen_Invalid_Argument_Exception, typeof(Area).ToString());

            }
        }

        #region IReportable implementation

        /// <summary>
        /// Get the children for the report for this tree node.
        /// </summary>
        /// <param name="user">The user context</param>
        /// <returns>List of all children in the tree</returns>
        public override ReadOnlyCollection<IReportable> GetChildren(IDomainObject user)
        {
            // Only child areas are reported; zones, devices and other children are not included.
            // The user is cast directly to User, so passing an IDomainObject of any other type
            // throws InvalidCastException.
            List<IReportable> returnCollection = new List<IReportable>();

            foreach (Area area in GetAreas((User)user))
            {
                returnCollection.Add(area);
            }

            // Wrapping the freshly built list means callers get a read-only view and cannot alter
            // the report tree.
            return returnCollection.AsReadOnly();
        }

        #endregion

        #endregion

        #region Private member variables

        /// <summary>
        /// The backing field stays null until first read; that read runs
        /// FetchAreaTemplatesGeneratedFromThisArea, which creates the list and fills it.
        /// LoadItemInternal, GetGeneratedAreaTemplates and ObservableGeneratedAreaTemplates all go
        /// through this getter, so any of them can be the one that triggers the fetch.
        /// </summary>
        private AssociationList<AreaTemplate, Area> GeneratedAreaTemplates
        {
            get
            {
                //Lazy loaded.
                if (generatedAreaTemplates == null)
                {
                    FetchAreaTemplatesGeneratedFromThisArea();
                }

                return generatedAreaTemplates;
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// The occupancy timeout for the area
        /// </summary>
        public OccupancyControlType AreaOccupancyControlType
        {
            get
            {
                // The getter always recomputes through CalculateOccupancyControlType instead of
                // reading a backing field, while the setter stores through SetProperty under the
                // name AreaOccupancyControlType, so what is read after a set depends on that
                // calculation.
                return CalculateOccupancyControlType();
            }
            set
            {
                SetProperty("AreaOccupancyControlType", value);
            }
        }
        /// <summary>
        /// private association for area's SpaceType.
        /// </summary>
        internal AssociationList<SpaceTypeAreaAssociation, Area> SpaceTypeAreaAssociations
        {
            get
            {
                // The association list is created on first access only, so areas that never touch
                // space types never allocate it.
                if (this.associatedSpaceTypeAreaAssociations == null)
                {
                    CreateSpaceTypeAreaAssociationsList();
                }

                return this.associatedSpaceTypeAreaAssociations;
            }
        }

        /// <summary>
        /// property for negating controlled full on levels
        /// </summary>
        public uint FullOnContribution
        {
            get
            {
                // The value is a uint, so no negative contribution can be stored; writes go
                // through SetProperty under the name FullOnContribution.
                return this.fullOnContribution;
            }
            set
            {
                SetProperty("FullOnContribution", value);
            }
        }

        #endregion

        #region AreaTemplates

        /// <summary>
        /// Builds the generated-template list and, for a saved area, loads every template the
        /// sel_AreaTmplAutoGenFromArea query returns for this area's Id. Event suppression and the
        /// dirty flags are saved first and restored at the end, so a plain lazy read neither
        /// notifies listeners nor leaves the area or its templates looking edited.
        /// </summary>
        private void FetchAreaTemplatesGeneratedFromThisArea()
        {
            bool wasPreviouslyDirty = false;
            bool wasPreviouslySuppressed = SuppressEvent;

            // Suppression is switched on before any assignment so that loading the templates
            // raises no notifications.
            SuppressEvent = true;
            wasPreviouslyDirty = IsDirty;

            // The list is created before any template is assigned, so a read of
            // GeneratedAreaTemplates during the loop finds it instead of starting a second fetch.
            generatedAreaTemplates = new AssociationList<AreaTemplate, Area>(this, "GeneratedAreaTemplates");

            // For a new area the database is not queried at all and the list stays empty.
            if (!IsNew) //not a new area, check for any template
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_AreaTmplAutoGenFromArea"))
                {
                    // The only parameter is this area's Id; the provider is disposed when the
                    // using block ends.
                    dataProvider.Add("@InpAreaID", this.Id);

                    IBelridorDataReader reader = dataProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        // A template already held in the cache is reused rather than rebuilt, so
                        // the same object is shared by every area that refers to it.
                        AreaTemplate existingAreaTemplate = AreaTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader); 

                        // The template's dirty state is captured before assignment so that edits
                        // made to a cached template before this fetch are not wiped by the
                        // MarkClean below.
                        bool wasTemplatePreviouslyDirty = existingAreaTemplate.IsDirty;

                        AssignItemInternal(existingAreaTemplate);

                        // Only templates that were clean before are marked clean again; a template
                        // with pending changes keeps its dirty flag.
                        if (!wasTemplatePreviouslyDirty)
                        {
                            existingAreaTemplate.MarkClean();
                        }

                        // Every fetched template is marked as old regardless of its dirty state,
                        // since it was read from the database.
                        existingAreaTemplate.MarkOld();
                    }
                }
            }

            //restore the previous state of the Area
            if (!wasPreviouslyDirty) MarkClean();
            this.SuppressEvent = wasPreviouslySuppressed;
        }

        /// <summary>
        /// Gets the areaTemplates generated from this area
        /// </summary>
        /// <returns>Read only collection of the generated areaTemplates</returns>
        public ReadOnlyCollection<AreaTemplate> GetGeneratedAreaTemplates()
        {
            // Returns a read-only copy of the contents; the first call may run the lazy database
            // fetch.
            return this.GeneratedAreaTemplates.GetContents();
        }

        /// <summary>
        /// Gets the observable areaTemplate collection
        /// </summary>
        public BelridorObservableReadOnlyCollection<AreaTemplate> ObservableGeneratedAreaTemplates
        {
            get
            {
                return this.GeneratedAreaTemplates.GetObservableContents();
            }
        }

        /// <summary>
        /// Adds an AreaTemplate and raises a property changed event
        /// </summary>
        /// <param name="areaTemplate">The AreaTemplate to add</param>
        public void AddGeneratedAreaTemplate(AreaTemplate areaTemplate)
        {
            // The assignment runs through a command rather than directly; the validation reset and
            // template configuration below happen only after the command has executed.
            AssignItemCommand cmd = new AssignItemCommand(this, areaTemplate);
            cmd.Execute();

            //Clear the AreaValidationResult data
            if (this.areaValidationResult != null)
            {
                // The cached result is cleared only when it already exists; the field is read
                // directly so that adding a template does not trigger population through the
                // AreaValidationResult getter.
                this.areaValidationResult.Clear();
            }

            //Set Applicatlbe config properties value to none
            areaTemplate.LightsType = LightsType.None;
            areaTemplate.ShadesType = ShadesType.None;
            areaTemplate.IsTemperatureEnabled = false;
            areaTemplate.AutoOffTemplateType = AreaTemplateType.None;
            areaTemplate.AutoOnTemplateType = AreaTemplateType.None;
            areaTemplate.AdditionalFunctions = AdditionalFunctionType.None;
            areaTemplate.QuantumFunctions = QuantumFunctionType.None;
            areaTemplate.AutoControlShadeTemplateType = AreaTemplateType.None;
            areaTemplate.AutoControlTemperatureTemplateType = AreaTemplateType.None;

            //Update the validation check if the area is template area (not generated area)
            if (!areaTemplate.IsTemplate)
            {
                // Only templates whose IsTemplate is false trigger the change, which walks up to
                // the root area so tree-wide template validity is recomputed.
                RaisePropertyChangedRecursivelyTillRootArea("IsAreaTemplateValid");
            }
        }


        /// <summary>
        /// Removes an AreaTemplate and raises a property changed event
        /// </summary>
        /// <param name="areaTemplate">The AreaTemplate to remove</param>
        public void RemoveGeneratedAreaTemplate(AreaTemplate areaTemplate)
        {
            // Removal only runs the unassign command; unlike adding, it clears no validation data
            // and raises no IsAreaTemplateValid change.
            var unassignAreaTemplateCmd = new UnassignItemCommand(this, areaTemplate);
            unassignAreaTemplateCmd.Execute();
        }

        /// <summary>
        /// Holds the areaValidationResult for the areaItems
        /// </summary>
        public AreaValidationResult AreaValidationResult
        {
            // When no result is cached, reading this property calls PopulateAreaItems(true) before
            // returning the field, so a read can do substantial work. Code that must not trigger
            // that work, such as ValidateAreaItemType, AddGeneratedAreaTemplate and
            // ValidateAssignedTemplate, checks the field directly instead.
            get
            {
                if (this.areaValidationResult == null)
                {
                    this.PopulateAreaItems(true);
                }
                return this.areaValidationResult;
            }
        }

        #endregion

        #region TimeClockVerificationSettings

        /// <summary>
        /// Creates a new TimeClockVerificationSettings if there isn't one already and assigns it to the sensor.
        /// If there is an existing TimeClockVerificationSettings, it assigns it to the sensor.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <returns>The TimeClockVerificationSettings object</returns>
        public TimeClockVerificationSettings CreateTimeClockVerificationSettings(Sensor sensor)
        {
            // The first read of the single-child holder runs its fetch. An area keeps at most one
            // settings object: when none exists a command creates one for the sensor, otherwise
            // the existing one is assigned to the sensor, so every sensor in the area shares it.
            if (this.TimeClockVerificationSettingsSingleChild.Value == null)
            {
                new AddNewTimeClockVerificationSettingsCommand(this, sensor).Execute();
            }
            else
            {
                sensor.AssignTimeClockVerificationSettings(this.TimeClockVerificationSettingsSingleChild.Value);
            }
            // The value is read again after the command has run, so the caller receives the object
            // that the command created.
            return this.TimeClockVerificationSettingsSingleChild.Value;
        }

        /// <summary>
        /// Adds the new TimeClockVerificationSettings.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <returns>The TimeClockVerificationSettings object</returns>
        internal TimeClockVerificationSettings AddNewTimeClockVerificationSettingsInternal(Sensor sensor)
        {
            // Creates the settings through the holder's SetNew for the given sensor and returns
            // the new value.
            return this.TimeClockVerificationSettingsSingleChild.SetNew(sensor);
        }

        #endregion

        #region internal Constants and methods

        #region Display values according to current culture

        /// <summary>
        /// Only the en-US culture converts; every other culture returns the value unchanged. The
        /// division is integer division, so fractions are truncated: with a multiplier m, a stored
        /// value of 3m+1 is shown as 3, and GetValueInLuxForLight turns that 3 back into 3m, losing
        /// the remainder.
        /// </summary>
        internal static int GetValueForUIAccordingToCurrentCulture(int valueToChange)
        {
            var toReturn = valueToChange;
            if (I18NManager.CurrentCulture.Name == "en-US")
            {
                toReturn = valueToChange / DaylightingConstants.FcToLuxUnitMultiplier;
            }
            return toReturn;
        }

        /// <summary>
        /// The inverse of GetValueForUIAccordingToCurrentCulture, again only under en-US; the
        /// product is computed in int.
        /// </summary>
        internal static int GetValueInLuxForLight(int valueToChange)
        {
            var toReturn = valueToChange;
            if (I18NManager.CurrentCulture.Name == "en-US")
            {
                toReturn = valueToChange * DaylightingConstants.FcToLuxUnitMultiplier;
            }
            return toReturn;
        }

        #endregion

        #region Area Template

        /// <summary>
        /// A template held as the area's child wins over an associated template; when neither is
        /// set the result is null, which the validation methods read as no applied template.
        /// </summary>
        internal AreaTemplate AppliedAreaTemplate
        {
            get
            {
                if (this.ChildAreaTemplate != null)
                {
                    return this.ChildAreaTemplate;
                }
                if (this.AssociatedAreaTemplate != null)
                {
                    return this.AssociatedAreaTemplate;
                }
                return null;
            }

        }

        #endregion

        #endregion

        #region public delegates and methods

        /// <summary>
        /// This method is used for checking whether any area contains unused devices in sub tree recursively.
        /// Valid only for areas in NewLite.
        /// </summary>
        /// <value><c>true</c> if [is area containing unused devices]; otherwise, <c>false</c>.</value>
        public bool IsAreaContainingUnusedDevices
        {
            get
            {
                // A leaf answers from its own validation result, which the getter may populate
                // first. A non-leaf returns true at the first child that reports unused devices
                // and skips the rest, and returns false when it has no child areas at all.
                if (this.IsLeaf)
                {
                    return this.AreaValidationResult.IsContainingUnusedDevices;
                }
                else
                {
                    foreach (Area child in this.ChildAreas)
                    {
                        if (child.IsAreaContainingUnusedDevices)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// This method is used for checking whether any area missing some devices in sub tree recursively.
        /// Valid only for areas in NewLite.
        /// </summary>
        /// <value><c>true</c> if [is area missing devices]; otherwise, <c>false</c>.</value>
        public bool IsAreaMissingDevices
        {
            get
            {
                // Passes true when called on a non-leaf, so leaf results reached through the
                // recursion are read with events suppressed; a leaf read directly keeps events
                // enabled.
                return this.IsAreaMissingDevicesInternal(!this.IsLeaf);
            }
        }

        /// <summary>
        /// A delegate to handle the IsAreaMissingDevices method 
        /// when we got this call other than this method
        /// </summary>
        /// <param name="calledFromNonLeaf">called from non leaf.</param>
        /// <returns>true if Area is missing devices false other wise</returns>
        private bool IsAreaMissingDevicesInternal(bool calledFromNonLeaf)
        {
            // Walks to the leaves and returns true at the first leaf whose validation result
            // reports missing devices. The flag is passed unchanged down the whole recursion, so
            // every leaf reached from one top-level call is treated the same way.
            if (this.IsLeaf)
            {
                //Preserve the old state of the event to enable if it is old
                //If this disabling is called due to non leaf area, 
                //The event should be kept as it is, else(directly from UI) this should be called with event enabled
                bool wasSuppress = this.SuppressEvent;
                if (calledFromNonLeaf)
                {
                    this.SuppressEvent = true;
                }

                // This getter may populate the validation result, which is the work done while
                // events are suppressed.
                bool isAreaMissingDevices = this.AreaValidationResult.IsMissingDevices;

                //Restore the old state
                this.SuppressEvent = wasSuppress;

                return isAreaMissingDevices;
            }
            else
            {
                foreach (Area child in this.ChildAreas)
                {
                    if (child.IsAreaMissingDevicesInternal(calledFromNonLeaf))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is area valid.
        /// A delegate to handle the IsAreaValid property and returns true when all leaf area are valid.
        /// </summary>
        public bool IsAreaTemplateValid
        {
            get
            {
                // Logical AND over all leaves: the first invalid leaf ends the walk with false,
                // and a non-leaf with no child areas counts as valid. Reading a leaf may populate
                // its validation result.
                if (this.IsLeaf)
                {
                    return this.AreaValidationResult.IsValid;
                }
                else
                {
                    foreach (Area child in this.ChildAreas)
                    {
                        if (!child.IsAreaTemplateValid)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// This property indicates the area is containing any Graphical Sheet Asssociation(any Graphical Floor plan)
        /// Valid from Nextlite onwards
        /// </summary>
        public bool IsWarehouseArea
        {
            get
            {
                // True exactly when an associated graphical floor plan is set.
                return this.AssociatedGraphicalFloorPlan != null;
            }
        }
        #endregion

        #region TimeClockVerificationSettings

        private TimeClockVerificationSettingsSingleChild TimeClockVerificationSettingsSingleChild
        {
            // The holder is created and fetched once; later reads reuse it even when the fetch
            // found no settings, so a missing value does not cause a refetch.
            get
            {
                // Fetch lazily with delay loading support
                if (this.timeClockVerificationSettingsSingleChild == null)
                {
                    this.timeClockVerificationSettingsSingleChild =
                        new TimeClockVerificationSettingsSingleChild(this);
                    this.timeClockVerificationSettingsSingleChild.Fetch();
                }
                return this.timeClockVerificationSettingsSingleChild;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Validate whether the area items of given AreaItemType is valid with respect to DTS configurations
        /// </summary>
        /// <param name="isAdded">Check whether the call is from item being added or removed</param>
        /// <param name="areaItemTypes">Array of Area Items to be validated</param>
        public void ValidateAreaItemType(bool isAdded, params AreaItemType[] areaItemTypes)
        {
            // The public overload never suppresses the IsAreaTemplateValid change.
            this.ValidateAreaItemType(isAdded, false, areaItemTypes);
        }

        /// <summary>
        /// Validate whether the area items of given AreaItemType is valid with respect to DTS configurations
        /// </summary>
        /// <param name="isAdded">Check whether the call is from item being added or removed</param>
        /// <param name="suppressPropertyChange">Check if need to suppress the Area template validation property change if </param>
        /// <param name="areaItemTypes">Array of Area Items to be validated</param> 
        internal void ValidateAreaItemType(bool isAdded, bool suppressPropertyChange, params AreaItemType[] areaItemTypes)
        {
            // Nothing happens unless the validation result was already built (the field, not the
            // getter, is checked so no population is triggered), item types were passed, and the
            // configured product type supports area functions.
            if (this.areaValidationResult != null && areaItemTypes != null
                && GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported())
            {
                bool raisePropertyChangeEvent = false;
                bool isValidationStateChanged = false;
                List<AreaItemValidationState> validatedItemList = new List<AreaItemValidationState>();

                foreach (AreaItemType areaItemType in areaItemTypes)
                {
                    // Each requested type is expanded to its base types, and the checks below run
                    // once per base type.
                    AreaItemType[] areaItemBases = AreaItemTypeHelperMethods.GetAreaItemBaseTypes(areaItemType).ToArray();

                    foreach (AreaItemType areaItemBase in areaItemBases)
                    {
                        // The value from IsAreaItemStateValid is what the condition below tests;
                        // the getter used here cannot trigger population because the field was
                        // already checked to be non-null.
                        isValidationStateChanged = this.AreaValidationResult.IsAreaItemStateValid(areaItemType, areaItemBase);

                        if ((isAdded && !isValidationStateChanged) || 
                            (!isAdded && isValidationStateChanged) || 
                            AreaItemTypeHelperMethods.IsAreaItemTypeHavingCustomSettings(areaItemBase))
                        {
                            //If item is being added and it is in valid state OR item is removed and it is in in-valid state OR item is having custom settings
                            //In the above scenario, validation states may get changed, so need to validate again
                            //ie item is being added, it may be expected thus this state change to valid is valid
                            foreach (AreaItemValidationState validatedAreaItem in AreaItemsValidator.Instance.ValidateAreaItem(this, areaItemType))
                            {
                                this.AreaValidationResult.UpdateAreaItemValidationState(validatedAreaItem);
                                validatedItemList.Add(validatedAreaItem);
                                raisePropertyChangeEvent = true;
                            }
                        }
                        else if (!isAdded && string.IsNullOrEmpty(this.AreaValidationResult[areaItemBase].WarningMessage))
                        {
                            //If item is being removed and it is in valid state which may not change, still raise the property change event 
                            //to handle the case where when the template is applied, there occurs no change on the item validation status but still may the item count used in the template rule does change wher the template is applied
                            raisePropertyChangeEvent = true;
                        }
                    }
                }

                //If the Applied AreaTemplate exist, validate the AreaItem baseType (in case the areaItemType is passed as extended typeOrg
                if (this.AppliedAreaTemplate != null && !this.AppliedAreaTemplate.IsTemplateAutoGenerated)
                {
                    foreach (AreaItemValidationState validatedAreaItem in validatedItemList)
                    {
                        // Each base type validated above gets its message recomputed against the
                        // applied template.
                        this.AreaValidationResult.UpdateAreaItemMessage(validatedAreaItem.AreaItemBaseType, AreaItemsValidator.Instance.ValidateForTemplate(validatedAreaItem.AreaItemBaseType, this));
                    }

                    if (!suppressPropertyChange && raisePropertyChangeEvent)
                    {
                        //Raise the RaisePropertyChangedRecursivelyTillRootArea event of IsAreaTemplateValid so that the valildation property gets updated in root area (which will bein turn used to validate the Area Templates)
                        this.RaisePropertyChangedRecursivelyTillRootArea("IsAreaTemplateValid");
                    }
                }
            }
        }

        /// <summary>
        /// Validate whether the area items of given Assigned AreaTemplate type is valid with respect to new Assigned AreaTemplate validation criteria
        /// </summary>
        /// <param name="areaItemBaseType">Array of Area Items to be validated</param> 
        public void ValidateAssignedTemplateAreaItemType(AreaItemType areaItemBaseType)
        {
            //Preserve the old state of area item validation (before updting the current item type validation state)
            //Hence need to handle in the below lines first
            //Keep where to raise the event of RaiseIsAreaTemplateValidRecursively till this operation
            //---Dont Change the position of below lines         
            bool oldAreItemValidationStatus = this.IsAreaTemplateValid;

            //General steps of Validation:
            //1. Check all the DTS conditions and then Check whether the AreaItem is having a non none Validation Message 
            //2. If yes, it means the Item should be removed (assigned for Validation, But shouldnt show for UI).
            //Instead of removing the item from the List, updating the Validation Message only
            this.AreaValidationResult.UpdateAreaItemMessage(areaItemBaseType, AreaItemsValidator.Instance.ValidateForTemplate
                    (areaItemBaseType, this));          
            
            // Receives the validity captured before the update.
            RaiseIsAreaTemplateValidRecursively(oldAreItemValidationStatus);
        }

        /// <summary>
        /// Validate whether the area items of given Assigned AreaTemplate type is valid with respect to new Assigned AreaTemplate validation criteria
        /// </summary>
        public void ValidateAssignedTemplate()
        {
            //Preserve the old state of area item validation (before updting the current item type validation state)
            //Hence need to handle in the below lines first
            //Keep where to raise the event of RaiseIsAreaTemplateValidRecursively till this operation
            //---Dont Change the position of below lines         
            bool oldAreItemValidationStatus = this.IsAreaTemplateValid;

            //Proceed only when there dont exist any generated(not user assigned) Area template, which is used to validate for an area with relately
            if (this.AppliedAreaTemplate != null && this.AppliedAreaTemplate.IsTemplateAutoGenerated)
            {
                if (this.areaValidationResult != null)
                {
                    this.areaValidationResult.Clear();
                }
            }
            else
            {
                //General steps of Validation
                //1. Check all the DTS conditions and then Check whether the AreaItem is having a non none Validation Message 
                //2. If yes, it means the Item should be removed (assigned for Validation, But shouldnt show for UI).
                //Instead of removing the item from the List, updating the Validation Message only
                foreach (KeyValuePair<AreaItemType, AreaItemValidationMessage> message in AreaItemsValidator.Instance.ValidateAreaForTemplate(this))
                {
                    // Each returned pair replaces the message for its item type; entries are
                    // updated in place rather than removed.
                    this.AreaValidationResult.UpdateAreaItemMessage(message.Key, message.Value);
                }
            }

            // Receives the validity captured at the start, whichever branch ran.
            RaiseIsAreaTemplateValidRecursively(oldAreItemValidationStatus);
        }

        /// <summary>
        /// Gets the TimeClockVerificationSettings.
        /// </summary>
        /// <value>The TimeClockVerificationSettings.</value>
        public TimeClockVerificationSettings TimeClockVerificationSettings
        {
            get
            {
                // Null when the area has no settings; the first read runs the lazy fetch.
                return this.TimeClockVerificationSettingsSingleChild.Value;
            }
        }

        #endregion

        #region Hyperion Settings

        internal bool IsHyperionOverrideValid(ShadeGroup shadeGroup, SensorBase sensor)
        {
            // Depends only on the two arguments, not on any area state, and dereferences both, so
            // neither may be null.
            return shadeGroup.IsShadeGroupAssignedOnQSLink && sensor.IsShadowSensorAssignedOnQSLink;
        }

        #endregion

        #region Condition Evaluator

        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            // Only Area_OwnedScenes is handled here, and only when a scene controller exists; an
            // area without one falls through to the base implementation.
            if (propertyEnum == RuntimePropertyNumberEnum.Area_OwnedScenes && this.SceneController != null)
            {
                IList<object> anyAllValueList = new List<object>();
                foreach (Scene scene in this.SceneController.GetChildScenes())
                {
                    anyAllValueList.Add(scene);
                }
                // Wraps the scenes as an any/all operand list; a controller with no scenes yields
                // an empty list rather than falling back to the base.
                return new DomainObjectBasedConditionOperand(anyAllValueList);
            }

            return base.GetConditionOperandValue(propertyEnum, conditionType);
        }

        #endregion

        #region Alert Framework

        /// <summary>
        /// Gets read only wrapper of the configs
        /// </summary>
        public AreaAlertConfigWrapper AreaAlertConfigWrapper
        {
            get
            {
                // Created once, on first read, as a read-only wrapper. The user-wrapper methods
                // below read the field directly, so they never create it and act only when it
                // holds an EditableAreaAlertConfigWrapper.
                if (this.areaAlertWrapper == null)
                {
                    this.areaAlertWrapper = new ReadOnlyAreaAlertConfigWrapper(this);
                }

                return this.areaAlertWrapper;
            }
        }

        /// <summary>
        /// Gets the AlertConfigurationAssociation of an Alert Type assigned to the given Area
        /// </summary>
        public AreaAlertConfigurationAssociation GetAreaAlertConfigAssnFor(AlertTypes alertType)
        {            
            // Finds the first association whose parent alert configuration has the given alert
            // type; returns null when the area has none for that type.
            return this.GetAssignedAreaAlertConfigurationAssociations().FirstOrDefault(f => (f.BelridorParent as AlertConfiguration).AlertType == alertType);
        }

        /// <summary>
        /// Gets existing or creates new Area alert config for the passed in alert type
        /// </summary>        
        private AreaAlertConfigurationAssociation GetExistingOrCreateNewAACA(AlertTypes alertType)
        {
            // Returns the existing association when there is one; only otherwise is a new one
            // added through the project's alert configuration for that type, so repeated calls
            // never create duplicates.
            var areaAACA = this.GetAreaAlertConfigAssnFor(alertType);

            if (areaAACA == null)
            {
                //create it now as it doesnt exist
                areaAACA = Project.Fetch().AlertSettings.GetAlertConfigurationFor(alertType).AddNewAreaAlertConfigurationAssociation(this);
            }

            return areaAACA;
        }

        /// <summary>
        /// Adds users, frequency corresponds to it to this.Area
        /// </summary>
        /// <param name="alertType"></param>
        /// <param name="user"></param>
        /// <param name="frequency"></param>
        /// <returns></returns>
        internal AreaAlertConfigurationAssociation AddUserAreaAlertConfiguration(AlertTypes alertType, User user, UserNotificationFrequency frequency)
        {
            // Ensures the association exists before adding the user and frequency, then returns it
            // so the caller can work with it further.
            var aacAssociation = GetExistingOrCreateNewAACA(alertType);
            aacAssociation.AddUserAreaAlertConfiguration(user, frequency);
            return aacAssociation;
        }

        /// <summary>
        /// Removes user existing association to current area if any, passed in user's and current area's UACA becomes orphan, hence deletion happens.
        /// passed in user is associated to the current area with new frequency settings
        /// </summary>
        /// <param name="alertType"></param>
        /// <param name="user"></param>
        /// <param name="frequency"></param>
        /// <returns></returns>
        internal AreaAlertConfigurationAssociation ReplaceUserAreaAlertConfiguration(AlertTypes alertType, User user, UserNotificationFrequency frequency)
        {
            // Like AddUserAreaAlertConfiguration, creates the association when missing, then lets
            // it replace the user's existing frequency settings.
            var aacAssociation = GetExistingOrCreateNewAACA(alertType);
            aacAssociation.ReplaceUserAreaAlertConfiguration(user, frequency);
            return aacAssociation;
        }

        /// <summary>
        /// If passed in frequency is None, then the given user is removed from UACA assigned to Area, else it removes the item in that frequency from UACA
        /// </summary>
        /// <param name="alertType"></param>
        /// <param name="user"></param>
        /// <param name="frequency"></param>
        /// <returns></returns>
        internal AreaAlertConfigurationAssociation RemoveUserAreaAlertConfiguration(AlertTypes alertType, User user, UserNotificationFrequency frequency = UserNotificationFrequency.None)
        {
            // Unlike adding or replacing, removal never creates an association; when none exists
            // for the alert type, nothing changes and null is returned.
            var aacAssociation = GetAreaAlertConfigAssnFor(alertType);
            if(aacAssociation != null)
            {
                aacAssociation.RemoveUserAreaAlertConfiguration(user, frequency);
            }
            return aacAssociation;
        }

        /// <summary>
        /// Replaces the User Area Alert configuration of internal area to child area if there are more than one child
        /// </summary>
        /// <param name="alertType">The alert type.</param>
        /// <param name="lastSuccessfulAggregatedArea">The last successful aggregated area.</param>
        /// <returns></returns>
        internal Area AggregateAlertConfigurations(AlertTypes alertType, Area lastSuccessfulAggregatedArea)
        {
            // Example: parent P has children A, B and C. If each has an association for the type
            // and all three point to the same configuration U, U is assigned to P, unassigned from
            // A, B and C, and the check repeats at P's parent with P as the last aggregated area.
            // A child without an association, or one pointing to another configuration, stops
            // aggregation at this level.
            bool isChildAreaHaveSameUAC = true;
            UserAreaAlertConfiguration userAreaAlertConfigOfAreas = null;

            int count = 0;
            foreach (Area childArea in this.GetAreas())
            {
                var aacAssociation = childArea.GetAreaAlertConfigAssnFor(alertType);
                if (aacAssociation != null)
                {
                    // The first child with an association sets the configuration that every later
                    // child must match by reference.
                    if (count == 0)
                    {
                        userAreaAlertConfigOfAreas = aacAssociation.UserAreaAlertConfigAssignedTo;
                    }

                    count++;

                    if (aacAssociation.UserAreaAlertConfigAssignedTo != userAreaAlertConfigOfAreas)
                    {
                        //some UAC are not same
                        isChildAreaHaveSameUAC = false;
                        break;
                    }
                }
                else
                {
                    //not all Ancestors apart from 'this' area is not assigned, hence no optimization possible
                    isChildAreaHaveSameUAC = false;
                    break;
                }
            }

            // Reached only when every child area held the same configuration.
            if (isChildAreaHaveSameUAC)
            {
                //all areas have same UAC
                userAreaAlertConfigOfAreas.AssignArea(alertType, this);

                foreach (Area childArea in this.GetAreas())
                {
                    userAreaAlertConfigOfAreas.UnassignArea(alertType, childArea);
                }

                //optimize the parent of this
                if (this.BelridorParent is Area)
                {
                    // The parent receives this area as its last aggregated area, so the value
                    // returned up the chain is the highest area that took the shared
                    // configuration; if the parent fails, this area comes back.
                    lastSuccessfulAggregatedArea = (this.BelridorParent as Area).AggregateAlertConfigurations(alertType, this);
                }
                else
                {
                    // The top area of the tree returns itself once aggregation succeeds there.
                    return this;
                }
            }

            // Returned unchanged when this level could not aggregate, so the caller gets the area
            // passed in.
            return lastSuccessfulAggregatedArea;
        }

        /// <summary>
        /// Splits the User Area Alert Config.
        /// </summary>
        /// <param name="alertType">The alert type.</param>
        /// <param name="ancestorArea">The ancestor area.</param>
        /// <param name="primaryCall">if set to <c>true</c> [this is the initial call of the recursion].</param>
        /// <returns></returns>
        internal List<Area> SplitAlertConfigurations(AlertTypes alertType, Area ancestorArea, bool primaryCall)
        {
            // Example: ancestor R has children A and B, and A has children A1 and A2. Calling this
            // on A1 with primaryCall true assigns R's configuration to A2, then, one level up, to
            // B; on return A1 is assigned and R unassigned. The configuration then sits on A1, A2
            // and B but not on A or R, and the list returned is A2, B.
            var itemAddedAreas = new List<Area>();

            // The upward walk stops here once it reaches the ancestor, contributing an empty list
            // for that level.
            if (this == ancestorArea)
            {
                //this branch shouldn't be longer, but without this, if calling without parent check, stack overflow is thrown
                return itemAddedAreas;
            }

            // The ancestor must already hold an association for the alert type, because the lookup
            // result is used directly.
            var userAreaAlertConfigOfAncestor = ancestorArea.GetAreaAlertConfigAssnFor(alertType).UserAreaAlertConfigAssignedTo;

            var parentArea = this.BelridorParent as Area;

            if (parentArea != null)
            {
                foreach (Area childArea in parentArea.GetAreas())
                {
                    // Every sibling of the area on the path receives the ancestor's configuration;
                    // the area on the path itself does not.
                    if (childArea != this)
                    {
                        // every time the children of parent, other than this, is assigned to Ancestor's UAC
                        userAreaAlertConfigOfAncestor.AssignArea(alertType, childArea);
                        itemAddedAreas.Add(childArea);
                    }
                }                
            }

            // Recursion continues at the parent with primaryCall false, and the areas assigned
            // there are appended after this level's siblings.
            itemAddedAreas.AddRange(parentArea.SplitAlertConfigurations(alertType, ancestorArea, false));

            // Only the first call assigns itself and removes the configuration from the ancestor,
            // which is why intermediate areas on the path end up without it.
            if (primaryCall)
            {
                userAreaAlertConfigOfAncestor.AssignArea(alertType, this);
                userAreaAlertConfigOfAncestor.UnassignArea(alertType, ancestorArea);
            }

            return itemAddedAreas;
        }

        /// <summary>
        /// Sets the calculation parent to.
        /// </summary>
        /// <param name="ancestorArea">The ancestor area.</param>
        private void SetCalculationParentTo(Area ancestorArea, AlertTypes alertType)
        {
            // For each child area, sets that child's editable wrapper entry in CalculationParent
            // for the alert type to the ancestor's editable wrapper, then recurses into that
            // child; an area with no child areas changes nothing.
            foreach (Area childArea in this.GetAreas())
            {
                (childArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper).CalculationParent[alertType] = ancestorArea.AreaAlertConfigWrapper as EditableAreaAlertConfigWrapper;
                childArea.SetCalculationParentTo(ancestorArea, alertType);
            }
        }

        internal void UpdateAreaAlertWrappers(User user, bool add)
        {
            // Acts only for users with the QAdmin access bit and only once this area's alert
            // wrapper has been created; otherwise the call does nothing.
            if (UserHasAccessToQAdmin(user) && this.areaAlertWrapper != null)
            {
                if (add)
                {
                    this.AddAlertWrappersFor(user);                    
                }
                else
                {
                    this.RemoveAlertWrappersFor(user);
                }
            }
        }

        /// <summary>
        /// Post-order walk: every descendant is updated before this area.
        /// </summary>
        internal void UpdateAlertConfigAsPerUserAreaAccess(User user)
        {
            foreach (Area childArea in this.GetAreas())
            {
                childArea.UpdateAlertConfigAsPerUserAreaAccess(user);
            }
            this.UpdateAreaAlertConfig(user);
        }

        private void UpdateAreaAlertConfig(User user)
        {
            // Areas whose wrapper was never created are skipped. A user who can access the area is
            // marked valid for it, and any other user is marked invalid.
            if (this.areaAlertWrapper != null)
            {
                if (user.CanAccessArea(this))
                {
                    //user has accessed this area as normal member, and so he will be a valid user
                    this.MarkUserValid(user);
                }
                else if(!user.CanAccessArea(this))
                {
                    this.MarkUserInvalid(user);
                }
            }
        }

        internal void AddAlertWrappersFor(User user)
        {
            // Recursion happens inside this check, so when this area has no editable wrapper its
            // descendants are not visited even if they have wrappers. Children are updated before
            // this area's own wrapper.
            if (this.areaAlertWrapper != null && (this.areaAlertWrapper as EditableAreaAlertConfigWrapper) != null)
            {
                foreach (Area childArea in this.GetAreas())
                {
                    childArea.AddAlertWrappersFor(user);
                }
                (this.areaAlertWrapper as EditableAreaAlertConfigWrapper).AddUserWrapperFor(user);
            }
        }

        internal void RemoveAlertWrappersFor(User user)
        {
            // Same walk and order as AddAlertWrappersFor, removing the user's wrapper instead.
            if (this.areaAlertWrapper != null && (this.areaAlertWrapper as EditableAreaAlertConfigWrapper) != null)
            {
                foreach (Area childArea in this.GetAreas())
                {
                    childArea.RemoveAlertWrappersFor(user);
                }
                (this.areaAlertWrapper as EditableAreaAlertConfigWrapper).RemoveUserWrapperFor(user);
            }
        }

        private bool UserHasAccessToQAdmin(User user)
        {
            // Masks the user's access flags with QAdmin and requires every QAdmin bit to be set;
            // any other flags the user holds are ignored.
            return ((AccessType)user.AccessType & AccessType.QAdmin) == AccessType.QAdmin;
        }
        #endregion
    }
    #endregion
}
