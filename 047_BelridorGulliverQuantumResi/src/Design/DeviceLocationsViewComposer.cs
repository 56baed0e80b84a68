/*
 * Composes the device locations view with its view model and registers six pop-up views under
 * string names, so each can be opened by that name.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design.Devices.ZoneProperties;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Security.Policy;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class DeviceLocationsViewComposer : CompositeViewComposer<DeviceLocationsView>
    {
        public DeviceLocationsViewComposer(DeviceLocationsViewModel deviceLocationsViewModel)
            : base(deviceLocationsViewModel)
        {
            RegisterViewAsPopUp<AssignMoveLoadViewComposer>("AssignMoveLoadView");
            RegisterViewAsPopUp<DeviceLocationPropertiesViewComposer>("DeviceLocationPropertiesView");
            RegisterViewAsPopUp<PasteSpecialDeviceLocationViewComposer>("PasteSpecialDeviceLocationView");
            RegisterViewAsPopUp<AssignRemoteMaestroLoadViewComposer>("AssignRemoteMaestroLoadView");
            RegisterViewAsPopUp<AddSensorModeViewComposer>("AddSensorModeView");
            // Unlike the others, the zone properties pop-up is registered from a view model and
            // view pair rather than from a composer.
            RegisterViewAsPopUp<ZonePropertiesViewModel, ZonePropertiesView>("ZonePropertiesView");
        }
    }
}
