/*
 * Device view-model operations, each acting on the wrapped domain Device and the view-model
 * collections that belong to this device. It covers activation and deactivation, assigning link
 * nodes and short-form property addresses to links, and resetting or copying button and
 * contact-closure programming. It also matches sensors to sensor connections, checks and applies
 * fade and preset values across all zone control UIs, estimates firmware update time and builds
 * load wiring report configurations. Many methods hand the real change to Device and then raise
 * property notifications so bound views refresh. Others look up the matching view model through
 * ModelViewCache or a collection's GetModelView, so callers always get the shared view-model
 * instance for a domain object.
 */
namespace Belridor.Gulliver.ModelViews
{
    using Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Services.Core.LAPFramework;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System.Diagnostics.CodeAnalysis;
    /// <summary>
    /// DeviceModelViewBase class is used to organize the DeviceModelView foldering relationships of
    /// methods, events and constructors.
    /// </summary>
    public partial class DeviceModelViewBase : IDeviceProperties, IDeviceModel
    {
        /// <summary>
        /// Includes the transformer plug.
        /// </summary>
        /// <param name="availableOptionalInfo">The available option info object.</param>
        public AvailableOptionModelView IncludeTransformerPlug(ModelInfo availableOptionalInfo)
        {
            // Whatever AddNewAvailableOption creates for this option info is passed straight back.
            // ExcludeTransformerPlug below undoes it by matching on the info Id.
            return AddNewAvailableOption(availableOptionalInfo);
        }

        /// <summary>
        /// Excludes the transformer plug.
        /// </summary>
        /// <param name="availableOptionalInfo">The available option info object.</param>
        public void ExcludeTransformerPlug(ModelInfo availableOptionalInfo)
        {
            // The match is on ModelInfo Id rather than object reference, and only the first match
            // is taken. When no option view model carries that Id, the null-conditional Delete
            // makes the call a no-op.
            var availableOptionModelView = AvailableOptionModelViewCollection
                .FirstOrDefault(a => a.AvailableOptionalModelInfo.Id == availableOptionalInfo.Id);
            availableOptionModelView?.Delete();
        }

        /// <summary>
        /// Reset color table
        /// </summary>
        public void ResetColorTable()
        {
            // The domain device does the reset; this view model adds nothing to it.
            Device.ResetColorTable();
        }

        /// <summary>
        /// Get Device for load interface solution
        /// </summary>
        /// <param name="loadInterfaceInfo"></param>
        /// <returns></returns>
        public ModelInfo GetDeviceForLoadInterfaceSolution(ModelInfo loadInterfaceInfo)
        {
            // The domain device chooses the device that fits the given load interface info, and
            // the result is returned unchanged.
            return Device.GetDeviceForLoadInterfaceSolution(loadInterfaceInfo);
        }

        /// <summary>
        /// Determine if device can change modelInfo.
        /// </summary>
        public bool CanChangeModelInfo(ModelInfo modelInfo)
        {
            // The domain device decides. ChangeModelInfo below takes a numeric id instead, so a
            // caller holding only an id must resolve it before it can ask this question.
            return Device.CanChangeModelInfo(modelInfo);
        }

        /// <summary>
        /// Change ModelInfo.
        /// </summary>
        public void ChangeModelInfo(uint id)
        {
            // The id is resolved through the shared ModelInfoController before the domain device
            // swaps its model info.
            var modelInfo = ModelInfoController.GetController().GetModelInfo(id);
            Device.ChangeModelInfo(modelInfo);
        }

        /// <summary>
        /// Computes whether the device is a programming lost device.
        /// </summary>
        /// <returns></returns>
        public virtual ProgrammingLostType IsProgrammingLost(uint id)
        {
            // The candidate model is looked up by id, and the device's current ModelInfo then
            // judges whether moving to it loses programming. Subclasses may override this rule.
            var modelInfo = ModelInfoController.GetController().GetModelInfo(id);

            return Device.ModelInfo.IsProgrammingLost(modelInfo);
        }

        /// <summary>
        /// Assigns the temp sensor to device.
        /// </summary>
        /// <param name="sensorModelView">The sensor model view.</param>
        public void AssignTempSensorToDevice(SensorModelView sensorModelView)
        {
            // The domain device places the sensor in its next free sensor association. The
            // notification that follows tells bindings to re-read the association collection,
            // which the domain change does not refresh on its own.
            Device.AssignToNextAvailableDeviceSensorAssociation(sensorModelView.Sensor);
            OnPropertyChanged("DeviceSensorAssociationModelViewCollection");
        }

        /// <summary>
        /// Gets the switch leg controller from device ei object associated with the component number.
        /// </summary>
        /// <param name="componentNumber">The component number of sl controller.</param>
        /// <returns>Returns the ei corresponding to the component number passed.</returns>
        public SwitchLegControllerModelView GetSwitchLegControllerFromDeviceLookupTable(ushort componentNumber)
        {
            // The lookup table maps this device's Id plus the component number to a domain object
            // id. That id is cast to uint and fetched as a switch leg controller; a null fetch
            // yields a null result.
            var objectId = Belridor.Gulliver.DomainObjects.SwitchLegController.Fetch((uint)DeviceLookup.GetDomainObjectId(Id, componentNumber));
            if (objectId != null)
            {
                // The cache returns the single shared view model for the fetched controller.
                return ModelViewCache.GetModelView<SwitchLegControllerModelView>(objectId);
            }
            return null;
        }

