/*
 * Groups the devices of one device class and hardware revision that are to receive firmware by the
 * link each device uses to reach its communications master, and estimates how long the update will
 * take. The constructor takes the file count from the first device, builds the link map and
 * computes the estimate. Adding or removing a device keeps the collection and the map in step. The
 * estimate is the largest per-link time, in seconds and in whole minutes.
 * UpdateFirmwareUpdateProgress counts link completions to step down the number of files left to
 * send.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Defines the <see cref="DeviceFirmwareUpdateTypeModelView" />
    /// </summary>
    /// <seealso cref="Belridor.Gulliver.ModelViews.ModelViewBase" />
    public class DeviceFirmwareUpdateTypeModelView : ModelViewBase
    {
        /// <summary>
        /// Defines the isReadyForFirmwareUpgrade
        /// </summary>
        private bool isReadyForFirmwareUpgrade;

        /// <summary>
        /// Defines the ESTIMATED_TIME_FOR_POINT_TO_POINT_UPDATE_MIN
        /// </summary>
        private const int ESTIMATED_TIME_FOR_POINT_TO_POINT_UPDATE_MIN = 40;

        /// <summary>
        /// Number of seconds in a minute
        /// </summary>
        private const int NoOfSecondsInAMinute = 60;

        /// <summary>
        /// Defines the firmwareUpgradeStatus
        /// </summary>
        private FirmwareUpgradeStatus firmwareUpgradeStatus;

        /// <summary>
        /// Gets the ApproximateTimeToUpdateDeviceType
        /// </summary>
        public int ApproximateTimeToUpdateDeviceType { get; private set; }

        /// <summary>
        /// Gets the Maximum Time to update this device type in seconds
        /// </summary>
        public int ApproximateTimeToUpdateDeviceTypeInSec { get; private set; }
        /// <summary>
        /// Gets the DeviceClassType
        /// </summary>
        public DeviceClass DeviceClassType { get; private set; }

        /// <summary>
        /// Gets the DeviceClassType Display Name
        /// </summary>
        public string DeviceClassTypeDisplayValue
        {
            get
            {
                string retVal = string.Empty;
                // This one class uses a dedicated localized string; every other class uses its
                // I18NInformationAttribute value string.
                if (DeviceClassType == DeviceClass.SerenaEyeHorizontalShadeControl)
                    retVal = VisualIdManager.GetManager().GetString(I18NStringKey.GULLIVER_2017_PRODUCT_SERENA_HORIZONTAL_SHADE_CONTROL);
                else
                    retVal = BelridorEnum.GetValueString(DeviceClassType, typeof(I18NInformationAttribute));

                return retVal;
            }
        }

        /// <summary>
        /// Gets the HardwareRevision
        /// </summary>
        public byte HardwareRevision { get; private set; }

        /// <summary>
        /// Gets the Description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// total number of device files that need to be sent to device
        /// </summary>
        public int NumberOfTotalDeviceFilesToSend { get; set; }

        /// <summary>
        /// Current number of device files left to be sent
        /// </summary>
        public int NumberOfDeviceFilesLeftToSend { get; set; }

        /// <summary>
        /// Maps LinkModelView to the number of devices of the device type we are trying to update 
        /// </summary>
        public Dictionary<LinkModelView, int> NumberOfDevicesToUpdateMap { get; set; }

        /// <summary>
        /// The number of individual device firmware updates that are in progress
        /// </summary>
        public int NumberOfProcessorDeviceFirmwareUpdatesCompleted { get; set; }

        /// <summary>
        /// Gets the DevicesToUpdateCollection
        /// </summary>
        public ObservableCollection<DeviceModelViewBase> DevicesToUpdateCollection { get; private set; }

        /// <summary>
        /// DevicesToUpdate grouped by LinkModelView
        /// </summary>
        public Dictionary<LinkModelView, List<DeviceModelViewBase>> DevicesToUpdateMap { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsReadyForFirmwareUpgrade
        /// </summary>
        public bool IsReadyForFirmwareUpgrade
        {
            get { return isReadyForFirmwareUpgrade; }
            set
            {
                if (isReadyForFirmwareUpgrade != value)
                {
                    isReadyForFirmwareUpgrade = value;
                    OnPropertyChanged("IsReadyForFirmwareUpgrade");
                }
            }
        }

        /// <summary>
        /// Gets or sets the FirmwareUpgradeStatus
        /// </summary>
        public FirmwareUpgradeStatus FirmwareUpgradeStatus
        {
            get
            {
                return firmwareUpgradeStatus;
            }
            set
            {
                if (firmwareUpgradeStatus != value)
                {
                    firmwareUpgradeStatus = value;
                    OnPropertyChanged("FirmwareUpgradeStatus");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceFirmwareUpdateTypeModelView"/> class.
        /// </summary>
        /// <param name="deviceClassType">The deviceClassType<see cref="DeviceClass"/></param>
        /// <param name="hardwareRevision">The hardwareRevision<see cref="byte"/></param>
        /// <param name="devicesToUpdateCollection">The devicesToUpdateCollection<see cref="ObservableCollection{ModelViewBase}"/></param>
        public DeviceFirmwareUpdateTypeModelView(DeviceClass deviceClassType, byte hardwareRevision, ObservableCollection<DeviceModelViewBase> devicesToUpdateCollection)
        {
            this.DeviceClassType = deviceClassType;
            this.HardwareRevision = hardwareRevision;
            this.IsReadyForFirmwareUpgrade = false;
            this.firmwareUpgradeStatus = FirmwareUpgradeStatus.UpgradeNotStarted;
            this.DevicesToUpdateCollection = devicesToUpdateCollection;
            // The collection must not be empty, because the file count is read from the first
            // device and used as the total for the whole type.
            this.NumberOfTotalDeviceFilesToSend = DevicesToUpdateCollection[0].AvailableQSDeviceFirmwareInfo.Count;
            // Both maps must exist before BuildDevicesToUpdateMap fills them.
            NumberOfDevicesToUpdateMap = new Dictionary<LinkModelView, int>();
            DevicesToUpdateMap = new Dictionary<LinkModelView, List<DeviceModelViewBase>>();
            BuildDevicesToUpdateMap();
        }

        /// <summary>
        /// Builds the map of Link and its corresponding Devices for firmware upgrade
        /// </summary>
        private void BuildDevicesToUpdateMap()
        {
            // Each AddEntry call also recalculates, so the estimate is recomputed after every
            // device and once more after the loop.
            foreach (DeviceModelViewBase deviceModelView in DevicesToUpdateCollection)
            {
                AddEntryToDevicesToUpdateMap(deviceModelView);
            }
            CalculateApproximateTimeToUpdateDeviceType();
        }

        /// <summary>
        /// Add Entry to the DevicesToUpdateMap
        /// </summary>
        /// <param name="deviceModelView"></param>
        private void AddEntryToDevicesToUpdateMap(DeviceModelViewBase deviceModelView)
        {
            List<DeviceModelViewBase> deviceModelViews;

            // Devices whose LinkModelView is equal as a dictionary key share one list. A null link
            // cannot serve as a Dictionary key, so ContainsKey would throw.
            LinkModelView linkModelView = deviceModelView.LinkToCommunicationsMasterDevice;

            if (DevicesToUpdateMap.ContainsKey(linkModelView))
            {
                deviceModelViews = DevicesToUpdateMap[linkModelView];
                deviceModelViews.Add(deviceModelView);
            }
            else
            {
                deviceModelViews = new List<DeviceModelViewBase>();
                deviceModelViews.Add(deviceModelView);
                DevicesToUpdateMap.Add(linkModelView, deviceModelViews);
            }
            CalculateApproximateTimeToUpdateDeviceType();
        }

        /// <summary>
        /// Remove Entry from DevicesToUpdateCollection
        /// </summary>
        /// <param name="deviceModelView"></param>
        private void RemoveEntryFromDevicesToUpdateMap(DeviceModelViewBase deviceModelView)
        {
            LinkModelView linkModelView = deviceModelView.LinkToCommunicationsMasterDevice;

            // A device whose link is not in the map is ignored. The estimate is recalculated after
            // each removal, and a link is dropped once its list becomes empty.
            if (DevicesToUpdateMap.ContainsKey(linkModelView))
            {
                List<DeviceModelViewBase> deviceModelViewList = DevicesToUpdateMap[linkModelView];
                deviceModelViewList.Remove(deviceModelView);

                if (deviceModelViewList.Count == 0)
                {
                    DevicesToUpdateMap.Remove(linkModelView);
                }
                CalculateApproximateTimeToUpdateDeviceType();
            }
        }

        /// <summary>
        /// Calculates the Approximate Time to update this device type
        /// </summary>
        private void CalculateApproximateTimeToUpdateDeviceType()
        {
            ApproximateTimeToUpdateDeviceTypeInSec = 0;
            ApproximateTimeToUpdateDeviceType = 0;
            foreach (List<DeviceModelViewBase> deviceModelViews in DevicesToUpdateMap.Values)
            {
                // The first device on each link stands for all of them; its link type and firmware
                // list decide which formula applies.
                DeviceModelViewBase deviceModelView = deviceModelViews[0];
                int tempTimeToUpdateInSec = 0;
                int tempTimeToUpdateInMin = 0;
                if (deviceModelView.LinkNodeResponsibleForLinkAssignment.LinkType.IsQSOrMyRoomPlusQSLink() ||
                        deviceModelView.LinkNodeResponsibleForLinkAssignment.LinkType == LinkType.Dali)
                {
                    foreach (DeviceFirmwareInfo deviceFirmwareInfo in deviceModelView.AvailableQSDeviceFirmwareInfo)
                    {
                        if (deviceFirmwareInfo != null)
                        {
                            // For each file, the base time plus a per-device delta multiplied by
                            // the number of devices on the link. Example: two files with base 100
                            // s and delta 10 s on a link of 3 devices give (100 + 30) * 2 = 260 s.
                            tempTimeToUpdateInSec = tempTimeToUpdateInSec + (int)(deviceFirmwareInfo.DeviceOSInformation.TimeRequiredToUpdateFirmware + (deviceFirmwareInfo.DeviceOSInformation.DeltaTimeForFirmwareUpdate * deviceModelViews.Count));
                        }
                    }
                    // Integer division drops the leftover seconds, so 260 s becomes 4 minutes and
                    // 119 s becomes 1.
                    tempTimeToUpdateInMin = tempTimeToUpdateInSec / NoOfSecondsInAMinute;
                }
                else
                {
                    // A lone device gets 40 minutes per file, so 2 files give 80 minutes, or 4800
                    // s. With several devices, the first device's own
                    // ApproximateTimeToUpdateDeviceType is used instead.
                    if (deviceModelViews.Count == 1)
                    {
                        tempTimeToUpdateInMin = ESTIMATED_TIME_FOR_POINT_TO_POINT_UPDATE_MIN * deviceModelView.AvailableQSDeviceFirmwareInfo.Count;
                    }
                    else
                    {
                        tempTimeToUpdateInMin = deviceModelView.ApproximateTimeToUpdateDeviceType;
                    }
                    tempTimeToUpdateInSec = tempTimeToUpdateInMin * NoOfSecondsInAMinute;
                }
                // get the max value of time needed to update devices with associated link
                if (tempTimeToUpdateInSec > ApproximateTimeToUpdateDeviceTypeInSec)
                {
                    ApproximateTimeToUpdateDeviceTypeInSec = tempTimeToUpdateInSec;
                }

                if (tempTimeToUpdateInMin > ApproximateTimeToUpdateDeviceType)
                {
                    ApproximateTimeToUpdateDeviceType = tempTimeToUpdateInMin;
                }
            }
            // Only the minutes property is announced; the seconds value is read without a
            // notification.
            OnPropertyChanged("ApproximateTimeToUpdateDeviceType");
        }

        /// <summary>
        /// Add Device to ToUpdate Device Collection
        /// </summary>
        /// <param name="deviceModelView"></param>
        public void AddDeviceToDevicesToUpdateCollection(DeviceModelViewBase deviceModelView)
        {
            // The collection and the map are updated together, so adding through the collection
            // alone would leave the link map and the estimate out of step.
            this.DevicesToUpdateCollection.Add(deviceModelView);
            AddEntryToDevicesToUpdateMap(deviceModelView);
        }

        /// <summary>
        /// Remove Device to ToUpdate Device Collection
        /// </summary>
        /// <param name="deviceModelView"></param>
        public void RemoveDeviceFromDevicesToUpdateCollection(DeviceModelViewBase deviceModelView)
        {
            // Removal also updates the link map, dropping the link once its last device is gone.
            this.DevicesToUpdateCollection.Remove(deviceModelView);
            RemoveEntryFromDevicesToUpdateMap(deviceModelView);
        }

        /// <summary>
        /// Marks the Device as up-to date if its update is already in progress
        /// </summary>
        public void UpdateFirmwareUpdateProgress()
        {
            // Each call counts one completion. Example: with 3 links in the map, the third call
            // moves the files left to send from 2 to 1 and resets the counter to 0.
            this.NumberOfProcessorDeviceFirmwareUpdatesCompleted = this.NumberOfProcessorDeviceFirmwareUpdatesCompleted + 1;

            //Decrement NumberOfDeviceFilesLeftToSend if the NumberOfProcessorDeviceFirmwareUpdatesCompleted is equal to the number of todevice files that are to be updated
            //NumberOfDeviceFilesLeftToSend property is being used to update the Progress bar corresponding to each DeviceFirmwareUpdateType in the UpgradeToolView
            if (this.NumberOfProcessorDeviceFirmwareUpdatesCompleted == DevicesToUpdateMap.Count)
            {
                // The count of files left never goes below zero, even if further completions
                // arrive.
                if(this.NumberOfDeviceFilesLeftToSend > 0)
                this.NumberOfDeviceFilesLeftToSend =  this.NumberOfDeviceFilesLeftToSend - 1;
                this.NumberOfProcessorDeviceFirmwareUpdatesCompleted = 0;
            }
        }
    }
}
