/*
 * Turns report view data into DXF views, choosing the view class by each item's data type. A page
 * view is assembled by merging, in order, the page frame, the legend, and then for each floor its
 * switches and their connected devices, the floor's other connected items, and finally the floor
 * title. Devices on a different page from their switch, and leaf connected items, are shown only
 * as cross-page reference text. The class is a singleton with a private constructor, so callers
 * use the shared instance.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEDxfViews
{
    /// <summary>
    /// Class that generates Visual objects for POE report.
    /// </summary>
    public class PoEDxfViewGenerator: Singleton<PoEDxfViewGenerator>, IPoEViewGenerator
    {
        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="PoEDxfViewGenerator"/> class from being created.
        /// </summary>
        private PoEDxfViewGenerator()
        {
        }
        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        /// <returns>
        /// WPF FrameworkElement
        /// </returns>
        /// <exception cref="NotImplementedException"></exception>
        public IPoEView CreateView(IPoEViewData viewData)
        {
            IPoEView poeView;
            // Dispatch relies on DataType matching the real interface of the object. A mismatch
            // throws an InvalidCastException at the cast, and an unlisted type throws
            // NotImplementedException.
            switch (viewData.DataType)
            {
                case PoEViewDataType.Page:
                    poeView = CreatePageView((IPoEPageData)viewData);
                    break;
                case PoEViewDataType.Legend:
                    poeView = CreateLegendView((IPoELegendData)viewData);
                    break;
                case PoEViewDataType.Floor:
                    poeView = CreateFloorView((IPoEFloorData)viewData);
                    break;
                case PoEViewDataType.PoEDevice:
                    poeView = CreateDeviceView((IPoEDeviceData)viewData);
                    break;
                case PoEViewDataType.PowerDrawingDevice:
                    // The same overloaded name is used for both device kinds; the cast chooses
                    // between the switch view and the powered-device view.
                    poeView = CreateDeviceView((IPoEPowerDrawingDeviceData)viewData);
                    break;
                case PoEViewDataType.PoEConnectedItem:
                    poeView = CreateConnectedItemView((IPoEConnectedItem)viewData);
                    break;
                default:
                    throw new NotImplementedException();
            }

            return poeView;
        }

        /// <summary>
        /// Creates the page view.
        /// </summary>
        /// <param name="poePageData">The POE page data.</param>
        /// <returns>
        /// The page view.
        /// </returns>
        private IPoEView CreatePageView(IPoEPageData poePageData)
        {
            // The page constructor draws the frame and version text first, so everything merged
            // after it is added on top of that content.
            PoEReportPageDxfView poeReportPage = new PoEReportPageDxfView(poePageData);

            // A legend data object is built from the page data and sent back through CreateView,
            // so the legend goes through the same dispatch as every other view.
            IPoEDxfView poeLegend = (IPoEDxfView)CreateView(new PoELegendViewData(poePageData));
            poeReportPage.AddChild(poeLegend);

            foreach (IPoEFloorData floor in poePageData.Floors)
            {
                // A floor's devices and connected items are merged before its title, so for each
                // floor the title is always the last thing added.
                AddFloorDevicesToPage(poeReportPage, floor);
                IPoEDxfView poeObject = (IPoEDxfView)CreateView(floor);
                poeReportPage.AddChild(poeObject);
            }

            return poeReportPage;
        }

        /// <summary>
        /// Creates the label view.
        /// </summary>
        /// <param name="legendData">IPoELegendData</param>
        /// <returns>
        /// WPF FrameworkElement for PoELegendView
        /// </returns>
        private IPoEView CreateLegendView(IPoELegendData legendData)
        {
            return new PoELegendDxfView(legendData);
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <param name="floorData">The floor data.</param>
        /// <returns>
        /// WPF FrameworkElement for PoEFloorView
        /// </returns>
        private IPoEView CreateFloorView(IPoEFloorData floorData)
        {
            return new PoEFloorDxfView(floorData);
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <param name="deviceData">The device data.</param>
        /// <returns>
        /// WPF FrameworkElement for PoEDeviceView
        /// </returns>
        private IPoEView CreateDeviceView(IPoEDeviceData deviceData)
        {
            return new PoESwitchDxfView(deviceData);
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <param name="deviceData">The device data.</param>
        /// <returns>
        /// WPF FrameworkElement for PowerDrawingDevice
        /// </returns>
        private IPoEView CreateDeviceView(IPoEPowerDrawingDeviceData deviceData)
        {
            return new PoEDeviceDxfView(deviceData);
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <param name="connetedItemData">The data.</param>
        /// <returns>
        /// WPF FrameworkElement for ConnectedItem
        /// </returns>
        /// <exception cref="System.NotImplementedException"></exception>
        private IPoEView CreateConnectedItemView(IPoEConnectedItem connetedItemData)
        {
            IPoEView viewData;
            if (connetedItemData.ConnectionType == PoEReportConnectionType.PowerDrawingDevice)
            {
                // Only connected items that draw power get a view; every other connection type
                // throws.
                viewData = new PoEDeviceDxfView(connetedItemData);
            }
            else
            {
                throw new NotImplementedException();
            }

            return viewData;
        }

        /// <summary>
        /// Each switch on the floor is merged and then followed at once by its connected devices.
        /// After all switches, the floor-level connected items are added.
        /// </summary>
        private void AddFloorDevicesToPage(PoEReportPageDxfView pageView, IPoEFloorData floorData)
        {
            foreach (var device in floorData.PoEDevices)
            {
                IPoEDxfView poeDevice = (IPoEDxfView)CreateView(device);
                pageView.AddChild(poeDevice);
                AddConnectedPowerDrawingProcs(pageView, device);
            }
            var connectedItemsFromFloor = floorData.GetAllConnectedItems();
            foreach (IPoEConnectionLevelSupported connectionLevelItem in connectedItemsFromFloor)
            {
                IPoEDxfView poeConnectedItems;
                //For leaf node connected items show only cross references
                if (connectionLevelItem is IPoEConnectedItem)
                {
                    poeConnectedItems = CreateCrossReferencesPageDxfView(connectionLevelItem as IPoEConnectedItem);
                }
                else
                {
                    poeConnectedItems = (IPoEDxfView)CreateView(connectionLevelItem);
                }
                pageView.AddChild(poeConnectedItems);
            }
            
        }

        /// <summary>
        /// The group of connected items comes from the switch's own data, and each item is compared
        /// with the switch's report page number.
        /// </summary>
        private void AddConnectedPowerDrawingProcs(PoEReportPageDxfView pageView, IPoEDeviceData deviceData)
        {
            foreach (IPoEConnectedItem item in deviceData.GetConnectedItemsForPOEDeviceGroup())
            {
                IPoEDxfView poeConnectedItems;

                // If Procs devices are in different page than PoESwitch then show reference text only
                if (item.PageNumber != deviceData.ReportPageNumber)
                {
                    poeConnectedItems = CreateCrossReferencesPageDxfView(item);
                }
                else
                {
                    poeConnectedItems = (IPoEDxfView)CreateView(item);
                }
                pageView.AddChild(poeConnectedItems);
            }
        }

        private IPoEDxfView CreateCrossReferencesPageDxfView(IPoEConnectedItem connectedItem)
        {
            // False selects the in-connection wording of the reference text for every cross
            // reference made here.
            return new PoECrossPageReferenceDxfView(connectedItem, false);
        }
        #endregion Public Methods
    }
}