        /// <summary>
        /// Gets or sets the assigned link load count.
        /// </summary>
        /// <value>The assigned link load count.</value>
        public int AssignedLinkLoadCount
        {
            get
            {
                // Two counting modes are used. With no switch leg controllers, or for RA2 hybrid
                // keypads, linked link nodes are counted. Otherwise zoned switch leg controllers
                // are counted.
                int count = 0;

                //Devices other than GRX may have Sl Controller or just LinkNode
                if(SwitchLegControllerModelViewCollection.Count == 0 || DeviceClassType.IsRA2HybridKeypad())
                {
                    // Each link node already assigned to a link counts once.
                    foreach (LinkNodeModelView linkNodeModelView in LinkNodeModelViewCollection)
                    {
                        if(linkNodeModelView.LinkAssignedTo != null)
                        {
                            count++;
                        }
                    }
                }
                else
                {
                    // Switch leg controllers are only counted when the device has at least one
                    // link node; with none, the count stays 0.
                    if (LinkNodeModelViewCollection.Count != 0)
                    {
                        foreach (SwitchLegControllerModelView switchLegController in SwitchLegControllerModelViewCollection)
                        {
                            if (switchLegController.AssociatedZone != null)
                            {
                                count++;
                                //Once Lock all switchleg is clicked, increment only once for GRX.
                                if (this.DeviceClassType == DeviceClass.Grafik_T)
                                {
                                    // For Grafik_T the first zoned controller ends the loop, so
                                    // the count is at most 1. For example, four zoned controllers
                                    // give 1 here and 4 on another device class.
                                    break;
                                }
                            }
                        }
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Alls the zone control UIs match property a value.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool AllZoneControlUIsMatchProperty(ApplyToAllEnum property, int value)
        {
            // The result is true for an empty collection and for any property the switch does not
            // handle.
            switch (property)
            {
                // Any zone control UI whose fade-on value differs from value makes the answer
                // false at once.
                case ApplyToAllEnum.FadeOnRate:
                    foreach (ZoneControlUIModelView item in ZoneControlUIModelViewCollection)
                    {
                        if (item.PressFadeOnTimeOrRateValue != value)
                        {
                            return false;
                        }
                    }
                    break;
                // The same check is made against the fade-off value.
                case ApplyToAllEnum.FadeOffRate:
                    foreach (ZoneControlUIModelView item in ZoneControlUIModelViewCollection)
                    {
                        if (item.PressFadeOffTimeOrRateValue != value)
                        {
                            return false;
                        }
                    }
                    break;
                case ApplyToAllEnum.LockedPresetLevel:
                    // A sentinel value (-1 for fan speed controllers, 0 otherwise) means "save
                    // always". Matching then only needs every item to have SaveAlways set,
                    // whatever its level.
                    if((IsFanSpeedController && value == -1) || (!IsFanSpeedController && value == 0))
                    {
                        foreach (ZoneControlUIModelView item in ZoneControlUIModelViewCollection)
                        {
                            if (!item.SaveAlways)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Any other value needs SaveAlways cleared and an exact level match on
                        // every item. For example, a non-fan device with value 75 matches only if
                        // all items have SaveAlways false and LocalButtonPresetLevel 75.
                        foreach (ZoneControlUIModelView item in ZoneControlUIModelViewCollection)
                        {
                            if (item.SaveAlways || item.LocalButtonPresetLevel != value)
                            {
                                return false;
                            }
                        }
                    }
                    break;
                // The same check is made against the long fade-to-off prefade time.
                case ApplyToAllEnum.DelayedLongFadeToOff:
                    foreach (ZoneControlUIModelView item in ZoneControlUIModelViewCollection)
                    {
                        if (item.LongFadeToOffPrefadeTime != value)
                        {
                            return false;
                        }
                    }
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Applies to all zone control UIs.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        public void ApplyToAllZoneControlUIs(ApplyToAllEnum property, int value)
        {
            // The sentinel rule mirrors AllZoneControlUIsMatchProperty, so after applying a value
            // that method returns true for the same value. Unhandled properties change nothing.
            switch (property)
            {
                case ApplyToAllEnum.FadeOnRate:
                    foreach (ZoneControlUIModelView item in ZoneControlUIModelViewCollection)
                    {
                        // Convert.ToUInt16 throws OverflowException for values below 0 or above
                        // 65535.
                        item.PressFadeOnTimeOrRateValue = Convert.ToUInt16(value);
                    }
                    break;
                case ApplyToAllEnum.FadeOffRate:
                    foreach (ZoneControlUIModelView item in ZoneControlUIModelViewCollection)
                    {
                        // The same ushort range applies to the fade-off value.
                        item.PressFadeOffTimeOrRateValue = Convert.ToUInt16(value);
                    }
                    break;
                case ApplyToAllEnum.LockedPresetLevel:
                    // Testing the sentinel first keeps a fan controller's -1 away from
                    // Convert.ToByte, which accepts only 0 to 255.
                    if ((IsFanSpeedController && value == -1) || (!IsFanSpeedController && value == 0))
                    {
                        foreach (ZoneControlUIModelView item in ZoneControlUIModelViewCollection)
                        {
                            // Only the flag is set here; each item keeps its existing
                            // LocalButtonPresetLevel.
                            item.SaveAlways = true;
                        }
                    }
                    else
                    {
                        foreach (ZoneControlUIModelView item in ZoneControlUIModelViewCollection)
                        {
                            // SaveAlways is cleared so the explicit level below takes effect,
                            // matching what the checking method expects for a non-sentinel value.
                            item.SaveAlways = false;
                            item.LocalButtonPresetLevel = Convert.ToByte(value);
                        }
                    }
                    break;
                case ApplyToAllEnum.DelayedLongFadeToOff:
                    foreach (ZoneControlUIModelView item in ZoneControlUIModelViewCollection)
                    {
                        // The prefade time also goes through Convert.ToByte, so value must lie
                        // between 0 and 255.
                        item.LongFadeToOffPrefadeTime = Convert.ToByte(value);
                    }
                    break;
                default:
                    break;
            }
        }

        #region ILinkAssignableModelView Members
        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <returns></returns>
        public Belridor.Gulliver.DomainObjects.DomainDeviceBase GetDevice()
        {
            // The wrapped domain device object is returned, not a copy made by this method.
            return Device;
        }

        /// <summary>
        /// Gets the get link assignable object.
        /// </summary>
        /// <returns></returns>
        public Belridor.Gulliver.DomainObjects.ILinkAssignable GetLinkAssignableObject()
        {
            // The same domain device is returned, typed as ILinkAssignable for link assignment
            // code.
            return GetDevice();
        }
        #endregion

        #region IControllable
        /// <summary>
        /// Adds the new telnet port.
        /// </summary>
        /// <returns></returns>
        public TelnetPortModelView AddNewTelnetPort()
        {
            // A telnet port can only be added when the device has default telnet port info;
            // otherwise null is returned and nothing is created.
            if (DefaultTelnetPortInfo != null)
            {
                // The domain device creates the port, and the collection returns the view model
                // that wraps it.
                var domainObejct = Device.AddNewTelnetPort(DefaultTelnetPortInfo);
                return TelnetPortModelViewCollection.GetModelView(domainObejct);
            }
            return null;
        }

        /// <summary>
        /// Adds the new telnet port.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public TelnetPortModelView AddNewTelnetPort(string userName, string password)
        {
            if (DefaultTelnetPortInfo != null)
            {
                // This overload works the same way but passes the supplied credentials to the
                // domain port creation.
                var domainObejct = Device.AddNewTelnetPort(DefaultTelnetPortInfo, userName, password);
                return TelnetPortModelViewCollection.GetModelView(domainObejct);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Activates the device. Overridden by devices like Dsng that have additional activation actions.
        /// </summary>
        public virtual void ActivateDevice()
        {
            // Activation sets the serial number state. Wired dimmers also notify the link on their
            // controlling processor so link-level views refresh.
            SerialNumberState = Belridor.Gulliver.DomainObjects.SerialNumberState.Verified;
            if(Device.IsWiredDimmer)
                RaisePropertyChangeForActivatedWiredDimmers();
        }

        /// <summary>
        /// Activates the Q96 Shade device.
        /// </summary>
        /// <param name="qedAddress">The qed address.</param>
        public virtual void ActivateQ96ShadeDevice(ushort qedAddress)
        {
            // The activation state is read before the domain call so the cleanup step can compare
            // the old state with the new one.
            var oldActiveState = IsActivated;
            Device.ActivateQ96ShadeDevice(qedAddress);
            CleanUpModelViewsAfterSerialNumberStateChange(oldActiveState);
            // After the domain activation, the device is marked good and as having a newly
            // assigned address, then the link is notified.
            DeviceStatus = DeviceActivationStates.Good;
            IsNewAddressAssignedToComponent = true;
            RaisePropertyChangeForActivatedWiredDimmers();
        }
        /// <summary>
        /// Deactivates the device with retainSerialNumber as false.
        /// </summary>
        /// <param name="timeOfDeactivation">The time of deactivation.</param>
        public virtual void DeactivateDevice(System.DateTime? timeOfDeactivation = default(DateTime?))
        {
            // Ballast cleanup runs only when no deactivation time is given. For every ballast-type
            // link this device sits on, each addressed ballast on that link is reset to
            // unaddressed with no device status.
            if (timeOfDeactivation == null)
            {
                foreach (LinkNodeModelView linkNodeModelView in LinkNodeModelViewCollection)
                {
                    if (linkNodeModelView.LinkAssignedTo != null && linkNodeModelView.LinkType.IsLinkTypeBallast())
                    {
                        foreach (LinkNodeModelView ln in linkNodeModelView.LinkAssignedTo.LinkNodeModelViewCollection)
                        {
                            DeviceModelViewBase deviceModelView = ln.DeviceModelView as DeviceModelViewBase;

                            // Only link nodes whose device is a ballast and is already addressed
                            // are reset; other nodes on the link are left alone.
                            if (deviceModelView != null && deviceModelView.IsBallast && ln.IsBallastAddressed)
                            {
                                ln.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
                            }
                        }
                    }
                }
            }

            // When PegasusLinkNode is present, the domain device performs deactivation with the
            // given time. Otherwise the bool overload runs with retainSerialNumber false, which
            // also clears the serial number.
            if (PegasusLinkNode != null)//For TrimControl
            {
                Device.DeactivateDevice(timeOfDeactivation);
            }
            else
            {
                DeactivateDevice(false);
            }
        }

        /// <summary>
        /// Deactivates the device.
        /// </summary>
        /// <param name="retainSerialNumber">if set to <c>true</c> [retain serial number].</param>
        public void DeactivateDevice(bool retainSerialNumber)
        {
            // A Q96 device is one whose DeviceType is an EnclosureDeviceType equal to Q96. Its
            // deactivation goes through the domain device, with view-model cleanup based on the
            // prior activation state.
            var isQ96 = DeviceType is EnclosureDeviceType && (EnclosureDeviceType)DeviceType == EnclosureDeviceType.Q96;
            if (isQ96)
            {
                var oldActiveState = IsActivated;
                Device.DeactivateQ96ShadeDevice();
                CleanUpModelViewsAfterSerialNumberStateChange(oldActiveState);
            }
            else
            {
                // Every other device simply returns to the Prespecified serial number state.
                SerialNumberState = Belridor.Gulliver.DomainObjects.SerialNumberState.Prespecified;
            }

            //reset serial number
            if (!retainSerialNumber)
            {
                // Wired dimmers and Q96 devices keep their serial number as a string, so that
                // string is emptied. All other devices hold a numeric serial, which is set to 0.
                if (Device.IsWiredDimmer || isQ96)
                    this.SerialNumberForWiredDimmer = string.Empty;
                else
                    this.SerialNumber = 0;
            }

            // Only wired dimmers and Q96 devices notify the controlling processor's link.
            if (Device.IsWiredDimmer || isQ96)
                RaisePropertyChangeForActivatedWiredDimmers();

            // Status, connection state, hardware revision and the new-address flag are reset on
            // every path, whether or not the serial number was kept.
            this.DeviceStatus = DeviceActivationStates.None;
            this.ConnectionState = DeviceConnectionStates.Unknown;
            this.HardwareRevision = 0;
            IsNewAddressAssignedToComponent = false;
        }

        /// <summary>
        /// Assigns the device to link.
        /// </summary>
        /// <param name="linkModelView">The link model view.</param>
        /// <param name="assignAllUnassignedSiblingsDevices">if set to <c>true</c> [assign all unassigned siblings devices].</param>
        public void AssignDeviceToLink(LinkModelView linkModelView, bool assignAllUnassignedSiblingsDevices = true)
        {
            // qsSamosa is true only when the device family is DeviceFamily.QuantumSystem; it later
            // decides IsLinlorneRen.
            bool qsSamosa = DeviceFamilyType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceFamily.QuantumSystem;

            //assign first device to link
            foreach (LinkNodeModelView ln in LinkNodeModelViewCollection.OrderBy(link => link.LinkNodeInfo.IsLinkOwner))
            {
                // The first unassigned node compatible with the link type gets assigned to the
                // link, and the method stops after that one assignment.
                if (ln.LinkAssignedTo == null && ln.IsCompatibleWithLinkType(linkModelView.LinkType))
                {
                    linkModelView.AssignLinkNode(ln, assignAllUnassignedSiblingsDevices);
                    return;
                }
                else
                {
                    // An owner node that is already assigned or incompatible is given the link's
                    // first free address and a master flag, then the method stops. If no node
                    // qualifies at all, nothing changes.
                    if (ln.IsLinkOwner)
                    {
                        ln.AddressOnLink = linkModelView.GetFirstFreeAddress(ln);
                        ln.IsLinlorneRen = qsSamosa ? true : false;
                        return;
                    }
                }
            }
        }
        
        /// <summary>
        /// Resets the programming of all buttons and sensors.
        /// </summary>
        public void ResetProgramming()
        {
            // Every button and every sensor connection with programming is reset. Entries without
            // a ProgrammingModelView are skipped.
            foreach (KeypadButtonModelView kbmv in this.KeypadButtonModelViewCollection)
            {
                if (kbmv.ProgrammingModelView != null)
                    kbmv.ProgrammingModelView.Reset();
            }
            // Only sensor connections that are contact-closure inputs are visited by this loop.
            foreach (ContactClosureInputSensorConnectionModelView ccismv in this.SensorConnectionModelViewCollection.OfType<ContactClosureInputSensorConnectionModelView>())
            {
                if (ccismv.ProgrammingModelView != null)
                    ccismv.ProgrammingModelView.Reset();
            }
        }

        /// <summary>
        /// Resets the programming based on button group.
        /// </summary>
        /// <param name="buttonGroup">button group for which we need to reset programming.</param>
        /// <param name="isResetEngraving">Also reset engraving or not.</param>
        public void ResetProgramming(ButtonGroupModelView buttonGroup, bool isResetEngraving)
        {
            // Only buttons assigned to the given group are reset, compared by reference, and
            // engraving is reset only when isResetEngraving is true.
            foreach (KeypadButtonModelView kbmv in this.KeypadButtonModelViewCollection)
            {
                if (buttonGroup == kbmv.ButtonGroupAssignedTo)
                {
                    if (kbmv.ProgrammingModelView != null)
                        kbmv.ProgrammingModelView.Reset(isResetEngraving);
                }
            }
            // Sensor connections are reset whatever the button group, using the same engraving
            // choice.
            foreach (ContactClosureInputSensorConnectionModelView ccismv in this.SensorConnectionModelViewCollection.OfType<ContactClosureInputSensorConnectionModelView>())
            {
                if (ccismv.ProgrammingModelView != null)
                    ccismv.ProgrammingModelView.Reset(isResetEngraving);
            }
        }

        /// <summary>
        /// Resets the programming based on button group.
        /// </summary>
        /// <param name="buttonGroup">button group for which we need to reset programming.</param>
        public void ResetProgramming(ButtonGroupModelView buttonGroup)
        {
            // Without an explicit choice, engraving is reset along with the programming.
            ResetProgramming(buttonGroup, true);
        }

        /// <summary>
        /// Gets the switch leg controller associated with the output number passed.
        /// </summary>
        /// <param name="outputNumber">The output number.</param>
        /// <returns>Returns the switch leg controller corresponding to the output number passed.</returns>
        public SwitchLegControllerModelView GetSwitchLegController(ushort outputNumber)
        {
            // A linear scan returns the first controller whose OutputNumber equals the argument,
            // or null when none does.
            foreach (SwitchLegControllerModelView switchLegControllerModelView in SwitchLegControllerModelViewCollection)
            {
                //Output number can never be "0" for actual switchleg controller so cannot have 2 switchleg
                //controllers with output number "0". As a result, for devices with no switchleg controllers,
                //following check will always return null in case of 0. See D-32621
                if (outputNumber == switchLegControllerModelView.OutputNumber)
                {
                    return switchLegControllerModelView;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the presets from device model view.
        /// </summary>
        /// <param name="deviceModelViewToCopy">The device model view to copy.</param>
        public void CopyPresetsFromDeviceModelView(DeviceModelViewBase deviceModelViewToCopy)
        {
            // Buttons are paired by ComponentNumber rather than by position. A destination button
            // with no source counterpart, or whose counterpart has no programming, is left
            // unchanged.
            for (int i = 0; i < KeypadButtonModelViewCollection.Count; i++)
            {
                KeypadButtonModelView currentKeypadButtonModelView = KeypadButtonModelViewCollection[i];
                int destinationKeypadButtonModelViewComponentNumber = currentKeypadButtonModelView.ComponentNumber;

                KeypadButtonModelView sourceKeypadButtonModelView = deviceModelViewToCopy.KeypadButtonModelViewCollection.FirstOrDefault(KeypadButtonModelView => KeypadButtonModelView.ComponentNumber == destinationKeypadButtonModelViewComponentNumber);


                if (sourceKeypadButtonModelView != null && sourceKeypadButtonModelView.ProgrammingModelView != null)
                {
                    // The lighting control type is preferred when it is not NONE; otherwise the
                    // programming model type sets the destination's model.
                    if (sourceKeypadButtonModelView.ProgrammingModelView.LightingControlType != Belridor.Gulliver.DomainObjects.LightingControlType.Unknown)
                    {
                        currentKeypadButtonModelView.SetProgrammingModel(sourceKeypadButtonModelView.ProgrammingModelView.LightingControlType);
                    }
                    else
                    {
                        currentKeypadButtonModelView.SetProgrammingModel(sourceKeypadButtonModelView.ProgrammingModelView.ProgrammingModelType);
                    }
                    // The model has to be set first so the destination's ProgrammingModelView
                    // matches the source type before presets are copied into it.
                    currentKeypadButtonModelView.ProgrammingModelView.CopyPresetsFromProgrammingModelView(sourceKeypadButtonModelView.ProgrammingModelView);


                    // Engraving text is copied only for keypad labeled buttons, and only from the
                    // first engraving position.
                    if (sourceKeypadButtonModelView.ProgrammingModelView.LightingControlType == Belridor.Gulliver.DomainObjects.LightingControlType.KeypadLabeledButton)
                    {
                        currentKeypadButtonModelView.FirstEngravingPositionModelView.Text = sourceKeypadButtonModelView.FirstEngravingPositionModelView.Text;
                    }


                }
            }

            // Contact-closure sensor connections are copied after the buttons, by position.
            CopyPresetsFromDeviceModelViewForSensorConnection(deviceModelViewToCopy);
        }

        /// <summary>
        /// Sensor connections are paired by index. The loop stops at the first destination entry
        /// that is not a contact-closure input, and source positions that are out of range, not
        /// contact-closure, or without programming are skipped.
        /// </summary>
        private void CopyPresetsFromDeviceModelViewForSensorConnection(DeviceModelViewBase deviceModelViewToCopy)
        {
            for (int i = 0; i < SensorConnectionModelViewCollection.Count; i++)
            {
                if (!(SensorConnectionModelViewCollection[i] is ContactClosureInputSensorConnectionModelView))
                {
                    break;
                }
                // The cast goes through object to reach the contact-closure type; the check above
                // has already ensured it.
                ContactClosureInputSensorConnectionModelView currentSensorConnection = (ContactClosureInputSensorConnectionModelView)(object)SensorConnectionModelViewCollection[i];

                if (i < deviceModelViewToCopy.SensorConnectionModelViewCollection.Count && deviceModelViewToCopy.SensorConnectionModelViewCollection[i] is ContactClosureInputSensorConnectionModelView)
                {
                    ContactClosureInputSensorConnectionModelView sourceSensorConnection = (ContactClosureInputSensorConnectionModelView)(object)deviceModelViewToCopy.SensorConnectionModelViewCollection[i];
                    if (sourceSensorConnection.ProgrammingModelView != null)
                    {
                        // Only the programming model type is used here; unlike buttons, no
                        // lighting control type or engraving is copied.
                        currentSensorConnection.SetProgrammingModel(sourceSensorConnection.ProgrammingModelView.ProgrammingModelType);
                        currentSensorConnection.ProgrammingModelView.CopyPresetsFromProgrammingModelView(sourceSensorConnection.ProgrammingModelView);
                    }
                }
            }
        }


        /// <summary>
        /// Copies the presets from device model view.
        /// </summary>
        /// <param name="deviceModelViewToCopy">The device model view to copy.</param>
        /// <param name="localLoadZoneModelView">The local load Zone model view.</param>
        /// <remarks>This method will be used only for devices which dont have ZoneControlUIs 
        /// and are bound to a single local load zone (Ex: MOTION_SENSOR_0_TO_10_V).</remarks>
        public void CopyPresetsFromDeviceModelView(DeviceModelViewBase deviceModelViewToCopy, ZoneModelView localLoadZoneModelView)
        {
            // Buttons are paired by position here, not by component number, and copying stops once
            // the source has no button at the same index.
            for (int i = 0; i < this.KeypadButtonModelViewCollection.Count; i++)
            {
                KeypadButtonModelView currentKeypadButtonModelView = this.KeypadButtonModelViewCollection[i];
                if (i >= deviceModelViewToCopy.KeypadButtonModelViewCollection.Count)
                {
                    break;
                }
                KeypadButtonModelView sourceKeypadButtonModelView = deviceModelViewToCopy.KeypadButtonModelViewCollection[i];
                // Buttons whose source has no programming are skipped, and the same model-type and
                // engraving rules as the other overload apply.
                if (sourceKeypadButtonModelView.ProgrammingModelView != null)
                {
                    if (sourceKeypadButtonModelView.ProgrammingModelView.LightingControlType != Belridor.Gulliver.DomainObjects.LightingControlType.Unknown)
                    {
                        currentKeypadButtonModelView.SetProgrammingModel(sourceKeypadButtonModelView.ProgrammingModelView.LightingControlType);
                    }
                    else
                    {
                        currentKeypadButtonModelView.SetProgrammingModel(sourceKeypadButtonModelView.ProgrammingModelView.ProgrammingModelType);
                    }
                    currentKeypadButtonModelView.ProgrammingModelView.CopyPresetsFromProgrammingModelView(sourceKeypadButtonModelView.ProgrammingModelView);

                    if (sourceKeypadButtonModelView.ProgrammingModelView.LightingControlType == Belridor.Gulliver.DomainObjects.LightingControlType.KeypadLabeledButton)
                    {
                        currentKeypadButtonModelView.FirstEngravingPositionModelView.Text = sourceKeypadButtonModelView.FirstEngravingPositionModelView.Text;
                    }
                }
            }

            // Sensor connections are copied by index exactly as in the other overload.
            CopyPresetsFromDeviceModelViewForSensorConnection(deviceModelViewToCopy);
        }
        

        /// <summary>
        /// Gets the wiring report configuration.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>LoadWiringReportConfiguration</returns>
        public static LoadWiringReportConfiguration GetWiringReportConfiguration(DeviceModelViewBase device)
        {
            // Slot 0 and a null enclosure are passed. With a non-null device, those two values are
            // not consulted, so this suits existing devices.
            return GetWiringReportConfiguration(device, 0, null);
        }

        /// <summary>
        /// Gets the wiring report configuration.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="slotNumber">Slot number.</param>
        /// <param name="enclosureModelView">The enclosure model view.</param>
        /// <returns>LoadWiringReportConfiguration</returns>
        public static LoadWiringReportConfiguration GetWiringReportConfiguration(DeviceModelViewBase device, int slotNumber, EnclosureModelView enclosureModelView)
        {
            // With a null device, the result depends on slotNumber alone. Otherwise it is filled
            // from the device, its parent enclosure and its model appearance.
            var configuration = new LoadWiringReportConfiguration();
            // The report is marked domestic exactly when the location is not international.
            configuration.IsDomesticLocation = !IsInternationalLocation();
            if (device != null)
            {
                // The direct cast requires the device's parent to be an EnclosureModelView; the
                // next line's as-cast then passes that same parent to GetLoadWiringDeviceType.
                configuration.IsModularPanel = ((EnclosureModelView)device.ParentModelView).IsModularPanel;
                configuration.LoadWiringDeviceType = GetLoadWiringDeviceType(device.ParentModelView as EnclosureModelView);

                configuration.ModelNumber = device.BelridorModelNumber;
                configuration.ModelAppearance = device.ModelAppearance;
                if (configuration.IsModularPanel)
                {
                    // For modular panels the slot comes from the domain enclosure device's
                    // Position, not from the slotNumber argument.
                    configuration.SlotNumber = (device.GetDevice() as Belridor.Gulliver.DomainObjects.EnclosureDevice).Position;
                }

                // DPM and DPM Dali appearances get no load interface, CCO or CCI sensor mappings;
                // every other appearance gets all three from the device.
                if (!ModelAppearanceType.DPMKits.DPM.Equals(configuration.ModelAppearance) &&
                    !configuration.ModelAppearance.IsDPMDali())
                {
                    configuration.LoadInterfaceMappings = device.CreateLoadInterfaceReportMapping();
                    configuration.CCOLoadInterfaceMappings = device.CreateCCOLoadInterfaceReportMapping();
                    configuration.CCISensorConnectionMappings = device.CreateCCISensorReportMapping();
                }

                // Block numbers are chosen by wiring device type. DRPWithBreaker uses the AFCI DRP
                // layout, and a 4-position HCT modular feed-through segment picks between the
                // multi-feed layout and the AFCI DRP layout.
                if (IsDeviceValidForBlockNumbers(device))
                {
                    if (configuration.LoadWiringDeviceType == LoadWiringDeviceType.DRPWithBreaker)
                    {
                        configuration.BlockNumbers = CreateBlockNumbersforAFCIDRPWiringReport(device, (int)(device.Device as Belridor.Gulliver.DomainObjects.EnclosureDevice).Position);
                    }
                    else
                    {
                        if (configuration.LoadWiringDeviceType == LoadWiringDeviceType.FeedThrough &&
                            ModelAppearanceType.DPMKits.HCTModularSegmentFT_4Position.Equals(configuration.ModelAppearance))
                        {
                            // The multi-feed flag is taken from the enclosure device view model's
                            // selected feed type and is reused below to choose text block numbers.
                            configuration.IsMultiFeedDevice = (device as EnclosureDeviceModelView).SelectedFeedType == Belridor.Gulliver.DomainObjects.FeedType.MultiFeed;
                            if (configuration.IsMultiFeedDevice)
                            {
                                configuration.BlockNumbers = CreateBlockNumbersforCacharBulbulDevice((int)(device.Device as Belridor.Gulliver.DomainObjects.EnclosureDevice).Position);
                            }
                            else
                            {
                                configuration.BlockNumbers = CreateBlockNumbersforAFCIDRPWiringReport(device, (int)(device.Device as Belridor.Gulliver.DomainObjects.EnclosureDevice).Position);
                            }
                        }
                        else if(!(configuration.LoadWiringDeviceType == LoadWiringDeviceType.DomesticFeedThrough &&
                            (ModelAppearanceType.DPMKits.DPM.Equals(configuration.ModelAppearance) || configuration.ModelAppearance.IsDPMDali())))
                        {
                            // Any other type uses the general block layout, except a
                            // DomesticFeedThrough with a DPM or DPM Dali appearance, which gets no
                            // block numbers.
                            configuration.BlockNumbers = CreateBlockNumbersforWiringReport(device, (int)(device.Device as Belridor.Gulliver.DomainObjects.EnclosureDevice).Position);
                        }
                    }
                }

                // Text block numbers are produced only for modular panels with a DPMKits
                // appearance; multi-feed devices get their own layout.
                if (configuration.IsModularPanel && device.ModelAppearance is ModelAppearanceType.DPMKits)
                {
                    if(configuration.IsMultiFeedDevice)
                    {
                        configuration.TextBlockNumbers = CreateTextBlockNumbersForCacharBulbulDevice();
                    }
                    else
                    {
                        configuration.TextBlockNumbers = CreateTextBlockNumbersforWiringReport(device);
                    }
                }
            }
            else
            {
                // A null device with a positive slot marks that slot as deleted and fills nothing
                // else.
                if (slotNumber > 0)
                {
                    configuration.IsDeleted = true;
                }
                else
                {
                    // A null device at slot 0 gets the enclosure's wiring type, the MI block
                    // layout, no load interface mappings, the 8-position feed-through appearance,
                    // and is marked modular.
                    configuration.LoadWiringDeviceType = GetLoadWiringDeviceType(enclosureModelView);
                    configuration.BlockNumbers = CreateBlockNumbersforMI();
                    configuration.LoadInterfaceMappings = null;
                    configuration.ModelAppearance = ModelAppearanceType.DPMKits.HCTModularSegmentFT_8Position;
                    configuration.IsModularPanel = true;
                }
            }

            return configuration;
        }
        #region private method(s)
        /// <summary>
        /// Unassigns the short form property address map.
        /// </summary>
        /// <param name="linkModelView">The link model view.</param>
        public void UnassignShortFormPropertyAddressMap(LinkModelView linkModelView)
        {
            // Only maps currently assigned to a link are passed to the given link for
            // unassignment.
            foreach (ShortFormPropertyAddressMapModelView s in ShortFormPropertyAddressMapModelViewCollection)
            {
                if (s.LinkAssignedTo != null)
                {
                    linkModelView.UnassignShortFormPropertyAddressMap(s);
                }
            }
        }

        /// <summary>
        /// Assigns the next property address.
        /// </summary>
        /// <param name="linkModelView">The link model view.</param>
        /// <param name="nextPropertyAddress">The next property address.</param>
        /// <param name="shortFormPropertyAddressMapModelView">The short form property address map model view.</param>
        /// <returns></returns>
        private static int AssignNextPropertyAddress(LinkModelView linkModelView, int nextPropertyAddress, ShortFormPropertyAddressMapModelView shortFormPropertyAddressMapModelView)
        {
            // Candidate addresses run from nextPropertyAddress up to the link maximum inclusive.
            // The flag is set when an existing map on the link already uses address i, and the
            // first address not in use is assigned to the given map.
            for (int i = nextPropertyAddress; i <= linkModelView.MaximumNumberOfPropertyAddresses; i++)
            {
                bool isAddressAvailable = false;
                foreach (ShortFormPropertyAddressMapModelView shortFormPropertyAddressMap in linkModelView.ShortFormPropertyAddressMapModelViewCollection)
                {
                    if (shortFormPropertyAddressMap.PropertyAddress == i)
                    {
                        isAddressAvailable = true;
                        break;
                    }
                }
                if (!isAddressAvailable)
                {
                    linkModelView.AssignShortFormPropertyAddressMap(shortFormPropertyAddressMapModelView, (byte)i);
                    // The next search starts six addresses on, wrapping to 1 past the maximum. For
                    // example, with maximum 32, a start of 1 and addresses 1 and 2 in use, 3 is
                    // assigned and 9 returned; assigning 28 returns 1. If every address is in use,
                    // nothing is assigned and the start is returned unchanged.
                    if ((i + 6) > linkModelView.MaximumNumberOfPropertyAddresses)
                    {
                        nextPropertyAddress = 1;
                        break;
                    }
                    else
                    {
                        nextPropertyAddress = i + 6;
                        break;
                    }
                }
            }
            return nextPropertyAddress;
        }

        /// <summary>
        /// Raise property change for activated wired dimmers.
        /// </summary>
        private void RaisePropertyChangeForActivatedWiredDimmers()
        {
            // The notification goes out only when the controlling processor link node exists and
            // is assigned to a link.
            if (LinkNodeOnControllingProcessor != null && LinkNodeOnControllingProcessor.LinkAssignedTo != null)
                LinkNodeOnControllingProcessor.LinkAssignedTo.RaisePropertyChangeForH48Link();
        }
        #endregion
        /// <summary>
        /// Unassigns all sensors attached to the device and optionally deletes those sensors or not based
        /// on parameter.
        /// </summary>
        /// <param name="deleteSensors">if set to <c>true</c> will delete the sensors.</param>
        public void UnassignSensors(bool deleteSensors)
        {
            // The index runs from Count down to 1 and reads i - 1, so sensors are handled last to
            // first. Earlier indices therefore stay valid if unassigning removes entries.
            foreach (SensorConnectionModelViewBase sensorConnection in SensorConnectionModelViewCollection)
            {
                for (int i = sensorConnection.SensorModelViewCollection.Count; i > 0; i--)
                {
                    SensorModelView sensor = sensorConnection.SensorModelViewCollection[i - 1];
                    sensorConnection.UnassignSensor(sensor);

                    if (deleteSensors)
                    {
                        // A sensor is deleted only after it has been unassigned from its
                        // connection.
                        sensor.Delete();
                    }
                }
            }
        }
        /// <summary>
        /// Unassigns all switch legs attached to the device and optionally deletes those switch legs or not based
        /// on parameter.
        /// </summary>
        /// <param name="deleteSwitchLegsAndZones">if set to <c>true</c> [delete SwitchLegs and its zones].</param>
        public void UnassignSwitchLegs(bool deleteSwitchLegsAndZones)
        {
            foreach (SwitchLegControllerModelView sl in SwitchLegControllerModelViewCollection)
            {
                // Each switch leg controller handles its own unassignment and, when asked, the
                // deletion of its switch leg and zones.
                sl.UnassignSwitchLeg(deleteSwitchLegsAndZones);
            }
        }
        /// <summary>
        /// Unassigns all zones attached to the device and optionally deletes those zones or not based
        /// on parameter.
        /// </summary>
        /// <param name="deleteZones">if set to <c>true</c> [delete Zones].</param>
        public void UnassignZones(bool deleteZones)
        {
            foreach (ZoneControlUIModelView zoneControlUi in ZoneControlUIModelViewCollection)
            {
                // Each zone control UI unassigns its own zone, deleting it when deleteZones is
                // true.
                zoneControlUi.UnassignZone(deleteZones);
            }
        }

        /// <summary>
        /// Approximates the time to update device type.
        /// </summary>
        public int ApproximateTimeToUpdateDeviceType
        {
            get
            {
                // Each available firmware file adds (length / 61440) × (0.6 + 0.1 × repeaters) ×
                // 30, rounded by Convert.ToInt32. For example, a 122880-byte file with 1 repeater
                // adds 2 × 0.7 × 30 = 42. With no firmware info, the result is 0.
                int approximateTimeToUpdateDeviceType = 0;
                // NumberOfRepeaters is read through Value, so it must have a value or the getter
                // throws.
                int numberOfRepeaters = LinkToCommunicationsMasterDevice.NumberOfRepeaters.Value;
                if (AvailableQSDeviceFirmwareInfo != null)
                {
                    foreach (DeviceFirmwareInfo deviceFirmwareInfo in AvailableQSDeviceFirmwareInfo)
                    {
                        // The length is read from the file on disk on every get, so the firmware
                        // file must exist at that path.
                        FileInfo qsFileInfo = new FileInfo(deviceFirmwareInfo.DeviceOSInformation.FilePath);
                        Int64 fileSizeInBytes = qsFileInfo.Length;
                        double fileSize = (double)fileSizeInBytes / 61440;
                        approximateTimeToUpdateDeviceType += Convert.ToInt32(fileSize * (0.6 + 0.1 * numberOfRepeaters) * 30);
                    }
                }
                return approximateTimeToUpdateDeviceType;
            }
        }

        /// <summary>
        /// Gets the device fins broken count.
        /// </summary>
        /// <value>The device fins broken count.</value>
        public int DeviceFinsBrokenCount
        {
            get
            {
                // The count runs from 0 to 2 and depends on where this device sits in its group's
                // collection. In a group of three, the middle device gives 2, each end gives 1,
                // and a lone device gives 0.
                int deviceFinCount = 0;
                DeviceGroupModelViewBase DeviceGroupModelView = this.DeviceGroupModelView;
                int indexOfDevice = DeviceGroupModelView.DeviceModelViewCollection.IndexOf(this);
                int maxIndexOfDevice = DeviceGroupModelView.DeviceModelViewCollection.Count - 1;
                //left fin is broken if index of device isnt 0
                if (indexOfDevice > 0)
                {
                    deviceFinCount += 1;
                }
                //right fin is broken is index of device isnt at max.
                if (indexOfDevice < maxIndexOfDevice)
                {
                    deviceFinCount += 1;
                }
                return deviceFinCount;
            }
        }

        /// <summary>
        /// Gets the compatible sensor connection.
        /// </summary>
        /// <param name="sensorConnectionModelView">The sensor connection model view.</param>
        /// <param name="sensorTypes">The sensor types.</param>
        public SensorConnectionModelViewBase GetCompatibleSensorConnection(SensorConnectionModelViewBase sensorConnectionModelView, SensorTypes sensorTypes)
        {
            // The given connection is returned directly when its sensor type flags overlap the
            // requested types.
            if ((sensorConnectionModelView.SensorConnectionDetailInfo.SensorTypes & sensorTypes) > SensorTypes.None)
            {
                return sensorConnectionModelView;
            }
            else
            {
                //Based on my understanding of the multi sensor implementation, there will always be exactly 2 ways to connect
                //multiple sensors of the same type. One will have occ and vac sensor connections with a higher number, while the
                //other will have occ + vac in one connection and vac by itself on another. Therefore, what we are doing here
                //is the following: First, we will check for sensor connections with a higher number that can handle the sensorType
                //passed. If that check fails, we will either only have the occ+vac inputs or check a lower number where we can find
                //the required type.
                uint groupNumber = sensorConnectionModelView.SensorConnectionDetailInfo.GroupNumber;
                // Among connections with the same group number and overlapping types, the first
                // one with no assigned sensors wins. Failing that, the first overlapping one is
                // returned, or null when none overlaps.
                SensorConnectionModelViewBase secondaryMatch = null;
                bool foundFirstMatch = false;
                foreach (SensorConnectionModelViewBase secondaryConnection in SensorConnectionModelViewCollection)
                {
                    if ((secondaryConnection.SensorConnectionDetailInfo.SensorTypes & sensorTypes) > SensorTypes.None && groupNumber == secondaryConnection.SensorConnectionDetailInfo.GroupNumber)
                    {
                        if (!foundFirstMatch)
                        {
                            foundFirstMatch = true;
                            secondaryMatch = secondaryConnection;
                        }
                        if (secondaryConnection.SensorConnection.GetAssignedSensors().Count == 0)
                        {
                            return secondaryConnection;
                        }
                    }
                }
                if (foundFirstMatch)
                {
                    return secondaryMatch;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the next available device sensor association.
        /// </summary>
        /// <param name="sensorTypes">The sensor types.</param>
        /// <returns></returns>
        public DeviceSensorAssociationModelView GetNextAvailableDeviceSensorAssociation(SensorTypes sensorTypes)
        {
            // The domain device picks the association. Its shared view model comes from the cache,
            // and null is returned when the device has no free association.
            DeviceSensorAssociationModelView deviceSensorAssociationModelView = null;
            Belridor.Gulliver.DomainObjects.DeviceSensorAssociation deviceSensorAssociation =
                Device.GetNextAvailableDeviceSensorAssociation(sensorTypes);
            if (deviceSensorAssociation != null)
            {
                deviceSensorAssociationModelView =
                    ModelViewCache.GetModelView<DeviceSensorAssociationModelView>(deviceSensorAssociation);
            }
            return deviceSensorAssociationModelView;
        }

        /// <summary>
        /// Deactivates the serial number on unassignment.
        /// </summary>
        public void DeactivateSerialNumberOnUnassignment()
        {
            //Handling XCT_3E_500Toggle and KLED_5E_500 device deactivation
            if (Device.ModelInfo != null && Device.ModelInfo.IsClearConnectTypeXDevice())
            {
                // ClearConnect type X devices are deactivated by the domain device, and the serial
                // state change below is skipped.
                Device.DeactivateDevice();
                return;
            }

            // Only Prespecified or Verified (activated) devices move to Unknown with status cleared; a
            // device in any other state is left as it is.
            if (SerialNumberState == Belridor.Gulliver.DomainObjects.SerialNumberState.Prespecified ||
                SerialNumberState == Belridor.Gulliver.DomainObjects.SerialNumberState.Verified)
            {
                SerialNumberState = Belridor.Gulliver.DomainObjects.SerialNumberState.Unknown;
                DeviceStatus = DeviceActivationStates.None;
            }
        }

        /// <summary>
        /// Get all sensor connections in given sensorgroup
        /// </summary>
        /// <param name="sensorGroup"></param>
        /// <param name="sensorConnection"></param>
        /// <param name="useIRSensor"></param>
        /// <returns></returns>
        public Dictionary<SensorModelView, SensorConnectionModelViewBase> GetSensorConnectionsForSensorGroup(SensorGroupModelView sensorGroup, SensorConnectionModelViewBase sensorConnection, bool useIRSensor)
        {
            // Keys are the group's child sensors and values are the chosen connections. Null is
            // returned only when the fixed-position pairing below finds no compatible layout.
            Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionCollection = new Dictionary<SensorModelView, SensorConnectionModelViewBase>();
            int currentIndex = sensorConnection.Index - 1; //Sensor Connection Index starts at 1
            // DeviceType of the connection's device is cast directly to EnclosureDeviceType, so
            // these device types are assumed to be enclosure types.
            switch ((EnclosureDeviceType)sensorConnection.DeviceModelView.DeviceType)
            {
                case EnclosureDeviceType.PD_2ndGen:
                case EnclosureDeviceType.PD_3rdGen:
                case EnclosureDeviceType.GRX_CL:
                    // First throws when no child matches, so the group must hold an occupancy and
                    // an ambient-light sensor.
                    SensorModelView occupancySensor = sensorGroup.ChildSensors.Where(a => a.SensorInfo.SensorTypes == SensorTypes.Occupancy).First();
                    SensorModelView ambientLightSensor = sensorGroup.ChildSensors.Where(a => a.SensorInfo.SensorTypes == SensorTypes.AmbientLight).First();
                    // An IR connection counts as available when the caller asks for it or when the
                    // ambient-light sensor is already on a connection.
                    bool isIRConnectionAvailable = useIRSensor || ambientLightSensor.SensorConnectionAssignedTo != null;
                    sensorConnectionCollection.Add(occupancySensor, SensorConnectionModelViewCollection[currentIndex]);
                    // The first attempt pairs occupancy with the current position and ambient
                    // light with the next one. The ambient-light pair is skipped when the current
                    // connection is the last one or no IR connection is available.
                    if (!(sensorConnection.Index == SensorConnectionModelViewCollection.Count) && isIRConnectionAvailable)
                    {
                        sensorConnectionCollection.Add(ambientLightSensor, SensorConnectionModelViewCollection[currentIndex + 1]);
                    }
                    // The first attempt is accepted only when both pairs exist and each connection
                    // supports its sensor's type.
                    if (CheckCompatibilityOfSensorConnections(sensorConnectionCollection) && sensorConnectionCollection.Count > 1)
                    {
                        return sensorConnectionCollection;
                    }
                    else
                    {
                        // The fallback shifts one position earlier. For example, Index 3 first
                        // tries positions 2 and 3, then 1 and 2; without IR, occupancy alone is
                        // placed at the current position.
                        sensorConnectionCollection.Clear();
                        if (isIRConnectionAvailable)
                        {
                            if (currentIndex < 1)
                                return null;
                            sensorConnectionCollection.Add(occupancySensor, SensorConnectionModelViewCollection[currentIndex - 1]);
                            sensorConnectionCollection.Add(ambientLightSensor, SensorConnectionModelViewCollection[currentIndex]);
                        }
                        else
                        {
                            sensorConnectionCollection.Add(occupancySensor, SensorConnectionModelViewCollection[currentIndex]);
                        }
                        if (CheckCompatibilityOfSensorConnections(sensorConnectionCollection))
                        {
                            return sensorConnectionCollection;
                        }
                        else
                        {
                            return null;
                        }
                    }
                default:
                    {
                        // Each child sensor is mapped to the connection
                        // GetCompatibleSensorConnection finds for its type. Values may be null,
                        // and this branch never returns null itself.
                        foreach (SensorModelView sensorModelView in sensorGroup.ChildSensors)
                        {
                            SensorConnectionModelViewBase sensorConnectionModelViewBase = GetCompatibleSensorConnection(sensorConnection, sensorModelView.SensorInfo.SensorTypes);
                            sensorConnectionCollection.Add(sensorModelView, sensorConnectionModelViewBase);
                        }

                        return sensorConnectionCollection;
                    }
            }
        }

        /// <summary>
        /// Check all sesnor connections in dictionary.
        /// </summary>
        /// <param name="sensorConnectionCollection"></param>
        /// <returns></returns>
        static private bool CheckCompatibilityOfSensorConnections(Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionCollection)
        {
            // Any pair whose connection shares no sensor type flag with its sensor makes the check
            // fail; an empty dictionary passes.
            foreach (SensorModelView key in sensorConnectionCollection.Keys)
            {
                if ((sensorConnectionCollection[key].SensorConnectionDetailInfo.SensorTypes & key.SensorInfo.SensorTypes) <= SensorTypes.None)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
