/*
 * Brings a panel's contained enclosure devices and components into line with its configuration,
 * and merges other panels' devices into this one. RecalculateContainedModelAndSwitchLegControllers
 * picks a rebuild path from the enclosure type and, for generic panels, from the panel type.
 * Circuit selectors are added or removed one at a time, and QS panels are rebuilt from a model
 * number or a list of module ids. Each rebuild tries to put new devices on the link already used
 * by an existing device. If any link attempt is refused, every device of that kind is taken off
 * its link so they stay consistent. Switch legs are saved before devices are deleted and
 * reassigned by output number afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
// ReSharper disable All
#pragma warning disable 1591
// ReSharper disable InconsistentNaming

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Enclosure
    {
        #region Private Functions

        /// <summary>
        /// Makes the count of circuit selector devices match a target by deleting from the end or
        /// appending after the highest position. Green Planet panels use the 2P selector type and
        /// may take the target from the contained model list. When currentCircuitSelectors comes
        /// from a property change, it is the requested count, and the panel's MaximumLoadsSupported
        /// may be adjusted to fit that count.
        /// </summary>
        private void RecalculateCircuitSelectors(bool isCircuitSelectorPropertyChange, int currentCircuitSelectors)
        {
            var matchingDeviceType = EnclosureDeviceType.None;
            if (PowerPanelModelSolution.PanelType == PanelType.GreenPlanetPanel)
            {
                matchingDeviceType = EnclosureDeviceType.CircuitSelector2P;
            }
            else
            {
                matchingDeviceType = EnclosureDeviceType.CircuitSelector;
            }

            // When the call does not come from the circuit-selector property on a Green Planet
            // panel, the argument is ignored. The target is recounted from the contained model
            // list, for example three 2P selector entries give a target of 3.
            if (!isCircuitSelectorPropertyChange && 
                PowerPanelModelSolution.PanelType == PanelType.GreenPlanetPanel)
                    currentCircuitSelectors = PowerPanelCalculator.Instance.ContainedModelInfoList[PowerPanelModelSolution.ContainedModelInfoListId].Values.Where(value =>
                                              value.EnclosureDeviceInfo.EnclosureDeviceType == matchingDeviceType).Count();
            else if (PowerPanelModelSolution.PanelType == PanelType.GreenPlanetPanel)
            {
                    // A result of 0 leaves MaximumLoadsSupported unchanged; any other value
                    // overwrites it before the selector count is changed.
                    int maxLoads = PowerPanelCalculator.GetCompatibleLoadWithCircuitSelectorsForGPPanel(currentCircuitSelectors, PowerPanelModelSolution.MaximumLoadsSupported);
                    if (maxLoads != 0)    
                    {                
                        SetProperty("MaximumLoadsSupported", maxLoads);
                    }
            }

            // Only devices of the matching selector type are counted, so other contained devices
            // never affect how many are added or deleted.
            int numberPresentCircuitSelectors = ChildEnclosureDevices.Count(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == matchingDeviceType);

            // The do-while runs at least once, which is right only because each branch is entered
            // when the counts differ. For example, 5 present with a target of 3 deletes the last
            // two matching devices in two passes.
            if (numberPresentCircuitSelectors > currentCircuitSelectors)
            {
                do
                {
                    ChildEnclosureDevices.Last(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == matchingDeviceType).Delete();
                    numberPresentCircuitSelectors--;
                } while (numberPresentCircuitSelectors != currentCircuitSelectors);
            }
            else if (numberPresentCircuitSelectors < currentCircuitSelectors)
            {
                //Get model info selected for EnclosureDevice
                var csModelInfoToChange = PowerPanelCalculator.Instance.ContainedModelInfoList[PowerPanelModelSolution.ContainedModelInfoListId].Values.First(containedModelInfo=>
                                          containedModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == matchingDeviceType);
                //Add number of EnclosureDevice objects needed.

                bool assignDeviceToLink = true;

                // New selectors all take the first matching model info from the contained list.
                // Each one is appended at the current highest position plus one, so with positions
                // 1 to 4 present, two additions land at 5 and 6.
                do
                {
                    // The link source is looked up again on each pass, so a selector linked on an
                    // earlier pass can become the source for the next one.
                    EnclosureDevice deviceToSynch = ChildEnclosureDevices.FirstOrDefault(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == matchingDeviceType
                                                                                            && device.LinkToCommunicationsMasterDevice != null);
                    uint position = ChildEnclosureDevices.Max(device => device.Position) + 1;
                    EnclosureDevice addedEnclosureDevice = (EnclosureDevice)AddNewChildInternal(ObjectType.EnclosureDevice, csModelInfoToChange, position);

                    //Unable to add a second next to a comm master device, so get out of here after the first attempt.
                    if (deviceToSynch != null && assignDeviceToLink)
                    {
                        // Once assignDeviceToLink is false, no further new selectors are offered
                        // to the link, but they are still added to the panel.
                        try
                        {
                            deviceToSynch.LinkToCommunicationsMasterDevice.AssignLinkNode(addedEnclosureDevice.LinkNodeToCommunicationsMasterDevice);
                        }
                        catch (PreValidationException ex)
                        {
                            // Bail out if the device won't link.  This may happen if there's not room to add another 
                            // device on the same link as the communication master device.
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.EXIST_IN_A_SINGLE_LINK ||
                                ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LINE_VOLTAGE_MIN_SPLIT_ERROR)
                            {
                                // Only these two business-rule codes count as running out of room
                                // on the link; the loop goes on adding unlinked selectors.
                                assignDeviceToLink = false;
                            }
                            else
                            {
                                // Any other validation failure stops the whole recalculation,
                                // leaving the selectors added so far in place.
                                throw;
                            }
                        }
                    }

                    numberPresentCircuitSelectors++;
                } while (numberPresentCircuitSelectors != currentCircuitSelectors) ;

                // After one refusal, every matching selector is unlinked, including those linked
                // earlier. The selectors then end up either all on the link or all off it.
                if (!assignDeviceToLink)
                {
                    ObservableEnclosureDevices.Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == matchingDeviceType
                        && device.LinkToCommunicationsMasterDevice != null).ToList().ForEach(device => device.LinkToCommunicationsMasterDevice.UnassignLinkNode(device.LinkNodeToCommunicationsMasterDevice));
                }

            }
        }

        /// <summary>
        /// Merges each enclosure in objectsToBeMoved into this one. The enclosure is moved into
        /// this panel's area, and its devices are renamed, given the next positions and moved
        /// across. Each element must be an Enclosure, because the foreach casts it.
        /// </summary>
        internal void MoveAllDevicesFromEnclosureInternal(IEnumerable<ProjectDomainObjectBase> objectsToBeMoved, bool isEmptyPanelNeedToBeDelete)
        {
            // Source here means this panel's area, and destination means the area of the enclosure
            // being merged in.
            foreach (Enclosure enclosure in objectsToBeMoved)
            {
                Area parentAreaOfDestinationEnclosure = (Area)enclosure.BelridorParent;
                Area parentAreaOfSourceEnclosure = (Area)BelridorParent;

                // Don't move the source enclosure if it's already in the destination area.
                // Reason: Generics which are paired together into one panel are in same parent area
                if (parentAreaOfSourceEnclosure != parentAreaOfDestinationEnclosure)
                {
                    // Moving the enclosure into this panel's area first puts both panels under one
                    // parent before their devices are transferred.
                    parentAreaOfSourceEnclosure.MoveChildInternal(enclosure, true);
                }

                // The device list is copied first, because MoveEnclosureDevice changes the
                // collections that GetEnclosureDevices reads from.
                var originalDevice = enclosure.GetEnclosureDevices().ToList();

                foreach (EnclosureDevice device in originalDevice)
                {
                    device.Name = GetNextAvailableNameInList(ObjectType.EnclosureDevice, enclosure.Name);

                    // The position comes from this panel's current device count. For example, a
                    // panel with 4 devices gives the moved device position 5, before
                    // MoveEnclosureDevice runs.
                    device.Position = (uint)(ObservableEnclosureDevices.Count + 1);

                    // Re-initializing the prelink info as we are adding a new device to a panel
                    MoveEnclosureDevice(device);
                }   
                
                // Graphics and cross-sheet references are refreshed after each source enclosure,
                // so drawings reflect the devices merged so far.
                if (DefaultAssignedGraphicalObject != null)
                {
                    DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
                    DefaultAssignedGraphicalObject.UpdateAllCrossSheetReferences();
                }
                // The emptied enclosure is deleted only on request; otherwise it stays in the area
                // with no devices.
                if (isEmptyPanelNeedToBeDelete)
                {
                    enclosure.Delete();
                }
            }
        }
        #endregion Private Functions

        /// <summary>
        /// Any enclosure type not listed here falls through, and no contained devices are changed.
        /// </summary>
        private void RecalculateContainedModelAndSwitchLegControllers()
        {
            //AddRemoveContainedModelInAPanel will not work for QS panels
            switch (ModelInfo.EnclosureInfo.EnclosureType)
            {
                case EnclosureType.QSMainSpecIndModelNumber:
                    AddDeleteDevicesInSpecGradePanel();
                    break;
                case EnclosureType.QSMainModelNumber:

                    AddRemoveContainedModelInAPanel();
                    break;

                case EnclosureType.DMRP:

                    AddDeleteRPMInPanel();
                    break;
                case EnclosureType.GPP:

                    AddRemoveContainedModelsForGPPanel();
                    break;
                case EnclosureType.GenericPanel:

                    AddRemoveContainedModelsForGenericPanel();
                    break;
            }
        }

        /// <summary>
        /// Dimming-module and hybrid generic panels share the RPM rebuild, Green Planet generic
        /// panels share the GP rebuild, and other panel types are left unchanged.
        /// </summary>
        private void AddRemoveContainedModelsForGenericPanel() 
        {
            var panelType = PowerPanelModelSolution.PanelType;
            switch (panelType)
            {
                case PanelType.DimmingModulesPanel:
                case PanelType.HybridPanel:
                    AddDeleteRPMInPanel();
                    break;
                case PanelType.GreenPlanetPanel:
                    AddRemoveContainedModelsForGPPanel();
                    break;
            }
        }


        /// <summary>
        /// To recalculate Contained Components in QS panel (domestic)
        /// as some components cannot cover the limitation of QuiteSwitch6 since needed load count is more than 6. 
        /// </summary>
        /// <param name="panelSolution">Enclosure for which we will be calculating contained ModelInfoList.</param>
        /// <param name="moduleModelInfoIds">recalculated model Ids</param>
        private void RecalculateContainedComponentsInQSPanelDomestic(QSPanelSolution panelSolution, IEnumerable<uint> moduleModelInfoIds)
        {
            // Events stay suppressed for the whole rebuild, so listeners see no per-device changes
            // between the deletion and the re-adding.
            SuppressEvent = true;
            ObservableEnclosureDevices.ToList().ForEach(device => device.Delete());

            // An id with no matching compatible component is skipped without adding anything.
            foreach (uint moduleModelInfoId in moduleModelInfoIds)
            {

                //Get the matching Control Info ID Dictionary
                ModelInfo newModelInfo =
                                    ((IEnumerable<PanelPositionTypeCompatibleModelInfo>)panelSolution.PositionTypeAndCompatibleComponent)
                                    .FirstOrDefault(component => component.ModelInfo.Id == moduleModelInfoId)?.ModelInfo;

                // A duplicated id adds one component per occurrence. For example, ids 5, 5, 7 add
                // component 5 while fewer than two exist, so twice, then component 7 once.
                if (newModelInfo != null
                     && ObservablePanelComponents.Count(component => component.ComponentModelInfo == newModelInfo)
                     < moduleModelInfoIds.Count(modelinfoid => modelinfoid == moduleModelInfoId))
                {
                    AddNewComponent(newModelInfo);
                }

            }

            SuppressEvent = false;
        }

        /// <summary>
        /// To recalculate Contained Components in QS panel (Transitional)
        /// as some components cannot cover the limitation of QuiteSwitch6. 
        /// </summary>
        /// <param name="panelSolution">Enclosure for which we will be calculating contained ModelInfoList.</param>
        private void RecalculateContainedComponentsInQSPanel(QSPanelSolution panelSolution, string modelNumber)
        {
            //Exclude Controller skip that
            int searchStartIndex = modelNumber.IndexOf('-', modelNumber.IndexOf('-') + 1);

            // The abbreviation search starts at the second hyphen, so the segment before it is
            // never read as a component.
            SuppressEvent = true;
            ObservableEnclosureDevices.ToList().ForEach(device => device.Delete());

            foreach (ModelInfo componentEnclosureInfo in panelSolution.AvailableComponents)
            {
                var compatibleInfo = DomainObjectUtilities.GetQSPanelComponent(componentEnclosureInfo, panelSolution);
                //Get the index of the start of the component
                int indexStartsAt = modelNumber.IndexOf(compatibleInfo.Abbreviation, searchStartIndex) - 1;

                //Check if the control is present in the number.
                 if (indexStartsAt >= 0)
                {
                    //To get GenericEquipment from ModelInfo.Id
                    //check if modelInfo that we are having is of EnclosureType GenericEquipment
                    //Area mode lets us to add only 1 more ModelInfo, hence calculating from Modelnumber string would lead to adding multiple components
                    int numberOfComponents = 0;

                    // Generic equipment is added once at most, and not at all if an enclosure
                    // device already carries that model info, whatever the model number says.
                    if (compatibleInfo.ModelInfo.EnclosureInfo != null && compatibleInfo.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.GenericEquipment)
                    {
                        if (!ObservableEnclosureDevices.Any(device => device.ModelInfo == compatibleInfo.ModelInfo))
                        {
                            numberOfComponents = 1;
                        }
                    }
                    else
                    {
                        // The component count is the single character just before the
                        // abbreviation, so it must be a digit from 0 to 9. For example, a segment
                        // ending in 3 followed by the abbreviation adds that component three
                        // times.
                        numberOfComponents = int.Parse(modelNumber.Substring(indexStartsAt, 1));
                    }

                    for (var loopCounter = 0; loopCounter < numberOfComponents; loopCounter++)
                    {
                        AddNewComponent(componentEnclosureInfo);
                    }
                }
            }

            SuppressEvent = false;
        }

        /// <summary>
        /// To add Remove Contained Models For GP Panel.
        /// </summary>
        private void AddRemoveContainedModelsForGPPanel()
        {
            // Switch legs are keyed by a panel-wide output number, so they can be reassigned after
            // every device is deleted and recreated.
            Dictionary<ushort, SwitchLeg> assignedSwitchLegs = new Dictionary<ushort, SwitchLeg>();

            Link linkPrev = null;
            // The save-and-delete pass runs only when a switch leg manager exists; otherwise
            // existing devices are kept and updated in place below.
            if (ChildEnclosureDevices.Any(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SwitchLegManager))
            {
                ushort numberOfSwitchLegsAdded = 0;
                ChildEnclosureDevices.ToList().ForEach(device =>
                    {
                        if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SwitchLegManager)
                        {
                            device.GetAssignedSwitchLegs().ToList().ForEach(switchLeg =>
                            {
                                // The offset is the number of switch leg controllers on the
                                // managers already processed. If the first manager has 8
                                // controllers, a leg on the second manager's output 2 is saved
                                // under key 10. A repeated key makes Dictionary.Add throw.
                                assignedSwitchLegs.Add((ushort)(switchLeg.SwitchLegControllerAssignedTo.OutputNumber + numberOfSwitchLegsAdded), switchLeg);
                            });

                            // The offset grows only after this manager's legs are recorded, so its
                            // own legs use the previous offset.
                            numberOfSwitchLegsAdded += (ushort)device.childSwitchLegControllers.Count;
                        }
                        else
                        {
                            // Any non-manager device's link is remembered, so recreated devices
                            // can rejoin the communication link after every device is gone.
                            linkPrev = device.LinkToCommunicationsMasterDevice;
                        }
                        device.Delete();
                    });
            }

            // The highest position in the contained model list marks the end of the panel. Devices
            // placed beyond it have no model to keep and are deleted.
            int maxPosition = PowerPanelCalculator.Instance.ContainedModelInfoList[PowerPanelModelSolution.ContainedModelInfoListId].ToList().Max(model => model.Key);
            GetEnclosureDevices().Where(device => device.Position > maxPosition).ToList().ForEach(device => device.Delete());

            bool assignDeviceToLink = true;
            //Add number of EnclosureDevice objects needed.
            PowerPanelCalculator.Instance.ContainedModelInfoList[PowerPanelModelSolution.ContainedModelInfoListId].ToList().ForEach(containedModel =>
            {
                //Check if EnclosureDevice already exists for this position
                var deviceAlreadyExists = ChildEnclosureDevices.FirstOrDefault(device => device.Position == containedModel.Key);

                // A link on a device that still exists takes precedence over the remembered
                // linkPrev and also replaces it.
                var deviceToSynch = ChildEnclosureDevices.FirstOrDefault(device => device.LinkToCommunicationsMasterDevice != null);

                // A new device is created at the contained model's exact position and offered to
                // the link, unless a link attempt has already been refused.
                if (deviceAlreadyExists == null)
                {
                    EnclosureDevice addedEnclosureDevice = AddNewEnclosureDevice(containedModel.Value, (uint)containedModel.Key);
                    if (deviceToSynch != null)
                        linkPrev = deviceToSynch.LinkToCommunicationsMasterDevice;

                    if (linkPrev != null && assignDeviceToLink)
                    {
                        try
                        {
                            linkPrev.AssignLinkNode(addedEnclosureDevice.LinkNodeToCommunicationsMasterDevice);
                        }
                        catch (PreValidationException ex)
                        {
                            // Bail out if the device won't link.  This may happen if there's not room to add another 
                            // device on the same link as the communication master device.
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.EXIST_IN_A_SINGLE_LINK ||
                                ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LINE_VOLTAGE_MIN_SPLIT_ERROR)
                            {
                                assignDeviceToLink = false;
                            }
                            else
                            {
                                throw;
                            }

                        }
                    }
                }
                else
                {
                    // A device already at this position keeps its identity and its link; only its
                    // model info is replaced.
                    deviceAlreadyExists.ChangeModelInfo(containedModel.Value);
                }
            });

            // As with circuit selectors, one refusal unlinks every linked device in the panel, not
            // only those added in this pass.
            if (!assignDeviceToLink)
            {
                ObservableEnclosureDevices.Where(device => device.LinkToCommunicationsMasterDevice != null).ToList().ForEach(device => device.LinkToCommunicationsMasterDevice.UnassignLinkNode(device.LinkNodeToCommunicationsMasterDevice));
            }

            // Each saved leg goes to the controller whose OutputNumber plus its manager's offset
            // equals its key and is then removed, so no leg is assigned twice. Keys with no
            // matching controller are left unassigned.
            if (assignedSwitchLegs.Count > 0)
            {
                ushort switchLegOffset = 0;
                ChildEnclosureDevices.ToList().ForEach(device =>
                {
                    ushort deviceOffset = switchLegOffset;
                    device.GetSwitchLegControllers().ToList().ForEach(controller =>
                    {
                        ushort switchLegKey = (ushort)(controller.OutputNumber + deviceOffset);
                        if (assignedSwitchLegs.ContainsKey(switchLegKey))
                        {
                            controller.AssignSwitchLeg(assignedSwitchLegs[switchLegKey]);
                            assignedSwitchLegs.Remove(switchLegKey);
                        }
                    });

                    if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SwitchLegManager)
                    {
                        switchLegOffset += (ushort)device.childSwitchLegControllers.Count;
                    }
                });

            }

        }
    }
}
