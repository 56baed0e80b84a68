/*
 * Provides the shared machinery for splitting a grid of one-line items into pages, while
 * subclasses do the actual splitting in BreakPages. A subclass sets grid and PageSizeType, then
 * asks GetNumberOfColumnsRequiredForGridIndex how many columns an item's link groups need. It uses
 * ShouldDeviceBePlacedOnLastColumn to keep devices that need room for sensors off a column's last
 * row, wraps each item with GetDecoratorForOneLineItem, and opens pages through CreateNewPage,
 * which records them in pageList. DecoratePageReferencesOnReport should run only after every page
 * exists, because it hands the whole pageList to each decorator that shows references.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public abstract class PageBreaker : IGridPageBreaker
    {
        /// <summary>
        /// GetNumberOfColumnsRequiredForGridIndex reads this field, so a subclass must assign it
        /// before calling that method.
        /// </summary>
        protected IGrid grid;

        /// <summary>
        /// Holds the decorators that may show references to other pages. It must be non-null when
        /// DecoratePageReferencesOnReport runs, because that method iterates it directly.
        /// </summary>
        protected IList<OneLineItemDecorator> deviceDecoratorsForPageReferences;
        /// <summary>
        /// This method will always return the last page since it is the only one that has
        /// an index to the other pages
        /// </summary>
        public abstract IList<IPage> BreakPages(IGrid gridOfContents, int previousPageCount, int totalPageCount, bool isPartOfReportPackage);

        /// <summary>
        /// Holds every page made by CreateNewPage, in the order the pages were created.
        /// </summary>
        protected List<IPage> pageList = new List<IPage>();

        protected void DecoratePageReferencesOnReport()
        {
            // Only zones, processors and the two driver emergency interface types receive page
            // references. Every other decorator in the list is passed over without change.
            foreach (var deviceItem in deviceDecoratorsForPageReferences)
            {
                switch (deviceItem.OneLineItemType)
                {
                    case OneLineItemType.Zone:
                    case OneLineItemType.Processor:
                    case OneLineItemType.ESN_NONE_DRIVER_EMERGENCY_INTERFACE:
                    case OneLineItemType.ESN_DRIVER_EMERGENCY_INTERFACE:
                        // Receives the complete page list and the page size, so every page must
                        // already have been created when this runs.
                        deviceItem.AddAllDevicePageReferences(pageList, PageSizeType);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// This value goes to every new Page and every decorator, so it must be set before any page
        /// or decorator is created.
        /// </summary>
        public PageSizeType PageSizeType { get; protected set; }

        /// <summary>
        /// Returns true only for a SENSOR item flagged IsEcoWallControlIRSensor or IsPicoWallMount,
        /// and only when the parent of its control station holds more than one control station
        /// device. For example, a parent with two devices gives true and a parent with one gives
        /// false. The out sensor holds the cast item for any SENSOR item, even when the result is
        /// false, and is null for every other type.
        /// </summary>
        protected bool IsEcoWallControlIRSensorAttachedToMultigangControlStation(IOneLineItem oneLineItem, out IOneLineSensor sensor)
        {
            sensor = null;
            if (oneLineItem.OneLineItemType == OneLineItemType.Sensor)
            {
                sensor = oneLineItem as IOneLineSensor;
                if (sensor.IsEcoWallControlIRSensor || sensor.IsPicoWallMount)
                {
                    // Walks from the sensor to its control station and then to that station's
                    // parent. Both must be present for this test to run.
                    if (sensor.OneLineControlStationDevice.Parent.ControlStationDevices.Count > 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The caller supplies the page number, and nothing here derives it from pageList. Keeping
        /// the numbering consistent with the list order is therefore up to the caller.
        /// </summary>
        protected IPage CreateNewPage(int pageNumber)
        {
            var newPage = new Page(PageSizeType,pageNumber);
            pageList.Add(newPage);
            return newPage;
        }

        /// <summary>
        /// For cases that this device has any sensors connected to it it should not be on the last row of a column to insure
        /// enough room for the sensor to have room to link to
        /// </summary>
        protected bool ShouldDeviceBePlacedOnLastColumn(IOneLineItem deviceOneLineItem)
        {
            // Placement on the last row is allowed by default. The cast uses as, so an item that
            // is not a OneLineDevice skips the switch and returns true, and so do device types not
            // listed below.
            var shouldDeviceBePlacedOnLastColumn = true;
            var oneLineDevice = deviceOneLineItem as OneLineDevice;
            if (null != oneLineDevice)
            {
                switch (oneLineDevice.OneLineItemType)
                {
                    case OneLineItemType.HOMEWORKS_QSM:
                    case OneLineItemType.STANDALONE_POWER_SUPPLY:
                    case OneLineItemType.StandalonePowerPack:
                    case OneLineItemType.REMOTE_50_VOLT_DC_REPEATER:
                    case OneLineItemType.LOAD_UNIT:
                    case OneLineItemType.LCC_CLASS_2_POWER_SUPPLY:
                    case OneLineItemType.BELRIDOR_LINK_POWER_SUPPLY:
                    case OneLineItemType.LCS_CLASS_A_POWER_SUPPLY:
                    case OneLineItemType.ROUTER:
                    case OneLineItemType.STAND_ALONE_SUPPLY_MODULE:
                    case OneLineItemType.STANDALONE_POWER_PACK_SUPPLY:
                    case OneLineItemType.WP_REMOTE_UNIT:
                        // These supply-type devices are cast to IOneLineStandalonePowerPack and
                        // are kept off the last row only when they have at least one sensor.
                        if(((IOneLineStandalonePowerPack)deviceOneLineItem).Sensors.Count > 0)
                        {
                            shouldDeviceBePlacedOnLastColumn = false;
                        }
                        break;
                    case OneLineItemType.DIMMER:
                    case OneLineItemType.Switch:
                    case OneLineItemType.MONITORED_INPUT:
                    case OneLineItemType.MONITOR_INPUT_CLOSURE:
                    case OneLineItemType.ECO_SYSTEM:
                    case OneLineItemType.Processor:
                        // These types are always kept off the last row, whether or not they have
                        // sensors.
                        shouldDeviceBePlacedOnLastColumn = false;
                        break;
                    case OneLineItemType.ControlStation:
                        // A control station is kept off the last row when any of its dimmer or
                        // switch devices has at least one sensor.
                        if((deviceOneLineItem as IOneLineControlStation).ControlStationDevices.Where(csd => csd.IsDimmerOrSwitch() && csd.Sensors.Count > 0).Count() > 0)
                        {
                            shouldDeviceBePlacedOnLastColumn = false;
                        }
                        break;
                    case OneLineItemType.QS_SWITCH_MODULE:
                        var asQSM = (IOneLineQSM)oneLineDevice;
                        // Sensors holds lists, and the first entry of each list decides whether
                        // that list counts as wired or wireless, so every list must have at least
                        // one entry. Because && binds tighter than ||, the test means that both
                        // wired and wireless lists are present, or that there are seven or more
                        // wireless lists. For example, one wired and one wireless list give false,
                        // six wireless lists alone give true, and seven wireless lists alone give
                        // false.
                        if (asQSM.Sensors.Where(list => !list[0].IsWireLess).Count() > 0
                            && asQSM.Sensors.Where(list => list[0].IsWireLess).Count() > 0
                            || asQSM.Sensors.Where(list => list[0].IsWireLess).Count() >= 7)
                        {
                            shouldDeviceBePlacedOnLastColumn = false;
                        }
                        break;
                }
            }
            return shouldDeviceBePlacedOnLastColumn;
        }

        protected ConcurrentDictionary<uint, OneLineItemDecorator> reuseableItemDecoratorsCache = new ConcurrentDictionary<uint, OneLineItemDecorator>();
        /// <summary>
        /// May need to create other decorators
        /// </summary>
        protected PhysicalPositionAwareDecorator GetDecoratorForOneLineItem(IOneLineItem oneLineItem)
        {
            PhysicalPositionAwareDecorator newDevice = null;
            switch (oneLineItem.OneLineItemType)
            {
                case OneLineItemType.ProgrammingJack:
                    newDevice = new ProgrammingJackDecorator(oneLineItem, this.PageSizeType);
                    break;
                case OneLineItemType.ZONE_INPUT_POWER:
                    newDevice = new ZoneInputPowerFeedDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.DIMMER:
                case OneLineItemType.Switch:
                case OneLineItemType.QS_SWITCH_MODULE:
                case OneLineItemType.MONITORED_INPUT:
                case OneLineItemType.HIGH_VOLTAGE_INPUT:
                case OneLineItemType.INVERTED_HIGH_VOLTAGE_INPUT:
                case OneLineItemType.PICO_INPUT_CARD:
                case OneLineItemType.WALLPOD:
                case OneLineItemType.QS_RELAY:
                case OneLineItemType.PANEL_POWER_SUPPLY:
                case OneLineItemType.MONITOR_INPUT_CLOSURE:
                case OneLineItemType.PHOTOCELL:
                case OneLineItemType.ECO_SYSTEM:
                case OneLineItemType.DMX_DEVICE_DECODER:
                case OneLineItemType.WINDOW_SWITCH:
                case OneLineItemType.TWO_POLE:
                case OneLineItemType.THREE_POLE:
                case OneLineItemType.FOUR_POLE:
                    newDevice = new DeviceDecorator(oneLineItem, this.PageSizeType);
                    break;

                case OneLineItemType.PANELBOARD:
                case OneLineItemType.TWO_POLE_PANELBOARD:
                case OneLineItemType.TWO_POLE_TOP_FED_PANELBOARD:
                case OneLineItemType.LCC_PANEL:
                case OneLineItemType.ServicePanel:
                    newDevice = new PanelDecorator(oneLineItem, this.PageSizeType);
                    break;

                case OneLineItemType.ControlStation:
                    newDevice = new ControlStationDecorator(oneLineItem, this.PageSizeType);
                    break;

                case OneLineItemType.HighVoltagePowerInput:
                    newDevice = new HighVoltagePowerInputDecorator(oneLineItem, this.PageSizeType);
                    break;

                case OneLineItemType.Shade:
                    newDevice = new ShadeDecorator(oneLineItem, this.PageSizeType);
                    break;

                case OneLineItemType.Zone:
                case OneLineItemType.ZONE_ALL_UNSWITCHED:
                case OneLineItemType.ZONE_ALL_UNSWITCHED_OBTAINING_POWER_FROM_EM:
                case OneLineItemType.ZONE_POWERED_FROM_EM:
                    newDevice = new ZoneDecorator(oneLineItem, this.PageSizeType);
                    break;

                case OneLineItemType.SwitchLeg:
                    newDevice = new SwitchLegDecorator(oneLineItem, this.PageSizeType);
                    break;

                case OneLineItemType.Sensor:
                    newDevice = new SensorDecorator(oneLineItem, this.PageSizeType);
                    break;

                case OneLineItemType.STANDARD_POWER_BOOSTER:
                    newDevice = new PowerBoosterDecorator(oneLineItem, this.PageSizeType);
                    break;

                case OneLineItemType.BallastInterface:
                    newDevice = new BallastInterfaceDecorator(oneLineItem, this.PageSizeType);
                    break;

                // All these power-supplying types share one decorator. Most of them also appear in
                // the sensor check in ShouldDeviceBePlacedOnLastColumn, which decides their row
                // placement.
                case OneLineItemType.LOAD_UNIT:
                case OneLineItemType.STANDALONE_POWER_SUPPLY:
                case OneLineItemType.CCX_PRIMARY_BOARD:
                case OneLineItemType.CCX_SECONDARY_BOARD:
                case OneLineItemType.LCC_CLASS_2_POWER_SUPPLY:
                case OneLineItemType.BELRIDOR_LINK_POWER_SUPPLY:
                case OneLineItemType.LCS_CLASS_A_POWER_SUPPLY:
                case OneLineItemType.ROUTER:
                case OneLineItemType.STAND_ALONE_SUPPLY_MODULE:
                case OneLineItemType.STANDALONE_POWER_PACK_SUPPLY:
                case OneLineItemType.StandalonePowerPack:
                case OneLineItemType.HOMEWORKS_QSM:
                case OneLineItemType.REMOTE_50_VOLT_DC_REPEATER:
                case OneLineItemType.WP_REMOTE_UNIT:

                    newDevice = new PowerSupplyingDeviceDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.StairwellFixture:
                    newDevice = new StairwellFixtureDeviceDecorator(oneLineItem, PageSizeType);
                    break;

                case OneLineItemType.ESNSetupKit:
                    newDevice = new ESNSetupKitDecorator(oneLineItem, PageSizeType);
                    break;

                case OneLineItemType.SERVICE_PARTITION:
                case OneLineItemType.Fixture:
                    // Service partitions and fixtures get the plain base decorator, with no
                    // type-specific subclass.
                    newDevice = new PhysicalPositionAwareDecorator(oneLineItem, PageSizeType);
                    break;

                case OneLineItemType.TTap:
                    newDevice = new TTapDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.AvailableOptions:
                    newDevice = new AvailableOptionsDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.Processor:
                    newDevice = new OneLineItemDecorators.ProcessorDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.EmergencyLightingInterface:
                case OneLineItemType.ESN_NONE_BALLAST_EMERGENCY_INTERFACE:
                case OneLineItemType.EMERGENCY_LIGHTING_INTERFACE_ECO:
                case OneLineItemType.ESN_BALLAST_EMERGENCY_INTERFACE:
                case OneLineItemType.ESN_NONE_DRIVER_EMERGENCY_INTERFACE:
                case OneLineItemType.ESN_DRIVER_EMERGENCY_INTERFACE:
                    // All six emergency interface types share this decorator, yet
                    // DecoratePageReferencesOnReport adds page references only to the two driver
                    // types.
                    newDevice = new EmergencyLightingInterfaceDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.GulliverNetwork:
                case OneLineItemType.EthernetDevice:
                    newDevice = new GulliverNetworkDecorator(oneLineItem, PageSizeType);
                    break;

                case OneLineItemType.COMPUTER_SYSTEM:
                case OneLineItemType.BMS_BACHNET:
                case OneLineItemType.BMS_INTERLACE:
                case OneLineItemType.BMS_LON:
                case OneLineItemType.BMS_MODBUS:
                case OneLineItemType.BMS_RIOY_INTERLACE:
                case OneLineItemType.OMNI_INTERFACE_DEVICE:
                case OneLineItemType.VOICE:
                case OneLineItemType.VIDEO:
                case OneLineItemType.CONTROL_VIDEO:
                case OneLineItemType.DMX:
                case OneLineItemType.EMG_LIGHTING_CONTROL_DEVICE:
                case OneLineItemType.EMERGENCY_LIGHTING_CONTROL_DEVICE:
                    newDevice = new ComputerSystemDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.DeviceReference:
                    newDevice = new DeviceReferenceDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.REMOTE_DWELLING_UNIT:
                case OneLineItemType.REMOTE_PREMISE_UNIT:
                case OneLineItemType.REMOTE_GUESTROOM_UNIT:
                case OneLineItemType.REMOTE_ECO_DIMMER:
                case OneLineItemType.REMOTE_ECO_SWITCH:
                    newDevice = new CompanionDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.INFORMATION_ITEM:
                case OneLineItemType.SYSTEM_LEVEL_INFO:
                case OneLineItemType.CUSTOM_CONNECTOR_CABLE:
                case OneLineItemType.INFO_ITEM_ECOSYSTEM:
                case OneLineItemType.INFO_ITEM_UNKNOWN_DEVICE:
                case OneLineItemType.LCS_CLASS_A_LOW_VOLTAGE_DEVICE:
                case OneLineItemType.LCS_LOW_VOLTAGE_DEVICE:
                case OneLineItemType.OVERSIZED_SCENE_BRIDGE:
                case OneLineItemType.WP_KEYPAD:
                case OneLineItemType.WH_KEYPAD_DEVICE:
                    newDevice = new Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators.InformationItemDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.Reference:
                    newDevice = new ReferenceDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.ETHERNET_DEVICE_WITH_POE_AND_PORT:
                    newDevice = new EthernetDeviceDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.ECO_VISUAL_DEVICE:
                    newDevice = new ELCDDecorator(oneLineItem, PageSizeType);
                    break;
                case OneLineItemType.CCX:
                    newDevice = new CCXConnectableDecorator(oneLineItem, PageSizeType);
                    break;
            }
            return newDevice;
        }

        /// <summary>
        /// The act of getting more columns as described from this method is never frequent
        /// that it should warrant a cache
        /// </summary>
        protected virtual int GetNumberOfColumnsRequiredForGridIndex(int gridColumnIndex)
        {
            // Only groups of type LINK_GROUP that contain this grid column index are counted.
            // Other group types never widen the span.
            var groupsLinkedToTheColumnIndex = grid.ColumnGroups.Where(group => group.GroupType == GroupType.LINK_GROUP
                                                                                && group.AssociatedGroupItems.Contains(gridColumnIndex));
            var numberOfColumnsRequiredForGridIndex = 1; //It will already have 1 associated column
            // Each group that contains the index adds the number of its items that come after this
            // index in the group's own order. For group items [4, 5, 6, 7] and index 5, IndexOf
            // gives 1 and Count minus 1 gives 3, so 2 is added and the result is 3. An index that
            // is last in its group adds 0, and the spans from several groups add together.
            foreach (var groupAttached in groupsLinkedToTheColumnIndex)
            {
                //Find How many columns the group will span beyond this index
                numberOfColumnsRequiredForGridIndex += (groupAttached.AssociatedGroupItems.Count-1) - (groupAttached.AssociatedGroupItems.IndexOf(gridColumnIndex));
            }
            return numberOfColumnsRequiredForGridIndex;
        }
    }
}
