/*
 * Builds the report record for one powered device on a floor: ids, names and paths from the device
 * and its parent, the page number inherited from the floor's page, a device type picked from the
 * model info, and, for Ethernet-connected processors or control stations, the switch port they are
 * assigned to.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportDataGenerator
{
    /// <summary>
    /// Generator for PoEConnectedItemData
    /// </summary>
    public class PoEConnectedDeviceDataGenerator
    {

        #region Public Methods

        /// <summary>
        /// The parent floor must already belong to a page, because the page number is read through
        /// parent.ParentPage; the device must have a parent, since its id, name and path are
        /// copied.
        /// </summary>
        public static IPoEPowerDrawingDeviceData GenerateDeviceData(IPoEFloorData parent, DomainDeviceBase device)
        {
            PoEPowerDrawingDeviceData item = new PoEPowerDrawingDeviceData(parent);
            item.Id = device.Id;
            item.ModelNumber = device.BelridorModelNumber;
            item.FullPath = DOPathSplitter.GetFullPathWithoutRootArea(device, true);
            item.Name = device.Name;
            item.ParentId = device.BelridorParent.Id;
            item.ParentName = device.BelridorParent.Name;
            // The parent is cast to ProjectDomainObjectBase for the path lookup, so a parent of
            // another type throws an InvalidCastException here.
            item.ParentFullPath = DOPathSplitter.GetFullPathWithoutRootArea((ProjectDomainObjectBase)device.BelridorParent, true);
            item.PageNumber = parent.ParentPage.PageNumber;
                
            // The checks run in order and the first match wins: an enclosure device is classified
            // by the helper before the touch-screen keypad and LTE modem checks are reached. A
            // device that matches none keeps whatever DeviceType the data object starts with.
            if (device.ModelInfo.EnclosureDeviceInfo != null)
            {
                item.DeviceType = PoEReportDataHelper.GetPoEDeviceType(device as EnclosureDevice);
            }
            else if (device.ModelInfo.IsScarletMacawTouchScreenKeypad())
            {
                item.DeviceType = PoEDeviceType.ScarletMacawTouchScreenKeypad;
            }
            else if (device.ModelInfo.EnclosureInfo != null && device.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.LTEModem)
            {
                item.DeviceType = PoEDeviceType.LTEModem;
            }

            // Port assignment is filled only for Ethernet-connected devices that are a Processor
            // or a ControlStationDevice; any other Ethernet device leaves PoEPortAssignTo unset.
            if(device.IsConnectedOnEthernetConnection)
            {
                if (device is Processor)
                {
                    Processor proc = device as Processor;
                    item.PoEPortAssignTo = PoEConnectedItemDataGenerator.GenerateConnectedItemAssignToData(proc.PoEPortAssignedTo, proc.Id);
                }
                else if (device is ControlStationDevice)
                {
                    ControlStationDevice switchDevice = device as ControlStationDevice;
                    item.PoEPortAssignTo = PoEConnectedItemDataGenerator.GenerateConnectedItemAssignToData(switchDevice.PoEPortAssignedTo, switchDevice.Id);
                }
            }
            return item;
        }
        #endregion
    }
}
