/*
 * Written here (not in the first commit), from its callers: the view model the floor plan composers register with the
 * "FirmwareUpgradeProgressView" popup. The device type selection screen publishes OpeningFirmwareUpgradeProgressDialog
 * in this popup's context with the devices to upgrade and the selection mode, just before it shows the dialog; this
 * view model takes both and upgrades the devices as the firmware upgrade dialog does (FirmwareUpgradeViewModel): on a
 * background thread, one link type at a time, through DomainModelView.UpdateQSDeviceFirmware, which picks the QS
 * updater for the link type. The updaters' progress and failure events come back on the dispatcher as the percentage
 * done and the lines of the progress list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
    public class FirmwareUpgradeProgressViewModel : ViewModelBase
    {
        public ObservableCollection<DeviceModelViewBase> DevicesForFirmwareUpgrade { get; } = new ObservableCollection<DeviceModelViewBase>();

        public LinkAndDeviceTypeSelectionMode SelectedLinkAndDeviceTypeMode { get; private set; }

        /// <summary>What the updaters reported, in order: each step of the run and each failure.</summary>
        public ObservableCollection<string> FirmwareUpgradeProgressMessages { get; } = new ObservableCollection<string>();

        public int PercentageDone { get; private set; }

        public bool IsFirmwareUpgradeInProgress { get; private set; }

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
            StartFirmwareUpgrade();
        }

        private void StartFirmwareUpgrade()
        {
            if (IsFirmwareUpgradeInProgress)
            {
                return;
            }
            var devicesByLinkType = DevicesForFirmwareUpgrade.Where(device => device.LinkToCommunicationsMasterDevice != null)
                .GroupBy(device => device.LinkToCommunicationsMasterDevice.LinkType).ToList();
            FirmwareUpgradeProgressMessages.Clear();
            PercentageDone = 0;
            SetFirmwareUpgradeInProgress(true);
            ThreadFactory.StartNew(delegate
            {
                foreach (var devices in devicesByLinkType)
                {
                    // As FirmwareUpgradeViewModel subscribes: an RF link's devices report through QSFirmwareUpdater, the
                    // others through the updater by device class; each run resets its updater, so the next link type
                    // subscribes to a fresh one.
                    IFirmwareUpdater updater = devices.Key.IsRFLink() ? QSFirmwareUpdater.Instance : QSFirmwareUpdaterByDeviceClass.Instance;
                    updater.FirmwareUpdateFailed += this.Updater_FirmwareUpdateFailed;
                    updater.OverallProgressUpdate += this.Updater_OverallProgressUpdate;
                    try
                    {
                        DomainModelView.UpdateQSDeviceFirmware(new ObservableCollection<DeviceModelViewBase>(devices), devices.Key);
                    }
                    catch (Exception exception)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() => FirmwareUpgradeProgressMessages.Add(exception.Message)));
                    }
                    finally
                    {
                        updater.FirmwareUpdateFailed -= this.Updater_FirmwareUpdateFailed;
                        updater.OverallProgressUpdate -= this.Updater_OverallProgressUpdate;
                    }
                }
                this.Dispatcher.BeginInvoke(new Action(() => SetFirmwareUpgradeInProgress(false)));
            }, "QSDeviceFirmwareUpgradeThread", true);
        }

        private void SetFirmwareUpgradeInProgress(bool inProgress)
        {
            IsFirmwareUpgradeInProgress = inProgress;
            RaisePropertyChangedEvent(nameof(IsFirmwareUpgradeInProgress));
            RaisePropertyChangedEvent(nameof(PercentageDone));
        }

        private void Updater_OverallProgressUpdate(object sender, FirmwareUpdateProcessProgressUpdateEventArgs eventArgs)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                PercentageDone = eventArgs.CurrentPercentage;
                RaisePropertyChangedEvent(nameof(PercentageDone));
                FirmwareUpgradeProgressMessages.Add(BelridorEnum.GetValueString(eventArgs.CurrentAction));
            }));
        }

        private void Updater_FirmwareUpdateFailed(object sender, FirmwareUpdateFailedEventArgs eventArgs)
        {
            this.Dispatcher.BeginInvoke(new Action(() => FirmwareUpgradeProgressMessages.Add(eventArgs.Reason)));
        }
    }
}
