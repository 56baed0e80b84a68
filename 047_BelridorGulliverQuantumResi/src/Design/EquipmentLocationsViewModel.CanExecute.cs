/*
 * Written here (not in the first commit): the can-execute checks that the first commit's RelayCommand_Init (EquipmentLocationsViewModel.RelayCommands.cs)
 * names for 29 of the equipment screen's commands and that no file holds. Each is written from its name and the
 * handler it guards: it holds where the handler has something to act on (its parameter of the kind it takes, or the
 * pending object or selection it reads), and "assign or unassign" where one of the two is possible.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel
    {
        /// <summary>
        /// True when a sensor is pending assignment; otherwise the result comes from the unassign
        /// check for the same parameter.
        /// </summary>
        private bool CanAssignOrUnAssign(object parameter) => SensorToBeAssigned != null || CanExecuteUnAssignSensor(parameter);

        /// <summary>
        /// Any non-null parameter enables the command, whatever its type.
        /// </summary>
        private bool CanUpdateSelectedZone(object parameter) => parameter != null;

        /// <summary>
        /// The parameter is ignored; only a selected enclosure is required.
        /// </summary>
        private bool CanUpdateSelectedSensorConnectionForQSM(object parameter) => SelectedEnclosureModelView != null;

        /// <summary>
        /// The null-conditional gives false when no enclosure is selected; otherwise the selected
        /// option must be an HVACTempSensorAccessor of one of the two listed types.
        /// </summary>
        private bool CanUpdateSelectedDeviceSensorAssociationForRFTempSensors(object parameter) =>
            SelectedEnclosureModelView?.SelectedInputOutputOption is HVACTempSensorAccessor accessor
            && (accessor.Type == InputOutputOptionType.HVACSeeTempSensorsInput || accessor.Type == InputOutputOptionType.HVACControllerTempSensors);

        /// <summary>
        /// Needs an association row whose AssociatedSensor is set, so a row with no sensor gives
        /// false.
        /// </summary>
        private bool CanUpdateTemperatureAveragingContextMenu(object parameter) => parameter is DeviceSensorAssociationModelView { AssociatedSensor: not null };

        private bool CanUpdateSelectedDeviceSensorAssociation(object parameter) => SelectedEnclosureModelView != null;

        private bool CanUpdateSelectedSensorConnection(object parameter) => SelectedEnclosureModelView != null;

        /// <summary>
        /// Needs a List&lt;object&gt; with exactly three items; a list of two or four items, or any
        /// other type, gives false.
        /// </summary>
        private bool CanInterfaceUpdated(object parameters) => parameters is List<object> { Count: 3 };

        /// <summary>
        /// The parameter is ignored; the command is enabled only while the available components
        /// popup is open.
        /// </summary>
        private bool CanCloseAvailableComponentsPopupExecute(object parameter) => IsAvailableComponentsPopupOpen;

        private bool CanShowAssignedToPopupExecute(EnclosureModelView enclosure) => enclosure != null;

        private bool CanUpdateAssignedToPopupValueExecute(EnclosureModelView enclosure) => enclosure != null;

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true when a pending zone has a shade load
        /// type, or else when the given output can be unassigned.
        /// </summary>
        private bool CanAssignOrUnAssignShade(PowerSupplyOutputModelView powerSupplyOutput) =>
            zoneToBeAssigned != null && zoneToBeAssigned.LoadType.IsShadeLoadType() || CanExecuteUnAssignShade(powerSupplyOutput);

        /// <summary>
        /// Null is accepted as well as an output model view, so a cleared selection is allowed.
        /// </summary>
        private bool CanUpdateSelectedShade(object parameter) => parameter == null || parameter is PowerSupplyOutputModelView;

        /// <summary>
        /// The argument is dereferenced, so a null argument throws instead of giving false.
        /// </summary>
        private bool CanUpdateOutputGrid(DataGridCellArgs outputGridModifiedArgs) => outputGridModifiedArgs.DataContext != null;

        /// <summary>
        /// Null or any object that is not a switch leg controller passes; a controller passes only
        /// when its Block ancestor equals the selected enclosure.
        /// </summary>
        private bool CanUpdateSelectedSwitchLegControllerForCoolMaster(object parameter) =>
            parameter is not SwitchLegControllerModelView switchLegController || switchLegController.GetAncestorObject(ObjectType.Block) == SelectedEnclosureModelView;

        private bool CanAssignSeeTempKeypadSensor(object parameter) => ControlStationDeviceToBeAssigned != null;

        private bool CanAddSlabAndRemoteTemperatureSensor(object parameter) => parameter is QSTemperatureSensorConnectionModelView;

        /// <summary>
        /// Null gives false through the null-conditional, as does a parent that is not a
        /// third-party device.
        /// </summary>
        private bool CanAddRemoteTempSensor(QSTemperatureSensorConnectionModelView sensorConnection) => sensorConnection?.ParentModelView is ThirdPartyDeviceModelView;

        /// <summary>
        /// Only the first enclosure assignment is read, and a null at any step of the chain gives
        /// false.
        /// </summary>
        private bool CanSetFanTypeHVACZone(object parameter) =>
            SelectedEnclosureModelView?.EnclosureAssignmentCollection.FirstOrDefault()?.Assignment?.AssociatedZone?.AssignedFixtureModelView != null;

        /// <summary>
        /// Needs DataGridCellArgs with a non-empty column identifier.
        /// </summary>
        private bool CanThirdPartyDeviceModified(object parameter) => parameter is DataGridCellArgs args && !string.IsNullOrEmpty(args.ColumnIdentifier);

        private bool ViewEditIntegrationCommandSetsCommandCanExecute(object parameter) => parameter is ConfigureIntegrationTab;

        private bool ShowMoreLessModulesCommandCanExecute(object parameter) => SelectedEnclosureModelView != null;

        /// <summary>
        /// Needs a FanCoilUnitControllerType value while the selected device is a third-party
        /// device that is not deleted.
        /// </summary>
        private bool OnFanCoilUnitControllerChangedCanExecute(object newValue) =>
            newValue is FanCoilUnitControllerType && SelectedEnclosureDeviceModelView is ThirdPartyDeviceModelView { IsDeleted: false };

        /// <summary>
        /// Enabled by a pending sensor or sensor group, or else by the connection's unassign check.
        /// </summary>
        private bool CanAssignOrUnAssignWirelessSensor(DomainObjectModelViewBase connection) =>
            SensorToBeAssigned != null || SensorGroupWithSecondarySensorToBeAssigned != null || CanExecuteUassignWirelessSensor(connection);

        /// <summary>
        /// Only the last switch leg controller of the selected device decides the result.
        /// </summary>
        private bool CanAddPhantomHVACZone(object parameter) =>
            SelectedEnclosureDeviceModelView?.SwitchLegControllerModelViewCollection.LastOrDefault()?.AssociatedZone?.AssignedFixtureModelView != null;

        /// <summary>
        /// The row must be a switch leg controller with an associated zone, and the edited column
        /// must be named.
        /// </summary>
        private bool HvacZonePropertyModifiedCanExecute(object parameter) =>
            parameter is DataGridCellArgs { DataContext: ModelViews.SwitchLegControllerModelView { AssociatedZone: not null } } args && !string.IsNullOrEmpty(args.ColumnIdentifier);

        private bool AddLegacyPanelInterfaceCommandCanExecute(object parameter) => parameter is EnclosureModelView;

        /// <summary>
        /// Allowed only while no switch leg controller is selected and the enclosure's selected
        /// accessor is a switch leg controller accessor.
        /// </summary>
        private bool CanExecuteLoadCustomizeSwitchlegControllerGrid(object parameter) =>
            SelectedSwitchLegController == null && SelectedEnclosureModelView?.SelectedAccessor is EnclosureSwitchLegControllerAccessor;

        /// <summary>
        /// Any non-null argument enables the command, which matches the null check in
        /// EditBaudRateSettingView.
        /// </summary>
        private bool CanOpenBaudRateSettingView(object args) => args != null;
    }
}
