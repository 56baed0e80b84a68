/*
 * Collects and queries everything under an area in the lighting model. Private helpers walk
 * GetAreas() depth-first and fill one shared collection, which the public Get* methods return
 * read-only. Leaf-based checks such as HasOccupancySensor answer for each leaf area and let parent
 * areas combine the answers of their leaves. The ordering methods turn control station devices and
 * faceplates into model-number lists, with one entry for each ordered kit or plate. Template
 * assignment, daylighting set-point syncing, component numbering against the communications master
 * processor and the occupancy control type finish the class. CalculateComponentNumber and
 * CalculateOccupancyControlType also write their result back to fields, so calling them changes
 * stored state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// This class represents an Area.
	/// An Area is defined as the largest geographical area that shares a single communications bus.
	/// Areas can also exist as logical areas that do not share a communications bus, in which case
	/// an area is marked as a root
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
		IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable,
		IInstanceDataProvider<AreaInstanceData>
	{
		/// <summary>
		/// Method to get all the sensor from the area
		/// </summary>
		/// <returns></returns>
		public ReadOnlyCollection<Sensor> GetAllSensorsInArea()
		{
			// Four sources feed one list: the sensors of this area and every descendant area, the
			// sensors on every control station device in the subtree, each enclosure device's
			// single sensor when present, and the children of this area's own sensor groups. A
			// sensor reachable by more than one route is added once per route, since nothing
			// removes repeats.
			Collection<Sensor> sensors = new Collection<Sensor>();
			GetSensors(this, sensors);

			foreach (ControlStationDevice device in GetAllControlStationDevices())
			{
				foreach (Sensor sensor in device.ObservableSensors)
				{
					sensors.Add(sensor);
				}
			}

			// Enclosure devices expose a single Sensor property, which is null when the enclosure
			// device has none, so those devices add nothing.
			foreach (EnclosureDevice enclosureDevice in GetAllEnclosureDevices())
			{
				if (enclosureDevice.Sensor != null)
				{
					sensors.Add(enclosureDevice.Sensor);
				}
			}

			// GetSensorGroups only looks at this area's direct ChildSensors, so sensor groups in
			// descendant areas do not contribute here.
			foreach (SensorGroup sensorGroup in GetSensorGroups())
			{
				sensorGroup.GetChildSensors().ToList().ForEach(sen => sensors.Add(sen));
			}
			return new ReadOnlyCollection<Sensor>(sensors);
		}

        /// <summary>
        /// Method to get all the occupancy/vacancy sensors from the area
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<Sensor> GetAllOccVaccSensors()
        {
            // The list is built from GetAllSensors rather than GetAllSensorsInArea. Null entries
            // are skipped before the type check, so IsOccVacSensor is never reached through a null
            // sensor.
            Collection<Sensor> sensors = new Collection<Sensor>();
            foreach (var sensor in GetAllSensors())
            {
                if (sensor != null && sensor.SensorTypes.IsOccVacSensor())
                {
                    sensors.Add(sensor);
                }
            }
            return new ReadOnlyCollection<Sensor>(sensors);
        }

        /// <summary>
        /// Method to get sensor bases from the area
        /// </summary>
        /// <returns>returns sensor bases</returns>
        public ReadOnlyCollection<SensorBase> GetAllSensorBases(bool includeDeviceSensors = true)
        {
            // Sensor bases from the whole subtree come first. With includeDeviceSensors, each
            // control station device then adds its single Sensor property, not its
            // ObservableSensors list, and devices without one add nothing.
            Collection<SensorBase> sensorBases = new Collection<SensorBase>();
            GetSensorBase(this, sensorBases);
            if (includeDeviceSensors)
            {
                foreach (ControlStationDevice device in GetAllControlStationDevices())
                {
                    Sensor sensor = device.Sensor;
                    if (sensor != null)
                    {
                        sensorBases.Add(sensor);
                    }
                }
            }
            return new ReadOnlyCollection<SensorBase>(sensorBases);
        }

        /// <summary>
        /// Method to get sensor groups from the area
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<SensorGroup> GetSensorGroups()
        {
            // Only this area's direct ChildSensors are scanned. Entries whose ObjectType is
            // SensorGroup are cast, all other sensor bases are ignored, and an empty list is
            // returned when none match.
            List<SensorGroup> sensorGroups = new List<SensorGroup>();
            foreach (SensorBase sensorBase in ChildSensors.GetContents())
            {
                if (sensorBase.ObjectType == ObjectType.SensorGroup)
                    sensorGroups.Add((SensorGroup)sensorBase);
            }
            return sensorGroups.AsReadOnly();
        }

		/// <summary>
		/// Recursively gets all Sensors in the area and all of its children
		/// </summary>
		/// <param name="area">Area from which sensors have to be retrieved</param>
		/// <param name="sensors">Collection of sensors that needs to be populated</param>
		private void GetSensors(Area area, Collection<Sensor> sensors)
		{
			// Child areas are visited before this area's own sensors are added, so the result
			// lists the deepest areas' sensors first and this area's own sensors last.
			foreach (Area childArea in area.GetAreas())
			{
				GetSensors(childArea, sensors);
			}

			foreach (Sensor sensor in area.GetSensors())
			{
				sensors.Add(sensor);
			}
		}

        /// <summary>
        /// Recursively gets all SensorBases in the area and all of its children
        /// </summary>
        /// <param name="area">Area from which sensors have to be retrieved</param>
        /// <param name="sensorBases">Collection of SensorBases that needs to be populated</param>
        private void GetSensorBase(Area area, Collection<SensorBase> sensorBases)
        {
            // Uses the same child-first order as GetSensors but gathers SensorBase items, which
            // can include sensor groups as well as plain sensors.
            foreach (Area childArea in area.GetAreas())
            {
                GetSensorBase(childArea, sensorBases);
            }

            foreach (SensorBase sensorBase in area.GetSensorBase())
            {
                sensorBases.Add(sensorBase);
            }
        }


		/// <summary>
		/// Method to get all the processors from the area
		/// </summary>
		/// <returns></returns>
		public ReadOnlyCollection<Processor> GetAllProcessors()
		{
			// Processors are reached only through enclosures, across the whole subtree, by the
			// private GetProcessors helper.
			Collection<Processor> processors = new Collection<Processor>();
			GetProcessors(this, processors);
			return new ReadOnlyCollection<Processor>(processors);
		}

		/// <summary>
		/// Method to get all the leaf areas that are in area and return it in list
		/// </summary>
		/// <param name="includeSelf">true/false</param>
		/// <returns>List</returns>
		public List<Area> GetAllLeafAreas(bool includeSelf = false)
		{
			// includeSelf matters only when this area is itself a leaf, and then the result is
			// just this area. Otherwise descendants are walked depth-first in child order.
			// Example: a root holding floor F (rooms A and B) followed by a direct leaf C gives A,
			// B, C.
			List<Area> areas = new List<Area>();
			if (includeSelf && IsLeaf)
			{
				areas.Add(this);
			}
			else
			{
				foreach (Area area in this.GetAreas())
				{
					if (area.IsLeaf)
					{
						areas.Add(area);
					}
					else
					{
						areas.AddRange(area.GetAllLeafAreas());
					}
				}
			}
			return areas;
		}

		/// <summary>
		/// Method to get all the areas under area
		/// </summary>
		/// <param name="includeSelf">true/false</param>
		/// <returns></returns>
		public List<Area> GetAllChildAreas(bool includeSelf = false)
		{
			// Pre-order walk: each child is added before its own descendants, and recursion is
			// skipped for leaves. Example: floor F holding rooms R1 and R2 gives F, R1, R2, and
			// with includeSelf the calling area heads the list.
			List<Area> areas = new List<Area>();
			if (includeSelf)
			{
				areas.Add(this);
			}
			foreach (Area area in this.GetAreas())
			{
				areas.Add(area);
				if (!area.IsLeaf)
				{
					areas.AddRange(area.GetAllChildAreas());
				}
			}
			return areas;
		}

		/// <summary>
		/// Method to get all the areas that are templates and all the areas(those areas that are not
		/// associated with a template) that are not templated
		/// </summary>
		/// <returns></returns>
		public List<Area> GetAllTemplatesAndNonTemplatedAreas()
		{
			// Only leaf areas are considered. An area is dropped only when it is an instance area,
			// so template areas and untemplated areas both remain.
			return this.GetAllLeafAreas().Where(area => !area.IsInstanceArea).ToList();
		}

		/// <summary>
		/// Method to get all the Areas that are instances and all the areas (those that are not associated with
		/// a template) that are not templated
		/// </summary>
		/// <returns></returns>
		public List<Area> GetAllInstanceAndNonTemplatedAreas()
		{
			// Mirrors the previous filter: template areas are dropped, while instance areas and
			// untemplated leaf areas remain.
			return this.GetAllLeafAreas().Where(area => !area.IsTemplateArea).ToList();
		}

		/// <summary>
		/// Method to get all the child floor areas
		/// </summary>
		/// <returns></returns>
		public IEnumerable<Area> GetAllChildFloorAreas()
		{
			// The child list is built as soon as this is called, but the IsSheet filter runs each
			// time the returned sequence is enumerated.
			return GetAllChildAreas().Where(area => area.IsSheet());
		}

		/// <summary>
		/// Method to check if there non leaf area without floor exists in the tree under an unnamed floor which is the child of unnamed root
		/// </summary>
		public bool IsNonLeafAreaWithoutFloor()
		{
			// Only non-leaf areas that are not sheets can yield true; leaf areas and sheet areas
			// always return false.
			bool result = false;

			if (!IsLeaf && !IsSheet())
			{
				// When the parent is a root, product types that support canvas advanced features
				// stop here with false. For other product types, the area's great-grandparent must
				// be a root Area, otherwise the answer is false.
				if (((Area)this.BelridorParent).IsRoot)
				{
					if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
					{
						return false;
					}

					// Get the root of the root
					Area rootOfRoot = BelridorParent.BelridorParent.BelridorParent as Area;

					if (rootOfRoot is null || !rootOfRoot.IsRoot)
					{
						return false;
					}
				}

				// True when any child is a leaf that is not a sheet, or any child passes this same
				// check recursively. Example: a non-floor area holding one plain room returns
				// true, while one holding only floors returns false.
				result = GetAreas().Any(area => (area.IsLeaf && !area.IsSheet()) || area.IsNonLeafAreaWithoutFloor());
			}
			return result;
		}

        /// <summary>
        /// To get all the non leaf area under the area
        /// </summary>
        /// <returns>returns list of non leaf areas</returns>
        public List<Area> GetAllNonLeafAreas()
        {
            // This area itself is never included. Each non-leaf child is added ahead of its own
            // non-leaf descendants, and leaf children are skipped.
            List<Area> childNonLeafAreas = new List<Area>();

            foreach(Area child in this.GetAreas())
            {
                if(!child.IsLeaf)
                {
                    childNonLeafAreas.Add(child);
                    childNonLeafAreas.AddRange(child.GetAllNonLeafAreas());
                }
            }
            return childNonLeafAreas;
        }

		/// <summary>
		/// To check whether a shadegroup exists for any given area.
		/// </summary>
		/// <returns>return true if shadegroup exists or </returns>
		public bool HasShadeGroups()
		{
			// GetAllChildAreas already returns areas at every depth, so the leaf test alone
			// reaches every leaf in the subtree. The result is true as soon as one leaf has a
			// shade group affected by Hyperion.
			List<Area> leafareas = GetAllChildAreas();
			foreach (Area childarea in leafareas)
			{
				if (childarea.IsLeaf == true)
				{
					if (childarea.GetShadeGroups().Any(shade => shade.IsAffectedbyHyperion))
						return true;
				}
				else
					childarea.HasShadeGroups();
			}
			return false;
		}

		/// <summary>
		/// To check whether a shadegroup with sensor exists for any given area.
		/// </summary>
		/// <returns>return true if shadegroup with sensor exists </returns>
		public bool HasShadeGroupsWithAssociatedSensor()
		{
			// Same walk as HasShadeGroups, with the extra requirement that the Hyperion-affected
			// shade group has at least one shade group sensor association.
			List<Area> leafareas = new List<Area>();
			leafareas = GetAllChildAreas();
			foreach (Area childarea in leafareas)
			{
				if (childarea.IsLeaf == true)
				{
					{
						if (childarea.GetShadeGroups().Any(s => s.IsAffectedbyHyperion && s.ObservableChildShadeGroupSensorAssociations.Count > 0))
						return true;
					}
				}
				else
					childarea.HasShadeGroupsWithAssociatedSensor();
			}
			return false;
		}

		/// <summary>
		/// Method to get all the control station devices that are in the area
		/// </summary>
		/// <returns></returns>
		public ReadOnlyCollection<ControlStationDevice> GetAllControlStationDevices()
		{
			// Devices come from every control station in the subtree, child areas first, through
			// the private GetControlStationDevices overload.
			Collection<ControlStationDevice> controlStationDevices = new Collection<ControlStationDevice>();
			GetControlStationDevices(this, controlStationDevices);
			return new ReadOnlyCollection<ControlStationDevice>(controlStationDevices);
		}

		/// <summary>
		/// Method to get all controlstatins
		/// </summary>
		/// <returns></returns>
		public ReadOnlyCollection<ControlStation> GetAllControlStations()
		{
			// Child-first, like the other collectors, so control stations of descendant areas come
			// before this area's own.
			Collection<ControlStation> controlStations = new Collection<ControlStation>();
			GetControlStations(this, controlStations);
			return new ReadOnlyCollection<ControlStation>(controlStations);
		}

		/// <summary>
		/// Method to get control stations
		/// </summary>
		/// <param name="area">area</param>
		/// <param name="controlStations">control stations</param>
		private void GetControlStations(Area area, Collection<ControlStation> controlStations)
		{
			foreach (Area childArea in area.GetAreas())
			{
				GetControlStations(childArea, controlStations);
			}

			foreach (ControlStation controlStation in area.GetControlStations())
			{
				controlStations.Add(controlStation);
			}
		}

		/// <summary>
		/// Method to get all the enclosures
		/// </summary>
		/// <returns></returns>
		public ReadOnlyCollection<Enclosure> GetAllEnclosures()
		{
			// Collects enclosures from the whole subtree. GetAllProcessors walks the same
			// enclosures separately to reach their processors.
			Collection<Enclosure> enclosures = new Collection<Enclosure>();
			GetEnclosures(this, enclosures);
			return new ReadOnlyCollection<Enclosure>(enclosures);
		}

		/// <summary>
		/// To get enclousers
		/// </summary>
		/// <param name="area">area</param>
		/// <param name="enclosures">enclosures</param>
		private void GetEnclosures(Area area, Collection<Enclosure> enclosures)
		{
			foreach (Area childArea in area.GetAreas())
			{
				GetEnclosures(childArea, enclosures);
			}

			foreach (Enclosure enclosure in area.GetEnclosures())
			{
				enclosures.Add(enclosure);
			}
		}

		/// <summary>
		/// Method unassigns the current associated area template and assigns with the area template
		/// passed.
		/// </summary>
		/// <param name="areaTemplate">
		/// area template that needs to added with area.
		/// </param>
		public void UnAssignCurrentAndAssignAreaTemplate(AreaTemplate areaTemplate)
		{
			// Does nothing when the argument is not a template or is already this area's template,
			// so passing the current template never triggers an unassign. Unassigning first
			// releases the area from its old template before AssignArea links it to the new one.
			if (areaTemplate.IsTemplate && areaTemplate != AssociatedAreaTemplate)
			{
				UnassignAreaTemplate();
				areaTemplate.AssignArea(this);
			}
		}

		/// <summary>
		/// Method to unassign the area template that is associated with the area.
		/// Unassigns the area from the associated template. It also deletes the generated template
		/// if there are no assigned areas to it.
		/// </summary>
		public void UnassignAreaTemplate()
		{
			// Instance areas, and areas with no associated template, are left untouched.
			if (!this.IsInstanceArea && this.AssociatedAreaTemplate != null)
			{
				// The template is held in a local variable, so the generated-template check below
				// uses the same object that was just unassigned, whatever UnassignArea does to
				// AssociatedAreaTemplate.
				AreaTemplate associatedTemplate = this.AssociatedAreaTemplate;

				//unassign me from everything
				associatedTemplate.UnassignArea(this);

				//We should not unassign from generated area templates because association
				//between Area and associated. We better clean up the generated instance
				//of unassigned last instance
				if (GeneratedAreaTemplates.Contains(associatedTemplate))
				{
					// Only templates found in GeneratedAreaTemplates get this second cleanup
					// through the overload. Other templates need nothing beyond UnassignArea.
					UnassignAreaTemplate(associatedTemplate);
				}
			}
		}

		/// <summary>
		/// Method to get the area under floor that are leaf
		/// </summary>
		/// <returns></returns>
		public IEnumerable<Area> GetLeafAreaUnderFloor()
		{
			// A leaf returns itself. Otherwise leaf children are kept, and non-leaf children are
			// descended into unless they are sheets, so leaves under a nested floor are left out.
			// Example: a floor holding room R and a sub-floor S that contains room T yields only
			// R.
			List<Area> leafAreas = new List<Area>();
			if (this.IsLeaf)
			{
				leafAreas.Add(this);
			}
			else
			{
				foreach (Area area in this.GetAreas())
				{
					if (area.IsLeaf)
					{
						leafAreas.Add(area);
					}
					else
					{
						if (!area.IsSheet())
						{
							leafAreas.AddRange(area.GetLeafAreaUnderFloor());
						}
					}
				}
			}

			return leafAreas;
		}

		/// <summary>
		/// Method to give collection of button kit on basis of "IsOrdered" flag
		/// </summary>
		/// <returns></returns>
		internal ReadOnlyCollection<string> GetButtonKitModelNumberForAllOrderedButtonKits()
		{
			// One entry is added for each ordered kit or engraved device, so the same model number
			// can appear several times.
			Collection<string> buttonKitModelNumbers = new Collection<string>();

			//exclude the gT based device whose model is T-5BD-GWH and T-5BD-SB as they don't have a separate button kit.
			//For the device that are already excluded or cannot be ordered with separate button kit, they are part of the faceplate order.
			foreach (ControlStationDevice controlStationDevice in
				GetAllControlStationDevices().Where(device => !device.IsGrafikTHybridKeypad))
			{
				// Devices that support multiple button kits are ordered per button group. All
				// other devices are ordered as one unit per device in the else branch.
				if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMultipleButtonKitSupported())
				{
					foreach (ButtonGroup buttonGroup in controlStationDevice.ChildButtonGroups)
					{
						bool isController = false;

						// Only valid, ordered button groups produce a model number. The controller
						// flag passed to FaceplateCalculator is set when the whole device is
						// ordered for engraving or this group is engraved, so an unengraved group
						// on an engraving-ordered device still counts as a controller.
						if (buttonGroup.IsValid && buttonGroup.IsOrdered)
						{
							if ((controlStationDevice.IsDeviceOrderedForEngraving.HasValue &&
								controlStationDevice.IsDeviceOrderedForEngraving.Value) || buttonGroup.IsEngraved)
							{
								isController = true;
							}

							// This branch passes the device's ButtonColor, whereas the single-kit
							// branch below passes DeviceColor.
							string modelNumber = FaceplateCalculator.GetButtonKitModelNumber(
								controlStationDevice.FaceplateSystemInfo, buttonGroup.ButtonKitInfo, isController, controlStationDevice.ButtonColor);

							buttonKitModelNumbers.Add(modelNumber);
						}
					}
				}
				else
				{
					// A null or false engraving flag skips the device entirely; only an explicit
					// true orders its kit.
					if (controlStationDevice.IsDeviceOrderedForEngraving.HasValue)
					{
						if (controlStationDevice.IsDeviceOrderedForEngraving.Value)
						{
							string belridorCompleteModel = string.Empty;

							// Four-button engravable models are ordered by the device's full model
							// number. Other models get a button kit number built from the device
							// model's own ButtonKitInfo and the device's IsEngraved flag.
							if (controlStationDevice.ModelInfo.Is4ButtonEngravable)
							{
								belridorCompleteModel = FullBelridorModelNumber.GetFullBelridorModelNumberForDevice(controlStationDevice);
							}
							else
							{
								belridorCompleteModel = FaceplateCalculator.GetButtonKitModelNumber(
									controlStationDevice.FaceplateSystemInfo,
									controlStationDevice.ModelInfo.ControlStationDeviceInfo.ButtonKitInfo,
									controlStationDevice.IsEngraved, controlStationDevice.DeviceColor);
							}

							buttonKitModelNumbers.Add(belridorCompleteModel);
						}
					}
				}
			}

			return new ReadOnlyCollection<string>(buttonKitModelNumbers);
		}

		/// <summary>
		/// consolidate the shaded faceplate model numbers into a single collection, so the appropriate buttton kits can be shaded with the device
		/// does not include the eight inch faceplates, which are defining devices
		/// </summary>
		/// <returns></returns>
		internal ReadOnlyCollection<string> GetFaceplateModelNumberForAllOrderedFaceplates()
		{
			// Only this area's direct ChildControlStations are read, not those of descendant
			// areas. A faceplate is listed only if it is ordered for engraving and has a non-empty
			// model number.
			Collection<string> faceplateModelNumbers = new Collection<string>();

			foreach (ControlStation faceplate in ChildControlStations)
			{
				if (faceplate.IsFaceplateOrderedForEngraving && !string.IsNullOrEmpty(faceplate.BelridorModelNumber))
				{
					faceplateModelNumbers.Add(faceplate.BelridorModelNumber);
				}
			}

			return new ReadOnlyCollection<string>(faceplateModelNumbers);
		}

		/// <summary>
		/// Method to get the control station devices from the area
		/// </summary>
		/// <param name="area"></param>
		/// <param name="controlStationDevices"></param>
		private void GetControlStationDevices(Area area, Collection<ControlStationDevice> controlStationDevices)
		{
			// Recursive helper behind GetAllControlStationDevices; child areas are visited before
			// this area's own control stations.
			foreach (Area childArea in area.GetAreas())
			{
				GetControlStationDevices(childArea, controlStationDevices);
			}

			foreach (ControlStation controlStation in area.GetControlStations())
			{
				foreach (ControlStationDevice controlStationDevice in controlStation.GetControlStationDevices())
				{
					controlStationDevices.Add(controlStationDevice);
				}
			}
		}

        /// <summary>
        /// Method to get the control station devices from the area
        /// </summary>
        internal ReadOnlyCollection<ControlStationDevice> GetControlStationDevices()
        {
            // Unlike GetAllControlStationDevices, this overload reads only this area's own control
            // stations and does not descend into child areas.
            var authoredcontrolstations = GetControlStations();
            Collection<ControlStationDevice> controlStationDevices = new Collection<ControlStationDevice>();
            foreach (var controlStation in authoredcontrolstations)
            {
                foreach (ControlStationDevice controlStationDevice in controlStation.GetControlStationDevices())
                {
                    controlStationDevices.Add(controlStationDevice);
                }
            }
            return new ReadOnlyCollection<ControlStationDevice>(controlStationDevices);
        }

		/// <summary>
		/// Determines whether the specified area has occupancy sensors
		/// </summary>
		/// <returns>
		///   <c>true</c> if the specified area has occupancy sensors; otherwise, <c>false</c>.
		/// </returns>
		public bool HasOccupancySensor()
		{
			bool found = false;

			// A leaf checks its own sensors and the sensors on its control station devices; a
			// non-leaf returns true if any leaf below it does. Own sensors are tested with the
			// IsOccupancySensor property, while device sensors are tested with
			// SensorTypes.IsOccupancySensor().
			if (this.IsLeaf)
			{
				found = ObservableSensors.Any(sensor => sensor.IsOccupancySensor) ||
				this.GetAllControlStations().SelectMany(cs => cs.GetControlStationDevices())
				.Any(csd => csd.ObservableSensors.Any(s => s.SensorTypes.IsOccupancySensor()));
			}
			else
			{
				found = this.GetAllLeafAreas().Any(a => a.HasOccupancySensor());
			}

			return found;
		}

        /// <summary>
        /// Determines whether the specified area has occupancy sensors
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the specified area has occupancy sensors; otherwise, <c>false</c>.
        /// </returns>
        public bool HasOccupancySensorParticipatingInAreaOccupancy()
        {
            bool found = false;

            if (this.IsLeaf)
            {
                // Only OccupancySensor instances count, and any flagged
                // DoesnotParticipateInAreaOccupancy are ignored, both among the area's own sensors
                // and among those on control station devices.
                found = ObservableSensors.OfType<OccupancySensor>().Any(sensor => sensor.IsOccupancySensor && !sensor.DoesnotParticipateInAreaOccupancy) ||
                this.GetAllControlStations().SelectMany(cs => cs.GetControlStationDevices())
                    .Any(csd => csd.ObservableSensors.OfType<OccupancySensor>().Any(s => s.IsOccupancySensor && !s.DoesnotParticipateInAreaOccupancy));
            }
            else
            {
                // Exists on the leaf list behaves like Any and returns true at the first leaf that
                // qualifies.
                found = this.GetAllLeafAreas().Exists(a => a.HasOccupancySensorParticipatingInAreaOccupancy());
            }

            return found;
        }

		/// <summary>
        /// Determines whether the specified area has only vacany sensors
		/// </summary>
        /// <returns>
        ///   <c>true</c> if the specified area has only vacany sensors; otherwise, <c>false</c>.
		/// </returns>
        public bool HasOnlyVacanySensor()
        {
            // Both checks walk the subtree independently. Example: an area with one vacancy sensor
            // and one occupancy sensor returns false.
            return this.HasVacancySensor() && !this.HasOccupancySensor();
        }

		/// <summary>
		/// Determines whether the specified area has vacancy sensors
		/// </summary>
		/// <returns>
		///   <c>true</c> if the specified area has vacancy sensors; otherwise, <c>false</c>.
		/// </returns>
		public bool HasVacancySensor()
		{
			bool found = false;

			// Same leaf/non-leaf split as HasOccupancySensor, testing for vacancy sensors instead.
			if (this.IsLeaf == true)
			{
				found = ObservableSensors.Any(sensor => sensor.IsVacancySensor) ||
				this.GetAllControlStations().SelectMany(cs => cs.GetControlStationDevices())
				.Any(csd => csd.ObservableSensors.Any(s => s.SensorTypes.IsVacancySensor()));
			}
			else
			{
				found = this.GetAllLeafAreas().Any(a => a.HasVacancySensor());
			}

			return found;
		}

		/// <summary>
		/// Method to get the processors from the area
		/// </summary>
		/// <param name="area"></param>
		/// <param name="processors"></param>
		private void GetProcessors(Area area, Collection<Processor> processors)
		{
			// Processors are reached only through enclosures, and child areas are visited before
			// this area's own enclosures.
			foreach (Area childArea in area.GetAreas())
			{
				GetProcessors(childArea, processors);
			}

			foreach (Enclosure enclosure in area.GetEnclosures())
			{
				foreach (Processor processor in enclosure.GetChildProcessors())
				{
					processors.Add(processor);
				}
			}
		}

		public static new void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			// A null reader is rejected with BelridorInvalidArgumentException before any read.
			if (reader == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.NullParameter, "reader");
			}

			// The outer loop moves through every result set of the reader and the inner loop
			// through every row, so a multi-result query loads all its areas in one call.
			do
			{
				while (reader.Read())
				{
					// A row for an area already in the cache yields the cached instance rather
					// than a new one.
					Area area = Area.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

					if (Cache.GetCache().LoadRuntimeDomainObjects == true)
					{
						// Reading RuntimeDomainObject and discarding the value forces the runtime
						// object to be built now, but only when the cache is set to load runtime
						// domain objects.
						_ = area.RuntimeDomainObject;
					}
				}
			}
			while (reader.NextResult());
		}

        /// <summary>
        /// Determines whether the area has any non area children
        /// </summary>
        /// <returns></returns>
        public Boolean HasNonAreaChildren()
        {
            // Child areas are not checked. The expression stops at the first non-empty child
            // collection, so an area holding only sub-areas returns false.
            return ChildControlStations.Any() || ChildEnclosures.Any() || ChildSwitchLegs.Any() || ChildZones.Any()
            || ChildSensors.Any() || ChildLineItems.Any() || ChildPresets.Any() || ChildSequences.Any() || ChildSmartLamps.Any()
            || ChildEmitters.Any();
        }

        /// <summary>
        /// This function sync the set point definition changes caused by daylighting setup screen
        /// </summary>
        /// <param name="setPointDefinitions"> the setpoint definitions in the daylighting setup screen</param>
        internal void SyncSetPointDefinitionChanges(ReadOnlyCollection<DaylightingSetPointDefinition> setPointDefinitions)
        {
            // When the current target set point is missing from the new definitions, the first
            // definition replaces it; a null active target is left null. This step reads
            // setPointDefinitions[0], so it needs at least one definition whenever it runs.
            if (!setPointDefinitions.Contains(ActiveTargetSetPoint) && ActiveTargetSetPoint != null)
            {
                SetPropertyInternal("ActiveTargetSetPoint", setPointDefinitions[0]);
            }

            // The same update then repeats on every child area, so the whole subtree ends up with
            // the same set-point assignments.
            SyncSetPointChanges(setPointDefinitions);
            foreach (Area childarea in ChildAreas)
            {
                childarea.SyncSetPointDefinitionChanges(setPointDefinitions);
            }
        }

		private void EnableRollback()
		{
			// Applies only when the area belongs to an occupancy group and its stored control type
			// is AfterHours.
			if (OccupancyGroupAssignedTo != null && this.areaOccupancyControlType == OccupancyControlType.AfterHours)
			{
				// An advanced conditional model is replaced by a new dual-action occupancy model
				// before the group's programming type and grace period are set.
				if (OccupancyGroupAssignedTo.ProgrammingModel is AdvancedConditionalProgrammingModel)
				{
					//Delete Advanced Conditional Programming Model and Create Occupancy Programming Model.
					OccupancyGroupAssignedTo.CreateProgrammingModel(ObjectType.DualActionProgrammingModel);
				}

				OccupancyGroupAssignedTo.OccupancyProgrammingType = OccupancyProgrammingType.Vacancy;
				OccupancyGroupAssignedTo.GracePeriod = false;
			}
		}

        /// <summary>
        /// Sync the Setpoint definition changes caused by daylighting setup screen
        /// </summary>
        /// <param name="setPointDefinitions">the setpoint definitions in the daylighting setup screen</param>
        private void SyncSetPointChanges(ReadOnlyCollection<DaylightingSetPointDefinition> setPointDefinitions)
        {
            // Works in two passes. First, existing assignments whose definition is gone are
            // deleted and the definitions of the survivors are recorded. Then each definition not
            // yet recorded gets a new assignment built from its SortOrder and Name. Example:
            // assignments for A, B and C with definitions B, C and D keep B and C, delete A and
            // add D.
            List<DaylightingSetPointDefinition> definitionsAlreadyPresent = new List<DaylightingSetPointDefinition>();
            //iterating in reverse direction to prevent iterator invalidation, we are deleting an item in the childdaylightinghetpoints child list.
            for (int i = ChildDaylightingSetPointLevelAssignments.Count - 1; i >= 0; --i)
            {
                if (setPointDefinitions.Contains(ChildDaylightingSetPointLevelAssignments[i].SetPointDefinition))
                {
                    definitionsAlreadyPresent.Add(ChildDaylightingSetPointLevelAssignments[i].SetPointDefinition);
                }
                else
                {
                    ChildDaylightingSetPointLevelAssignments[i].Delete();
                }
            }

            foreach (DaylightingSetPointDefinition definition in setPointDefinitions)
            {
                if (!definitionsAlreadyPresent.Contains(definition))
                {
                    ChildDaylightingSetPointLevelAssignments.InsertNew(definition.SortOrder, definition.Name, definition);
                }
            }
        }

        internal uint GetNextZoneNumber()
		{
			// Both numbering getters delegate to the child collections, which hold the next free
			// number.
			return ChildZones.GetNextZoneNumber;
		}

		internal uint GetNextShadeGroupNumber()
		{
			return childShadeGroups.GetNextShadeGroupNumber;
		}

		public DomainDeviceBase CommunicationsMasterDevice
		{
			get
			{
				// The cached device is fetched again through Processor.FetchProcessor whenever
				// MasterProcessorId has a value that differs from communicationsMasterDeviceId.
				// With no master processor id, the cached value is returned, possibly null.
				if (MasterProcessorId != null && communicationsMasterDeviceId != MasterProcessorId.Value)
				{
					communicationsMasterDevice = Processor.FetchProcessor(MasterProcessorId.Value);
					communicationsMasterDeviceId = MasterProcessorId.Value;
				}

				return communicationsMasterDevice;
			}
		}

        /// <summary>
        /// This method update the daylighting property passed to areas that are under the same daylighting group.
        /// </summary>
        /// <param name="propertyToUpdate"></param>
        private void UpdateAreasUnderSameDaylightingGroup(string propertyToUpdate)
        {
           // Starts the copy from this area; UpdateDaylightingProperties does the work for each
           // group member.
           UpdateDaylightingProperties(this, propertyToUpdate);
        }

        private void UpdateDaylightingProperties(Area area, string propertyToUpdate)
        {

            // Every other member of this area's daylighting group receives this area's current
            // value for the named property, and this area is skipped by id. Only
            // DaylightingAlwaysEnabled and DaylightingToOff are handled; any other name changes
            // nothing.
            if (DaylightingGroupAssignedTo != null && area.DaylightingGroupAssignedTo.Members != null)
            {
                foreach (Area daylightingArea in area.DaylightingGroupAssignedTo.Members.GetObservableContents())
                {
                    if (daylightingArea.id != id && area.DaylightingGroupAssignedTo == DaylightingGroupAssignedTo)
                    {
                        switch (propertyToUpdate)
                        {
                            case "DaylightingAlwaysEnabled":
                                daylightingArea.DaylightingAlwaysEnabled = DaylightingAlwaysEnabled;
                                break;
                            case "DaylightingToOff":
                                daylightingArea.DaylightingToOff = DaylightingToOff;
                                break;
                        }
                    }
                }
            }
        }

        public ushort CalculateComponentNumber()
		{
			// Looks the number up in DeviceLookup by this area's id and the master processor's id.
			// An existing entry is reused; otherwise the next free number for that processor is
			// taken and registered, including the processor system id when the processor has one.
			ushort? number = null;

			Processor masterProcessor = CommunicationsMasterDevice as Processor;

			if (masterProcessor != null)
			{
				number = DeviceLookup.GetComponentNumber(this.Id, masterProcessor.Id);

				if (number == null)
				{
					number = DeviceLookup.GetNextComponentNumber(masterProcessor.Id);
					if (masterProcessor.ProcessorSystemAssignedTo != null)
					{
						DeviceLookup.Add(Id, ObjectType, masterProcessor.Id, number.Value, masterProcessor.ProcessorSystemAssignedTo.Id);
					}
					else
					{
						DeviceLookup.Add(Id, ObjectType, masterProcessor.Id, number.Value);
					}

				}
			}

			// Without a master processor the number falls back to 4095, and no lookup entry is
			// created.
			if (number == null)
			{
				number = (ushort)4095;
			}

			// The result is also stored in componentNumber, so the field holds the value from the
			// most recent calculation.
			componentNumber = number.Value;

			return componentNumber;
		}

		public ushort CalculateComponentNumberInCommunicationsMaster()
		{
			// Deleted areas return 0 without consulting DeviceLookup, so no number is allocated or
			// registered for them.
			if (IsDeleted)
			{
				return 0;
			}
			return this.CalculateComponentNumber();
		}

        public OccupancyControlType CalculateOccupancyControlType()
        {
            // Starts from the stored type. With an occupancy group assigned, any sensor that
            // controls occupancy forces Sensor. If none does and the stored type is Sensor, both
            // the returned and the stored type revert to
            // OccupancyGroup.DefaultOccupancyControlType. Without a group, the stored type is
            // returned unchanged.
            OccupancyControlType type = areaOccupancyControlType;
            if(OccupancyGroupAssignedTo != null)
            {
                if (GetAllSensors().Any(sensor => DoesSensorControlOccupancy(sensor)))
                {
                    type = OccupancyControlType.Sensor;
                }
                else if (type == OccupancyControlType.Sensor)
                {
                    type = OccupancyGroup.DefaultOccupancyControlType;
                    areaOccupancyControlType = OccupancyGroup.DefaultOccupancyControlType;
                }
            }

            return type;
        }

        private bool DoesSensorControlOccupancy(Sensor sensor)
        {
            bool doesSensorControlOccupancy = false;

            // For the product types matched by this check, a sensor whose SensorInfo type is
            // SceneControl, Interface, OpenClose, Glass or Temperature controls occupancy, unless
            // it is an OccupancySensor marked DoesnotParticipateInAreaOccupancy. Sensors that are
            // not OccupancySensor instances count whenever their type matches.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
            {
                if (sensor.SensorInfo != null)
                {
                    if (sensor.SensorInfo.SensorTypes == SensorTypes.SceneControl ||
                    sensor.SensorInfo.SensorTypes == SensorTypes.Interface ||
                    sensor.SensorInfo.SensorTypes == SensorTypes.OpenClose ||
                    sensor.SensorInfo.SensorTypes == SensorTypes.Glass ||
                    sensor.SensorInfo.SensorTypes == SensorTypes.Temperature
                    )
                    {
                        OccupancySensor occupancySensor = sensor as OccupancySensor;
                        doesSensorControlOccupancy = (occupancySensor == null || !occupancySensor.DoesnotParticipateInAreaOccupancy);
                    }
                }
            }
            else
            {
                // For other product types, the sensor must be assigned to a sensor connection and
                // have ModelInfo, and only the SceneControl, Interface and Glass types count. The
                // participation flag is not consulted in this branch.
                if (sensor.SensorConnectionAssignedTo != null && sensor.ModelInfo != null)
                {
                    if (sensor.SensorInfo.SensorTypes == SensorTypes.SceneControl ||
                        sensor.SensorInfo.SensorTypes == SensorTypes.Interface ||
                        sensor.SensorInfo.SensorTypes == SensorTypes.Glass
                        )
                        doesSensorControlOccupancy = true;
                }
            }

            return doesSensorControlOccupancy;
        }
    }
}
