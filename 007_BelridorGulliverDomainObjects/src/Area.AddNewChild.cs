/*
 * Creates an area's children and keeps the area's own state consistent when it gains them: new
 * sub-areas, zones, switch legs, presets, enclosures, sensors and keypads are built by type, name,
 * insert position, model or device template. Each AddNewChildInternal overload switches on the
 * requested ObjectType, delegates construction to the matching child collection or single-child
 * slot, then runs the follow-up steps for that type. Those steps include updating area-group and
 * integration-port associations, re-evaluating the license for the load type, assigning enclosure
 * processors, attaching a device template, and adding a graphical device to the default floor.
 * Hierarchy depth is tracked as a byte that each parent pushes down to its child areas, and
 * unsupported child types always end in NotSupportedException.
 */
using StringCommon = Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Reflection;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
	public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>, IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>, IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner, IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType, IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
	{
        #region My Project
        #region Methods

        /// <summary>
        /// Builds the map lazily on the first call, keyed by this area's Id and its ObjectType
        /// narrowed to ushort, and returns that same instance on every later call.
        /// </summary>
        public MyProjectItemsToDomainObjectMap GetMyProjectItemsToDomainObjectMap()
        {
            if (myProjectItemsToDomainObjectMap == null)
            {
                myProjectItemsToDomainObjectMap = new MyProjectItemsToDomainObjectMap(this.Id, (ushort)this.ObjectType);
            }
            return this.myProjectItemsToDomainObjectMap;
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Read-only view of the level that SetHierarchyLevel stores, which is always one more than
        /// the level the parent passed in.
        /// </summary>
        public override byte HierarchyLevel
		{
			get
			{
				return this.hierarchyLevel; 
			}		
		
			// no set because only the parent should be able
			// to set the hierarchy level
		}

		/// <summary>
		/// Determines if the current Area is a descendant of the supplied Area.
		/// </summary>		
		public bool IsDescendantOf(IDomainObject possibleParent)
		{
			// Only an Area can be an ancestor here, so any other domain object, including null, is
			// rejected with an exception instead of returning false.
			Area parentArea = possibleParent as Area;
            if (parentArea == null)
            {
                throw new BelridorInvalidArgumentException(StringCommon.DomainObjects_Area_IsDescendantOfArgumentMustBeArea );
            }

            // An area is not its own descendant, so passing this area itself yields false.
            if (this == parentArea)
			{
				return false;
			}

            // Checks the direct children first, so a child one level down is found without
            // recursing.
            foreach(Area ca in parentArea.ChildAreas)
            {
                if (ca.Equals(this))
                {
                    return true;
                }
            }

            // Then searches each child's subtree by calling this method with that child as the
            // possible parent, so the whole tree under possibleParent may be walked when no match
            // exists.
            foreach (Area ca in parentArea.ChildAreas)
            {
                if (IsDescendantOf(ca))
                {
                    return true;
                }
            }
			return false;
		}


		#region Non_DomainObject_Specific

		/// <summary>
		/// Sets this area's level to parentHierarchyLevel + 1 and pushes the next level down to the
		/// child collection; nothing happens, and nothing cascades, when the level is already
		/// correct. Example: a parent at level 2 gives this area 3 and its child areas 4.
		/// </summary>
		internal void SetHierarchyLevel(byte parentHierarchyLevel)
		{
            // The cast to byte wraps, so a parent at 255 would give this area level 0.
            if (hierarchyLevel != (byte)(parentHierarchyLevel + 1))
            {
                hierarchyLevel = (byte)(parentHierarchyLevel + 1);
                // Raised before the depth check below, so if the check throws, the new level has
                // already been stored and announced.
                this.RaisePropertyChangeAndMarkDirty("HierarchyLevel");

                // An area at 255 may exist only as a leaf: its children would need level 256,
                // which does not fit in a byte.
                if (ChildAreas.Count > 0 && hierarchyLevel == byte.MaxValue)
                {
                    throw new BelridorException(StringCommon.DomainObjects_Area_MaximumDeptOfAreaTreeReached);
                }

                // Hands the child level to the collection rather than to each child, so the
                // collection can apply it to its areas.
                ChildAreas.HierarchyLevel = (byte)(hierarchyLevel + 1);
            }			
		}

		/// <summary>
		/// Method to add a child. The following child types are supported:
		/// Area
		/// Zone
		/// ControlStation
		/// DaylightingRegion
		/// Preset
		/// AreaModes
		/// PartitionWall
		/// SceneController
		/// SwitchLeg
		/// ShadeSwitchLeg
        /// ProcessorSystem
        /// Door
        /// </summary>
        /// <param name="childObjectType"></param>
        /// <returns></returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
		{
			// Each case builds the child through the collection or single-child slot that owns
			// that type, and some cases run extra steps after creation. Types not listed fall to
			// the default and throw.
			switch (childObjectType)
			{
			case ObjectType.Area:
                    // Appends a new sub-area, then keeps area-group membership, integration-port
                    // associations and the template multiplier in step with it.
                    Area newArea = ChildAreas.AddNew();
                    UpdateAreaGroupAreaAssociationOnNewChildAreaAdd(newArea);

                    // if a container area created.
                    if (!IsLeaf)
                    {
                        // Integration-port area associations are removed once this area is not a
                        // leaf. IsLeaf is read after the child is added, so it already reflects
                        // the new sub-area.
                        DeleteAllIntegrationPortAreaAssociations();
                    }
                    SetMultiplierCountOfChildAreaIfParentIsTemplateArea(newArea);
                    return newArea;
                case ObjectType.Zone:
				case ObjectType.ShadeZone:
                case ObjectType.VenetianBlindZone:
					// Plain, shade and venetian zones all share AddNewShade, which receives the
					// requested type to tell them apart.
					return this.ChildZones.AddNewShade(childObjectType);
                case ObjectType.PhantomHVACZone:
                    return this.ChildZones.AddNewPhantomHVACZone(childObjectType);

                case ObjectType.HVACZone:
                    return ChildZones.AddNewHVACZone(childObjectType);

                case ObjectType.ChromaZone:
                    return ChildZones.AddNewChromaZone();

                case ObjectType.Zone30:
                    // Zone30 is the type that uses the collection's plain AddNew.
                    return this.ChildZones.AddNew();

                case ObjectType.Emitter:
                    return ChildEmitters.AddNew();

                case ObjectType.Door:
                    return this.ChildDoors.AddNewDoor();
				case ObjectType.ControlStation:
					return this.ChildControlStations.AddNew();
				case ObjectType.SwitchLeg:
                    var newSwitchLeg = this.ChildSwitchLegs.AddNew();
					// A plain switch leg runs the area's switch-leg creation hook, while shade
					// legs below re-evaluate the license instead.
					this.OnNewSwitchlegCreated(newSwitchLeg);
					return newSwitchLeg;

				case ObjectType.ShadeSwitchLeg:
				case ObjectType.VenetianBlindSwitchLeg:
					var newShadeSwitchLeg = this.ChildSwitchLegs.AddNewShade(childObjectType);
                    // CP-17981: followup- ReCalculate Profession license in case of newly created Venetian switchleg.
                    ReEvaluateLicenseForLoadType(newShadeSwitchLeg.LoadType);
                    return newShadeSwitchLeg;

                case ObjectType.DaylightingRegion:
	                return ChildDaylightingRegions.AddNew();

				case ObjectType.NightLightMode:
				case ObjectType.EmergencyMode:
					// Both area-mode kinds go to one collection, which is told which kind to
					// build.
					return ChildAreaModes.AddNew(childObjectType);

				case ObjectType.PartitionWall:
                    return this.ChildPartitionWalls.AddNew();

				case ObjectType.SceneController:
					// A scene controller lives in a single-child slot, so SetNew fills that slot
					// instead of appending to a list.
					return this.SceneControllerSingleChild.SetNew();
				
				case ObjectType.LineItem:
					return ChildLineItems.AddNew();

                case ObjectType.ProcessorSystem:
                    return this.ChildProcessorSystems.AddNew();

				case ObjectType.AreaTemplate:
					// The area template also occupies a single-child slot.
					return this.AreaTemplateSingleChild.SetNew();

				case ObjectType.SwitchLegGroup:
					return ChildSwitchLegGroups.AddNew();

                case ObjectType.HvacZoneAreaAssociation:
                    return ChildHvacZoneAreaAssociations.AddNew();

				case ObjectType.Preset:
					// Presets created through this path are always of type SharedScene.
					return this.ChildPresets.AddNew(PresetType.SharedScene);

				case ObjectType.Sequence:
                    return this.ChildSequences.AddNew(childObjectType);

                default:
					// Message is localized and names both the rejected child type and this area's
					// type.
					throw new System.NotSupportedException(stringManager.GetExceptionString(StringCommon.ExceptionStringKey_NotSupportedChildTypeForParent, 
						childObjectType.ToString(), this.ObjectType.ToString()));
			}
		}
      
        /// <summary>
        /// Appends a SharedScene preset to ChildPresets; the presetType argument is not passed on.
        /// </summary>
        public Preset AddNewPresetInternal(PresetType presetType)
        {
            return this.ChildPresets.AddNew(PresetType.SharedScene);
        }

        /// <summary>
        /// Inserts a named SharedScene preset at the given index in ChildPresets.
        /// </summary>
        public Preset AddNewPresetInternal(int index, string childName, PresetType presetType)
        {
            return this.ChildPresets.InsertNew(index, childName, PresetType.SharedScene);
        }

        /// <summary>
        /// Unlike the two overloads above, this one passes the caller's preset type through.
        /// </summary>
        public Preset AddNewPresetInternal(string childName, PresetType presetType)
        {
            return this.ChildPresets.AddNew(childName, presetType);
        }

        /// <summary>
        /// Runs only for product types that support area functions. Once this area gains its first
        /// child, its template moves down to that child; otherwise a leaf child without an applied
        /// template gets a new template that is generated immediately.
        /// </summary>
        private void UpdateTemplateAsociationOnChildAreaCreation(Area newArea)
        {
            if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported())
            {
                // kept children area this check for backward copatibility
                if (this.AssociatedAreaTemplate != null && this.ChildAreas.Count == 1)
                {
                    // fixed BUG-17656
                    if (newArea.IsLeaf && newArea.AssociatedAreaTemplate == null)
                    {
                        // A leaf child that has no template of its own receives a copy of this
                        // area's template, and its items are then populated from that copy.
                        CopyAssociatedAreaTemplateTo(newArea);
                        newArea.PopulateAreaItems(false);
                    }
                   
                    // This area stops using its template, whether or not the child took a copy.
                    this.AssociatedAreaTemplate.UnassignArea(this);
                }
                //associate the leaf Area with the default template:
                else if (newArea.IsLeaf && newArea.AppliedAreaTemplate == null)
                {
                    // Creates the template, records it as generated for the child, then generates
                    // the applied template. AddNewAreaTemplate must run first because the next two
                    // lines read the properties it fills.
                    newArea.AddNewAreaTemplate();
                    newArea.AddGeneratedAreaTemplate(newArea.AssociatedAreaTemplate);
                    
                    newArea.AppliedAreaTemplate.Generate(); 
                    return;
                }
            }
        }

        /// <summary>
		/// Method to add a child. The following child types are supported:
		/// Enclosure
		/// Sensor
		/// ControlStation
		/// </summary>
		/// <param name="childObjectType"></param>
		/// <returns></returns>
		internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, ModelInfo modelInfo)
		{
			// Model-based creation covers devices: enclosures and sensors also get a device
			// template and a graphical device on the default floor, while a keypad is built by
			// adding a gang to it.
			switch (childObjectType)
			{
                case ObjectType.Enclosure:
                    var enclosure = ChildEnclosures.AddNew(modelInfo);
                    // The enclosure's processors are assigned to this area before the template and
                    // graphics are attached.
                    AssignAllProcessorsOfEnclosure(enclosure);
                    // Has no effect when device templates are unsupported or the model cannot be
                    // drawn on the canvas; see AssignTemplate.
                    AssignTemplate(modelInfo, enclosure);
                    AddGraphicalDevice(enclosure, modelInfo);
                    Project.Fetch().UpdatePoEWarnings();
                    return enclosure;

                case ObjectType.Sensor:
                // Wired and wireless sensors share one collection and one path.
                case ObjectType.WirelessSensor:
                    var sensor = ChildSensors.AddNew(modelInfo);
                    AssignTemplate(modelInfo, sensor);
                    AddGraphicalDevice(sensor, modelInfo);
                    return sensor;

                case ObjectType.ControlStation:
                    var controlStation = ChildControlStations.AddNew();
                    // The control station is created empty, and the model is applied by adding a
                    // ControlStationGang child to it.
                    controlStation.AddNewChildInternal(ObjectType.ControlStationGang, modelInfo);
                    return controlStation;

				default:
					throw new System.NotSupportedException(stringManager.GetExceptionString(StringCommon.ExceptionStringKey_NotSupportedChildTypeForParent,
				 childObjectType.ToString(), this.ObjectType.ToString()));
			}
		}

        /// <summary>
        /// Same creation as above but with no device template assigned. In this overload an
        /// enclosure gets its processors but no graphical device, and a control station takes the
        /// model directly.
        /// </summary>
        internal DomainObjectBase AddNewChildInternalWithoutAssigningTemplate(ObjectType childObjectType, ModelInfo modelInfo)
        {
            switch (childObjectType)
            {
                case ObjectType.ControlStation:
                    return ChildControlStations.AddNew(modelInfo);

                case ObjectType.Enclosure:
                    var enclosure = ChildEnclosures.AddNew(modelInfo);
                    AssignAllProcessorsOfEnclosure(enclosure);
                    return enclosure;
                default:
                    // Unlike the other overloads, this throws a NotSupportedException with no
                    // localized message.
                    throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Inserts an enclosure at the given position, assigns its processors and adds its
        /// graphical device, but assigns no template. Only enclosures are accepted.
        /// </summary>
        internal DomainObjectBase AddNewChildInternalWithoutAssigningTemplate(ObjectType childObjectType, int index, ModelInfo modelInfo)
        {
            switch (childObjectType)
            {
             
                case ObjectType.Enclosure:
                    var enclosure = ChildEnclosures.InsertNew(index, modelInfo);
                    AssignAllProcessorsOfEnclosure(enclosure);
                    AddGraphicalDevice(enclosure, modelInfo);
                    return enclosure;
                default:
                    throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Name-based variant of the enclosure-only path above, which also adds the graphical
        /// device but no template.
        /// </summary>
        internal DomainObjectBase AddNewChildInternalWithoutAssigningTemplate(ObjectType childObjectType, string name, ModelInfo modelInfo)
        {
            switch (childObjectType)
            {              

                case ObjectType.Enclosure:
                    var enclosure = ChildEnclosures.AddNew(name, modelInfo);
                    AssignAllProcessorsOfEnclosure(enclosure);
                    AddGraphicalDevice(enclosure, modelInfo);
                    return enclosure;
                default:
                    throw new NotSupportedException();
            }
        }

        internal ProjectDomainObjectBase AddNewChildInternal(ObjectType childObjectType, DeviceTemplateReadOnly template)
        {
            // Passes null for the graphical object, so the chosen case adds a fresh graphical
            // device.
            return AddNewChildInternal(childObjectType, template, null);
        }

        /// <summary>
        /// Template-driven creation. When graphicalObject is given it is attached to the new
        /// device; otherwise a new graphical device is placed on the default floor. Either way the
        /// device is registered as a user of the template.
        /// </summary>
        internal ProjectDomainObjectBase AddNewChildInternal(ObjectType childObjectType, DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
        {
            switch(childObjectType)
            {
                case ObjectType.Enclosure:
                    // The enclosure's model comes from the template, not from a caller-supplied
                    // ModelInfo.
                    var enclosure = ChildEnclosures.AddNew(template.ModelInfo);
                    AssignAllProcessorsOfEnclosure(enclosure);
                    // Applies the template's power-supply choice before the enclosure is
                    // registered as a template user.
                    this.ConfigureDeviceAccordingToTemplate(enclosure, template);
                    if (graphicalObject != null)
                    {
                        enclosure.AssignGraphicalObject(graphicalObject);
                    }
                    template.AssignTemplateUser(enclosure);
                    // Recalculates the enclosure's contained components from the template after it
                    // is registered.
                    enclosure.RecalculateContainedComponentsinQSPanel(template);
                    if (graphicalObject == null)
                    {
                        AddGraphicalDevice(enclosure, template.ModelInfo);
                    }
                    // Every enclosure path that consults the template refreshes the project-wide
                    // PoE warnings before returning.
                    Project.Fetch().UpdatePoEWarnings();
                    return enclosure;

                case ObjectType.Sensor:
                case ObjectType.WirelessSensor:
                    var sensor = ChildSensors.AddNew(template.ModelInfo);
                    if (graphicalObject != null)
                    {
                        sensor.AssignGraphicalObject(graphicalObject);
                    }
                    template.AssignTemplateUser(sensor);
                    if (graphicalObject == null)
                    {
                        AddGraphicalDevice(sensor, template.ModelInfo);
                    }
                    return sensor;

                case ObjectType.ControlStation:
                    // Control stations handle the template and the optional graphical object
                    // inside their own collection.
                    return ChildControlStations.AddNew(template, graphicalObject);

                default:
                    throw new System.NotSupportedException(stringManager.GetExceptionString(StringCommon.ExceptionStringKey_NotSupportedChildTypeForParent,
                 childObjectType.ToString(), this.ObjectType.ToString()));
            }
        }


        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name, DeviceTemplateReadOnly template)
        {
            // Passes null for the graphical object, so a new graphical device is created for
            // enclosures and sensors.
            return AddNewChildInternal(childObjectType, name, template, null);
        }

        /// <summary>
        /// Named counterpart of the template overload above, with the same steps in the same order;
        /// the name is given to the collection when the child is created.
        /// </summary>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name, DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
        {
            switch (childObjectType)
            {
                case ObjectType.Enclosure:
                    var enclosure = ChildEnclosures.AddNew(name, template.ModelInfo); AssignAllProcessorsOfEnclosure(enclosure);
                    this.ConfigureDeviceAccordingToTemplate(enclosure, template);
                    if (graphicalObject != null)
                    {
                        enclosure.AssignGraphicalObject(graphicalObject);
                    }
                    template.AssignTemplateUser(enclosure);
                    enclosure.RecalculateContainedComponentsinQSPanel(template);
                    if (graphicalObject == null)
                    {
                        AddGraphicalDevice(enclosure, template.ModelInfo);
                    }
                    Project.Fetch().UpdatePoEWarnings();
                    return enclosure;

                case ObjectType.Sensor:
                case ObjectType.WirelessSensor:
                    var sensor = ChildSensors.AddNew(name, template.ModelInfo);
                    if (graphicalObject != null)
                    {
                        sensor.AssignGraphicalObject(graphicalObject);
                    }
                    template.AssignTemplateUser(sensor);
                    if (graphicalObject == null)
                    {
                        AddGraphicalDevice(sensor, template.ModelInfo);
                    }
                    return sensor;

                case ObjectType.ControlStation:
                    return ChildControlStations.AddNew(name, template, graphicalObject);

                default:
                    throw new System.NotSupportedException(stringManager.GetExceptionString(StringCommon.ExceptionStringKey_NotSupportedChildTypeForParent,
                 childObjectType.ToString(), this.ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Copies the template's power-supply model onto the first device of the enclosure. Nothing
        /// changes when the enclosure has no devices or the template sets no PowerSupplyModelInfo.
        /// </summary>
        private void ConfigureDeviceAccordingToTemplate(Enclosure enclosure, DeviceTemplateReadOnly template)
        {
            if (enclosure.ObservableEnclosureDevices.Count > 0)
            {                 
				var value = template.GetProperty<ModelInfo>(Parameter.PowerSupplyModelInfo);
				if (value is not null)
                {
                    AvailableOption availableOption = null;                    
                    // For the modular enclosure type the first existing available option is
                    // overwritten. First() throws if that device has no options.
                    if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.OSRAModular)
                    {
                        availableOption = enclosure.ObservableEnclosureDevices[0].ObservableAvailableOptions.First();
                        availableOption.AvailableOptionalModelInfo = value;
                    }
                    else
                    {
                        // Other enclosure types get a new available option that carries the
                        // template's model.
                        availableOption = enclosure.ObservableEnclosureDevices[0].AddNewAvailableOption(value);
                    }
                    // IsAuto is set to false on whichever option was used, whether it was
                    // overwritten or newly added.
                    availableOption.IsAuto = false;
                }                
            }
        }

		/// <summary>
		/// Method to add a child. The following child types are supported:
		/// Area
		/// Zone
		/// ControlStation
		/// DaylightingRegion
		/// Preset
		/// AreaModes
		/// PartitionWall
		/// 
		/// Pass name to the newly created object in ctor.
		/// </summary>
		/// <param name="childObjectType"></param>
		/// <returns></returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
		{
			// Name-based counterpart of the type-only switch. In this overload a new sub-area does
			// not pass through SetMultiplierCountOfChildAreaIfParentIsTemplateArea, and the scene
			// controller and area template are created with Create and assigned to their
			// properties instead of through SetNew.
			switch (childObjectType)
			{
				case ObjectType.Area:
                    // The name is handed to the collection, which uses it for the new sub-area.
                    Area newArea = ChildAreas.AddNew(name);
                    UpdateAreaGroupAreaAssociationOnNewChildAreaAdd(newArea);

                    // if a container area created.
                    if (!IsLeaf)
                    {
                        // As in the unnamed overload, integration-port associations go once this
                        // area has become a container.
                        DeleteAllIntegrationPortAreaAssociations();
                    }
					return newArea;

				case ObjectType.Zone:
				case ObjectType.ShadeZone:
                case ObjectType.VenetianBlindZone:
					return this.ChildZones.AddNewShade(childObjectType, name);
                case ObjectType.PhantomHVACZone:
                    return this.ChildZones.AddNewPhantomHVACZone(childObjectType, name);
                case ObjectType.HVACZone:
                    return this.ChildZones.AddNewHVACZone(childObjectType, name);

                case ObjectType.ChromaZone:
                    return this.ChildZones.AddNewChromaZone(name);

				case ObjectType.Zone30:
                    return this.ChildZones.AddNew(name);

				case ObjectType.SceneController:
					// Create receives this area as the owner, and the result replaces whatever
					// scene controller was assigned before.
					this.SceneController = SceneController.Create(name, this);
					return this.SceneController;
				
                case ObjectType.ControlStation:
                    return this.ChildControlStations.AddNew(name);

				case ObjectType.SwitchLeg:
                    // Plain switch legs run the creation hook, and shade legs re-evaluate the
                    // license for their load type.
                    var newSwitchLeg = this.ChildSwitchLegs.AddNew(name);
					this.OnNewSwitchlegCreated(newSwitchLeg);
                    return newSwitchLeg;

				case ObjectType.ShadeSwitchLeg:
				case ObjectType.VenetianBlindSwitchLeg:
					var newShadeSwitchLeg = this.ChildSwitchLegs.AddNewShade(childObjectType, name);
                    // CP-17981: followup- ReCalculate Profession license in case of newly created Venetian switchleg.
                    ReEvaluateLicenseForLoadType(newShadeSwitchLeg.LoadType);
                    return newShadeSwitchLeg;

				case ObjectType.DaylightingRegion:
                    return this.ChildDaylightingRegions.AddNew(name);

				case ObjectType.NightLightMode:
				case ObjectType.EmergencyMode:
					// The name is not used for area modes; only the kind is passed on.
					return ChildAreaModes.AddNew(childObjectType);

				case ObjectType.PartitionWall:
					return this.ChildPartitionWalls.AddNew(name);

				case ObjectType.LineItem:
					return ChildLineItems.AddNew(name);

				case ObjectType.ProcessorSystem:
					return ChildProcessorSystems.AddNew(name);

				case ObjectType.AreaTemplate:
					// Replaces the current child area template with a new one that has this area
					// as its owner.
					this.ChildAreaTemplate = AreaTemplate.Create(name, this);
					return this.ChildAreaTemplate;

				case ObjectType.SwitchLegGroup:
					return ChildSwitchLegGroups.AddNew(name);

				case ObjectType.Sequence:
					return this.ChildSequences.AddNew(name, childObjectType);

				case ObjectType.Preset:
					// Named presets created here are always SharedScene.
					return this.ChildPresets.AddNew(name, PresetType.SharedScene);

                case ObjectType.Emitter:
                    return this.ChildEmitters.AddNew(name);

				default:
					throw new System.NotSupportedException(stringManager.GetExceptionString(StringCommon.ExceptionStringKey_NotSupportedChildTypeForParent,
						childObjectType.ToString(), this.ObjectType.ToString()));
			}
		}

		/// <summary>
		/// Method to add a child. The following child types are supported:
		/// Enclosure
		/// Sensor
		/// Pass name and ModelInfo to the newly created child object in ctor.
		/// </summary>
		/// <param name="childObjectType"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name, ModelInfo modelInfo)
		{
			// Name-and-model creation for devices only; an enclosure also refreshes PoE warnings,
			// while a sensor does not.
			switch (childObjectType)
			{
                case ObjectType.Enclosure:
                    // The order is: create, assign processors, assign the template, add the
                    // graphical device, then refresh PoE warnings.
                    var enclosure = ChildEnclosures.AddNew(name, modelInfo);
                    AssignAllProcessorsOfEnclosure(enclosure);
                    AssignTemplate(modelInfo, enclosure);
                    AddGraphicalDevice(enclosure, modelInfo);
                    Project.Fetch().UpdatePoEWarnings();
                    return enclosure;

                case ObjectType.Sensor:
                case ObjectType.WirelessSensor:
                    var sensor = ChildSensors.AddNew(name, modelInfo);
                    AssignTemplate(modelInfo, sensor);
                    AddGraphicalDevice(sensor, modelInfo);
                    return sensor;

				default:
					throw new System.NotSupportedException(stringManager.GetExceptionString(StringCommon.ExceptionStringKey_NotSupportedChildTypeForParent,
				 childObjectType.ToString(), this.ObjectType.ToString()));
			}
		}


		/// <summary>
		/// Method to add a child. The following child types are supported:
		/// Area
		/// Zone
		/// ControlStation
		/// DaylightingRegion
		/// Preset
		/// PartitionWall
		/// SwitchLeg
		/// ShadeSwitchLeg
        /// ProcessorSystem
        ///
        /// Pass index to the newly created object in ctor. New child object will be created
		/// at the specified index.
		/// </summary>
		/// <param name="childObjectType"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
		{
			// Index-based counterpart: each child is inserted at the given index in its
			// collection. Only sub-areas run the association and multiplier steps, and switch legs
			// of every kind re-evaluate the license.
			switch (childObjectType)
			{
				case ObjectType.Area:     
                    // The new sub-area sits at the given index among its siblings, and the
                    // follow-up steps match those of the unnamed append path.
                    Area newArea = ChildAreas.InsertNew(index);
                    UpdateAreaGroupAreaAssociationOnNewChildAreaAdd(newArea);

                    // if a container area created.
                    if (!IsLeaf)
                    {
                        DeleteAllIntegrationPortAreaAssociations();
                    }
                    SetMultiplierCountOfChildAreaIfParentIsTemplateArea(newArea);
                    return newArea;

				case ObjectType.Zone:
				case ObjectType.ShadeZone:
				case ObjectType.VenetianBlindZone:
                    return this.ChildZones.InsertNewShade(childObjectType, index);
                case ObjectType.PhantomHVACZone:
                    return this.ChildZones.InsertNewPhantomHVACZone(childObjectType, index);

                case ObjectType.HVACZone:
                    return this.ChildZones.InsertNewHVACZone(childObjectType, index);

                case ObjectType.ChromaZone:
                    return this.ChildZones.InsertNewChromaZone(index);

                case ObjectType.Zone30:
					return this.ChildZones.InsertNew(index);

				case ObjectType.ControlStation:
					return this.ChildControlStations.InsertNew(index);

				case ObjectType.SwitchLeg:
                    // Here a plain switch leg re-evaluates the license for its load type instead
                    // of running the switch-leg creation hook used by the other overloads.
                    var insertedSwitchLeg = this.ChildSwitchLegs.InsertNew(index);
                    //CP-17981: ReEvaluate license on adding new leaf
                    ReEvaluateLicenseForLoadType(insertedSwitchLeg.LoadType);
                    return insertedSwitchLeg;

				case ObjectType.ShadeSwitchLeg:
				case ObjectType.VenetianBlindSwitchLeg:
					var insertedShadeSwitchLeg = this.ChildSwitchLegs.InsertNewShade(childObjectType, index);
                    //CP-17981: ReEvaluate license on adding new leaf
                    ReEvaluateLicenseForLoadType(insertedShadeSwitchLeg.LoadType);
                    return insertedShadeSwitchLeg;

				case ObjectType.DaylightingRegion:
					return this.ChildDaylightingRegions.InsertNew(index);

				case ObjectType.PartitionWall:
					return this.childPartitionWalls.InsertNew(index);

				case ObjectType.LineItem:
					return ChildLineItems.InsertNew(index);

				case ObjectType.ProcessorSystem:
					return ChildProcessorSystems.InsertNew(index);

				case ObjectType.SwitchLegGroup:
					return ChildSwitchLegGroups.InsertNew(index);

				case ObjectType.Sequence:
					return this.ChildSequences.InsertNew(index, childObjectType);

				case ObjectType.Preset:
					// Inserted presets are always SharedScene.
					return this.ChildPresets.InsertNew(index, PresetType.SharedScene);

				default:
					throw new System.NotSupportedException(stringManager.GetExceptionString(StringCommon.ExceptionStringKey_NotSupportedChildTypeForParent,
						childObjectType.ToString(), this.ObjectType.ToString()));
			}
		}

		/// <summary>
		/// Method to add a child. The following child types are supported:
		/// Enclcosure
		/// Sensor
		/// ControlStation
		/// 
		/// Pass name and ModelInfo to the newly created child object in ctor. New child object 
		/// will be created at the specified index.
		/// </summary>
		/// <param name="childObjectType"></param>
		/// <param name="index"></param>
		/// <returns></returns>
       internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, ModelInfo modelInfo)
		{
			// Inserts the device at the given index. Enclosures and sensors get a template and a
			// graphical device, enclosures also refresh PoE warnings, and control stations take
			// the model directly.
			switch (childObjectType)
			{
                case ObjectType.Enclosure:
                    var enclosure = ChildEnclosures.InsertNew(index, modelInfo);
                    AssignAllProcessorsOfEnclosure(enclosure);
                    AssignTemplate(modelInfo, enclosure);
                    AddGraphicalDevice(enclosure, modelInfo);
                    Project.Fetch().UpdatePoEWarnings();
                    return enclosure;

                case ObjectType.Sensor:
                case ObjectType.WirelessSensor:
                    var sensor = ChildSensors.InsertNew(index, modelInfo);
                    AssignTemplate(modelInfo, sensor);
                    AddGraphicalDevice(sensor, modelInfo);
                    return sensor;

                case ObjectType.ControlStation:
                    return ChildControlStations.InsertNew(index, modelInfo);

				default:
					throw new System.NotSupportedException(stringManager.GetExceptionString(StringCommon.ExceptionStringKey_NotSupportedChildTypeForParent,
				 childObjectType.ToString(), this.ObjectType.ToString()));
			}
		}

        /// <summary>
        /// Public entry point that forwards to AssignTemplate, so the same support, null and canvas
        /// checks apply.
        /// </summary>
        public void AssignTemplateForNullAssociateTemplate(ModelInfo modelInfo, IDeviceTemplateUser templateUser)
        {
            this.AssignTemplate(modelInfo, templateUser);
        }

        /// <summary>
        /// Attaches the factory's device template for the model to the given user. This is skipped
        /// when device templates are unsupported for the product, the model is null, or the model
        /// cannot be rendered on the canvas.
        /// </summary>
        internal void AssignTemplate(ModelInfo modelInfo, IDeviceTemplateUser templateUser)
        {
            if (GulliverConfiguration.Instance.ProductType.IsDeviceTemplateSupported() && modelInfo != null && modelInfo.CanRenderOnCanvas())
            {
                // A device counts as WAND when either its enclosure type or its control station
                // device type is WAND; each part is guarded against a missing info object.
                bool isWandDevice = (modelInfo.EnclosureInfo != null && modelInfo.EnclosureInfo.EnclosureType == EnclosureType.WAND)
                || (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.WAND);
                // The factory is asked with the model and the WAND flag, and the returned template
                // registers the device as a user.
                var template = DeviceTemplateFactory.Instance.GetTemplate(modelInfo,isWandDevice);
                template.AssignTemplateUser(templateUser);
            }
        }

        /// <summary>
        /// Adds a graphical object for the fixture assignment. If the parent switch leg belongs to
        /// a group that is already drawn, the fixture goes on that group's floor at a copy of its
        /// position; otherwise it goes on this area's default floor.
        /// </summary>
        internal void AddGraphicalFixtureAssignment(FixtureAssignment fixtureAssignment)
        {
            // A parent that is not a SwitchLeg gives null here, and the null-conditional then
            // leaves switchLegGroup null, so the default-floor branch is taken.
            var switchLeg = fixtureAssignment.BelridorParent as SwitchLeg;
            // Picks the first associated group that has a graphical object assigned; groups that
            // are not drawn are skipped.
            var switchLegGroup = switchLeg?.GetAssociatedSwitchLegGroups()
                .FirstOrDefault(swlg => swlg.GetAssignedGraphicalObject() != null);
            // The floor is chosen from the group's graphical object when there is one, and from
            // this area's DefaultParentFloor when there is not.
            var graphicalFixture = (GraphicalFixtureAssignment)(switchLegGroup != null ? switchLegGroup.GetAssignedGraphicalObject().DefaultParentFloor : DefaultParentFloor)
                .AddNewGraphicalObject(GraphicalItemType.FixtureAssignment, fixtureAssignment);

            if (switchLegGroup != null)
            {
                // Gives the fixture a clone of the group's drawing data, so later edits to the
                // fixture's shape do not change the group's shape.
                graphicalFixture.SetProperty("DrawingData", ((IShapeData)((GraphicalSwitchLegGroup)switchLegGroup.GetAssignedGraphicalObject()).GetDrawingData()).Clone());
                // With the copied point data in place, the connection information is set or added
                // for it, and then the reference text is repositioned from that data.
                GraphicalDeviceConnectionDataManager.Instance.SetOrAddFirstConnectionInfoData(graphicalFixture.DrawingData as SinglePointData, true);
                graphicalFixture.UpdateReferenceTextDrawingData(null);
            }
        }

        #endregion //Non_DomainObject_Specific

        #endregion
	}
}
