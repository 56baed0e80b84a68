/*
 * A screen model for placing control devices handles selection, drag-and-drop and clipboard
 * messages, and edits the zone ID and zone number of a device's assigned HVAC zone from data grid
 * cells. It also works out which kind of assignment the selected device supports, and tells the
 * assignment popup. ConfigureEventSubscriptions connects the handlers to the event messenger. The
 * zone editing path runs from a cell argument through ModifyPropertyOfHVACZone, which uses
 * FindIfInputNumberStringCorrect for numeric checks. The popup path passes through
 * RaiseEventToUpdateTargetAssignmentType, called by both OnBeforeViewAssignments and
 * UpdateTargetAssignmentType.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.CommonWpfControls;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using ZoneControlUIPlaceHolder = Belridor.Gulliver.ModelViews.ZoneControlUIPlaceHolder;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Configure Event Subscriptions
        /// <summary>
        /// Each handler is registered with a filter, so it runs only for messages from the matching
        /// context. Most filters compare against this screen's UIContext, and a few compare against
        /// the DefineControls context or the application context instead.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The base call comes first, so the subscriptions inherited from the base class stay
            // in place next to the ones added here.
            base.ConfigureEventSubscriptions();
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            // Deselection is handled only when the deselected object is a family category
            // placeholder in the DefineControls context; other deselections are ignored.
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnFamilyCategoryPlaceholderDeSelected, args => args.UIContext == QuantumResiUIContext.DefineControls && args.Data is FamilyCategoryPlaceholderModelView);
            // A drop is accepted only when the dragged data's runtime type is exactly this view
            // model's type or is a ControlStationModelView; a subclass of this view model fails
            // the exact type check.
            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(AddOrMoveNewDeviceLocation, DragDropCommunicationType.CSDDragDrop, args => args.DragDropData.Data.GetType() == GetType() || args.DragDropData.Data is ControlStationModelView);
            SubscribeToEvent<LoadSelectionEvent, UIEventArgs>(OnLoadSelected);
            SubscribeToEvent<LoadCancellationEvent, UIEventArgs>(OnLoadCancellation);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardClear, UICommunicationType.ClearClipboard, args => args.UIContext == UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnViewToggle,
                                                                  QuantumResiUICommunicationType.LineItemsViewExpanded,
                                                                  args => args.UIContext == UIContext);

            SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(OnDesignActionSelected, args => args.UIContext == UIContext.Design);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(PasteSpecialDeviceLocation,
                                                              QuantumResiUICommunicationType.PasteSpecialDeviceLocation, args => args.UIContext == UIContext);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(ClosePasteSpecialDeviceLocationPopup,
                                                              QuantumResiUICommunicationType.PasteSpecialPopupClosed, args => args.UIContext == UIContext);
            SubscribeToEvent<EscapeKeyPressedEvent, UICommunicationEventArgs>(OnEscapeKeyPressed, args => args.UIContext == UIContext.Application && args.UICommunicationType == QuantumResiUICommunicationType.EscapeKeyPress);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(CutDeviceOrDeviceLocation, QuantumResiUICommunicationType.CutObject, args => args.UIContext == UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(CopyDeviceOrDeviceLocation, QuantumResiUICommunicationType.CopyObject, args => args.UIContext == UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(PasteDeviceOrDeviceLocation, QuantumResiUICommunicationType.PasteObject, args => args.UIContext == UIContext);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(ShowPasteSpecialPopup, QuantumResiUICommunicationType.ShowPasteSpecialPopup, args => args.UIContext == UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(AddNewDeviceLocation,
                                                              QuantumResiUICommunicationType.AddNewDevice, args => args.UIContext == QuantumResiUIContext.DefineControls);
            // This subscription and the glass faceplate one below have no filter, so one handler
            // reacts to both kinds of faceplate change from any context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedFaceplateStyle,
                                                                  QuantumResiUICommunicationType.FaceplateStyleChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedFaceplateStyle,
                                                                 QuantumResiUICommunicationType.GlassFaceplateChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAutoCreateLoadChanged,
                                                                QuantumResiUICommunicationType.AutoCreateLoadChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(AssignSelecteditems,
                                                              QuantumResiUICommunicationType.AssignSelectedItems,
                                                              args => args.UIContext == QuantumResiUIContext.DefineControls);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshTargetAssignmentType,
                                                              QuantumResiUICommunicationType.RefreshTargetAssignmentTypeForDevice,
                                                              args => args.UIContext == QuantumResiUIContext.DefineControls);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCustomKeypadFamilyGroupTypeChanged,
                                                                QuantumResiUICommunicationType.CustomKeypadFamilyGroupTypeChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPropertiesModalDialogClosed, UICommunicationType.DevicePropertiesModalDialogClosed);
        }

        #endregion

        #region CSD Operations

        /// <summary>
        /// Expects a DataGridCellArgs; any other argument type makes the cast throw. The zone is
        /// always read from the first entry of the device's zone control collection. Nothing
        /// happens when the row is not a ControlStationDeviceModelView, when that zone is
        /// unassigned, or when the column has no identifier.
        /// </summary>
        private void HVACZonePropertyModified(object parameter)
        {
            DataGridCellArgs dataGridCellArgs = (DataGridCellArgs)parameter;
            ControlStationDeviceModelView deviceInstance = (dataGridCellArgs.DataContext as ControlStationDeviceModelView);

            ZoneModelView zoneModelView = null;
            if (deviceInstance != null)
            {
                zoneModelView = deviceInstance.ZoneControlUIModelViewCollection[0].AssignedZone;
            }

            if (zoneModelView != null && !string.IsNullOrEmpty(dataGridCellArgs.ColumnIdentifier))
            {
                ModifyPropertyOfHVACZone(dataGridCellArgs.ColumnIdentifier, dataGridCellArgs.NewValue, zoneModelView);
            }
        }

        /// <summary>
        /// The column identifier selects which zone property is set, and any identifier other than
        /// the two handled ones is ignored. A PreValidationException thrown by a property setter is
        /// shown to the user as an error dialog. Other exceptions are not caught here.
        /// </summary>
        private void ModifyPropertyOfHVACZone(string propertyPath, object newValue, ZoneModelView zoneModelView)
        {
            try
            {
                switch (propertyPath)
                {
                    case "UID":
                        // Empty text leaves the zone's UniqueID as it was.
                        if (string.IsNullOrEmpty(newValue.ToString()))
                        {
                        }
                        else
                        {
                            zoneModelView.UniqueID = newValue.ToString();
                        }
                        break;
                    case "ZoneNumber":
                        // Example: "12" parses to 12 and is stored. For "abc" or "-3", TryParse
                        // fails, an error is shown, uint.MaxValue comes back and nothing is
                        // stored. Typing "4294967295" also yields uint.MaxValue, so it is skipped
                        // too, but without a message.
                        if (FindIfInputNumberStringCorrect(newValue.ToString()) != uint.MaxValue)
                        {
                            zoneModelView.ZoneNumber = Convert.ToUInt32(newValue.ToString());
                        }
                        break;
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }
        /// <summary>
        /// Returns the parsed value, or uint.MaxValue after showing a localized error when the text
        /// is not an unsigned 32-bit integer. Callers treat uint.MaxValue as the rejected result.
        /// </summary>
        private uint FindIfInputNumberStringCorrect(string editingZoneNumber)
        {
            uint edittedZoneNumber;
            if (!uint.TryParse(editingZoneNumber, out edittedZoneNumber))
            {
                MessageDialogService.ShowError(
                    languageManager.GetString(I18NStringKey.QuantumResiDesignEditWories_PartCounterInputWorngInput));
                edittedZoneNumber = uint.MaxValue;
            }
            return edittedZoneNumber;
        }

        #endregion

        /// <summary>
        /// The options are built up as flags. Cut and Copy need both a selected area and a selected
        /// device. Paste needs either paste command to be executable, and PasteSpecial needs its
        /// popup command. Example: with an area and a device selected but nothing to paste, the
        /// result is Cut | Copy.
        /// </summary>
        protected override EditOption GetEditOptions()
        {
            EditOption editOption = EditOption.None;
            if (selectedArea != null && SelectedDeviceModelView != null)
            {
                editOption = EditOption.Cut | EditOption.Copy;
            }
            if (PasteDeviceLocationOrEngravingCommand.CanExecute(null) ||
                PasteDeviceOrEngravingCommand.CanExecute(null))
            {
                editOption = editOption | EditOption.Paste;
            }
            if (ShowPasteSpecialDeviceLocationPopupCommand.CanExecute(null))
            {
                editOption = editOption | EditOption.PasteSpecial;
            }

            return editOption;
        }

        protected override void OnBeforeViewAssignments(object args)
        {
            // Any argument that is not a CompositeCollection, including null, resets the popup to
            // None.
            var compositCollection = args as CompositeCollection;
            if (compositCollection != null)
            {
                // Only the first element decides the selection: a button group, or an outdoor
                // photocell sensor. Either one fires a filter change for DefineControls before it
                // becomes the selected item.
                var buttonGroupModelView = compositCollection[0] as ButtonGroupModelView;
                if (buttonGroupModelView != null)
                {
                    FireFilterChangedEvent(buttonGroupModelView, QuantumResiUIContext.DefineControls);
                    SelectedButtonGroup = buttonGroupModelView;
                }
                else if (compositCollection[0] is SensorModelView sensorModelView && sensorModelView.IsOutdoorPhotoCellSensor)
                {
                    FireFilterChangedEvent(sensorModelView, QuantumResiUIContext.DefineControls);
                    SelectedSensor = sensorModelView;
                }

                // The assignment type is taken from the first AssignmentTypeEnum in the
                // collection. If there is none, FirstOrDefault gives the enum's default value.
                RaiseEventToUpdateTargetAssignmentType(compositCollection.OfType<AssignmentTypeEnum>().FirstOrDefault());
            }
            else
            {
                RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.None);
            }
        }

        /// <summary>
        /// Publishes the chosen type to the assignment popup in this screen's UIContext. It is the
        /// only way this class passes a target assignment type to the popup.
        /// </summary>
        private void RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum assignmentTypeEnum)
        {
            var updateAssignmentPopupArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.UpdateAssignmentPopupTargetAssignmentType, assignmentTypeEnum);
            EventMessenger.PublishUICommunicationEvent(updateAssignmentPopupArgs);
        }

        /// <summary>
        /// The checks run in a fixed order and the first matching branch decides the type. For a
        /// control station, the selected accessor is checked before the device class and the
        /// input/output option. An outdoor photocell sensor always maps to ButtonAction, and any
        /// other selection, including none, maps to None.
        /// </summary>
        private void UpdateTargetAssignmentType()
        {
            if (SelectedDeviceModelView is ControlStationModelView csdModelView)
            {
                if (csdModelView.SelectedAccessor is BallastInputAccessor)
                {
                    // A ballast input accessor always wins, whatever devices the station holds.
                    RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.DimmingInterfaceContro);
                    return;
                }
                else if (csdModelView.SelectedAccessor is PalladiomModbusAccessor)
                {
                    RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.DigitalValue);
                    return;
                }
                else if (csdModelView.DeviceModelViewCollection.Count > 0 &&
                    (int)csdModelView.DeviceModelViewCollection[0].DeviceClassType == 33685761 &&
                    SelectedZoneControlUIPlaceHolder != null && SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null &&
                    SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedSwitchLegControllerModelView != null &&
                    !SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedSwitchLegControllerModelView.SwitchLegControllerInfo.IsTriacSwitchLegController &&
                    !SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.IsRemoteZone)
                {
                    // This type is chosen only when the first device has this class code and the
                    // selected zone placeholder has a controller assigned, and only when that
                    // controller is not a triac switch leg controller and the zone is not remote.
                    RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.PowerCutOffControl);
                    return;
                }
                else if (csdModelView.DeviceModelViewCollection.Count > 0 &&
                    (int)csdModelView.DeviceModelViewCollection[0].DeviceClassType == 184877313)
                {
                    RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.RemotePowerControl);
                    return;
                }
                else if (csdModelView.SelectedAccessor is WiredInputSensorAccessor && csdModelView.DeviceModelViewCollection.Count > 0
                    && csdModelView.DeviceModelViewCollection[0].ControlStationDeviceInfo != null
                    && csdModelView.DeviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QsMainRepeaterDinMounted)
                {
                    // This branch applies only to a DIN-mounted QS main repeater with a wired
                    // input sensor accessor.
                    var accessor = csdModelView.SelectedAccessor as WiredInputSensorAccessor;
                    if(accessor.WiredInputSensorConnectionCollection.Count > 0)
                    {
                        // Any connection with the DryContact flag publishes DryContact. The method
                        // keeps going after that, so a station that also has a BelridorDigitalData
                        // connection publishes BelridorDigitalData second.
                        if (accessor.WiredInputSensorConnectionCollection.Any(coll => (coll.Value.SensorTypes & SensorTypes.DryContact) > 0))
                        {
                            RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.DryContact);
                        }
                        if (accessor.WiredInputSensorConnectionCollection.Any(coll => (coll.Value.SensorTypes & SensorTypes.BelridorDigitalData) > 0))
                        {
                            RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.BelridorDigitalData);
                            return;
                        }
                    }
                    // When there are no connections, or no connection has either flag, this branch
                    // returns without publishing anything, and the popup keeps its previous type.
                    return;
                }
                else
                {
                    // ButtonAction needs two things: the Function option or a device group
                    // function accessor, and at least one button group. Example: the Function
                    // option with zero button groups falls through to None.
                    if (csdModelView.SelectedInputOutputOption == InputOutputOptionType.Function
                        || csdModelView.SelectedAccessor is DeviceGroupFunctionAccessor)
                    {
                        if (csdModelView.AllButtonGroupCollection.Count > 0)
                        {
                            RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.ButtonAction);
                            return;
                        }
                    }
                    RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.None);
                    return;
                }
            }
            else if (SelectedDeviceModelView is SensorModelView sensorModelView && sensorModelView.IsOutdoorPhotoCellSensor)
            {
                RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.ButtonAction);
                return;
            }

            // This is reached when the selection is neither a control station nor an outdoor
            // photocell sensor, or when nothing is selected.
            RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.None);
        }


    }
}
