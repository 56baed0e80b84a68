/*
 * Keeps a device's model in step with project preferences and with its related records: it picks
 * back box options and keypad backlight levels from project preferences, and attaches or swaps
 * sensor connections. It also tracks which other areas remotely control the device and revalidates
 * the parent area's items when that set first fills or becomes empty. Cloud-sync and project-sync
 * records are created lazily on first request and dropped on delete, so a later request builds a
 * fresh record with the same Id and ObjectType. Remote-area changes, deactivation and engraving
 * all work on the device's child collections or go through command objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using Microsoft.Extensions.Logging;
using DomainObjectFramework = Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents a physical device that can be associated with
    /// a floorplan device or group.  Most physical devices will have at
    /// least one line connected to button and or leds.  If a physical
    /// device does not have any buttons or LEDs associated with it, it will
    /// still have a LinkNode associated with it, and will appear in the
    /// Devices List of the Summary Tab.  Examples of this kind of device
    /// are:  Oblania lamps, QSM modules, Sivoia QS Window Shades, QS Hi-Lo
    /// Drivers, and QS Thermostats.
    /// </summary>
	public abstract partial class DomainDeviceBase : AssignableObjectBase,
		IAssociationObject<DomainDeviceBase, PowerSupplyOutput>,
		IComponentParent,
		IGloballyUniquelyIdentifiable,
        IBleapActivatableObject,
        IActivatableObject,
        IBelridorCloudSyncable,
        IMyProjectSyncable,
        ILinkAssignable,
        IRemoteAreaControllable,
        IQuotableProduct,
        IConfigurableProduct
	{
        /// <summary>
        /// Initializes backbox info from preferences.
        /// </summary>
        /// <param name="addBackBoxProjectPreferences"></param>
        public void InitializeBackBoxPreference(PreferenceDomainObjectBase addBackBoxProjectPreferences)
        {
            // The preference value is unboxed straight to bool, so it must hold a boxed bool; a
            // null preference or a value of any other type throws before anything is added.
            if ((bool)addBackBoxProjectPreferences.PreferenceValue)
            {
                // Only the first back box entry in the model's optional list is taken, so the
                // order of that list decides which box is added; if the list has no back box type,
                // nothing is added.
                var selectedBackBox = ModelInfo.AvailableOptionalModelInfoList.FirstOrDefault(x => x.AvailableOptionalModelType.IsBackBox());
                if (selectedBackBox != null)
                {
                    ChildAvailableOptions.AddNewAvailableOption(ModelInfoController.GetController().GetModelInfo(selectedBackBox.AvailableOptionalModelInfoId));
                }
            }
        }

        /// <summary>
        /// Initializes Grafik-T brightness preference
        /// </summary>
        public void InitializeGrafikTPreference()
        {
            PreferenceDomainObjectBase brightnessPreference;
            // Hybrid keypads read one project brightness preference and all other models read a
            // second one, but both feed the same backlightLevel field.
            if (ModelInfo.IsGrafikTHybridKeypad())
            {
                brightnessPreference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.GrafikTBrightnessLevel, PreferenceTypes.Project);
            }
            else
            {
                brightnessPreference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.GrafikT_TT_CrystalBrightnessLevel, PreferenceTypes.Project);
            }

            // The level is applied only when the device has at least one button that supports
            // backlight level changes, so models without such a button keep their current level.
            if (brightnessPreference != null && FirstKeypadButtonWithBacklightLevelChangeSupport != null)
            {
                // The unbox needs a boxed int, and the sync call after it brings the status and
                // text intensities in line with the new backlight value.
                backlightLevel = (int)brightnessPreference.PreferenceValue;
                SyncStatusAndTextIntensitiesWithBacklightIntensity();
            }
        }

        /// <summary>
        /// Initializes Palladiom brightness preference
        /// </summary>
        public void InitializePalladiomKeypadPreference()
        {
            PreferenceDomainObjectBase brightnessPreference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.PalladiomBrightnessLevel, PreferenceTypes.Project);

            if (brightnessPreference != null)
            {
                // Unlike the hybrid keypad path, this assignment has no button-capability check
                // and does not resync the status or text intensities.
                backlightLevel = (int)brightnessPreference.PreferenceValue;
            }
        }

        /// <summary>
        /// Initializes Alisse keypad default backlight preference.
        /// </summary>
        public void InitializeAlisseKeypadPreference()
        {
            PreferenceDomainObjectBase brightnessPreference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.DefaultButtonBacklightLevel, PreferenceTypes.Project);

            if (brightnessPreference != null)
            {
                backlightLevel = (int)brightnessPreference.PreferenceValue;
            }
        }

        /// <summary>
        /// Initializes RF Darter keypad default ring inactive level preference.
        /// </summary>
        public void InitializeRFDarterKeypadPreference()
        {
            PreferenceDomainObjectBase ringInactiveLevelPreference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.DefaultButtonRingInactiveLevel, PreferenceTypes.Project);

            if (ringInactiveLevelPreference != null)
            {
                // TryParse matches the preference's string form to an enum name or number; its
                // result is ignored, so an unmatched string leaves the enum's default value in
                // ringBacklightPreferenceValue.
                Enum.TryParse(ringInactiveLevelPreference.PreferenceValue.ToString(), out RingInactiveIntensityLevel ringBacklightPreferenceValue);

                // When the enum member carries the intensity attribute, its IntensityValue is
                // stored; otherwise the enum's own numeric value is used, and Convert.ToByte
                // throws if that value is outside 0 to 255.
                if(ringBacklightPreferenceValue.GetAttribute<CCXDeviceRingIntensityLevelAttribute>() != null)
                {
                    backlightLevel = Convert.ToByte(ringBacklightPreferenceValue.GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue);
                }
                else
                {
                    backlightLevel = Convert.ToByte(ringBacklightPreferenceValue);
                }
                
            }
        }

        /// <summary>
        /// Initializes restful (vierti XD) keypad default ring inactive level preference.
        /// </summary>
        public void InitializeViertiKeypadPreference()
        {
            PreferenceDomainObjectBase ringInactiveLevelPreference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.ViertiDefaultButtonRingInactiveLevel, PreferenceTypes.Project);

            if (ringInactiveLevelPreference != null)
            {
                // This path uses Enum.Parse, which throws on a string that names no member, where
                // the ring preference method above falls back to the default value.
                var ringBacklightPreferenceValue = (RingInactiveIntensityLevel)Enum.Parse(typeof(RingInactiveIntensityLevel), ringInactiveLevelPreference.PreferenceValue.ToString());

                if (ringBacklightPreferenceValue.GetAttribute<CCXDeviceRingIntensityLevelAttribute>() != null)
                {
                    backlightLevel = Convert.ToByte(ringBacklightPreferenceValue.GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue);
                }
                else
                {
                    backlightLevel = Convert.ToByte(ringBacklightPreferenceValue);
                }

            }
        }

        /// <summary>
        /// Only the first added option that matches a back box model is deleted; a device with no
        /// back box option is left unchanged.
        /// </summary>
        public void RemoveBackBoxOption()
        {
            var addedBackBoxModel = GetBackboxModelFromAddedOptions();
            if (addedBackBoxModel != null)
            {
                addedBackBoxModel.Delete();
            }
        }

        private AvailableOption GetBackboxModelFromAddedOptions()
        {
            AvailableOption backBoxOption = null;
            // The candidate list comes from the filtered optional-model list, so an added back box
            // whose model has been filtered out of that list will not be found.
            var availableBackBoxModels = AvailableOptionalModelInfoListFiltered.Where(modelInfo => modelInfo.AvailableOptionalModelType.IsBackBox()).ToList();

            if (availableBackBoxModels.Count > 0)
            {
                // An added option counts as a back box when its model Id equals the
                // AvailableOptionalModelInfoId of any back box candidate.
                backBoxOption = ChildAvailableOptions.FirstOrDefault(availableOption => availableBackBoxModels.Any(availableOptionModelInfo => availableOptionModelInfo.AvailableOptionalModelInfoId == availableOption.AvailableOptionalModelInfo.Id));
            }
            return backBoxOption;
        }

        /// <summary>
        /// Add default BackBox Option From Preference.
        /// Called once the device is initialized.
        /// </summary>
        public void AddBackBoxOptionFromPreference()
        {
            // Back boxes are added from the preference only when the model has no default optional
            // type, which leaves models with their own default option untouched.
            if (ModelInfo != null && ModelInfo.DefaultAvailableOptionalModelType == AvailableOptionalModelType.None)
            {
                Project project = Project.Fetch();

                List<InfoObjects.ModelInfo.AvailableOptionalModelInfo> allBackBoxList = new List<InfoObjects.ModelInfo.AvailableOptionalModelInfo>();

                foreach (InfoObjects.ModelInfo.AvailableOptionalModelInfo availableOptionalModelInfo in ModelInfo.AvailableOptionalModelInfoList)
                {
                    InfoObjects.ModelInfo.ModelInfo modelInfo = InfoObjects.ModelInfo.ModelInfo.Fetch(availableOptionalModelInfo.AvailableOptionalModelInfoId);
                    // A back box stays a candidate only if it is allowed for the user channel and
                    // is also passed by the project's model filter, so the switch below only ever
                    // adds a box that both checks allow.
                    if (ProductInfoHelper.IsModelInfoAllowedForUserChannel(modelInfo) && project.IsModelFiltered(modelInfo))
                    {
                        allBackBoxList.Add(availableOptionalModelInfo);
                    }
                }

                PreferenceDomainObjectBase internationalBackboxPref = GetProjectPreference(PreferenceInfoType.InternationalBackBox);
                if (internationalBackboxPref != null)
                {
                    // The international back box setting picks the box type: NoBackbox adds the
                    // first US electrical back box candidate, InternationalBackbox adds the first
                    // single-gang international one, and any other value adds nothing.
                    InternationalBackBoxType option = (InternationalBackBoxType)internationalBackboxPref.PreferenceValue;
                    switch (option)
                    {
                        case InternationalBackBoxType.NoBackbox:
                            if (allBackBoxList.Any(modelInfo => modelInfo.AvailableOptionalModelType == AvailableOptionalModelType.USElectricalBackBox))
                                ChildAvailableOptions.AddNewAvailableOption(ModelInfoController.GetController().GetModelInfo(allBackBoxList.First(modelInfo => modelInfo.AvailableOptionalModelType == AvailableOptionalModelType.USElectricalBackBox).AvailableOptionalModelInfoId));
                            break;
                        case InternationalBackBoxType.InternationalBackbox:
                            if (allBackBoxList.Any(modelInfo => modelInfo.AvailableOptionalModelType == AvailableOptionalModelType.InternationalSingleGangBackBox))
                                ChildAvailableOptions.AddNewAvailableOption(ModelInfoController.GetController().GetModelInfo(allBackBoxList.First(modelInfo => modelInfo.AvailableOptionalModelType == AvailableOptionalModelType.InternationalSingleGangBackBox).AvailableOptionalModelInfoId));
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            ConditionOperandValueBase conditionOperandValueBase;

            // For lock state, the operand offers exactly two choices, unlocked then locked, and
            // every other property falls through to the base class.
            if (propertyEnum == RuntimePropertyNumberEnum.LockState)
            {
                List<object> conditionValues = new List<object>();
                conditionValues.Add(LevelValuesForLockState.Unlocked);
                conditionValues.Add(LevelValuesForLockState.Locked);
                conditionOperandValueBase = new CompositeConditionOperandValue(conditionValues);
            }
            else
            {
                conditionOperandValueBase = base.GetConditionOperandValue(propertyEnum, conditionType);
            }

            return conditionOperandValueBase;
        }

        public override List<PresetAssignment> GetAllAssociatedPresetAssignments()
        {
            // Logo LED control assignments are dropped from the base list, so callers of this
            // override never see them among the device's preset assignments.
            return base.GetAllAssociatedPresetAssignments().Where(presetAssignment => presetAssignment.AssignmentCommandType != AssignmentCommandType.LogoLedControl).ToList();
        }
		/// <summary>
		/// This should only be called by the object who created the object.
		/// </summary>
		public void DeleteCloudSyncableObjectDetails()
		{
			// Deleting also clears the field, so the next GetCloudSyncableObjectDetails call
			// builds a new record rather than returning the deleted one.
			if (cloudSyncableObjectDetails != null)
			{
				cloudSyncableObjectDetails.Delete();
				cloudSyncableObjectDetails = null;
			}
		}

		/// <summary>
		/// This should only be called by the object who created the object.
		/// </summary>
		/// <returns></returns>
		public CloudSyncableObjectDetails GetCloudSyncableObjectDetails()
		{
			if (cloudSyncableObjectDetails == null)
			{
				// The record is keyed by this device's Id and its ObjectType narrowed to ushort.
				cloudSyncableObjectDetails = new CloudSyncableObjectDetails(Id, (ushort)ObjectType, null, null);
			}
			return cloudSyncableObjectDetails;
		}

        #region MyProject
        /// <summary>
        /// Deletes MyProject instance associated with this object
        /// </summary>
        public void DeleteMyProjectItemsToDomainObjectMap()
        {
            if (myProjectItemsToDomainObjectMap != null)
            {
                // The map is deleted and then the field is cleared, so a later Get creates a new
                // map for the same Id and ObjectType.
                myProjectItemsToDomainObjectMap.Delete();
                myProjectItemsToDomainObjectMap = null;
            }
        }

        /// <summary>
        /// Returns MyProject instance associated with this object
        /// </summary>
        /// <returns></returns>
        public MyProjectItemsToDomainObjectMap GetMyProjectItemsToDomainObjectMap()
        {
            if (myProjectItemsToDomainObjectMap == null)
            {
                myProjectItemsToDomainObjectMap = new MyProjectItemsToDomainObjectMap(Id, (ushort)ObjectType);
            }
            return myProjectItemsToDomainObjectMap;
        }
        #endregion MyProject


        #region Methods
        public System.Collections.ObjectModel.ReadOnlyCollection<SensorConnection> GetSensorConnections()
		{
			return ChildSensorConnections.GetContents();
		}

		/// <summary>
		/// This public method should be called to associate a new
		/// sensor with this device.
		/// </summary>
		public void AssignSensor(SensorConnection targetSensorConnection, Sensor targetSensor)
		{
			// Sensors without ModelInfo and RF daylight sensors skip the connection-type check and
			// are assigned to the connection as given.
			if (targetSensor.ModelInfo != null && !targetSensor.SensorTypes.IsRFDayLightSensor())
			{
				// If the sensorConnection type does not match sensor connection type- recreate the connection and assign the sensor again

				DomainObjectFramework.ObjectType sensorConnectionType = Sensor.GetSensorConnectionObjectType(targetSensor.SensorInfo.SensorTypes);

				// When the connection's object type does not match the one the sensor's types
				// need, the connection is replaced by one of the right type.
				if (targetSensorConnection.ObjectType != sensorConnectionType)
				{
					var connDetail = targetSensorConnection.SensorConnectionDetailInfo;
					string userchosenName = targetSensorConnection.Name;
					// The replacement is inserted at the old index with the old name and
					// connection detail, so the user's naming and the list order survive the swap;
					// the index is read before the delete because deleting removes the old entry.
					var index = ChildSensorConnections.IndexOf(targetSensorConnection);

					targetSensorConnection.Delete(false);
					targetSensorConnection = this.ChildSensorConnections.InsertNew(index, userchosenName, targetSensor.SensorInfo.SensorTypes, connDetail);
				}
			}

			// This call uses the replacement connection when a swap happened, not the one the
			// caller passed in.
			targetSensorConnection.AssignItemInternal(targetSensor);

			// A tap-module enclosure device that has a communications master makes the master
			// recalculate power assignment and device grouping after each sensor assignment.
			if (GulliverConfiguration.Instance.ProductType.IsTTapSupported() && this is EnclosureDevice
				 && ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TTAPMODULE &&
				 LinkToCommunicationsMasterDevice != null)
			{
				LinkToCommunicationsMasterDevice.RecalculatePowerAsisgnmentAndDeviceGrouping(this);
			}
		}


		/// <summary>
		/// This public method should be called to unassociate a sensor from
		/// this device.
		/// </summary>
		public void UnassignSensor(SensorConnection targetSensorConnection, Sensor targetSensor)
		{
			targetSensorConnection.UnassignItemInternal(targetSensor);
			// Unlike AssignSensor, unassigning never rebuilds the connection: the sensor is
			// removed and the same connection object is passed on for modification.
			ModifySensorConnection(targetSensorConnection);
		}

		public int NextSensorSortOrderForSensorConnections
		{
			get
			{
				// Counts the connections that hold at least one sensor; with three connections of
				// which two have sensors, the result is 2.
				return ChildSensorConnections.Where(sc => sc.ObservableAssignedSensors.Count != 0).Count();
			}
		}

		/// <summary>
		///  Returns the DinRail LinkNode for the Dense EcoSystem panels
		/// </summary>
		/// <param name="link">Link to use; the device's own link when null</param>
		/// <returns>DinRail LinkNode</returns>
		public TLinkNode GetDinRailESNNode(Link link)
		{
			// A DIN rail node is found only when the parent is an enclosure that is a QS or LV DIN
			// rail panel; in every other case the method returns null.
			if (BelridorParent is Enclosure enclosure)
			{
				if (enclosure.IsQSDinRailPanel || enclosure.IsLVDinRailPanel)
				{
					foreach (var device in enclosure.ObservableEnclosureDevices.Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel()))
					{
						// A null link means each ESN module's own link to its communications
						// master is used instead.
						var linkToUse = link == null ? device.LinkToCommunicationsMasterDevice : link;

						TLinkNode masterDeviceLinkNode = TLinkNode.GetTLinkNodeOfDevice(device, linkToUse);

						if (masterDeviceLinkNode != null)
						{
							// The first module that has a node on the link wins, and the node's
							// grandparent is returned; the cast throws if that grandparent is not
							// a TLinkNode.
							return (TLinkNode)masterDeviceLinkNode.BelridorParent.BelridorParent;
						}
					}
				}
			}

			return null;
		}
		#endregion


		#region RemoteAreaControllable
		protected RemoteAreaAssociationList ChildRemoteAreaAssociationList
		{
			get
			{
				// The list is built and fetched on first access, so every reader below sees a
				// loaded list without having to set it up first.
				if (childRemoteAreaAssociationList == null)
				{
					CreateRemoteAreaAssociationList();
				}
				return childRemoteAreaAssociationList;
			}
		}

		private void CreateRemoteAreaAssociationList()
		{
			childRemoteAreaAssociationList = new RemoteAreaAssociationList(this, "ChildRemoteAreaAssociationList");
			childRemoteAreaAssociationList.Fetch();
		}

		public ReadOnlyCollection<RemoteAreaDomainObjectAssociation> GetAreaAssociationList()
		{
			return ChildRemoteAreaAssociationList.GetContents();
		}

		public BelridorObservableReadOnlyCollection<RemoteAreaDomainObjectAssociation> ObservableAssignedRemoteAreaAssociation
		{
			get
			{
				return ChildRemoteAreaAssociationList.GetObservableContents();
			}
		}

		/// <summary>
		/// This public method gets the areas to be associated.
		/// </summary>
		public IEnumerable<Area> GetControlAreas()
		{
			// With no remote associations, the device is controlled from its own ancestor area,
			// returned as a one-item list; that item is null when the device has no Area ancestor.
			if (HasRemoteAreaAssociation)
			{
				return GetRemoteAreas();
			}
			return new List<Area>() { GetAncestorObject(DomainObjectFramework.ObjectType.Area) as Area };
		}
		/// <summary>
		/// This public method gets the remote area associations.
		/// </summary>
		public IEnumerable<Area> GetRemoteAreas()
		{
			// The projection is deferred, so it reflects the association list as it stands when
			// the caller enumerates it.
			return ChildRemoteAreaAssociationList.Select(a => a.AssociatedArea);
		}

		/// <summary>
		/// This method should only be called by the itemAssociation class.
		/// The DomainDevice class will keep a list of the current assocations.
		/// We need to remove this association when a device is deleted.
		/// </summary>
		internal void AddNewRemoteAreaDomainObjectAssociationInternal(Area area)
		{
			// The flag is true when the list was empty before this add, so parent-area validation
			// runs only when the first remote association appears.
			bool hadRemoteAreaAssociation = !HasRemoteAreaAssociation;
			ChildRemoteAreaAssociationList.AddNewRemoteAreaAssociation(area);
			// The parent is notified on every add so that its assignment-warning state is
			// refreshed.
			BelridorParent.RaisePropertyChangeAndMarkDirty("IsAssignmentWarningEnabled");

			if (hadRemoteAreaAssociation)
			{
				ValidateAreaItemsForParentArea(false);
			}
		}

		public BelridorObservableReadOnlyCollection<RemoteAreaDomainObjectAssociation> ObservableRemoteAreaDomainObjectAssociation
		{
			get
			{
				return ChildRemoteAreaAssociationList.GetObservableContents();
			}
		}

		/// <summary>
		/// This public method should be called when a device is remotely
		/// controlled by an area different than the area it belongs to.
		/// </summary>
		public void AssignRemoteAreaAssociation(Area area)
		{
			// The command is given the device and area and run at once; the internal add method
			// above is meant for the association class alone.
			new AddNewRemoteAreaDomainObjectAssociationCommand(this, area).Execute();
		}

		/// <summary>
		/// This public method should be called when a group is no longer
		/// remotely controlled by some other area
		/// </summary>
		public void UnassignRemoteAreaAssociation(Area area)
		{
			// Only the first association whose area matches is removed; if none matches, the
			// warning notification and the empty-list check below still run.
			var targetRemoteAreaAssociation = ChildRemoteAreaAssociationList.FirstOrDefault(association => association.AssociatedArea == area);

			if (targetRemoteAreaAssociation != null)
			{
				area.UnassignRemoteDomainObjectAssociation(targetRemoteAreaAssociation);
			}
			BelridorParent.RaisePropertyChangeAndMarkDirty("IsAssignmentWarningEnabled");

			// Validation runs once the last remote association is gone, so the parent area's items
			// are rechecked for the device's own area.
			if (!HasRemoteAreaAssociation)
			{
				ValidateAreaItemsForParentArea(true);
			}
		}

		/// <summary>
		/// This method will validate area items of the parent (if existing)
		/// whenether a remote association is added or removed from a device
		/// </summary>
		/// <param name="isAssociationAdded">flag used for area item validation before and after removing remote association</param>
		private void ValidateAreaItemsForParentArea(bool isAssociationAdded)
		{
			// The device must have an Area ancestor; otherwise parentArea is null and the call on
			// it throws.
			var parentArea = GetAncestorObject(DomainObjectFramework.ObjectType.Area) as Area;
			parentArea.ValidateAreaItems(isAssociationAdded, GetAreaItemTypes(parentArea));
		}

		/// <summary>
		/// This method will return all the AreaItemTypes of this device
		/// </summary>
		/// <returns>The enumerable of AreaItemTypes</returns>
		internal virtual IEnumerable<AreaItemType> GetAreaItemTypes(Area parentArea)
		{
			// Collects, for each button group, the area item types the parent area reports for
			// that group's function, flattened into one sequence; derived device types may
			// override this.
			return ChildButtonGroups.SelectMany(buttonGroup => parentArea.GetAreaItemsToValidateForFunction(buttonGroup));
		}

        /// <summary>
        /// Applies the engraving suggestion to this device.
        /// </summary>
        /// <param name="modelEngravingSuggestionInfo">The model engraving suggestion information.</param>
        public virtual void ApplyEngravingSuggestion(ModelEngravingSuggestionInfo modelEngravingSuggestionInfo)
        {
            // Each button applies the suggestion itself, and derived device types may override
            // this method.
            foreach (var button in this.ChildButtons)
            {
                button.ApplyEngravingSuggestion(modelEngravingSuggestionInfo);
            }
        }

        #region IBleapActivatableObject

        /// <summary>
        /// Deactivates the current LinkNode object on the specified date and time.
        /// </summary>
        /// <param name="timeOfDeactivation"></param>
        public void DeactivateDevice(DateTime? timeOfDeactivation = null)
        {
            // Deactivation goes through a command object, and the command is given the device and
            // the requested time, which is null when no time is passed.
            DeactivateDeviceCommand linkNodeDeactivateCommand = new DeactivateDeviceCommand(this, timeOfDeactivation);
            linkNodeDeactivateCommand.Execute();
        }

        /// <summary>
        /// This is internal call to deactivate the LinkNode object on the specified date and time.
        /// Calls are made to device objects to reset thier serial number information.
        /// </summary>
        /// <param name="timeOfDeactivation">The date and time to deactivate the node</param>
        internal void DeactivateDeviceInternal(DateTime? timeOfDeactivation)
        {
            // Only a device whose communications link node is a PegasusLinkNode is deactivated;
            // for any other node this method does nothing.
            if (this.LinkNodeToCommunicationsMasterDevice is PegasusLinkNode linkNode)
            {
                // The serial number and its state are reset to zero and Unknown before the link
                // node itself is deactivated.
                SerialNumber = 0;
                SerialNumberState = SerialNumberState.Unknown;
                linkNode.Deactivate(timeOfDeactivation);
            }
        }
        #endregion IBleapActivatableObject

        public string GetNextAvailableNameInList(DomainObjectFramework.ObjectType objectType, string baseName)
        {
            string name;
            // Only keypad buttons get a generated name from the button list; every other object
            // type gets baseName back unchanged.
            if (objectType == DomainObjectFramework.ObjectType.Button)
                name = ChildButtons.GenerateNextObjectNameInList(baseName);
            else
                name = baseName;

            return name;
        }

        #endregion
    }
}
