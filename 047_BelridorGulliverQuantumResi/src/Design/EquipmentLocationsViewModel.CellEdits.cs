/*
 * Carries out the private steps behind the equipment locations screen. These steps choose which
 * grid row a load accessor maps to, move selection between enclosures, and apply edited grid cells
 * to zones, feeds and third-party devices. They also add and delete enclosure modules, and cut,
 * paste or remove wired dimmer assignments. Edits arrive as DataGridCellArgs, made of a column
 * identifier plus old and new values, and become setter calls on model views. A business rule
 * failure arrives as PreValidationException and is turned into an error dialog by the method that
 * owns the user action. Several methods overwrite the selection state (SelectedEnclosureModelView,
 * SelectedEnclosureDeviceModelView, SelectedEnclosureAssignment, SelectedLoadLinkAssignment) as a
 * side effect, and cut and paste go through the shared Singleton<Clipboard> instance.
 */
using Autofac;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using System.Windows.Threading;
using IPanelComponentModelView = Belridor.Gulliver.ModelViews.IPanelComponentModelView;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Private Methods

        /// <summary>
        /// Fetch the Row Type for the Load Accessor
        /// </summary>
        /// <param name="accessor">InputOutputAccessor</param>
        /// <param name="isObjectAssignedOnRow">bool</param>
        /// <returns>Row Object</returns>
        private object FetchRowTypeForLoadAccessor(InputOutputAccessor accessor, ref bool isObjectAssignedOnRow)
        {
            // Stays null when the accessor is neither a DRPM switch-leg accessor nor a ballast
            // link accessor, or has no usable first assignment; the caller then gets null and
            // isObjectAssignedOnRow keeps whatever value it came in with.
            object Row = null;
            
            // The DRPM switch-leg type is tested first; only if the cast fails is the ballast link
            // type tried, so an accessor matches at most one branch.
            SwitchLegAccessorForDRPM switchLegAccessorForDRPM = accessor as SwitchLegAccessorForDRPM;
            if (switchLegAccessorForDRPM != null)
            {
                // Only the first enclosure assignment is considered; any further assignments on
                // the accessor never decide the row.
                EnclosureAssignment enclosureAssignment = switchLegAccessorForDRPM.ObservableEnclosureAssignment.FirstOrDefault();

                // Both the assignment and its link model view must exist, otherwise nothing is
                // changed, including SelectedEnclosureAssignment.
                if (enclosureAssignment != null && enclosureAssignment.LinkModelView != null)
                {
                    Row = enclosureAssignment.LinkModelView;
                    // For enclosure assignments the assigned flag comes from IsRowAssignedOnESN,
                    // while the ballast branch below uses only whether a load model view is
                    // attached.
                    isObjectAssignedOnRow = IsRowAssignedOnESN(enclosureAssignment);
                    // Selecting the row also records the assignment as the current one, so calling
                    // this method changes shared selection state.
                    SelectedEnclosureAssignment = enclosureAssignment;
                }
            }
            else
            {
                BallastLinkAccessor ballastLinkAccessor = accessor as BallastLinkAccessor;
                if (ballastLinkAccessor != null)
                {
                    // As with the DRPM branch, only the first load link assignment decides the
                    // row.
                    ILoadLinkAssignment loadLinkAssignment = ballastLinkAccessor.LoadLinkAssignmentCollection.FirstOrDefault();
                    if (loadLinkAssignment != null)
                    {
                        Row = loadLinkAssignment.LinkModelView;
                        // A load link assignment counts as assigned when it has a LoadModelView;
                        // its link alone is not enough.
                        isObjectAssignedOnRow =  loadLinkAssignment.LoadModelView != null;
                        SelectedLoadLinkAssignment = loadLinkAssignment;
                    }
                }
            }

            return Row;
        }
                
        /// <summary>
        /// Sets EnclosureAssignment For QP2 Loops
        /// </summary>
        /// <param name="isObjectAssignedOnRow">True for isObjectAssignedOnRow</param>
        /// <param name="row"> row</param>
        /// <param name="accesor"> accessor</param>
        private void SetEnclosureAssignmentForQp2Loops(ref bool isObjectAssignedOnRow, ref object row, InputOutputAccessor accesor)
        {
            SwitchLegAccessor switchLegAccessor = accesor as SwitchLegAccessor;
            // Acts only when an enclosure is selected and the accessor has assignments; row and
            // isObjectAssignedOnRow are passed by ref, so the caller's values survive untouched
            // when nothing matches.
            if (SelectedEnclosureModelView != null && accesor != null && switchLegAccessor.EnclosureAssignments.Count > 0)
            {
                // Divider entries are skipped, e.g. for [divider, A, B] the assignment A is used.
                EnclosureAssignment firstAssignment = switchLegAccessor.EnclosureAssignments.FirstOrDefault(p => !p.IsDivider);

                if (firstAssignment != null && firstAssignment.LinkModelView != null)
                {
                    row = firstAssignment.LinkModelView;
                    // Same assigned test as the DRPM branch of FetchRowTypeForLoadAccessor, so
                    // both row lookups report assignment in the same way.
                    isObjectAssignedOnRow = IsRowAssignedOnESN(firstAssignment);
                    SelectedEnclosureAssignment = firstAssignment;
                }
            }
        }

        /// <summary>
        /// Select enclosure
        /// </summary>
        /// <param name="enclosure">EnclosureModelView</param>
        private void SelectEnclosure(EnclosureModelView enclosure)
        {
            // A null enclosure is ignored and leaves the current selection unchanged.
            if (enclosure != null)
            {
                //if node to be selected
                enclosure.IsSelected[this.UIContext] = true;

                //Update the selected enclosure
                SelectedEnclosureModelView = enclosure;

               // Check if user try to expand Interop enclosures from Equipment Locations Tree and notify user in such cases.
                if (enclosure.EnclosureDeviceInfo != null
                    && enclosure.IsExpanded.ContainsContext(UIContext) && enclosure.IsExpanded[UIContext]
                    && currentDesignAction == DesignAction.DefineEquipment
                    && enclosure.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.InteropEnclosureType)
                {
                    // Runs only when all four conditions hold: the enclosure has device info, is
                    // expanded in this UI context, the screen is in the DefineEquipment action,
                    // and the enclosure type is the interop type; ContainsContext is checked first
                    // so the indexer is never read for a context that was not set.
                    AlertUserInCaseThirdPartyXMLIsCorrupt();
                }
            }
        }

        /// <summary>
        /// Zone assignment property modified
        /// </summary>
        /// <param name="zonePropertyModifiedArgs">Data grid cell args</param>
        private void ZoneAssignmentModified(DataGridCellArgs zonePropertyModifiedArgs)
        {
            // Two row kinds share this handler: zone assignment rows go to
            // AssignModifiedZoneProperty, and switch leg controller rows go to
            // EditOutputProperties; any other data context is ignored.
            if (zonePropertyModifiedArgs.DataContext is ZoneAssignment)
            {
                ZoneModelView zoneModelView = ((ZoneAssignment)zonePropertyModifiedArgs.DataContext).AssignZoneModelView;

                // Edits with a blank column identifier or on the interface column never reach the
                // property setters, and neither do rows without an assigned zone.
                if (zoneModelView != null && !string.IsNullOrEmpty(zonePropertyModifiedArgs.ColumnIdentifier) &&
                    zonePropertyModifiedArgs.ColumnIdentifier != EquipmentLocationsViewModel.InterfaceColumn)
                {
                    AssignModifiedZoneProperty(zonePropertyModifiedArgs, zoneModelView);
                }
            }
            else if (zonePropertyModifiedArgs.DataContext is SwitchLegControllerModelView)
            {
                SwitchLegModelView switchLegMV = ((SwitchLegControllerModelView)zonePropertyModifiedArgs.DataContext).AssignedSwitchLeg;
                // Same filter as for zones, applied to the assigned switch leg instead.
                if (switchLegMV != null && !string.IsNullOrEmpty(zonePropertyModifiedArgs.ColumnIdentifier) &&
                        zonePropertyModifiedArgs.ColumnIdentifier != EquipmentLocationsViewModel.InterfaceColumn)
                {
                    EditOutputProperties(zonePropertyModifiedArgs, switchLegMV);
                }
            }
        }

        /// <summary>
        /// Assigns the modified zone property
        /// </summary>
        /// <param name="zonePropertyModifiedArgs"></param>
        /// <param name="zoneModelView"></param>
        private void AssignModifiedZoneProperty(DataGridCellArgs zonePropertyModifiedArgs,
                                                ZoneModelView zoneModelView)
        {
            // Collects at most one message, which is shown once after the switch; an empty string
            // means success.
            string errorMessage = string.Empty;

            string columnIdentifier = zonePropertyModifiedArgs.ColumnIdentifier;
            // NewValue must be non-null here, because ToString is called before any column is
            // checked.
            string newValue = zonePropertyModifiedArgs.NewValue.ToString();

            try
            {
                switch (columnIdentifier)
                {
                    case EquipmentLocationsViewModel.ZoneNumberColumn:
                        // uint.TryParse accepts only whole non-negative numbers, e.g. "12" gives
                        // 12, while "-3", "1.5" or "" produce the invalid-number message; for zone
                        // number even an empty cell is an error.
                        uint zoneNumber = 0;
                        if (uint.TryParse(newValue, out zoneNumber))
                        {
                            // The setter is called only when the value differs, so re-entering the
                            // same number never assigns.
                            if (zoneModelView.ZoneNumber != Convert.ToUInt32(zoneNumber))
                            {
                                zoneModelView.ZoneNumber = Convert.ToUInt32(zoneNumber);
                            }
                        }
                        else
                        {
                            errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.Pleaseenteravalidnumber);
                        }
                        break;

                    case EquipmentLocationsViewModel.FixtureWattageColumn:
                        uint fixtureWattage = 0;
                        if (uint.TryParse(newValue, out fixtureWattage))
                        {
                            if (zoneModelView.FixtureWattage != fixtureWattage)
                            {
                                zoneModelView.FixtureWattage = fixtureWattage;
                            }
                        }
                        else
                        {
                            // Blank input is allowed for wattage and leaves the old value in place
                            // without a message; only non-empty text that fails to parse is
                            // reported.
                            if (!string.IsNullOrEmpty(newValue))
                            {
                                errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.Pleaseenteravalidnumber);
                            }
                        }
                        break;

                    case EquipmentLocationsViewModel.LampWattageColumn:
                        uint lampWattage = 0;
                        if (uint.TryParse(newValue, out lampWattage))
                        {
                            if (zoneModelView.LampWattage != lampWattage)
                            {
                                zoneModelView.LampWattage = lampWattage;
                            }
                        }
                        else
                        {
                            // Same rule as fixture wattage: blank keeps the value, bad text shows
                            // the message.
                            if (!string.IsNullOrEmpty(newValue))
                            {
                                errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.Pleaseenteravalidnumber);
                            }
                        }
                        break;
                    case EquipmentLocationsViewModel.LampQtyColumn:
                        uint lamps = 0;
                        if (uint.TryParse(newValue, out lamps))
                        {
                            if (zoneModelView.LampQuantity != lamps)
                            {
                                zoneModelView.LampQuantity = lamps;
                            }
                        }
                        else
                        {
                            // Lamp quantity follows the wattage rule, so clearing the cell is
                            // silently ignored.
                            if (!string.IsNullOrEmpty(newValue))
                            {
                                errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.Pleaseenteravalidnumber);
                            }
                        }
                        break;

                    case EquipmentLocationsViewModel.TotalFixtureQtyColumn:
                        uint totalFixtureQty = 0;
                        if (uint.TryParse(newValue, out totalFixtureQty))
                        {
                            // TotalFixtureQuantity is an int, so the parsed uint is converted; a
                            // value above int.MaxValue is reported as an invalid number instead.
                            if (totalFixtureQty > int.MaxValue)
                            {
                                errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.Pleaseenteravalidnumber);
                            }
                            else if (zoneModelView.TotalFixtureQuantity != Convert.ToInt32(totalFixtureQty))
                            {
                                zoneModelView.TotalFixtureQuantity = Convert.ToInt32(totalFixtureQty);
                            }
                        }
                        else
                        {
                            // Unlike the wattage columns, an empty total fixture quantity is
                            // reported as invalid.
                            errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.Pleaseenteravalidnumber);
                        }
                        break;

                    case EquipmentLocationsViewModel.VoltageColumn:
                        // The voltage cell supplies a KeyValuePair whose Value is the
                        // VoltageTypes; a value of any other type is ignored with no message.
                        if (typeof(KeyValuePair<string, VoltageTypes>) ==
                            zonePropertyModifiedArgs.NewValue.GetType())
                        {
                            if (zoneModelView.Voltage !=
                                ((KeyValuePair<string, VoltageTypes>)zonePropertyModifiedArgs.NewValue).Value)
                            {
                                zoneModelView.Voltage =
                                    ((KeyValuePair<string, VoltageTypes>)zonePropertyModifiedArgs.NewValue).Value;
                            }
                        }
                        break;

                    case EquipmentLocationsViewModel.FeedCircuit:
                        // The feed is handled only when the row is a switch leg controller; the
                        // enclosure device comes from an as-cast and may be null.
                        if (zonePropertyModifiedArgs.DataContext is SwitchLegControllerModelView)
                        {
                            SwitchLegControllerModelView slcmv = (SwitchLegControllerModelView)zonePropertyModifiedArgs.DataContext;
                            EnclosureDeviceModelView enclosureDeviceModelView = slcmv.DeviceModelView as EnclosureDeviceModelView;
                            CheckIfFeedsNeedToUpdate(slcmv, enclosureDeviceModelView, newValue);
                        }
                        break;
                }
            }
            catch (PreValidationException pre)
            {
                // Only business rule failures become a message; any other exception leaves this
                // method.
                errorMessage = pre.Message;
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                MessageDialogService.ShowError(errorMessage);
            }
        }

        private void CheckIfFeedsNeedToUpdate(SwitchLegControllerModelView swlcMV, EnclosureDeviceModelView enclosureDeviceMV, string newValue)
        {
            // A blank or whitespace feed is refused when the switch leg does not allow an empty
            // feed; the locked-module message is shown and the feed is left unchanged.
            if (string.IsNullOrWhiteSpace(newValue) && !swlcMV.AssignedSwitchLeg.CanSetEmptyFeed())
            {
                this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.LockedModuleValidationMessageForEquipmentLocations));
                return;
            }

            // The choice dialog appears only when DeviceUtils judges the change from the current
            // feed to need validation and the switch leg also reports that a feed update is
            // required; otherwise the feed is set directly.
            bool requiresConfirmation = DeviceUtils.IsValidationRequiredForFeedValue(swlcMV.AssignedSwitchLeg.Feed, newValue) && swlcMV.AssignedSwitchLeg.IsFeedUpdationRequired();
            try
            {
                if (requiresConfirmation)
                {
                    // The dialog offers three outcomes: Button1 applies the feed to every switch
                    // leg controller on the device, Button2 only to this module, and the third
                    // (cancel) changes nothing.
                    TriStateDialogResult result = this.MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
                         VisualIdManager.GetManager().GetString(I18NStringKey.RogueQLISwitch),
                         VisualIdManager.GetManager().GetString(I18NStringKey.DoYouWantToReset), VisualIdManager.GetManager().GetString(I18NStringKey.AssignFeedToAllInDevice),
                        VisualIdManager.GetManager().GetString(I18NStringKey.AssignFeedToCurrentModule), VisualIdManager.GetManager().GetString(I18NStringKey.Cancel),
                        CustomDialogIcons.Warning, 550, null, GrayButtonPosition.First);
                    if (result == TriStateDialogResult.Button1)
                    {
                        swlcMV.AssignedSwitchLeg.UpdateFeedForAllSWLCAssignedToDevice(newValue);
                    }
                    else if (result == TriStateDialogResult.Button2)
                    {
                        // Button2 limits the change to the current switch leg, leaving other
                        // modules in the device with their old feed.
                        swlcMV.AssignedSwitchLeg.UpdateFeedForCurrentSwitchLeg(newValue);
                    }
                }
                else swlcMV.AssignedSwitchLeg.Feed = newValue;
            }
            catch (PreValidationException)
            {
                // Rethrown so the caller, AssignModifiedZoneProperty, turns it into the error
                // dialog.
                throw;
            }
        }

        /// <summary>
        /// Third Party Device Property Modified
        /// </summary>
        /// <param name="parameter">Data grid cell args</param>
        [SuppressMessage("ReSharper", "AccessToDisposedClosure")]
        private void ThirdPartyDevicePropertyModified(object parameter)
        {
            // The parameter must be DataGridCellArgs; the direct cast throws InvalidCastException
            // for anything else.
            DataGridCellArgs args = (DataGridCellArgs)parameter;

            // May be null when the row is not a third-party device.
            ThirdPartyDeviceModelView thirdPartyDeviceModelView = args.DataContext as ThirdPartyDeviceModelView;

            if (!String.IsNullOrEmpty(args.ColumnIdentifier))
            {
                switch (args.ColumnIdentifier)
                {
                    case "IPAddress":
                        // The IP address is passed on even when empty, unlike the port number
                        // below.
                        UpdateIPAddressPortNumberForThirdPartyDevice(args.ColumnIdentifier, args.NewValue, thirdPartyDeviceModelView);
                        break;
                    case "PortNumber":
                        // An empty port number is ignored, leaving the current port unchanged.
                        if (!string.IsNullOrEmpty(Convert.ToString(args.NewValue)))
                        {
                            UpdateIPAddressPortNumberForThirdPartyDevice(args.ColumnIdentifier, args.NewValue, thirdPartyDeviceModelView);
                        }
                        break;
                    case "CommandSet":
                        // Choosing the already-selected command set object is treated as no change
                        // and leaves early.
                        if (ReferenceEquals(args.NewValue, args.OldValue))
                        {
                            return;
                        }

                        // Null when the cell was cleared or holds something other than a command
                        // set.
                        IntegrationCommandSetModelView selectedCommandSetObject = args.NewValue as IntegrationCommandSetModelView;

                        try
                        {
                            //If a third party device is associated with a preset assignment and you wish to change the
                            //command set in the "Equipment Locations", then assume a warning message.
                            //The message should read "Changing the command set on this third party device may affect preset assignments
                            //associated with this device and the command set may no longer be valid. Do you wish to continue?
                            //If you press No, the operation is canceled.
                            //If Yes is pressed, the preset assignments are deleted and the new command set is applied accordingly
                            if (thirdPartyDeviceModelView.AssociatedPresetAssignmentModelView != null &&
                                this.MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Presetassignmentswillbedeletedmsg),
                                CustomDialogIcons.Warning, null, true) == CustomDialogResults.No)
                            {
                                return;
                            }

                            // A different, non-null set is assigned; a null selection or the same
                            // set as the current RefCommandSet takes the else branch and unassigns
                            // the device from its current set.
                            if (selectedCommandSetObject != null && !ReferenceEquals(selectedCommandSetObject, thirdPartyDeviceModelView.RefCommandSet))
                            {
                                //Assign the third Party device to selected command set
                                selectedCommandSetObject.AssignThirdPartyDevice(thirdPartyDeviceModelView);
                            }
                            else
                            {
                                //unassign the third party device from the assigned command set
                                thirdPartyDeviceModelView.RefCommandSet.UnassignThirdPartyDevice(thirdPartyDeviceModelView);
                            }
                        }
                        catch (PreValidationException preValidationException)
                        {
                            // Only the GPD validation error gets a follow-up; for any other rule
                            // error the change ends here with no message shown.
                            if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DisableGPD)
                            {
                                IEnumerable<RentableSpace> rentableSpaces = thirdPartyDeviceModelView.GetAssignedDoor().GetRentableSpacesToDisableGPD();
                                // Appends the affected rentable space names on a new line, e.g.
                                // the message followed by "\nRoom A, Room B".
                                string rsNames = $"\n{string.Join(", ", rentableSpaces.Select(rs => rs.Name))}";
                                if (this.MessageDialogService.ShowContinueCancel($"{preValidationException.Message}{rsNames}") ==
                                        CustomDialogResults.Continue)
                                {
                                    // Presence detection is disabled for those spaces first, then
                                    // the same assignment is tried again.
                                    RentableSpace.DisablePresenceDetectionForAssociatedRentableSpaces(rentableSpaces);
                                    selectedCommandSetObject.AssignThirdPartyDevice(thirdPartyDeviceModelView);
                                }
                            }
                        }

                        break;
                }
            }

            return;
        }

        /// <summary>
        /// Select the next available enclosure
        /// </summary>
        /// <param name="enclosure">EnclosureModelView</param>
        private void SelectNextEnclosure(EnclosureModelView enclosure)
        {
            // Null or deleted enclosures are ignored, so the selection stays as it was.
            if (enclosure != null && !enclosure.IsDeleted)
            {
                //try to select the enclosure
                if (EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(enclosure))
                {
                    // A visible enclosure is selected through SelectEnclosure, which also marks it
                    // selected in this UI context and may show the interop alert.
                    SelectEnclosure(enclosure);
                }
                else
                {
                    //get the index of current enclosure
                    int index = SelectedArea.EnclosureModelViewCollection.IndexOf(enclosure);

                    int nextIndex = 0;

                    bool isEnclosureAvailable = false;

                    //iterat from the index of current enclosure to decrement side
                    for (nextIndex = (index - 1); nextIndex >= 0; nextIndex--)
                    {
                        if (EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(
                                SelectedArea.EnclosureModelViewCollection[nextIndex]))
                        {
                            isEnclosureAvailable = true;
                            break;
                        }
                    }

                    //if no enclosure available on the decrement side then
                    //start iterating from the index of current enclosure,
                    //to increment side
                    if (!isEnclosureAvailable)
                    {
                        //iterat from the index of current enclosure to increment side
                        for (nextIndex = (index + 1);
                             nextIndex < selectedArea.EnclosureModelViewCollection.Count;
                             nextIndex++)
                        {
                            if (EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(
                                    SelectedArea.EnclosureModelViewCollection[nextIndex]))
                            {
                                isEnclosureAvailable = true;
                                break;
                            }
                        }
                    }

                    //set the nextIndex enclosure to selected enclosure
                    if (isEnclosureAvailable)
                    {
                        // This path sets the selection directly, without marking IsSelected in the
                        // UI context and without the interop check done by SelectEnclosure.
                        SelectedEnclosureModelView = SelectedArea.EnclosureModelViewCollection[nextIndex];

                        //if SelectedEnclosureModelView is not null than set the 
                        if (SelectedEnclosureModelView != null &&
                            SelectedEnclosureModelView.DeviceModelViewCollection.Any())
                        {
                            SelectedEnclosureDeviceModelView =
                                SelectedEnclosureModelView.SelectedComponent as EnclosureDeviceModelView;
                        }
                    }
                    else
                    {
                        //Update the selected enclosure
                        SelectedEnclosureModelView = null;
                    }
                }
            }
        }

        /// <summary>
        /// Add module to enclosure
        /// </summary>
        /// <param name="modelInfo">Model info</param>
        private void AddModuleToEnclosure(PanelPositionTypeCompatibleModelInfo modelInfo)
        {
            try
            {
                // Requires SelectedEnclosureModelView to be set; the new module is built from the
                // compatible model info.
                SelectedEnclosureModelView.AddNewComponent(modelInfo.ModelInfo);
                // Takes the enclosure's SelectedComponent as the current device; this is null when
                // that component is not an EnclosureDeviceModelView.
                SelectedEnclosureDeviceModelView =
                            SelectedEnclosureModelView.SelectedComponent as EnclosureDeviceModelView;

                // The enclosure contents changed, so whether another module can be added is asked
                // again.
                AddModuleToEnclosureCommand.RaiseCanExecuteChanged();
            }
            catch (PreValidationException preValidationException)
            {
                // A rule failure from adding shows its message and leaves the selection as it was
                // before the add.
                MessageDialogService.ShowError(preValidationException.Message);
            }
        }

        /// <summary>
        /// Delete module from enclosure
        /// </summary>
        /// <param name="panelComponent">Panel component</param>
        private void DeleteModuleFromEnclosure(object panelComponent)
        {
            // The assignment popup is closed before deleting, so it does not stay open on a
            // removed module.
            this.ClosePopupView("AssignmentView");

            try
            {
                // Model views are deleted directly; otherwise a PanelComponentItem is unwrapped
                // and its PanelComponent is deleted if it is a DomainObjectBase, and any other
                // type does nothing.
                var comp = panelComponent as DomainObjectModelViewBase;
                if (comp != null)
                {
                    comp.Delete();
                }
                else
                {
                    // Check if panelComponent is of type IPanelComponent
                    PanelComponentItem IPanelComponentObj = panelComponent as PanelComponentItem;
                    if (IPanelComponentObj != null)
                    {
                        // Convert Object of IPanelComponent type to DomainObjectBase
                        var objBorderMediaModel = IPanelComponentObj.PanelComponent as DomainObjectBase;
                        if (objBorderMediaModel != null)
                        {
                            objBorderMediaModel.Delete();
                        }
                    }
                }

                // Re-evaluated after a delete, since removing a module can make adding possible
                // again.
                AddModuleToEnclosureCommand.RaiseCanExecuteChanged();

            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
        }
        private void EditBaudRateSettingView(object args)
        {
            // Null arguments open no dialog.
            if (args != null)
            {
                DialogHandle dialogHandle = PrepareDialog("BaudRateSettingView");
                UIEventArgs uiArgs = new UIEventArgs(QuantumResiUIContext.BaudRateSettings, args);
                // The arguments are published under the BaudRateSettings context before the modal
                // dialog is shown, so subscribers receive the object before the view appears.
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiArgs);

                base.ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.BaudRateSetting), false, null);
            }
        }

        /// <summary>
        /// Checks if can delete module to enclosure
        /// </summary>
        /// <param name="panelComponent">IPanelComponentModelView</param>
        /// <returns>returns true or false</returns>
        private bool CanDeleteModuleFromEnclosure(object panelComponent)
        {
            // For a model view, deletion needs a parent panel holding more than one component, so
            // the last module cannot be removed, e.g. a count of 1 gives false.
            IPanelComponentModelView panelComponentModelView = panelComponent as IPanelComponentModelView;
            if (panelComponentModelView != null)
            {
                return panelComponentModelView.ParentPanel != null &&
                       panelComponentModelView.ParentPanel.PanelComponentModelViewCollection.Count > 1;
            }
            PanelComponentItem panelComponentItem = panelComponent as PanelComponentItem;
            // A PanelComponentItem only needs its component to have a parent panel; null or any
            // other type gives false.
            return panelComponentItem != null && panelComponentItem.PanelComponent.ParentPanel != null;
        }

        /// <summary>
        /// Initialize the setup kit collection for the setup kit dropdown.
        /// After opening the equipement locations once the user opens other views
        /// updated links are not refresh for the setup kit dropdown.
        /// So fetch the setup kit at the time equipment Locations view model constructor.
        /// </summary>
        private void InitializeSetupKitCollection()
        {
            // A new collection is built on every call, replacing any earlier list.
            setUpKitCollection = new ObservableCollection<object>();
            //  Added Select to The Setup Kit Combobox
            setUpKitCollection.Add(string.Empty);
            // Only QuantumSwitch links of the selected root area's parent are listed, in that
            // collection's order.
            var quantumSwitchLinks =
                ApplicationViewModel.Instance.SelectedRootAreaParentModelView.LinkModelViewCollection.Where(
                    p => p.LinkType == LinkType.QuantumSwitch).ToList();

            foreach (var quantumSwitchLink in quantumSwitchLinks)
            {
                setUpKitCollection.Add(quantumSwitchLink);
            }
        }


        /// <summary>
        /// Remove wired dimmer 
        /// </summary>
        /// <param name="parameter">command parameter</param>
        private void RemoveWiredDimmer(object parameter)
        {
            try
            {
                // Acts only for a DeviceAssignment that has an assigned device; anything else does
                // nothing.
                if (parameter is DeviceAssignment deviceAssignment && deviceAssignment.Assignment != null)
                {
                    DeviceModelViewBase Assignmentdevice = deviceAssignment.Assignment;
                    // The address and link are read from the first link node before unassigning,
                    // because both are needed afterwards; this requires the device to have at
                    // least one link node.
                    uint? orgAddressOnlink = Assignmentdevice.LinkNodeModelViewCollection[0].AddressOnLink;
                    LinkModelView link = Assignmentdevice.LinkNodeModelViewCollection[0].LinkAssignedTo;
                    ApplicationViewModel.UnassignWiredDimmer(Assignmentdevice);
                    // Uses the address the device held before removal, so devices left on that
                    // link can be readdressed around the freed address.
                    ApplicationViewModel.UpdateAddressOnLinkForUnassignedDevices(link, orgAddressOnlink);
                    FireSuccessfulUnassignmentEvent(Assignmentdevice);
                    // Filters on the define-equipment context are refreshed after the unassign
                    // event.
                    FireFilterChangedEvent(false, QuantumResiUIContext.DefineEquipment);

                    // Clear the clipboard if the same device assignment object copied.
                    var currentClipboardDevice = Singleton<Clipboard>.Instance.CurrentClipboardObject as DeviceModelViewBase;
                    // The clipboard is cleared only when it holds the removed device, so a later
                    // paste cannot reuse that device.
                    if (currentClipboardDevice != null && Assignmentdevice.Equals(currentClipboardDevice))
                    {
                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }
                }
            }
            catch (PreValidationException pre)
            {
                // A rule failure is shown; steps already done before the throw stay done.
                MessageDialogService.ShowError(pre.Message);
            }
        }

        /// <summary>
        /// Setting validation
        /// </summary>
        /// <param name="parameter">command parameter</param>
        /// <returns>returns true or false</returns>
        private bool CanExecuteRemoveCutWiredDimmer(object parameter)
        {
            // Enabled only for a DeviceAssignment with a non-null Assignment, the same check that
            // RemoveWiredDimmer and CutDeviceAssignment make.
            DeviceAssignment deviceAssignment = parameter as DeviceAssignment;
            if (deviceAssignment != null && deviceAssignment.Assignment != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To cut the device assignment
        /// </summary>
        /// <param name="parameter"></param>
        private void CutDeviceAssignment(object parameter)
        {
            var deviceAssignment = parameter as DeviceAssignment;
            if (deviceAssignment != null && deviceAssignment.Assignment != null)
            {
                // The clipboard holds the assigned device rather than the DeviceAssignment
                // wrapper, tagged with this UI context; cutting does not unassign anything by
                // itself.
                Singleton<Clipboard>.Instance.SetData(deviceAssignment.Assignment, UIContext);
            }
        }

        /// <summary>
        /// To paste the Wired Dimmer DeviceAssignment
        /// </summary>
        private void PasteDeviceAssignment(object parameter)
        {
            try
            {
                // The flag is on for the whole paste and is reset in finally, even when a rule
                // failure is shown.
                ProjectModelView.PasteCommandInProgress = true;
                // The assignment popup is closed before pasting, as in DeleteModuleFromEnclosure.
                this.ClosePopupView("AssignmentView");
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null)
                {
                    // Only device model views are pasted; any other clipboard object is ignored
                    // without a message.
                    DeviceModelViewBase assignmentRowDevice = (Singleton<Clipboard>.Instance.CurrentClipboardObject as DeviceModelViewBase);
                    if (assignmentRowDevice != null)
                    {
                        // Devices whose enclosure device type equals EnclosureSlot11 go to the
                        // shade paste; all others, including devices with no EnclosureDeviceInfo,
                        // go to the wired dimmer paste.
                        if (assignmentRowDevice.EnclosureDeviceInfo != null && assignmentRowDevice.EnclosureDeviceInfo.EnclosureDeviceType == (EnclosureDeviceType)EnclosureSlot11)
                        {
                            PasteQEDShadeDeviceAssignment(parameter);
                        }
                        else
                        {
                            PasteWiredDimmerDeviceAssignment(parameter);
                        }
                    }
                }
            }
            catch (PreValidationException pre)
            {
                MessageDialogService.ShowError(pre.Message);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
                // The completed event is published in finally, so listeners are told even when
                // nothing was pasted or an error was shown.
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.PasteEnclosureDeviceCompleted);
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }
        }
        #endregion Private Methods
    }
}
