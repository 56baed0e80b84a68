/*
 * Handles clipboard and ordering work for control stations and sensors in the selected area of the
 * device-locations page. Cut and copy put the selected item on the shared Clipboard singleton with
 * the current UIContext and add the DeviceLocations paste type to ClipboardContext. They then
 * refresh the paste commands and publish an ObjectSelectedEvent. MoveControlStation later reads
 * that clipboard object back as a device group and moves it inside SelectedArea, and
 * OnClipboardClear refreshes every clipboard-dependent command. Helpers compare and copy the first
 * available option between two control-station devices, push switch-leg zones to the end of the
 * zone list, and count an item's position by type.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// ViewModel for Device Locations page
    /// </summary>
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        #region private

        /// <summary>
        /// moves all associated zones to the end of zone list
        /// </summary>
        /// <param name="deviceModelView">device</param>
		/// <param name="zonesMovedCollection">list of Zones moved</param>
        private void MoveAssociatedZoneForControlStationDevice(ControlStationDeviceModelView deviceModelView,
            Collection<ZoneModelView> zonesMovedCollection)
        {
            //only for RadioRa3
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                // This only acts on RadioRa3 products. The zones come from this device's switch
                // legs, and legs with no associated zone are skipped. The caller's collection
                // receives the moved zones in switch-leg order.
                foreach (SwitchLegControllerModelView switchLegController in deviceModelView.SwitchLegControllerModelViewCollection)
                {
                    ZoneModelView zone = switchLegController.AssociatedZone;
                    if (zone != null)
                    {
                        // Each zone is sent to index Count - 1, the last position of the area's
                        // current zone list.
                        SelectedArea.MoveZone(SelectedArea.ZoneModelViewCollection.Count - 1, zone);
						zonesMovedCollection.Add(zone);
                    }
                }
            }
        }

        /// <summary>
        /// Check if targetCSD and sourceCSD available options different or not
        /// </summary>
        /// <param name="sourceCSD">Moving target CSD(Source CSD)</param>
        /// <param name="targetCSD">Replacing CSD(Target CSD)</param>
        /// <returns></returns>
        private bool AreTaregtAndSouceUsingDifferentAvailableOptions(ControlStationDeviceModelView sourceCSD, ControlStationDeviceModelView targetCSD)
        {
            // The count check short-circuits before any indexing, so index 0 is read only when
            // both collections hold the same nonzero number of options. Only the first entry is
            // compared. For example, source 1 and target 0 gives true, both 0 gives false, and
            // both 1 with equal model info gives false.
            if (targetCSD.AvailableOptionModelViewCollection.Count != sourceCSD.AvailableOptionModelViewCollection.Count ||
                    (targetCSD.AvailableOptionModelViewCollection.Count != 0 &&
                    targetCSD.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo !=
                    sourceCSD.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Update Available options and Plate types if there is any changes
        /// </summary>
        /// <param name="sourceCSD">Moving target(source CSD)</param>
        /// <param name="targetCSD">Replacing CSD(Target CSD)</param>
        private void UpdateAvailableOptions(ControlStationDeviceModelView sourceCSD, ControlStationDeviceModelView targetCSD)
        {
            // Remove available options from Source CSD
            if (targetCSD.AvailableOptionModelViewCollection.Count == 0)
            {
                // Reading source index 0 requires the source to have an option. This holds after
                // the difference check returned true with an empty target, because the counts must
                // then differ.
                sourceCSD.AvailableOptionModelViewCollection[0].Delete();
            }
            // Add available options from Target CSD to Source CSD
            else if (sourceCSD.AvailableOptionModelViewCollection.Count == 0)
            {
                // The source has no option but the target does, so a new back box is added
                // carrying the target's first model info.
                sourceCSD.AddNewBackBox(targetCSD.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo);
            }
            // Update Available options
            else
            {
                // Both sides have at least one option. Only the first entry's model info is
                // overwritten, and any further entries are left as they are.
                sourceCSD.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo = targetCSD.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo;
            }
        }

        /// <summary>
        /// To Get Device Location
        /// </summary>
        /// <param name="currentIndex">current index</param>
        /// <param name="type">type</param>
        /// <returns>Device Location</returns>
        private int GetDeviceLocation(int currentIndex, Type type)
        {
            // Starting at -1 makes the first match count as 0. The result is the zero-based rank
            // among items of the requested type, counted up to and including currentIndex, and it
            // is -1 if none match.
            int position = -1;
            // Types are matched by exact equality. Any type other than ControlStationModelView or
            // SensorBaseModelView never increments the position and returns -1.
            bool isControlStationModelView = type.Equals(typeof(ControlStationModelView));
            // The inclusive bound means currentIndex must be a valid index into
            // ControlStationSensorModelViewCollection. For example, with [station, sensor,
            // station] and index 2, a station query returns 1 and a sensor query returns 0.
            for (int i = 0; i <= currentIndex; i++)
            {
                DomainObjectModelViewBase model = SelectedArea.ControlStationSensorModelViewCollection[i];
                if (isControlStationModelView)
                {
                    if (model is ControlStationModelView)
                    {
                        position++;
                    }
                }
                else
                {
                    if (model is SensorBaseModelView &&
                        type.Equals(typeof(SensorBaseModelView)))
                    {
                        position++;
                    }
                }
            }

            return position;
        }

        /// <summary>
        /// To Move ControlStation
        /// </summary>
        /// <param name="beforeControlstation"></param>
        private void MoveControlStation(ControlStationModelView beforeControlstation)
        {
            // Target position for moving the device; defaulted to the last for the case of pasting, cut+paste, or dragging the node to the bottom of the grid view.
            int targetPosition = 0;

            // BeforeControlstation will be on non-null for cut+paste
            if (beforeControlstation != null)
            {
                // The moved group takes the index of the station it should land before.
                targetPosition = SelectedArea.ControlStationModelViewCollection.IndexOf(beforeControlstation);
            }
            else
            {
                // Count is one past the last index, so the group goes to the end.
                targetPosition = SelectedArea.ControlStationModelViewCollection.Count;
            }

            // The clipboard object is cast with as, so anything that is not a
            // DeviceGroupModelViewBase reaches MoveDeviceGroup as null.
            SelectedArea.MoveDeviceGroup(targetPosition, Singleton<Clipboard>.Instance.CurrentClipboardObject as DeviceGroupModelViewBase);
        }

        /// <summary>
        /// To check whether Selected DeviceModelView is valid or not
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool CanExecuteCutCopyDeviceLocation(object sender)
        {
            // Any selection enables cut and copy. The handlers filter by type, so an unsupported
            // selection leaves the command enabled but it does nothing.
            if (SelectedDeviceModelView != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cut DeviceLocation
        /// </summary>
        /// <param name="parameter"></param>
        private void CutDeviceLocation(object parameter)
        {
            if (SelectedDeviceModelView != null)
            {
                // Cut accepts any SensorBaseModelView, while copy lists SensorModelView and
                // SensorGroupModelView. Cut also leaves isForDeviceLocations and IsCut untouched.
                if (SelectedDeviceModelView is ControlStationModelView ||
                    SelectedDeviceModelView is SensorBaseModelView)
                {
                    Singleton<Clipboard>.Instance.SetData(SelectedDeviceModelView, UIContext);
                    ClipboardContext.Instance.Options.Add(DomainObjects.Preferences.PasteTypes.DeviceLocation, true);

                    // These paste commands depend on clipboard contents, so their CanExecute is
                    // re-queried now that data is present.
                    RaiseCanExecuteChanged(PasteDeviceOrEngravingCommand);
                    RaiseCanExecuteChanged(PasteDeviceLocationOrEngravingCommand);
                    RaiseCanExecuteChanged(ShowPasteSpecialDeviceLocationPopupCommand);

                    // Listeners receive the current edit options so their menus match the new
                    // clipboard state.
                    UIEventArgs uiEventArgs = new UIEventArgs(UIContext, GetEditOptions());
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                }
            }
        }

        /// <summary>
        /// Toggles the split zone configuration of the thermostat on the given control station,
        /// asking for confirmation first where the change affects existing settings
        /// </summary>
        /// <param name="parameter">control station</param>
        private void ToggleSplitZoneConfigurationSettings(object parameter)
        {
            // A parameter that is not a ControlStationModelView makes the method do nothing.
            ControlStationModelView selectedControlStation = parameter as ControlStationModelView;

            if (selectedControlStation is not null)
            {
                // Only the first Palladiom thermostat on the station is considered. Without one,
                // nothing happens.
                ControlStationDeviceModelView device = selectedControlStation.DeviceModelViewCollection.FirstOrDefault(device => device.IsHWQSPalladiomThermostat) as ControlStationDeviceModelView;

                if (device is not null)
                {
                    // The assignment popup is closed before any dialog or configuration change.
                    ClosePopupView("AssignmentView");

                    I18NStringKey message = null;
                    // Leaving split-zone mode warns only if a zone-control entry has an assigned
                    // zone or the Modbus link has assigned device nodes. Entering split-zone mode
                    // always warns with the revert message.
                    if (device.IsConfiguredForSplitZone)
                    {
                        if (device.ZoneControlUIModelViewCollection.Any(zcui => zcui.AssignedZone != null) || device.ModbusLinkNode.LinkAssignedTo.AssignedDeviceNodes.Count > 0)
                        {
                            message = Belridor.Gulliver.Infrastructure.I18N.StringKey.Device_SplitZoneAssignmentExists;
                        }
                    }
                    else
                    {
                        message = Belridor.Gulliver.Infrastructure.I18N.StringKey.Device_SplitZoneConfigurationRevert;
                    }

                    // A null message applies the change with no dialog. Otherwise the change is
                    // applied only when the user answers Yes.
                    if (message == null || MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(message), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                    {
                        device.AdjustThermostatForSplitZoneConfiguration();
                        this.RaiseCanExecuteCommandsForPalladiomThermostatController();
                    }

                    // This is raised whatever the outcome, so bindings re-read
                    // IsConfiguredForSplitZone even after a No leaves it unchanged.
                    device.OnPropertyChanged(nameof(device.IsConfiguredForSplitZone));
                }
            }
        }

        /// <summary>
        /// Copy DeviceLocation
        /// </summary>
        /// <param name="parameter"></param>
        private void CopyDeviceLocation(object parameter)
        {
            if (SelectedDeviceModelView != null)
            {
                if (SelectedDeviceModelView is ControlStationModelView ||
                    SelectedDeviceModelView is SensorModelView ||
                    SelectedDeviceModelView is SensorGroupModelView)
                {
                    // This flag is set only by copy, not by cut.
                    isForDeviceLocations = true;
                    Singleton<Clipboard>.Instance.SetData(SelectedDeviceModelView, UIContext);
                    ClipboardContext.Instance.Options.Add(DomainObjects.Preferences.PasteTypes.DeviceLocation, true);
                    // IsCut is cleared for this UIContext, marking the item as copied rather than
                    // cut.
                    SelectedDeviceModelView.IsCut[UIContext] = false;
                    RaiseCanExecuteChanged(PasteDeviceOrEngravingCommand);
                    RaiseCanExecuteChanged(PasteDeviceLocationOrEngravingCommand);
                    RaiseCanExecuteChanged(ShowPasteSpecialDeviceLocationPopupCommand);

                    UIEventArgs uiEventArgs = new UIEventArgs(UIContext, GetEditOptions());
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                }
            }
        }

        /// <summary>
        /// To Update CanExecute states of Clipboard operation depend commands
        /// </summary>
        /// <param name="parameter"></param>
        private void OnClipboardClear(object parameter)
        {
            // Clearing the clipboard can disable paste and change the other zone, sensor,
            // wireless-sensor and shade-group commands. All of these are re-queried here, with the
            // grouped helpers covering the rest.
            RaiseCanExecuteChanged(PasteDeviceLocationOrEngravingCommand);
            RaiseCanExecuteChanged(ShowPasteSpecialDeviceLocationPopupCommand);
            RaiseCanExecuteChanged(PasteDeviceOrEngravingCommand);
            RaiseCanExecuteChanged(PasteZoneCommand);
            RaiseCanExecuteChanged(UnassignZoneCommand);
            RaiseCanExecuteChanged(CutZoneCommand);
            RaiseCanExecuteChanged(OpenWhereProgrammedWindowCommand);

            UpdateCanExecuteSensorCommands();
            RaiseCanExecuteChanged(CutWirelessSensorCommand);
            RaiseCanExecuteChanged(UnassignWirelessSensorCommand);
            RaiseCanExecuteChanged(PasteWirelessSensorCommand);
            UpdateCanExecuteShadeGroupCommands();
        }
        #endregion
    }
}
