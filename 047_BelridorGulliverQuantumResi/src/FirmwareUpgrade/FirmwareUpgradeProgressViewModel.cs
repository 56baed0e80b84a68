/*
 * Written here (not in the first commit), from its callers: the view model the floor plan composers
 * register with the "FirmwareUpgradeProgressView" popup. The device type selection screen publishes
 * OpeningFirmwareUpgradeProgressDialog in this popup's context with the devices to upgrade and the
 * selection mode, just before it shows the dialog; this view model takes both.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
    public class FirmwareUpgradeProgressViewModel : ViewModelBase
    {
        public ObservableCollection<DeviceModelViewBase> DevicesForFirmwareUpgrade { get; } = new ObservableCollection<DeviceModelViewBase>();

        public LinkAndDeviceTypeSelectionMode SelectedLinkAndDeviceTypeMode { get; private set; }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnOpeningFirmwareUpgradeProgressDialog, (UICommunicationType)QuantumResiUICommunicationType.OpeningFirmwareUpgradeProgressDialog, args => Equals(args.UIContext, QuantumResiUIContext.FirmwareUpgradeProgressView) && args.Data is object[] { Length: 2 }, true);
        }

        private void OnOpeningFirmwareUpgradeProgressDialog(UICommunicationEventArgs args)
        {
            var data = (object[])args.Data;
            DevicesForFirmwareUpgrade.Clear();
            foreach (DeviceModelViewBase device in (IEnumerable<DeviceModelViewBase>)data[0])
            {
                DevicesForFirmwareUpgrade.Add(device);
            }
            SelectedLinkAndDeviceTypeMode = (LinkAndDeviceTypeSelectionMode)data[1];
            RaisePropertyChangedEvent(nameof(SelectedLinkAndDeviceTypeMode));
        }
    }
}
