/*
 * Builds a device's child parts from its model information and keeps or rebinds them when the
 * model changes. CreateDescendants walks the model's info lists and creates, in order, link nodes,
 * sensor connections, switch leg controllers, zone UIs, short form maps, sensor associations,
 * keypad, LED and RF controllers, buttons and LEDs, ports, a colour table and power supply
 * outputs. When isModelInfoChanged is set, the source model and buttonMappingInfo decide whether
 * contact closure connections, buttons and LEDs are reused, replaced or created fresh. The public
 * add and assign methods run a command and read the new child back as the last item of the
 * matching collection, while the Internal variants assign directly. Sensors go to the first free
 * association whose type flags overlap, and short form property addresses are handed out in
 * strides of six on a link.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Base class of Device Object Base Classes. IOLinkables will be an ancestor to this class.
    /// </summary>
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>, IComponentParent, IGloballyUniquelyIdentifiable, IBleapActivatableObject, IBelridorCloudSyncable, IMyProjectSyncable, ILinkAssignable, IRemoteAreaControllable, IQuotableProduct, IConfigurableProduct
    {
        #region Private Methods

        /// <summary>
        /// Find the next available property address for an input's short form message and assign it to the input
        /// </summary>
        /// <param name="link">Link associated with short form messages</param>
        /// <param name="nextPropertyAddress">Value for next available property address</param>
        /// <param name="shortFormPropertyAddressMap">Value for the short form property address</param>
        private int AssignNextPropertyAddress(Link link, int nextPropertyAddress, ShortFormPropertyAddressMap shortFormPropertyAddressMap)
        {
            // Searches from nextPropertyAddress up to and including the link's maximum. If every
            // address in that range is already taken, nothing is assigned and the input value
            // comes back unchanged.
            for (int propertyAddress = nextPropertyAddress; propertyAddress <= link.LinkInfo.MaximumNumberOfPropertyAddresses; propertyAddress++)
            {
                bool isOccupied = false;
                // Every candidate address is checked against all maps already assigned on the
                // link, so the address counts as occupied if any map holds it.
                foreach (ShortFormPropertyAddressMap assignedPropertyAddressMap in link.GetAssignedShortFormPropertyAddressMaps())
                {
                    if (assignedPropertyAddressMap.PropertyAddress == propertyAddress)
                    {
                        isOccupied = true;
                        break;
                    }
                }
                if (!isOccupied)
                {
                    // The first free address goes to the map. The loop then stops, so each call
                    // assigns at most one address.
                    link.AssignShortFormPropertyAddressMap(shortFormPropertyAddressMap, (byte)propertyAddress);

                    // Each assignment moves the start point six places on. For example, with a
                    // maximum of 20, assigning 13 gives 19 as the next start, but assigning 15
                    // gives 21, which is past 20, so the start resets to 1 and the next call
                    // searches from the bottom for the first free address.
                    if ((propertyAddress + 6) > link.LinkInfo.MaximumNumberOfPropertyAddresses)
                    {
                        nextPropertyAddress = 1; // no more available slots so reset index to be used later when find spot for next sensor
                    }
                    else
                    {
                        nextPropertyAddress = propertyAddress + 6;
                    }
                    break;
                }
            }

            // The caller must pass the returned value into the next call so that successive maps
            // keep the stride.
            return nextPropertyAddress;
        }

        #endregion Private Methods

        /// <summary>
        /// Returns the Device class of the object for Processor mastership purposes 
        /// </summary>
        public uint GetDeviceClassForProcessor()
        {
            // The enum value is cast to uint and combined with the hardware revision by the shared
            // utility, so two devices of the same class but different revisions can yield
            // different processor classes.
            return DomainUtilityFunctions.GetDeviceClassForProcessor((uint)DeviceClassType, this.HardwareRevision);
        }

        /// <summary>
        /// Create descendants of device. This method will recurse through the entire object tree
        /// of all of the object's descendants. This is currently designed to be called only once.
        /// </summary>
        protected virtual void CreateDescendants(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, bool isModelInfoChanged, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo sourceModelInfo)
        {
            // The guard tests the device's own ModelInfo, while most steps below read the
            // modelInfo argument. Only the power supply outputs near the end read ModelInfo again.
            if (ModelInfo == null)
            {
                return;
            }
            // Third-party devices also skip the device sensor associations further down, for the
            // same kind of check.
            if (!(this is ThirdPartyDevice)) // if the link node is created for 3rd party device, the link node won't participate to the address map
            {
                CreateChildLinkNode(modelInfo);
            }
            // CreateSensorConnection reads SensorConnectionInfo without a null check, so this
            // guard must stay in front of it.
            if (modelInfo.SensorConnectionInfo != null)
            {
                CreateSensorConnection(modelInfo, isModelInfoChanged, sourceModelInfo);
            }

            // Optional entries are skipped. Each remaining entry creates
            // NumberOfSwitchLegControllers children with consecutive output numbers; for example,
            // a first output of 3 and a count of 4 gives outputs 3, 4, 5 and 6. The flags are
            // tested in a fixed order, channel, shade, venetian blind, motor, then the HVAC model
            // check, then the generic case, and the first match wins.
            foreach (SwitchLegControllerInfo switchLegControllerInfo in modelInfo.SwitchLegControllerInfoList.Where(s => s.IsOptional == false))
            {
                for (int i = 0; i < (int)switchLegControllerInfo.NumberOfSwitchLegControllers; i = i + 1)
                {
                    if (switchLegControllerInfo.IsChannelSwitchLegController)
                    {
                        ChildSwitchLegControllers.AddNewChannelSwitchLegController(
                            (ushort)(switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + i));
                    }
                    else if (switchLegControllerInfo.IsShadeSwitchLegController)
                    {
                        ChildSwitchLegControllers.AddNewShadeSwitchLegController(
                            (ushort)(switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + i), ObjectType.ShadeSwitchLegController);
                    }
                    else if (switchLegControllerInfo.IsVenetianBlindSwitchLegController)
                    {
                        // Venetian blind outputs reuse the shade factory with an explicit object
                        // type instead of having their own.
                        ChildSwitchLegControllers.AddNewShadeSwitchLegController(
                            (ushort)(switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + i),
                            ObjectType.VenetianBlindSwitchLegController);
                    }
                    else if (switchLegControllerInfo.IsMotorSwitchLegController)
                    {
                        ChildSwitchLegControllers.AddNewMotorSwitchLegController(
                            (ushort)(switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + i), ObjectType.MotorSwitchLegController);
                    }
                    else if (modelInfo.IsResidentialHVACController() || modelInfo.IsFanCoilUnitController())
                    {
                        ChildSwitchLegControllers.AddNewHVACSwitchLegController(
                            (ushort)(switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + i));
                    }
                    else
                    {
                        ChildSwitchLegControllers.AddNew(
                            (ushort)(switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + i));
                    }
                }
            }

            if (modelInfo.RemoteSwitchLegControllerInfo != null)
            {
                // The remote switch leg controller is created without passing its info, and only
                // its presence in the model matters.
                RemoteSwitchLegControllerSingleChild.SetNew();
            }

            // Only non-optional zone UI entries are created, each from its own info.
            foreach (ZoneControlUIInfo zoneControlUIInfo in modelInfo.ZoneControlUIInfoList.Where(zcuiInfo => !zcuiInfo.IsOptional))
            {
                ChildZoneControlUIs.AddNew(zoneControlUIInfo);
            }

            // Unlike the lists above, short form maps have no optional filter, so every entry in
            // the model gets one.
            foreach (ShortFormPropertyAddressMapInfo shortFormPropertyAddressMapInfo in modelInfo.ShortFormPropertyAddressMapInfoList)
            {
                ChildShortFormPropertyAddressMaps.AddNew(shortFormPropertyAddressMapInfo);
            }

            if (!(this is ThirdPartyDevice))
            {
                CreateDeviceSensorAssociation(modelInfo);
            }
            // The keypad, LED and RF controllers are kept in fields as well as single-child slots.
            // The LED controller also needs its info to be valid.
            if (modelInfo.KeypadControllerInfo != null)
            {
                KeypadController = KeypadControllerSingleChild.SetNew(modelInfo.KeypadControllerInfo);
            }
            if (modelInfo.LedControllerInfo != null && modelInfo.LedControllerInfo.IsValid)
            {
                LedController = LedControllerSingleChild.SetNew(modelInfo.LedControllerInfo);
            }
            if (modelInfo.RFControllerInfo != null)
            {
                RFController = RFControllerSingleChild.SetNew(modelInfo.RFControllerInfo);
            }
            // Buttons and LEDs are built after the controllers, and the change flag and source
            // model are passed on so existing buttons can be kept or rebound.
            CreateChildButtonAndButtonGroups(isModelInfoChanged, modelInfo, sourceModelInfo);
            if (modelInfo.SceneControllerInfo != null)
            {
                // The scene controller is added through a command, unlike the other children in
                // this method, which are added directly to their collections.
                AddSceneController();
            }

            foreach (IntegrationPortControllerInfo integrationPortControllerInfo in modelInfo.IntegrationPortControllerInfoList)
            {
                // Each integration port controller is paired with exactly one port built from its
                // nested info, and the port is assigned to it internally.
                IntegrationPortController integrationPortController = ChildIntegrationPortControllers.AddNew(integrationPortControllerInfo);
                IntegrationPort integrationPort = ChildIntegrationPorts.AddNew(integrationPortControllerInfo.IntegrationPortInfo);
                integrationPortController.AssignItemInternal(integrationPort);
            }


            foreach (TelnetPortInfo commandPortInfo in modelInfo.TelnetPortInfoList)
            {
                // Each telnet port gets two localized default names from the string manager.
                ChildTelnetPorts.AddNew(commandPortInfo, stringManager.GetString(I18NStringKey.BackChannel_Telnet_Dflt_Name), stringManager.GetString(I18NStringKey.BackChannel_Telnet_Dflt_Name_2));
            }

            if (modelInfo.CyanMagentaYellowKeyColorTableInfo != null)
            {
                // One colour table is created, and all rows go into index 0 of the backing list.
                // That index is the table just added only if the list was empty before this call.
                ChildCyanMagentaYellowKeyColorTables.Add(
                    (CyanMagentaYellowKeyColorTable)AddNewChildInternal(ObjectType.CyanMagentaYellowKeyColorTable));

                foreach (CyanMagentaYellowKeyColorTableRowInfo rowInfo in modelInfo.CyanMagentaYellowKeyColorTableInfo.Rows)
                {
                    CyanMagentaYellowKeyColorTableRow row =
                        childCyanMagentaYellowKeyColorTables[0].AddNewCyanMagentaYellowKeyColorTableRow();

                    // Row values are copied from the model as they are, and the row number from
                    // the info is kept rather than derived from the loop order.
                    row.CyanValue = rowInfo.CyanValue;
                    row.MagentaValue = rowInfo.MagentaValue;
                    row.YellowValue = rowInfo.YellowValue;
                    row.KeyValue = rowInfo.KeyValue;
                    row.RowNumber = rowInfo.RowNumber;
                    //For Zero Row color(none) will be transparent, setting the color name 
                    //same as localization string of "none" as it's not display now on cct table screen in QS
                    if (rowInfo.RowNumber == 0)
                    {
                        row.ColorName = stringManager.GetString(I18NStringKey.None);
                    }
                    else
                    {
                        row.ColorName = string.Empty;
                    }
                }
            }

            if (ModelInfo.PowerSupplyInfo != null)
            {
                // Output numbers start at 1, so a supply with NumberOfOutputs of 3 gets outputs 1,
                // 2 and 3. A count of 0 creates none.
                for (int i = 0; i < ModelInfo.PowerSupplyInfo.NumberOfOutputs; i++)
                {
                    ChildPowerSupplyOutputs.AddNew((ushort)(i + 1));
                }
            }

            // The configuration information child is created last, after all other descendants
            // exist.
            InstantiateConfigurationInformationSingleChild();
        }

        /// <summary>
        /// CCI Program would be deleted when its model is changed in the other port/page
        /// </summary>
        protected void CreateSensorConnection(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, bool isModelInfoChanged, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo sourceModelInfo)
        {
            // Only non-optional connection details are considered, in model order.
            foreach (SensorConnectionDetailInfo sensorConnectionDetailInfo in modelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList.Where(s => s.IsOptional == false))
            {
                // The loop only runs when the list has entries, so the middle clause holds
                // whenever CCI programming is not retained. The whole condition therefore creates
                // a new connection if the model did not change, if the detail is not a contact
                // closure input, or if the source model does not retain CCI programming for the
                // new model.
                if ((isModelInfoChanged && !sensorConnectionDetailInfo.IsContactClosureInputSensorConnection)
                        || (!(sourceModelInfo.IsCCIProgrammingRetained(modelInfo)) && modelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList.Count > 0) ||
                    !isModelInfoChanged)

                {
                    ChildSensorConnections.AddNew(sensorConnectionDetailInfo);
                }
                else if (isModelInfoChanged && sensorConnectionDetailInfo.IsContactClosureInputSensorConnection
                    && (sourceModelInfo.IsCCIProgrammingRetained(modelInfo)))
                {
                    // The first contact closure connection still bound to a different model's info
                    // is picked. Each pass rebinds one old connection, so once none are left the
                    // remaining details get nothing.
                    SensorConnection sensorConnection = ChildSensorConnections.FirstOrDefault(sc => sc.SensorConnectionDetailInfo.IsContactClosureInputSensorConnection
                        && sc.SensorConnectionDetailInfo.ModelInfo != sensorConnectionDetailInfo.ModelInfo);
                    if (sensorConnection != null)
                    {
                        sensorConnection.ChangeSensorConnectionDetailInfo(sensorConnectionDetailInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Create SensorConnections.
        /// </summary>
        protected void CreateSensorConnection()
        {
            // This overload reads the modelInfo field. A null model or a null SensorConnectionInfo
            // yields an empty sequence and no connections instead of an exception.
            foreach (SensorConnectionDetailInfo sensorConnectionDetailInfo in this.modelInfo?.SensorConnectionInfo?.SensorConnectionDetailInfoList.Where(s => s.IsOptional == false)
                ?? Enumerable.Empty<SensorConnectionDetailInfo>())
            {
                ChildSensorConnections.AddNew(sensorConnectionDetailInfo);
            }
        }

        /// <summary>
        /// Create link nodes
        /// </summary>
        public void CreateChildLinkNode(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // One link node is created per info entry, with no optional filter.
            foreach (LinkNodeInfo linkNodeInfo in modelInfo.LinkNodeInfoList)
            {
                ChildLinkNodes.AddNew(linkNodeInfo);
            }
        }

        #region Wireless Specific

        /// <summary>
        /// Sets the q96 router flag to true.
        /// </summary>
        /// <param name="qedAddress"></param>
        public void ActivateQ96ShadeDevice(UInt16 qedAddress)
        {
            // The command runs immediately and passes qedAddress along with the device.
            MarkQ96ShadeActivatedCommand command = new MarkQ96ShadeActivatedCommand(this, qedAddress);
            command.Execute();
        }

        /// <summary>
        /// Sets the q96 router flag to false.
        /// </summary>
        public void DeactivateQ96ShadeDevice()
        {
            // The command runs immediately, and unlike activation it takes no address.
            MarkQ96ShadeDeactivatedCommand command = new MarkQ96ShadeDeactivatedCommand(this);
            command.Execute();
        }

        #endregion

        /// <summary>
        /// Create DeviceSensorAssociation.
        /// </summary>
        protected void CreateDeviceSensorAssociation(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // One association is created per info entry. These are the slots that
            // GetNextAvailableDeviceSensorAssociation later fills.
            foreach (DeviceSensorAssociationInfo deviceSensorAssociationInfo in modelInfo.DeviceSensorAssociationInfoList)
            {
                ChildDeviceSensorAssociations.AddNew(deviceSensorAssociationInfo);
            }
        }

        /// <summary>
        /// Create child buttons and button groups.
        /// </summary>
        protected virtual void CreateChildButtonAndButtonGroups(bool isModelInfoChanged, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo sourceModelInfo)
        {
            // For keypads that are not custom, valid model LEDs are created up front, except when
            // a changed model has a button mapping. In that case LEDs are created button by button
            // in the mapping branch below.
            if (!IsCustomQSKeypad)
            {
                if (!isModelInfoChanged || buttonMappingInfo == null || buttonMappingInfo.ButtonMappingList == null)
                {
                    foreach (LedInfo ledInfo in modelInfo.LedInfoList.Where(l => l.IsValid))
                    {
                        ChildLeds.AddNew(ledInfo);
                    }
                }
            }
            // Holds the ids of buttons created or rebound during this call, so the source-button
            // lookup never picks one of them twice.
            List<uint> butttonId = new List<uint>();
            // The map is built before any button is added or changed, so it records each existing
            // button's LED as it was before the model change.
            Dictionary<KeypadButton, Led> buttonLedsMap = GetButtonLedsMapping();
            foreach (ButtonGroupInfo buttonGroupInfo in modelInfo.ButtonGroupInfoList)
            {
                ChildButtonGroups.AddNew(buttonGroupInfo);
                // The mapping branch runs only for a changed model with a mapping list. Otherwise
                // every button is created fresh from the info.
                if (isModelInfoChanged && buttonMappingInfo != null && buttonMappingInfo.ButtonMappingList != null)
                {
                    foreach (ButtonInfo buttonInfo in buttonGroupInfo.ButtonInfoList)
                    {
                        // && binds tighter than ||. A new button is created for an IR button whose
                        // IR programming is not retained, or for a non-IR button that the mapping
                        // says should be created.
                        if (buttonInfo.IsIRButton && !(sourceModelInfo.IsIRProgrammingRetained(modelInfo))
                             || !buttonInfo.IsIRButton && buttonMappingInfo.ShouldButtonBeCreated(buttonInfo.ComponentNumber))
                        {
                            // A button whose only position is an inactive fusion button is never
                            // created, on either branch.
                            if (ShouldNotAddButtonWithButtonInfo(buttonInfo))
                            {
                                continue;
                            }
                            // A button's LED is added only if no LED with the same info id exists
                            // yet, so shared LED infos are not duplicated.
                            if (buttonInfo.LedInfo != null
                                && !ChildLeds.Any(led => led.LedInfoId == buttonInfo.LedInfo.Id))
                            {
                                ChildLeds.AddNew(buttonInfo.LedInfo);
                            }
                            KeypadButton keypadButton =
                                    ChildButtons.AddNew(buttonInfo);
                            butttonId.Add(keypadButton.Id);
                            // The new button copies engraving text from its control station's
                            // engraving positions.
                            CopyFaceplateEngravingToKeypadButton(keypadButton);
                        }
                        else
                        {
                            // IR buttons keep their own component number, while other buttons are
                            // mapped back to their component number in the old model.
                            int sourceComponentNumber = (int)buttonInfo.ComponentNumber;
                            if (!buttonInfo.IsIRButton)
                            {
                                sourceComponentNumber = buttonMappingInfo.GetSourceComponentNumber((int)buttonInfo.ComponentNumber);
                            }
                            // SingleOrDefault throws if more than one unclaimed button shares the
                            // component number. It returns null when none exists, and in that case
                            // the new button info is silently left out.
                            KeypadButton sourceButton =
                                 ChildButtons.SingleOrDefault(p => p.ComponentNumber == sourceComponentNumber
                                                                   && butttonId.Contains(p.Id) == false);
                            // On G3 series keypads, a change in engraving position count between
                            // the first positions of the new info and the old button means the old
                            // button cannot be rebound. A fresh button is created instead, and
                            // programming moves across by paste.
                            if (sourceButton != null
                                 && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.GRAFIK_T_G3_SeriesKeypad
                                 && buttonInfo.ButtonPositionInfoList.Count > 0 && sourceButton.ButtonPositionInfoList.Count > 0
                                 && buttonInfo.ButtonPositionInfoList[0].EngravingPositionInfoList.Count !=
                                 sourceButton.ButtonPositionInfoList[0].EngravingPositionInfoList.Count)
                            {
                                if (buttonInfo.LedInfo != null
                                    && !ChildLeds.Any(led => led.LedInfoId == buttonInfo.LedInfo.Id))
                                {
                                    ChildLeds.AddNew(buttonInfo.LedInfo);
                                }
                                KeypadButton keypadButton =
                                    ChildButtons.AddNew(buttonInfo);
                                butttonId.Add(keypadButton.Id);
                                if (sourceButton.ProgrammingModel != null)
                                {
                                    // The new button's programming container is cleared before
                                    // pasting, so it ends up holding only the copied programming.
                                    keypadButton.ProgrammingModelContainer.Clear();
                                    sourceButton.ProgrammingModel.PasteObjectIn(keypadButton);
                                }
                                // The old button and its LED are deleted after the paste, because
                                // the paste reads from the old button.
                                DeleteButton(sourceButton);
                            }
                            else if (sourceButton != null)
                            {
                                // Buttons added in this call are excluded by their ids, so
                                // sourceButton is one that existed before and is always a key in
                                // the map. Its value may be null.
                                Led sourceLed = buttonLedsMap[sourceButton];
                                // Rebinding changes the button's info in place, so its identity
                                // and programming are kept.
                                sourceButton.ChangeButtonInfo(buttonInfo);
                                butttonId.Add(sourceButton.Id);
                                // An existing LED is repointed to the new LED info. Only G3 series
                                // keypads get a new LED when the old button had none.
                                if (sourceLed != null && buttonInfo.LedInfo != null)
                                {
                                    sourceLed.ChangeLedInfo(buttonInfo.LedInfo);
                                }
                                else if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.GRAFIK_T_G3_SeriesKeypad
                                         && buttonInfo.LedInfo != null && sourceLed == null
                                         && !ChildLeds.Any(led => led.LedInfoId == buttonInfo.LedInfo.Id))
                                {
                                    ChildLeds.AddNew(buttonInfo.LedInfo);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This branch is used for a fresh build or a model change without a mapping.
                    // Null, optional and inactive-position buttons are skipped.
                    foreach (ButtonInfo buttonInfo in buttonGroupInfo.ButtonInfoList)
                    {
                        // currently only Quantum 2-line programmable QSPE3 keypad has button not be created
                        if (buttonInfo != null && !buttonInfo.IsOptional && !ShouldNotAddButtonWithButtonInfo(buttonInfo))
                        {
                            // Custom keypads skipped the up-front LED loop, so their LEDs are
                            // added here one button at a time, just before the button.
                            if (IsCustomQSKeypad)
                            {
                                AddLedForCustomKeypadButton(buttonInfo);
                            }

                            ChildButtons.AddNew(buttonInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the mapping of each child button to its corresponding LED.
        /// This is used to find the source led of a button, which is used when create the destination LED(led will be created a certain case) for the destination KeypadButton
        /// </summary>
        private Dictionary<KeypadButton, Led> GetButtonLedsMapping()
        {
            // Every child button becomes a key, and its value is whatever GetCorrespondingLed
            // returns, which may be null.
            Dictionary<KeypadButton, Led> buttonLedDictionary = new Dictionary<KeypadButton, Led>();
            foreach (KeypadButton button in ChildButtons)
            {
                buttonLedDictionary.Add(button, button.GetCorrespondingLed());
            }
            return buttonLedDictionary;
        }

        /// <summary>
        /// Remove a button and its corresponding Led
        /// This is used for non-destination object of the un-clean related paste
        /// </summary>
        protected static void DeleteButton(KeypadButton sourceButton)
        {
            // The LED is looked up through the button, so it must be found before the button is
            // deleted.
            Led correspondingSourceLed = sourceButton.GetCorrespondingLed();
            if (correspondingSourceLed != null)
            {
                correspondingSourceLed.Delete(false);
            }

            sourceButton.Delete(false);
        }

        /// <summary>
        /// This is used for double headed arrow button
        /// </summary>
        protected void AddLedForCustomKeypadButton(ButtonInfo buttonInfo)
        {
            // Only buttons reporting an LED get one, and an LED with the same info id is never
            // added twice.
            if (buttonInfo.HasLed)
            {
                if (!ChildLeds.Any(led => led.LedInfoId == buttonInfo.LedInfo.Id))
                {
                    ChildLeds.AddNew(buttonInfo.LedInfo);
                }
            }
        }

        private static bool ShouldNotAddButtonWithButtonInfo(ButtonInfo buttonInfo)
        {
            // Only a button with exactly one position, where that position is an inactive fusion
            // button, counts as not-to-add. Buttons with several positions are always added.
            return buttonInfo.ButtonPositionInfoList.Count == 1 &&
                   buttonInfo.ButtonPositionInfoList[0].PhysicalButtonType ==
                   PhysicalButtonType.FusionInactiveButton;
        }

        /// <summary>
        /// This is used to copy the faceplate engraving text from config to RA3 keypad button engraving.
        /// </summary>
        private static void CopyFaceplateEngravingToKeypadButton(KeypadButton button)
        {
            // Text is copied only when the parent is a control station with engraving positions
            // and the button has engraving members. Only the first member is filled, matched by
            // slot number, and no match leaves it unchanged.
            var controlStationDevice = button.BelridorParent as ControlStationDevice;
            if (controlStationDevice != null && controlStationDevice.ObservableEngravingPositions.Count > 0 && button.EngravingMembers.Count > 0)
            {
                var engravingPostion = controlStationDevice.ObservableEngravingPositions.FirstOrDefault(engrMember => engrMember.EngravingSlotNumber == button.EngravingMembers[0].EngravingSlotNumber);
                if (engravingPostion != null)
                {
                    button.EngravingMembers[0].Text = engravingPostion.Text;
                }
            }
        }


        /// <summary>
        /// Change SensorType of SensorConnection, Create new corresponding child object for new SensorConnectionDetailInfo, Delete original child object
        /// </summary>
        /// <param name="targetSensorConnection"></param>
        internal void ModifySensorConnection(SensorConnection targetSensorConnection)
        {
            // The replacement path runs only for connections whose parent enclosure is one of the
            // four listed enclosure types.
            EnclosureDevice enclosureDevice = targetSensorConnection.BelridorParent as EnclosureDevice;
            if (enclosureDevice != null && (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QuantumSeetouchControlStation
                || enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.SeeTouchSpectrum
                 || enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType ==
                Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSCCTKeypad
                 || enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSCCTKeypadRGB))
            {
                SensorConnectionDetailInfo sensorConnectionDetailInfo = targetSensorConnection.SensorConnectionDetailInfo;
                // The object type that the detail's default sensor type requires is compared with
                // the connection's current type, and the connection is rebuilt only on a mismatch.
                ObjectType childObjectType = Sensor.GetSensorConnectionObjectType(sensorConnectionDetailInfo.DefaultSensorType);

                if (targetSensorConnection.ObjectType != childObjectType)
                {
                    string sensorName = targetSensorConnection.Name;
                    // Name and position are captured before the delete, so the new connection is
                    // inserted at the same index under the same name.
                    int sensorConnectionIndex = ChildSensorConnections.IndexOf(targetSensorConnection);

                    targetSensorConnection.Delete(false);
                    ChildSensorConnections.InsertNew(sensorConnectionIndex, sensorName, sensorConnectionDetailInfo.DefaultSensorType, sensorConnectionDetailInfo);
                }

                // A BACnet-assignable connection left with no assigned sensors has its BACnet id
                // flag cleared.
                if (targetSensorConnection is IBACNetAssignableObject
                    && targetSensorConnection.GetAssignedSensors().Count == 0)
                {
                    ((IBACNetAssignableObject)targetSensorConnection).HasBACNetId = false;
                }

                // Both notifications are raised even when no replacement happened, so power draw
                // displays always refresh for these enclosures.
                OnPropertyChanged("PowerDrawFromLink");
                UpdateGraphicalPowerInformations(null);

            }
            else if ((targetSensorConnection is InfraredSensorConnection))
            {
                InfraredSensorConnection infraredSensorConnection = targetSensorConnection as InfraredSensorConnection;
                if (infraredSensorConnection != null)
                {
                    infraredSensorConnection.InitializeInfraredSensorConnection();
                }
            }

            // When a device changes to an enclosure or vice versa, then if item was assigned in a communication designation group
            // that logic will need to be rerun since enclosures don't take any addressing slots.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()
                && this is EnclosureDevice
                && ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QuantumSeetouchControlStation
                && LinkToCommunicationsMasterDevice != null)
                LinkToCommunicationsMasterDevice.RecalculatePowerAsisgnmentAndDeviceGrouping(this);
        }

        private SceneController AddSceneController()
        {
            // The command returns the device it acted on, and the new scene controller is read
            // from that device.
            ICommand addNewChildCommand = new AddNewChildCommand(this, ObjectType.SceneController);
            return ((DomainDeviceBase)addNewChildCommand.Execute()).SceneController;
        }

        /// <summary>
        /// Add PowerSupplyOutput
        /// </summary>
        /// <param name="outputNumber">
        /// Output Number
        /// </param>
        public PowerSupplyOutput AddPowerSupplyOutput(int outputNumber)
        {
            // The new output is taken as the last item in the collection, which relies on the
            // command appending it at the end.
            ICommand addNewChildCommand = new AddNewChildCommand(this, ObjectType.PowerSupplyOutput, outputNumber);
            DomainDeviceBase device = (DomainDeviceBase)addNewChildCommand.Execute();
            return device.ChildPowerSupplyOutputs[device.ChildPowerSupplyOutputs.Count - 1];
        }

        internal ButtonGroup AddNewButtonGroup(ButtonGroupInfo buttonGroupInfo)
        {
            // The count comes from ChildButtonGroups while the index is applied to
            // GetChildButtonGroups(), so both must list the same groups in the same order.
            ICommand addNewChildCommand = new AddNewButtonGroupCommand(this, buttonGroupInfo);
            DomainDeviceBase device = (DomainDeviceBase)addNewChildCommand.Execute();
            return device.GetChildButtonGroups()[device.ChildButtonGroups.Count - 1];
        }

        /// <summary>
        /// Add TelnetPort
        /// </summary>
        /// <param name="telnetPortInfo">
        /// telnet port information
        /// </param>
        /// <returns>
        /// new added telnet port
        /// </returns>
        public TelnetPort AddNewTelnetPort(TelnetPortInfo telnetPortInfo)
        {
            // As with the other add methods, the new port is read back as the last item in
            // ChildTelnetPorts after the command runs.
            ICommand commandWrapper = new AddNewTelnetPortCommand(this, telnetPortInfo);
            DomainDeviceBase device = (DomainDeviceBase)commandWrapper.Execute();
            return device.ChildTelnetPorts[device.ChildTelnetPorts.Count - 1];
        }

        /// <summary>
        /// Assign a sensor to the next available device sensor assocation
        /// </summary>
        /// <param name="sensor"></param>
        public void AssignToNextAvailableDeviceSensorAssociation(Sensor sensor)
        {
            // Both public overloads execute the command at once. This one uses the command's
            // default ordering, while the other passes sensorSortOrder through.
            ICommand AssignNewHCommand = new AssignSensorToDeviceCommand(this, sensor);
            AssignNewHCommand.Execute();
        }

        public void AssignToNextAvailableDeviceSensorAssociation(Sensor sensor, int sensorSortOrder)
        {
            ICommand AssignNewHCommand = new AssignSensorToDeviceCommand(this, sensor, sensorSortOrder);
            AssignNewHCommand.Execute();
        }

        internal void AssignToNextAvailableDeviceSensorAssociationInternal(Sensor child)
        {
            // If no free association matches, null is passed on to AssignDeviceSensorAssociation
            // as it is.
            DeviceSensorAssociation deviceSensorAssociation = GetNextAvailableDeviceSensorAssociation(child.SensorInfo.SensorTypes);
            child.AssignDeviceSensorAssociation(deviceSensorAssociation);
        }

        internal void AssignToNextAvailableDeviceSensorAssociationInternal(Sensor child, int sensorSortOrder)
        {
            // This works like the overload above but forwards sensorSortOrder so the assignment
            // keeps the requested order.
            DeviceSensorAssociation deviceSensorAssociation = GetNextAvailableDeviceSensorAssociation(child.SensorInfo.SensorTypes);
            child.AssignDeviceSensorAssociation(deviceSensorAssociation, sensorSortOrder);
        }

        public DeviceSensorAssociation GetNextAvailableDeviceSensorAssociation(SensorTypes sensorTypes)
        {
            // Associations are searched in collection order, and the first free one whose type
            // flags overlap wins. For example, an association accepting 6 matches a sensor of type
            // 2, since 6 & 2 = 2, but not a sensor of type 1, since 6 & 1 = 0. Null means no slot
            // is left.
            foreach (DeviceSensorAssociation deviceSensorAssociation in ChildDeviceSensorAssociations)
            {
                if (((deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes & sensorTypes) > 0) && (deviceSensorAssociation.AssociatedSensor == null))
                {
                    return deviceSensorAssociation;
                }
            }
            return null;
        }

        /// <summary>
        /// Determines whether a sensor input can be assigned to a given sensor connection.
        /// </summary>
        private bool SensorCanBeAssignedToSensorConnection(SensorBase sensorBase, SensorConnection sensorConnection)
        {
            bool sensorCanBeAssigned = false;

            // The base check needs a sensor with a model, a connection with no sensors assigned,
            // and at least one shared sensor type flag.
            if (sensorBase.ModelInfo != null && sensorConnection.GetAssignedSensors().Count == 0
                 && (sensorConnection.SensorConnectionDetailInfo.SensorTypes & sensorBase.SensorTypes) > 0)
            {
                sensorCanBeAssigned = true;
            }

            // Only sensor groups get a further check, which requires enough free matching
            // connections on the device. Count and RF keypad sensors, like every other type, keep
            // the base result.
            switch (sensorBase.ObjectType)
            {
                case ObjectType.SensorGroup:

                    if (sensorCanBeAssigned)
                    {
                        SensorGroup sensorGroup = sensorBase as SensorGroup;
                        sensorCanBeAssigned = SensorGroupCanBeAssignedToDevice(sensorGroup);
                    }

                    break;

                case ObjectType.BelridorCountSensor:
                case ObjectType.RFKeypadSensor:
                default:
                    break;
            }

            // Return
            return sensorCanBeAssigned;

        }


        /// <summary>
        /// Determines whether a sensor group can be assigned to the device.
        /// </summary>
        /// <param name="sensorGroup"></param>
        private bool SensorGroupCanBeAssignedToDevice(SensorGroup sensorGroup)
        {
            // In order for a sensor group to be assigned to this device, 
            // it must have the same number or less child sensors available for assignment
            // as the device. These SensorConnections will be assumed to be unassigned
            // since that is validated in the prior function
            return ChildSensorConnections.Count(p => p.GetAssignedSensors().Count == 0
                && (p.SensorConnectionDetailInfo.SensorTypes & sensorGroup.SensorTypes) > 0)
                >= sensorGroup.GetChildSensors().Count;
        }
    }
}
