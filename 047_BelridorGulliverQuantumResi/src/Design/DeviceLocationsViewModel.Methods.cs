/*
 * Handles the device-location screen's input: load selections and cancellations from the
 * assign/move popup, preference and style changes, and adding or moving keypads and sensors by
 * command or by drag and drop. The selection handlers only set or clear the selected zone, shade
 * group, sensor, sensor group or control-station device. Adding a device works out a sort order
 * within its own kind and an index in the area's combined control-station-and-sensor collection.
 * It then creates the object in SelectedArea and reorders. Moving a device between stations runs
 * with autosave held in a disable block, and when a business rule refuses the move, it restores
 * the model, metabox color and backbox option.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

using DragDropEventArgs = Belridor.Gulliver.UIFramework.WpfCore.Events.DragDropEventArgs;

namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.CoreInfrastructure.Utilities;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;

    /// <summary>
    /// Class that provides the methods for DeviceLocation View Model.
    /// </summary>
    public partial class DeviceLocationsViewModel
    {
        #region Methods

        #region UI Event Handlers

        /// <summary> Update SelectedDeviceToBeAssigned on Device Load Selection. </summary>
        /// <param name="args">Event argument that has Device data arguments.</param>
        private void OnLoadSelected(UIEventArgs args)
        {
            // Only the assign/move popup and the remote Maestro load contexts are handled; events
            // from any other UI context change nothing.
            if (args.UIContext == QuantumResiUIContext.AssignMoveLoadPopUp)
            {
                // The data is tested against each model-view type in turn, and only the first
                // match updates its selection; data of any other type is ignored. A sensor group
                // is written straight to the selectedSensorModelView field rather than through a
                // property.
                if (((UIEventArgs<object>)args).Data is ZoneModelView zoneModelView)
                {
                    SelectedZone = zoneModelView;
                }
                else if (((UIEventArgs<object>)args).Data is ShadeGroupModelView shadeGroupModelView)
                {
                    SelectedShadeGroupModelView = shadeGroupModelView;
                }
                else if (((UIEventArgs<object>)args).Data is SensorModelView sensorModelView)
                {
                    SelectedSensor = sensorModelView;
                }
                else if (((UIEventArgs<object>)args).Data is SensorGroupModelView sensorGroupModelView)
                {
                    selectedSensorModelView = sensorGroupModelView;
                }
                else if (((UIEventArgs<object>)args).Data is ControlStationDeviceModelView controlStationDeviceModelView)
                {
                    ControlStationDeviceToBeAssigned = controlStationDeviceModelView;
                }
            }
            else if (args.UIContext == QuantumResiUIContext.AssignRemoteMaestroLoad && ((UIEventArgs<object>)args).Data is ZoneModelView)
            {
                // Only zone data is forwarded in this context; any other data is ignored.
                OnRemoteMaestroZoneSelected(args);
            }
        }

        /// <summary>
        /// Assigns a zone picked for a remote Maestro load at once instead of leaving it selected.
        /// SelectedZone is set before AssignZone runs with SelectedZoneControlUIPlaceHolder and an
        /// unfiltered assignment. The finally block clears it again even when AssignZone throws, so
        /// the selection never outlives this call.
        /// </summary>
        private void OnRemoteMaestroZoneSelected(UIEventArgs uiEventArgs)
        {
            try
            {
                var data = ((UIEventArgs<object>)uiEventArgs).Data;
                // The cast holds for calls from OnLoadSelected, which forwards only ZoneModelView
                // data.
                SelectedZone = (ZoneModelView)data;
                AssignZone(SelectedZoneControlUIPlaceHolder, AssignmentType.UnFilteredAssignment);
            }
            finally
            {
                SelectedZone = null;
            }
        }

        /// <summary> Update SelectedDeviceToBeAssigned on Device Load Cancellation. </summary>
        /// <param name="args">Event argument that has Device data arguments.</param>
        private void OnLoadCancellation(UIEventArgs args)
        {
            // Cancellation mirrors selection: only the assign/move popup context is handled, and
            // data of an unlisted type is ignored.
            if (args.UIContext == QuantumResiUIContext.AssignMoveLoadPopUp)
            {
                object data = ((UIEventArgs<object>)args).Data;
                // Each case clears its matching selection only when the cancelled item is the one
                // currently selected, so cancelling something else leaves the current selection in
                // place.
                switch (data)
                {
                    case ControlStationDeviceModelView controlStationDeviceModelView:
                        OnControlStationDeviceCancellation(controlStationDeviceModelView);
                        break;
                    case ZoneModelView zoneModelView:
                        OnZoneCancellation(zoneModelView);
                        break;
                    case ShadeGroupModelView shadeGroup:
                        OnShadeGroupCancellation(shadeGroup);
                        break;
                    case SensorModelView sensor:
                        OnSensorCancellation(sensor);
                        break;
                    case SensorGroupModelView sensorGroup:
                        OnSensorGroupCancellation(sensorGroup);
                        break;
                }
            }
        }

        /// <summary>
        /// On zone cancellation.
        /// </summary>
        /// <param name="zone">The zone.</param>
        private void OnZoneCancellation(ZoneModelView zone)
        {
            // Compared with ==, so cancelling a zone that is not the current selection leaves
            // SelectedZone unchanged.
            if (SelectedZone == zone)
            {
                SelectedZone = null;
            }
        }

        /// <summary>
        /// Clears the selected shade group only when the cancelled group is the selected one; the
        /// sensor and sensor group handlers below follow the same rule.
        /// </summary>
        private void OnShadeGroupCancellation(ShadeGroupModelView shadeGroup)
        {
            if (SelectedShadeGroupModelView == shadeGroup)
            {
                SelectedShadeGroupModelView = null;
            }
        }

        private void OnSensorCancellation(SensorModelView sensor)
        {
            if (SelectedSensor == sensor)
            {
                SelectedSensor = null;
            }
        }

        private void OnSensorGroupCancellation(SensorGroupModelView sensorGroup)
        {
            // The sensor group selection lives in the selectedSensorModelView field, the same
            // field OnLoadSelected writes for sensor groups.
            if (selectedSensorModelView == sensorGroup)
            {
                selectedSensorModelView = null;
            }
        }

        #endregion UI Event Handlers

        #region UI Property Change Handlers

        /// <summary>Updates can execute state of the add commands.</summary>
        private void OnSelectedFaceplateStyle(object parameter) => RaiseCanExecuteChanged(AddNewDeviceCommand);

        /// <summary>
        /// Copies the auto-create-load-on-CCI setting from the preference manager model view into
        /// the "Design" designer preferences, then notifies bindings of IsAutoCreateLoadEnabled.
        /// The notification is raised even when the preference does not exist, in which case
        /// nothing is copied.
        /// </summary>
        private void OnAutoCreateLoadChanged(object parameter)
        {
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.AutoCreateLoadOnCCI))
            {
                // The stored value goes through Convert.ToInt32 with the invariant culture and is
                // cast to YesNo, so it must be numeric; a value of 1 becomes the YesNo member
                // whose value is 1, and a non-numeric string would make the conversion throw.
                var autocreateLoadEnable = PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.AutoCreateLoadOnCCI, PreferenceTypes.DesignerPreference);
                Singleton<PreferenceManager>.Instance.SetPreferenceValue("Design",
                    GetPreferenceNameForAutoCreateLoadEnabled(),
                    (PreferenceEnumerations.YesNo)Convert.ToInt32(autocreateLoadEnable, CultureInfo.InvariantCulture),
                    PreferenceTypes.DesignerPreference);
            }

            RaisePropertyChangedEvent(nameof(IsAutoCreateLoadEnabled));
        }

        /// <summary>
        /// Changing the custom keypad family group re-evaluates whether AddNewDeviceCommand can
        /// run.
        /// </summary>
        private void OnCustomKeypadFamilyGroupTypeChanged(UIEventArgs uiEventArgs) => RaiseCanExecuteChanged(AddNewDeviceCommand);

        /// <summary>
        /// Bindings of NumberOfSliders are refreshed whenever the properties dialog closes.
        /// </summary>
        private void OnPropertiesModalDialogClosed(UIEventArgs uiEventArgs) => RaisePropertyChangedEvent(nameof(NumberOfSliders));
        #endregion UI Property Change Handlers

        #region RDC Command Definitions

        /// <summary>
        /// Adds a sensor or a control station for SelectedModelInfo. It is either appended when the
        /// command runs, or placed at a drop target when AddOrMoveNewDeviceLocation passes
        /// DragDropEventArgs. Two positions are worked out: a sort order among devices of the same
        /// kind, and an index in the area's combined ControlStationSensorModelViewCollection.
        /// Sensor models with no ceiling or control-station device info take the sensor path and
        /// return. Models with control-station device info take the control-station path. Any other
        /// model only expands the list.
        /// </summary>
        private void AddNewDeviceLocation(object parameter)
        {
            // In an area excluded from Vue, adding a controllable device needs the user's
            // confirmation, and declining adds nothing.
            if (SelectedArea.IsAreaExcludedFromVue() && ExcludedAreaFromVueHelper.IsDeviceControllable(SelectedModelInfo))
            {
                bool deviceAddingConfirmation = ExcludedAreaFromVueHelper.GetUserResponse();
                if (!deviceAddingConfirmation)
                {
                    return;
                }
            }

            // && binds tighter than ||, so this is true when there is a first sensor, or when a
            // sensor group exists whose first member has sensor info. Member [0] is read whenever
            // SensorGroupInfo is set, so the group needs at least one member.
            if (SelectedModelInfo.FirstSensorInfo != null || SelectedModelInfo.SensorGroupInfo != null && SelectedModelInfo.SensorGroupInfo.SensorGroupMemberInfos[0].SensorInfo != null)
            {
                if (SelectedModelInfo.CeilingDeviceInfo == null && SelectedModelInfo.ControlStationDeviceInfo == null)
                {
                    ClosePopupView("AssignmentView");
                    // The defaults append at the end: the sort order is the number of sensors and
                    // the index is the size of the combined collection.
                    int customSortOrder = SelectedArea.SensorModelViewCollection.Count;
                    int index = SelectedArea.ControlStationSensorModelViewCollection.Count;
                    if (parameter is DragDropEventArgs)
                    {
                        var dragdropEventArgs = parameter as DragDropEventArgs;
                        var position = dragdropEventArgs.DragDropData.DropPosition as DomainObjectModelViewBase;
                        if (position != null)
                        {
                            // The index becomes the drop target's place in the combined
                            // collection. A sensor target gives its own Index as the sort order,
                            // while a control-station target gives GetDeviceLocation for the
                            // sensor type plus one.
                            index = SelectedArea.ControlStationSensorModelViewCollection.IndexOf(position);
                            if (position is SensorBaseModelView)
                            {
                                customSortOrder = position.Index;
                            }
                            else if (position is ControlStationModelView)
                            {
                                customSortOrder = GetDeviceLocation(index, typeof(SensorBaseModelView));
                                customSortOrder++;
                            }

                            // Worked example: dropping after a sensor whose Index is 2, at
                            // combined index 5, gives sort order 2 and index 6; dropping before it
                            // gives sort order 1 and index 5. Dropping before a target whose sort
                            // order is 0 takes the else branch, so the index is still incremented.
                            if (dragdropEventArgs.DragDropData.IsBeforeTargetPosition && customSortOrder > 0)
                            {
                                customSortOrder--;
                            }
                            else
                            {
                                index++;
                            }
                        }
                    }

                    // AddNewSensorDevice declares (index, customSortOrder), so its index parameter
                    // receives the sort order, which becomes the position given to
                    // AddNewSensorModelView. Its customSortOrder parameter receives the
                    // combined-collection index.
                    AddNewSensorDevice(customSortOrder, index);
                    IsExpanded = true;
                    return;
                }
            }

            // This path also runs for a sensor model that carries ceiling or control-station
            // device info, since the sensor path above skipped it.
            if (SelectedModelInfo.ControlStationDeviceInfo != null)
            {
                // The position rules match the sensor path with the kinds swapped. The default
                // sort order is the number of control stations, a control-station target supplies
                // its own Index, and a sensor target supplies GetDeviceLocation for the
                // control-station type plus one.
                int customSortOrder = SelectedArea.ControlStationModelViewCollection.Count;
                int index = SelectedArea.ControlStationSensorModelViewCollection.Count;
                if (parameter is DragDropEventArgs)
                {
                    var dragdropEventArgs = parameter as DragDropEventArgs;
                    var position = dragdropEventArgs.DragDropData.DropPosition as DomainObjectModelViewBase;
                    if (position != null)
                    {
                        index = SelectedArea.ControlStationSensorModelViewCollection.IndexOf(position);
                        if (position is ControlStationModelView)
                        {
                            customSortOrder = position.Index;
                        }
                        else if (position is SensorBaseModelView)
                        {
                            customSortOrder = GetDeviceLocation(index, typeof(ControlStationModelView));
                            customSortOrder++;
                        }

                        if (dragdropEventArgs.DragDropData.IsBeforeTargetPosition && customSortOrder > 0)
                        {
                            customSortOrder--;
                        }
                        else
                        {
                            index++;
                        }
                    }
                }

                ///QS1-14330: Number of controlstations getting created along with an unexpected location-only if we are iterating next processor in Quality unit
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                {
                    // With auto assignment, creation goes through AddDeviceToNextProcessor as a
                    // delegate, with its arguments in parameter order. In this mode
                    // AddNewControlStationAndControlStationDevice rethrows PreValidationException
                    // instead of showing it.
                    QuantumResiUtilities.AddDeviceToNextProcessor(new Func<int, int, ModelInfo, DomainObjectModelViewBase>(AddNewControlStationAndControlStationDevice), new object[] { customSortOrder, index, SelectedModelInfo });
                }
                else
                {
                    AddNewControlStationAndControlStationDevice(customSortOrder, index, SelectedModelInfo);
                }
            }

            IsExpanded = true;
        }
        #region Add Device Location Inner Methods

        /// <summary>
        /// Creates a sensor at the given position in SelectedArea, reorders the combined
        /// collection, then makes the sensor visible, expanded and selected in this UIContext. A
        /// PreValidationException from the area is shown as an error, and nothing else changes.
        /// Last, a BringNewItemIntoView message carrying the sensor's Index minus one is published
        /// on the event messenger.
        /// </summary>
        private void AddNewSensorDevice(int index, int customSortOrder)
        {
            SensorBaseModelView sensorBaseModelView = null;
            try
            {
                sensorBaseModelView = SelectedArea.AddNewSensorModelView(index, SelectedModelInfo);
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message, false);
                return;
            }

            // Runs only after creation succeeded, so the sort-order update never receives a null
            // model view.
            UpdateAreaDevicesCollectionSortOrder(sensorBaseModelView, customSortOrder);

            sensorBaseModelView.Mode = ModelViewModes.Visible;
            sensorBaseModelView.IsExpanded[UIContext] = true;
            sensorBaseModelView.IsSelected[UIContext] = true;
            UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.BringNewItemIntoView, sensorBaseModelView.Index - 1);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
        }

        /// <summary>
        /// Creates a control station with its first device and sets that device up. Its properties
        /// are updated from the station, IsAuto is copied from SelectedFamilyCategoryPlaceholder,
        /// default loads are assigned with 0 and SetPhaseControl, and zone command states are
        /// refreshed. Returns the new station, or null when a PreValidationException stops the
        /// work.
        /// </summary>
        private ControlStationModelView AddNewControlStationAndControlStationDevice(int index, int customSortOrder, ModelInfo selectedModelInfo)
        {
            ControlStationModelView controlStationModelView = null;
            try
            {
                // The AssignmentView popup is closed before creation, so it stays closed even when
                // creation then fails.
                ClosePopupView("AssignmentView");
                controlStationModelView = SelectedArea.AddNewControlStation(index, selectedModelInfo);
                // A station created with no devices skips device setup but is still positioned and
                // selected below.
                if (controlStationModelView.DeviceModelViewCollection.Count > 0)
                {
                    UpdateControlStationAndDeviceProperties(controlStationModelView, controlStationModelView.DeviceModelViewCollection[0]);
                    ((ControlStationDeviceModelView)controlStationModelView.DeviceModelViewCollection[0]).IsAuto = SelectedFamilyCategoryPlaceholder.IsAuto;
                    controlStationModelView.DeviceModelViewCollection[0].PropertiesModelView.AssignDefaultLoads(default(int), QuantumResiUtilities.SetPhaseControl);
                    RaiseCanExecuteZoneCommands();
                }
            }
            catch (PreValidationException ex)
            {
                // With auto assignment the exception is rethrown to the caller instead of shown,
                // so no dialog appears here.
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                {
                    throw;
                }
                MessageDialogService.ShowError(ex.Message, false);
                // CannotAddInactiveDevice is shown but execution continues. If the station was
                // already returned by AddNewControlStation before the exception, it is still
                // positioned and selected below; if AddNewControlStation itself threw, the
                // variable stays null and that block is skipped.
                if (ex.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.CannotAddInactiveDevice)
                {
                    return null;
                }
            }

            if (controlStationModelView is not null)
            {
                UpdateAreaDevicesCollectionSortOrder(controlStationModelView, customSortOrder);
                controlStationModelView.Mode = ModelViewModes.Visible;
                controlStationModelView.IsExpanded[UIContext] = true;
                controlStationModelView.IsSelected[UIContext] = true;
                SelectedDeviceModelView = controlStationModelView;
                UpdateVisibleColumnsDictionary(controlStationModelView);
            }

            return controlStationModelView;
        }

        /// <summary>
        /// Builds the next numbered name for a base name, leaving out sensorNameToUpdate so a
        /// device is not counted against itself. For each other station whose name starts with the
        /// base name (case-insensitive, current culture), the rest of its name is parsed as an
        /// unsigned number, and the largest is kept. Example: with "Keypad 004" and "Keypad 011"
        /// and numLength 3, the result is "Keypad 012", because uint.TryParse accepts the leading
        /// space. Remainders that are not numbers are skipped, and with no match the result is
        /// "Keypad 001".
        /// </summary>
        private string GetNameForDevice(ControlStationModelViewCollection controlStationModelViewCollection, string senseorBaseName, DomainObjectModelViewBase sensorNameToUpdate, int numLength = 3)
        {
            uint result = 0u;
            IEnumerable<DomainObjectModelViewBase> enumerable = (IEnumerable<DomainObjectModelViewBase>)controlStationModelViewCollection;
            List<DomainObjectModelViewBase> excludedModels = new List<DomainObjectModelViewBase> { sensorNameToUpdate };
            foreach (ControlStationModelView item in enumerable.Except(excludedModels))
            {
                if (item.Name.StartsWith(senseorBaseName, StringComparison.CurrentCultureIgnoreCase) && uint.TryParse(item.Name.Substring(senseorBaseName.Length), out var result2) && result2 > result)
                {
                    result = result2;
                }
            }

            result++;
            // The format string is numLength zeros, so numbers are zero-padded to that width and
            // wider numbers print in full; 1000 stays "1000".
            return senseorBaseName + " " + result.ToString(new string('0', numLength), I18NManager.CurrentCulture);
        }
        /// <summary>
        /// The color is applied only when it differs from the station's current color and the
        /// device's model lists it; otherwise the station keeps its color.
        /// </summary>
        private static void SetColorInfo(ControlStationDeviceModelView targetCSD, ColorInfo targetCSDColorInfo)
        {
            if (targetCSD.ControlStationModelView.ColorInfo != targetCSDColorInfo && targetCSD.ModelInfo.ColorInfoList.Contains(targetCSDColorInfo))
            {
                targetCSD.ControlStationModelView.ColorInfo = targetCSDColorInfo;
            }
        }

        #endregion Add Device Location Inner Methods

        /// <summary>
        /// Routes a drop. A model dragged from a family placeholder onto anything that is not a
        /// control-station device becomes a new device location, and every other drop goes to
        /// MoveControlStationDevice.
        /// </summary>
        private void AddOrMoveNewDeviceLocation(DragDropEventArgs dragdropEventArgs)
        {
            //If Dragged Item is DeviceBucketModelView,Return
            if (dragdropEventArgs.DragDropData.Data.GetType() == typeof(DeviceBucketModelView))
            {
                // The check is on the exact type, so subclasses of DeviceBucketModelView are not
                // stopped here.
                return;
            }
            //To ensure there is no empty space for drag drop we check if we are dragging model elements into control station
            var draggedDevice = dragdropEventArgs.DragDropData.DropPosition as ControlStationDeviceModelView;
            // A placeholder dropped onto an existing device is not added here. It goes to
            // MoveControlStationDevice, which creates a new station for it and moves that
            // station's device.
            if (dragdropEventArgs.DragDropData.DraggedItem is FamilyCategoryPlaceholderModelView && draggedDevice == null)
            {
                AddNewDeviceLocation(dragdropEventArgs);
            }
            else
            {
                MoveControlStationDevice(dragdropEventArgs);
            }
        }

        /// <summary>
        /// Moves a control-station device next to the device it was dropped on. sourceCS, taken
        /// from Data, is the station whose MoveDevice places the device. targetCSD is the dragged
        /// device, and targetCS is the station it leaves. When DraggedItem is a family placeholder,
        /// a new station is created first at sort order and index 0, and its first device is the
        /// one moved. Dropping a device onto a control station instead of a device moves that
        /// device's whole station.
        /// </summary>
        private void MoveControlStationDevice(DragDropEventArgs dragdropEventArgs)
        {
            var sourceCS = dragdropEventArgs.DragDropData.Data as ControlStationModelView;
            var targetCSD = dragdropEventArgs.DragDropData.DraggedItem as ControlStationDeviceModelView;
            ControlStationModelView targetCS;
            var isNewCS = false;
            if (targetCSD == null)
            {
                //Create a new cs when user drags an existing family category on to the next cs
                var model = dragdropEventArgs.DragDropData.DraggedItem as FamilyCategoryPlaceholderModelView;
                // The new station plays the role of targetCS, so it is deleted below once the move
                // leaves it empty.
                targetCS = AddNewControlStationAndControlStationDevice(0, 0, model.SelectedModelInfo);
                if (targetCS == null)
                {
                    return;
                }

                isNewCS = true;
                targetCSD = (ControlStationDeviceModelView)targetCS.DeviceModelViewCollection[0];
            }
            else
            {
                targetCS = targetCSD.ControlStationModelView;
            }

            var csd = dragdropEventArgs.DragDropData.DropPosition as ControlStationDeviceModelView;
            ModelInfo originalModelInfo = null;
            uint? optionId = null;
            // replacedModel starts as the moved device itself and changes only when a model
            // matching the faceplate style exists.
            ControlStationDeviceModelView replacedModel = targetCSD;
            // The metabox color is captured before anything changes so that a refused move can put
            // it back.
            ColorInfo originalMetaboxColor = targetCSD.ControlStationModelView.ColorInfo;

            // Slider devices are never moved by drag and drop.
            if (dragdropEventArgs.DragDropData.DraggedItem is SliderControlStationDeviceModelView)
            {
                return;
            }

            if (csd != null)
            {
                // Nothing happens when ConfirmToAddDevice declines.
                if (ConfirmToAddDevice(sourceCS, targetCSD.ModelInfo))
                {
                    // Autosave is held in DisableBlock for the whole move and any rollback; the
                    // block is disposed when the using scope is left, including on return or
                    // exception.
                    using (AutoSaveManager.Instance.DisableBlock())
                    {
                        // The drop target's gang position and its station's color are captured
                        // before the move changes the collection.
                        var movedDeviceIndex = csd.GangPosition;
                        var originalMetaBoxColor = (csd.ControlStationModelView).ColorInfo;
                        var originalFaceplateStyle = csd.PropertiesModelView.FaceplateStyle;
                        var restoreDeviceModel = false;

                        try
                        {
                            // The model lookups and the first available option id are taken before
                            // the device changes parent, so the catch below has the original
                            // values to restore.
                            var hasReplacedModel = FetchModelCorrespondingToFaceplateStyle(targetCSD.ControlStationDeviceInfo, sourceCS) != null;
                            originalModelInfo = GetModelForFaceplateAndOpeningType(targetCSD.ModelInfo, targetCSD.ControlStationModelView);
                            if (targetCSD.AvailableOptionModelViewCollection.Count > 0)
                            {
                                optionId = targetCSD.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo.Id;
                            }

                            RaiseControlStationDeviceParentChangingEvent();

                            // The model is changed between the changing and changed parent events.
                            // restoreDeviceModel records whether it changed, so a rollback
                            // restores the model only in that case.
                            restoreDeviceModel = ChangeModelForFaceplateAndOpeningTypeWhenCSDChangingParent(targetCSD, sourceCS);
                            RaiseControlStationDeviceParentChangedEvent();
                            sourceCS.MoveDevice(targetCSD, csd, dragdropEventArgs.DragDropData.IsBeforeTargetPosition);

                            // Worked example: dropping after the device at gang position 1 reads
                            // sourceCS device [2], and dropping before it reads [1]. That device
                            // then gets the drop station's original color, if its model offers
                            // that color.
                            if (hasReplacedModel)
                            {
                                if (!dragdropEventArgs.DragDropData.IsBeforeTargetPosition)
                                {
                                    movedDeviceIndex++;
                                }

                                replacedModel = (ControlStationDeviceModelView)sourceCS.DeviceModelViewCollection[movedDeviceIndex];
                                SetColorInfo(replacedModel, originalMetaBoxColor);
                            }

                            ControlStationDeviceModelView desDevice = sourceCS.DeviceModelViewCollection[0] as ControlStationDeviceModelView;
                            // For international keypads, the device's available options are
                            // aligned with the first device of sourceCS when the two differ.
                            if (replacedModel.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad() &&
                                AreTaregtAndSouceUsingDifferentAvailableOptions(replacedModel, desDevice))
                            {
                                UpdateAvailableOptions(replacedModel, desDevice);
                            }
                            RaiseCanExecuteChanged(PasteDeviceLocationOrEngravingCommand);
                        }
                        catch (PreValidationException ex)
                        {
                            // Only these rule failures trigger a rollback. The model is restored
                            // if it was changed, the model collection is refreshed, and the
                            // metabox color is put back. The saved backbox option is re-added
                            // unless the device class cannot take one, and
                            // EnableApplyBackboxToAllSeeTouches is then turned on. Every
                            // PreValidationException, listed or not, ends with the error dialog
                            // and no selection change.
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LoadCantBeInDifferentArea ||
                                ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CantMoveToFixtureArea ||
                                ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceCannotBeAdded ||
                                ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotAddThisDevice ||
                                ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotAddTheDoorStationHere ||
                                ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.FaceplateNotinChangingFaceplateStyle ||
                                ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotMoveToDifferentControlStation)
                            {
                                if (restoreDeviceModel && originalModelInfo != null)
                                {
                                    targetCSD.ChangeModelInfo(originalModelInfo);
                                }

                                if (targetCSD.PropertiesModelView != null)
                                {
                                    targetCSD.PropertiesModelView.UpdateModelCollection();
                                }

                                targetCSD.ControlStationModelView.ColorInfo = originalMetaboxColor;

                                if (optionId != null && CanAddAvailableOptionalModelInfo(targetCSD))
                                {
                                    targetCSD.AddNewBackBox(ModelInfoController.GetController().GetModelInfo((uint)optionId));
                                    ApplicationViewModel.Instance.EnableApplyBackboxToAllSeeTouches = true;
                                }
                            }

                            MessageDialogService.ShowError(ex.Message, false);
                            if (isNewCS)
                            {
                                targetCS.Delete();
                            }
                            return;
                        }

                        // Reached only after a successful move; the moved device is selected with
                        // its current model.
                        SetDeviceAsSelected(targetCSD, targetCSD.ModelInfo);

                        // The station the device came from is deleted when the move left it empty.
                        if (targetCS.DeviceModelViewCollection.Count == 0)
                        {
                            targetCS.Delete();
                        }
                    }
                }
                else if (isNewCS)
                {
                    targetCS.Delete();
                }
            }
            else if ((dragdropEventArgs.DragDropData.DraggedItem as ControlStationDeviceModelView) is not null and ControlStationDeviceModelView controlStation)
            {
                // Dropping a station device onto a control station moves the device's whole
                // station. indexOfSourceContainerInAreaModel holds the target station's place in
                // the combined collection. GetDeviceLocation turns it, for the control-station
                // type, into the position for MoveDeviceGroup, and the combined index is then used
                // to reorder the area collection.
                if (dragdropEventArgs.DragDropData.DropPosition as ControlStationModelView is not null and ControlStationModelView targetDevicePosition)
                {
                    var sourceControlStationContainer = controlStation.ControlStationModelView;
                    int indexOfSourceContainerInAreaModel = SelectedArea.ControlStationSensorModelViewCollection.IndexOf(targetDevicePosition);
                    int absoluteLocationIndexOfTargetCS = this.GetDeviceLocation(indexOfSourceContainerInAreaModel, typeof(ControlStationModelView));
                    this.SelectedArea.MoveDeviceGroup(absoluteLocationIndexOfTargetCS, sourceControlStationContainer);
                    UpdateAreaDevicesCollectionSortOrder(sourceControlStationContainer, indexOfSourceContainerInAreaModel);
                }
            }
        }

        /// <summary>
        /// The three wireless hybrid SeeTouch keypad classes return false, so no backbox is
        /// re-added to them on rollback; every other class returns true.
        /// </summary>
        private bool CanAddAvailableOptionalModelInfo(ControlStationDeviceModelView controlStationDevice)
        {
            bool result = true;
            switch (controlStationDevice.DeviceClassType)
            {
                case DeviceClass.QsWirelessHybridKeypadSeeTouch:
                case DeviceClass.QsWirelessHybridLargeKeypadSeeTouch:
                case DeviceClass.QsWirelessHybridSmallKeypadSeeTouch:
                    result = false;
                    break;
            }

            return result;
        }
        #endregion RDC Command Definitions
        #endregion Methods
    }
}
