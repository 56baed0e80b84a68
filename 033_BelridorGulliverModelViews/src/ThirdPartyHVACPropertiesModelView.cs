/*
 * Wraps a ThirdPartyHVACProperties domain object for binding, with a ThirdPartyDeviceModelView as
 * its parent, and uses its Name as the key into
 * ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings. Changing Name adjusts
 * the area's link-assignable and link-assigned counts and resets model number, baud rate and
 * parity from that table. It then unassigns zones that no longer fit and raises change
 * notifications on this view, the parent and the enclosure. The model-number setter, reached from
 * the name change, re-picks the parent's communication mode through the static lookup helpers.
 * Changing the setpoint type also runs the incompatible-zone sweep.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

    /// <summary>
    /// Represents the model view for third party HVAC properties.
    /// </summary>
    public class ThirdPartyHVACPropertiesModelView : DomainObjectModelViewBase, IParentModelViewType<ThirdPartyDeviceModelView, ThirdPartyDevice>
    {
        /// <summary>
        /// Gets the underlying domain object for this third party HVAC properties model view.
        /// </summary>
        internal ThirdPartyHVACProperties ThirdPartyHVACProperties
        {
            // The direct cast throws InvalidCastException if DomainObject is of any other type.
            get { return (ThirdPartyHVACProperties)this.DomainObject; }
        }

        /// <summary>
        /// Gets the third party HVAC model properties.
        /// </summary>
        public ThirdPartyHVACModelProperties ThirdPartyHVACModelProperties
        {
            get { return this.ThirdPartyHVACProperties.ThirdPartyHVACModelProperties; }
        }

        /// <summary>
        /// Gets the list of setpoint types valid for this third party HVAC properties based on the model being selected.
        /// </summary>
        public List<SetpointTypes> ValidSetPointTypes
        {
            get { return this.ThirdPartyHVACProperties.ValidSetPointTypes; }
        }

        /// <summary>
        /// Gets or sets the setpoint type, determines the ability to generate the set point command or not.
        /// </summary>
        public SetpointTypes SetpointType
        {
            get
            {
                return this.ThirdPartyHVACProperties.SetpointType;
            }

            set
            {
                // The new value is stored before the zone sweep, so the sweep runs after the
                // change has taken effect.
                this.ThirdPartyHVACProperties.SetpointType = value;
                // Check and unassign incompatible zones from devices
                this.UnassignInCompatibleZonesFromDevices();
            }
        }

        /// <summary>
        /// Gets or sets the type of the <see cref="ZoneConfigurationTypes"/>.
        /// </summary>
        /// <value>The type of the <see cref="ZoneConfigurationTypes"/>.</value>
        public ZoneConfigurationTypes ZoneConfigurationType
        {
            get
            {
                return this.ThirdPartyHVACProperties.ZoneConfigurationType;
            }

            set
            {
                // Only writes when the value differs, and raises no change notification of its
                // own.
                if (value != this.ZoneConfigurationType)
                {
                    this.ThirdPartyHVACProperties.ZoneConfigurationType = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is configured for split configuration].
        /// </summary>
        /// <value><c>true</c> if [is configured for split configuration]; otherwise, <c>false</c>.</value>
        public bool IsConfiguredForSplitConfiguration
        {
            get
            {
                // Every configuration except ThreeHVACOneFan counts as split.
                return this.ZoneConfigurationType != ZoneConfigurationTypes.ThreeHVACOneFan;
            }
        }

        /// <summary>
        /// Gets a value indicating whether it is a generic model or not.
        /// </summary>
        public bool IsGenericModel
        {
            get
            {
                // Reads through the parent property, which uses an as-cast and so is null when the
                // parent is of another type.
                return this.ThirdPartyDeviceModelView.IsGenericModel;
            }
        }

        /// <summary>
        /// Gets a value indicating whether it is a AidooProLeap model.
        /// </summary>
        public bool IsAidooProLeapModel
        {
            get
            {
                return this.ThirdPartyHVACProperties.IsAidooProLeapModel;
            }
        }

        /// <summary>
        /// Gets or sets the model number.
        /// </summary>
        /// <value>The model number.</value>
        public string ModelNumber
        {
            get
            {
                // Returns the stored value trimmed, so surrounding whitespace in the domain object
                // never reaches the view.
                return this.ThirdPartyHVACProperties.ModelNumber.Trim();
            }

            set
            {
                this.ThirdPartyHVACProperties.ModelNumber = value;
                // Direct cast, so a parent of another type throws here rather than yielding null.
                ThirdPartyDeviceModelView deviceModelView = (ThirdPartyDeviceModelView)this.ParentModelView;
                // Passes Name as the manufacturer key and the new model number, read back trimmed
                // through the getter. The current mode is kept if that model supports it;
                // otherwise the model's first supported mode is used, or Undefined if the model is
                // not found.
                deviceModelView.CommunicationMode = ThirdPartyHVACPropertiesModelView.GetNewCommunicationModeToSet(this.Name, this.ModelNumber, deviceModelView.CommunicationMode);
                // The parent's list of selectable modes depends on the model, so bindings to it
                // are told to refresh.
                this.ParentModelView.OnPropertyChanged("SupportedCommunicationModesForThirdPartyHVACDevice");
                this.OnPropertyChanged("DoesSupportUniqueID");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports UniqueID.
        /// </summary>
        /// <value><c>true</c> if this instance supports UniqueID; otherwise, <c>false</c>.</value>
        public bool DoesSupportUniqueID
        {
            get
            {
                return this.ThirdPartyHVACProperties.DoesSupportUniqueID;
            }
        }

        /// <summary>
        /// Gets a value indicating whether it supports half degree Centigrade or not.
        /// </summary>
        public bool DoesSupportHalfDegreeCelsius
        {
            get
            {
                return this.ThirdPartyHVACProperties.DoesSupportHalfDegreeCelsius;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Device is Schneider HVAC or not.
        /// </summary>
        public bool IsSchneiderHVAC
        {
            get
            {
                return this.ThirdPartyDeviceModelView.ManufacturerType == ThirdPartyHVACControllerManufacturerType.SchneiderElectric;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Device is BelridorThermostatHVAC or not.
        /// </summary>
        public bool IsBelridorThermostatHVAC
        {
            get
            {
                return this.ThirdPartyDeviceModelView.ManufacturerType == ThirdPartyHVACControllerManufacturerType.BelridorThermostat;
            }
        }

        /// <summary>
        /// Gets the parent model view casted as <see cref="ThirdPartyDeviceModelView"/>.
        /// </summary>
        /// <value>The third party device model view.</value>
        public ThirdPartyDeviceModelView ThirdPartyDeviceModelView
        {
            get
            {
                return this.ParentModelView as ThirdPartyDeviceModelView;
            }
        }

        ///  <summary>
        /// Gets or sets the Name of the <see cref="ThirdPartyHVACManufacturerSettings"/>.
        ///  </summary>
        ///  <value>The Name of the <see cref="ThirdPartyHVACManufacturerSettings"/>, if available, otherwise <c>null</c>.</value>
        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                CommunicationMode communicationMode = this.ThirdPartyDeviceModelView.CommunicationMode;
                // Captured before base.Name changes, because the flag may change with the name.
                // The checks below then reset operating modes when either the old or the new model
                // is a Palladiom thermostat controller.
                bool isPalladiomThermostatControllerModel = this.ThirdPartyDeviceModelView.IsPalladiomThermostatController;
                // The old name is kept so a real change can be told from a re-set of the same
                // value.
                string oldDeviceModelName = this.Name;

                // Removes the device from the area's link-assignable count under its old model.
                // OnNameChanged adds it back if the new model is still assignable. For example,
                // assignable before and after gives -1 then +1, a net change of 0.
                if (oldDeviceModelName != value && this.ThirdPartyDeviceModelView.CanBeAssignedToProcessorLink)
                {
                    this.ThirdPartyDeviceModelView.AreaModelView.UpdateLinkAssignableObjectCount(this.ThirdPartyDeviceModelView, -1);
                }

                base.Name = value;

                if (oldDeviceModelName != value)
                {
                    // Runs only on a real change, after base.Name holds the new value, so all
                    // lookups inside use the new name.
                    this.OnNameChanged();

                    if (isPalladiomThermostatControllerModel)
                    {
                        // Acts on the fixture assigned to the zone of the first switch-leg
                        // controller only.
                        this.ThirdPartyDeviceModelView.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView.ResetOperatingModesToDefaultValue();
                    }
                    else if (this.ThirdPartyDeviceModelView.IsPalladiomThermostatController)
                    {
                        this.ThirdPartyDeviceModelView.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView.ResetOperatingModesToDefaultValue();
                    }
                }
            }
        }

        /// <summary>
        /// Method to unassign HVAC zone from device which are no longer compatible
        /// with the hardware.
        /// </summary>
        private void UnassignInCompatibleZonesFromDevices()
        {
            // Each switch-leg controller's zone is checked; zones that are not HVACZoneModelView
            // are skipped.
            foreach (SwitchLegControllerModelView switchLegControllerModelView in this.ThirdPartyDeviceModelView.SwitchLegControllerModelViewCollection)
            {
                HVACZoneModelView hvacZone = switchLegControllerModelView.AssociatedZone as HVACZoneModelView;
                if (hvacZone != null)
                {
                    // Check and unassign incompatible zones from devices
                    var incompatibleZones = hvacZone.AssociatedZoneControlUIModelViewCollection
                    .Where(zoneControlUI => !hvacZone.IsCompatibleWithDevice(zoneControlUI.ParentControlStationDevice)
                    || !hvacZone.IsCompatibleWithZoneConfiguration(zoneControlUI)).ToList();

                    // ToList evaluates the whole query before any zone is unassigned, so every
                    // zone is judged against the state from before the sweep. A zone is
                    // incompatible if it fails either the device check or the zone-configuration
                    // check.
                    foreach (ZoneControlUIModelView zoneControlUI in incompatibleZones)
                    {
                        zoneControlUI.UnassignZone(false);
                    }
                }
            }
        }

        /// <summary>
        /// Method used to update CommunicationMode and ModelNumber after Change of Name.
        /// </summary>
        private void OnNameChanged()
        {
            // Three cases follow. If the new model is still link-assignable, the count removed in
            // the Name setter is restored. If it is not assignable but is on a processor link, the
            // link node is unassigned and the assigned count drops by one. Otherwise only the
            // related properties are re-notified up to the root area.
            if (this.ThirdPartyDeviceModelView.CanBeAssignedToProcessorLink)
            {
                this.ThirdPartyDeviceModelView.AreaModelView.UpdateLinkAssignableObjectCount(
                    this.ThirdPartyDeviceModelView, 1);
            }
            else if (this.ThirdPartyDeviceModelView.ThirdPartyDevice.IsAssignedOnProcessor)
            {
                this.ThirdPartyDeviceModelView.ThirdPartyDevice.LinkToCommunicationsMasterDevice.UnassignLinkNode(
                    this.ThirdPartyDeviceModelView.LinkNodeToCommunicationsMasterDevice);

                this.ThirdPartyDeviceModelView.AreaModelView.UpdateLinkAssignedObjectCount(
                    this.ThirdPartyDeviceModelView, -1);
            }
            else
            {
                this.ThirdPartyDeviceModelView.OnPropertyChanged("LinkNodeResponsibleForLinkAssignment");
                this.ThirdPartyDeviceModelView.AreaModelView.RaisePropertyChangedRecursivelyTillRootArea("DescendantLinkAssignableObjectCount");
            }

            // FirstOrDefault returns a default pair when no key matches, so the Key comparison
            // below separates a real match from that default.
            var thirdPartyHvacManufacturer = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.FirstOrDefault(
                   manufacturer => manufacturer.Key == this.Name);

            if (thirdPartyHvacManufacturer.Key == this.Name)
            {
                // Goes through the ModelNumber setter, so the communication mode is also re-picked
                // and DoesSupportUniqueID is re-notified.
                this.ModelNumber = ThirdPartyHVACPropertiesModelView.GetDefaultModelNumber(this.Name);
                ThirdPartyDeviceModelView deviceModelView = (ThirdPartyDeviceModelView)this.ParentModelView;
                // Baud rate and parity are reset to the manufacturer's settings only when the name
                // is a known manufacturer; otherwise the parent keeps its current values.
                deviceModelView.BaudRate = thirdPartyHvacManufacturer.Value.BaudRate;
                deviceModelView.Parity = thirdPartyHvacManufacturer.Value.Parity;
            }

            // Check and unassign incompatible zones from devices
            this.UnassignInCompatibleZonesFromDevices();

            // Notify property change events
            this.RaisePropertyChangeEvents();
        }

        /// <summary>
        /// Gets the new communication mode to set.
        /// </summary>
        /// <param name="manufactureName">Name of the manufacture.</param>
        /// <param name="currentCommunicationMode">The current communication mode.</param>
        /// <returns>Returns the new Communication Mode, if available, otherwise <c>Undefined</c>.</returns>
        public static CommunicationMode GetNewCommunicationModeToSet(string manufactureName, CommunicationMode currentCommunicationMode)
        {
            // Passing an empty model number makes the lookup take the manufacturer's first listed
            // model.
            return GetNewCommunicationModeToSet(manufactureName, string.Empty, currentCommunicationMode);
        }

        /// <summary>
        /// Gets the new communication mode to set.
        /// </summary>
        /// <param name="manufactureName">Name of the manufacture.</param>
        /// <param name="currentCommunicationMode">The current communication mode.</param>
        /// <param name="modelNumber">The model number.</param>
        /// <returns>Returns the new Communication Mode, if available, otherwise <c>Undefined</c>.</returns>
        public static CommunicationMode GetNewCommunicationModeToSet(string manufactureName, string modelNumber, CommunicationMode currentCommunicationMode)
        {
            // Stays Undefined when the manufacturer is unknown or no model matches.
            CommunicationMode newCommunicationMode = CommunicationMode.Undefined;
            var thirdPartyHvacManufacturer = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.FirstOrDefault(
                   manufacturer => manufacturer.Key == manufactureName);

            if (thirdPartyHvacManufacturer.Key == manufactureName)
            {
                var thirdPartyHvacModel = thirdPartyHvacManufacturer.Value.SupportedModels.FirstOrDefault(
                model =>
                {
                    // An empty or null model number matches any model, so the first listed model
                    // wins. With models A and B, "" gives A, "B" gives B, and "C" gives no match.
                    return string.IsNullOrEmpty(modelNumber) || model.ModelNumber == modelNumber;
                });

                // A null ModelNumber on the result is taken as no model found.
                if (thirdPartyHvacModel.ModelNumber != null)
                {
                    // Keeps the caller's current mode when the model supports it, so a change of
                    // model does not disturb a mode that is still valid.
                    if (thirdPartyHvacModel.DeviceInfo.SupportedCommunicationModes.Contains(currentCommunicationMode))
                    {
                        newCommunicationMode = currentCommunicationMode;
                    }
                    else
                    {
                        // Otherwise falls back to the first mode the model lists.
                        newCommunicationMode = thirdPartyHvacModel.DeviceInfo.SupportedCommunicationModes[0];
                    }
                }
            }

            return newCommunicationMode;
        }

        /// <summary>
        /// Gets the default model number.
        /// </summary>
        /// <param name="manufactureName">Name of the manufacture.</param>
        /// <returns>The default model number.</returns>
        public static string GetDefaultModelNumber(string manufactureName)
        {
            string modelNumber = string.Empty;
            var thirdPartyHvacManufacturer = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.FirstOrDefault(
               manufacturer => manufacturer.Key == manufactureName);

            if (thirdPartyHvacManufacturer.Key == manufactureName)
            {
                // The first listed model is the default; an unknown manufacturer leaves the empty
                // string.
                modelNumber = thirdPartyHvacManufacturer.Value.SupportedModels.First().ModelNumber;
            }

            return modelNumber;
        }

        /// <summary>
        /// Raises property change events.
        /// </summary>
        private void RaisePropertyChangeEvents()
        {
            // These notifications make the parent's manufacturer, model and communication-mode
            // lists, UID length, obsolete flag and supported models re-read after a name change.
            // The enclosure's Accessors are refreshed as well.
            this.ParentModelView.OnPropertyChanged("AllThirdPartyHvacManufacturers");
            this.ParentModelView.OnPropertyChanged("AllThirdPartyHvacModels");
            this.ParentModelView.OnPropertyChanged("SupportedCommunicationModesForThirdPartyHVACDevice");
            this.ParentModelView.OnPropertyChanged("UIDMaxLength");
            this.OnPropertyChanged("IsGenericModel");
            this.ThirdPartyDeviceModelView.EnclosureModelView.OnPropertyChanged("Accessors");
            this.ParentModelView.OnPropertyChanged("SupportedModels");
            this.ParentModelView.OnPropertyChanged("IsObsoleteManufacturer");
        }
    }
}
