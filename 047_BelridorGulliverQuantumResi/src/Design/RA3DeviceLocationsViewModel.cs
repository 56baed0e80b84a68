/*
 * Narrows what the device-locations screen allows on this system. Unassigning a zone depends on
 * the selected control station device's type: hybrid keypads and wallbox power modules also need
 * an assigned, non-receptacle zone, while remote dimmers or switches are always allowed. Cut,
 * paste and paste special are always disabled, and zones may never exist without a device. When a
 * device's zone count is reduced, its trailing zone controls are unassigned rather than deleted.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Provides methods and properties to get/set functionality of a RA3DeviceLocations.
    /// </summary>
    public class RA3DeviceLocationsViewModel : HWQSDeviceLocationsViewModel
    {
        #region Protected Method

        /// <summary>
        /// RA3 specific: allows hybrid keypad, Dart hybrid keypad, wallbox power module and remote dimmer to unassign zone
        /// </summary>
        protected override bool CanExecuteUnassignZone(object parameter)
        {
            // Starts false, so a missing selection or a device type matching neither branch leaves
            // unassign disabled.
            bool canExecute = false;
            if (SelectedCSDModelView != null)
            {
                // The first three device types also need a selected zone control with an assigned
                // zone, and that control's parent must not be a
                // ReceptacleControlStationDeviceModelView. For example, a wallbox power module
                // whose selected control has no zone is refused, but a device matching
                // IsRemoteDimmerOrSwitch passes even with nothing selected.
                if ((SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsHybridSeeTouchKeypad()
                    || SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsDartHybridkeypad()
                    || SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsWallboxPowerModule())
                    && SelectedZoneControlUIPlaceHolder != null 
                    && SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null 
                    && SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != null 
                    && !(SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentModelView is ReceptacleControlStationDeviceModelView))
                        canExecute = true;
                else if (SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDimmerOrSwitch())
                    canExecute = true;
            }
            return canExecute;
        }

        /// <summary>
        /// Cut, zone paste and paste special are turned off for every device here, whatever the
        /// parameter or selection.
        /// </summary>
        protected override bool CanExecuteCut(object parameter)
        {
            return false;
        }

        protected override bool CanExecutePasteZone(object parameter)
        {
            return false;
        }

        protected override bool CanExecuteShowPasteSpecialDeviceLocationPopup(object sender)
        {
            return false;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns true if all conditions are met.
        /// </summary>
        public override bool CanZonesExistWithoutDeviceforUnassigningZone
        {
            get
            {
                bool canExecute = false;
                // Uses the same four device types as CanExecuteUnassignZone, but only checks the
                // type, not the selected zone control.
                if (SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsHybridSeeTouchKeypad()
                    || SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsDartHybridkeypad()
                    || SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsWallboxPowerModule()
                    || SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDimmerOrSwitch())
                    canExecute = true;
                return canExecute;
            }
        }

        public override bool CanZonesExistWithoutDevice
        {
            get
            {
                // Always false, so no zone on this screen is treated as able to exist without its
                // device.
                return false;
            }
        }

        #endregion

        #region Protected Method

        ///<summary>
        /// Removes the number of zone control UIs
        ///</summary>
        ///<param name="deviceModelViewBase">device modelview from which to pick the zone control UIs</param>
        ///<param name="zonesCount">zones in view now</param>
        ///<param name="zonesToReduce">zones to reduce</param>
        protected override bool AskForUnAssignDeleteZones(DeviceModelViewBase deviceModelViewBase, int zonesCount, int zonesToReduce)
        {
            // Walks backwards from the end of the collection. For example, zonesCount 5 and
            // zonesToReduce 2 visit indices 4 and 3, so only the trailing zone controls are
            // affected.
            for (int i = 0; i < zonesToReduce; i++)
            {
                //Unassingn the zone of that index in the device modelview. 
                ZoneControlUIModelView zoneControlUIModelView;
                zoneControlUIModelView = deviceModelViewBase.ZoneControlUIModelViewCollection[zonesCount - i - 1];
                // Controls with no assigned zone are skipped, and the method returns true whether
                // or not anything was unassigned.
                if (zoneControlUIModelView.AssignedZone != null)
                    zoneControlUIModelView.UnassignZone(true);
            }
            return true;
        }

        #endregion
    }
}
