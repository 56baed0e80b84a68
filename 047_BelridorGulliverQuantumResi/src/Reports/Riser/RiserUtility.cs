/*
 * Static helpers for the riser report. They walk up the visual tree or the view-data parent chain
 * to find an enclosing view, scale margins and sizes by a ScaleFactor taken from an enclosing
 * Viewbox, read a connection's link type, and decide which devices, interfaces and drivers an area
 * shows on a riser sheet. IsSheetHasAnyVisibleDevice combines the per-area filters. Those filters
 * rely on CanShowDeviceInRiser, which in turn uses IsVisibleLimeLightRadioModule. No state is
 * kept, and every method works only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public static class RiserUtility
    {
        /// <summary>
        /// Gets the topmost <see cref="RiserMainView" /> parent of the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "Intentional design")]
        public static UIElement GetTopMostRiserParent(UIElement element) => element.FindParent<RiserMainView>();

        /// <summary>
        /// Gets the translated point.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="pointToTranslate">The point to translate.</param>
        /// <param name="relativeTo">The relative object.</param>
        /// <returns></returns>
        public static Point TranslatedPoint(this UIElement item, Point pointToTranslate, UIElement relativeTo) => item.TranslatePoint(pointToTranslate, relativeTo);

        /// <summary>
        /// Walks up ParentViewData recursively and returns the first view data whose ViewType is
        /// GroupPanelView, which is the argument itself when it already is one. It returns null
        /// when the chain ends first, and also when the argument is null.
        /// </summary>
        public static IRiserViewData GetParentCellData(IRiserViewData riserData)
        {
            if (riserData != null)
            {
                return riserData.ViewType == RiserViewType.GroupPanelView ? riserData : GetParentCellData(riserData.ParentViewData);
            }

            return null;
        }

        /// <summary>
        /// Gets the connectable container view data.
        /// </summary>
        /// <param name="riserViewData">The riser view data.</param>
        /// <returns></returns>
        public static RiserConnectableContainerViewData GetConnectableContainerViewData(IRiserViewData riserViewData)
        {
            // Uses the same upward walk as GetParentCellData but selects by runtime type: it
            // returns the first view data in the chain, starting with the argument, that is a
            // RiserConnectableContainerViewData, or null if none is.
            if (riserViewData != null)
            {
                return riserViewData is RiserConnectableContainerViewData ? (RiserConnectableContainerViewData)riserViewData : GetConnectableContainerViewData(riserViewData.ParentViewData);
            }

            return null;
        }

        /// <summary>
        /// Gets the margin scale factored value.
        /// </summary>
        /// <param name="margin">The margin.</param>
        /// <param name="scaleFactor">The scale factor.</param>
        /// <returns></returns>
        public static Thickness GetScaledMargin(Thickness margin, ScaleFactor scaleFactor) => new Thickness(margin.Left * scaleFactor.X, margin.Top * scaleFactor.Y, margin.Right * scaleFactor.X, margin.Bottom * scaleFactor.Y);

        /// <summary>
        /// Gets the scaled value.
        /// </summary>
        /// <param name="value">The original value.</param>
        /// <param name="scaleFactor">The scale factor.</param>
        /// <returns></returns>
        public static double GetScaledValue(this double value, double scaleFactor) => value * scaleFactor;

        /// <summary>
        /// Gets the scale factor.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "Intentional design")]
        public static ScaleFactor GetScaleFactor(FrameworkElement element)
        {
            // Each axis keeps whatever a new ScaleFactor holds unless a shrinking ratio is
            // computed for it, so with no enclosing Viewbox the result is just the new
            // ScaleFactor.
            ScaleFactor result = new ScaleFactor();
            Viewbox viewBox = element.FindParent<Viewbox>();
            if (viewBox != null)
            {
                // This is the Viewbox's outer width (actual width plus left and right margins)
                // divided by the element's outer width. For example, a Viewbox 500 wide around an
                // element 1000 wide, with no margins, gives 0.5.
                double scaleX = (viewBox.ActualWidth + viewBox.Margin.Left + viewBox.Margin.Right) / (element.ActualWidth + element.Margin.Left + element.Margin.Right);
                // Only a shrink is recorded. A ratio of 1 or more, zero, infinity (element outer
                // width zero) or NaN (both widths zero) leaves X unchanged.
                if (scaleX > 0 && scaleX < 1)
                {
                    result.X = scaleX;
                }

                // Same computation vertically, using heights with top and bottom margins.
                double scaleY = (viewBox.ActualHeight + viewBox.Margin.Top + viewBox.Margin.Bottom) / (element.ActualHeight + element.Margin.Top + element.Margin.Bottom);
                if (scaleY > 0 && scaleY < 1)
                {
                    result.Y = scaleY;
                }
            }

            return result;
        }

        /// <summary>
        /// Method to truncate a number to {decimalPlaces}
        /// </summary>
        /// <param name="numberToTruncate">Value we want to truncate</param>
        /// <param name="decimalPlaces">Decimal Places we want to truncate</param>
        /// <returns>double</returns>
        public static double TruncateToDecimalPlace(double numberToTruncate, int decimalPlaces)
        {
            // Truncates toward zero rather than rounding. With decimalPlaces 2, 3.14159 becomes
            // Truncate(314.159)/100 = 3.14 and -2.567 becomes -2.56. A negative count cuts to
            // tens: -1 turns 1234 into 1230.
            double power = Math.Pow(10, decimalPlaces);
            return Math.Truncate(power * numberToTruncate) / power;
        }

        /// <summary>
        /// Gets the type of the link.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public static LinkType GetLinkType(IConnection connection)
        {
            // NA is the result for any connection that is neither a LinkConnection nor a Link,
            // including null, and for a Link whose LinkInfo is null.
            LinkType linkType = LinkType.NA;
            if (connection is LinkConnection linkConnection)
            {
                linkType = linkConnection.LinkType;
            }
            else if (connection is Link link)
            {
                linkType = link.LinkInfo != null ? link.LinkInfo.LinkType : LinkType.NA;
            }

            return linkType;
        }

        /// <summary>
        /// Determines whether the specified sheet has any visible device.
        /// </summary>
        /// <param name="sheet">The sheet.</param>
        /// <returns>
        ///   <c>true</c> if the specified sheet has any visible device; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSheetHasAnyVisibleDevice(this GraphicalSheet sheet)
        {
            // A sheet qualifies when any of its graphical areas has a showable device or, on the
            // sheet that area is defined on, any interface or driver. The warehouse area is
            // consulted only when no graphical area qualifies.
            bool result = false;

            if (sheet.GetGraphicalDomainObjects().OfType<GraphicalArea>().Any(gArea => GetVisibleDevicesForGraphicalArea(gArea).Any() || GetVisibleInterfacesAndDriversForGraphicalArea(gArea).Any()))
            {
                result = true;
            }
            else if (sheet.IsWareHouseAreaExist)
            {
                // Warehouse interfaces and drivers count without any filter. Its enclosures,
                // control stations, sensor bases and smart lamps must pass CanShowDeviceInRiser.
                if (sheet.GetWarehouseArea().GetInterfacesAndDrivers().Any() || GetVisibleDevicesForWarehouseArea(sheet.GetWarehouseArea()).Any())
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the visible devices for warehouse area.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns></returns>
        public static IEnumerable<ProjectDomainObjectBase> GetVisibleDevicesForWarehouseArea(Area area)
        {
            // The four device kinds are gathered into one list before filtering.
            var devices = new List<ProjectDomainObjectBase>();
            devices.AddRange(area.GetAllEnclosures());
            devices.AddRange(area.GetAllControlStations());
            devices.AddRange(area.GetAllSensorBases());
            devices.AddRange(area.GetAllSmartLamps());
            // The filter is lazy, so CanShowDeviceInRiser runs again on every enumeration. That
            // rule needs a default assigned graphical object. RadioRRTXLLRBridge objects and
            // visible LimeLight radio modules then always pass. Any other object passes only if
            // its graphical item type is a device, it is not an auto-added enclosure with a
            // Hercules controller model, and it is not an enclosure flagged IsServerOrPC.
            return devices.Where(device => CanShowDeviceInRiser(device));
        }

        /// <summary>
        /// Gets the visible devices for graphical area.
        /// </summary>
        /// <param name="graphicalArea">The graphical area.</param>
        /// <returns></returns>
        public static IEnumerable<ProjectDomainObjectBase> GetVisibleDevicesForGraphicalArea(GraphicalArea graphicalArea)
        {
            var devices = new List<ProjectDomainObjectBase>();
            // Devices come from GetDevices(true), and smart lamps are appended separately before
            // the same filter applies.
            devices.AddRange(graphicalArea.GetDevices(true));
            devices.AddRange(graphicalArea.GetSmartLamps());
            return devices.Where(device => CanShowDeviceInRiser(device));
        }

        /// <summary>
        /// Gets the visible interfaces and drivers for graphical area.
        /// </summary>
        /// <param name="graphicalArea">The graphical area.</param>
        /// <returns></returns>
        public static IEnumerable<ModelInfo> GetVisibleInterfacesAndDriversForGraphicalArea(GraphicalArea graphicalArea)
        {
            // The result stays empty unless this graphical area is its Area's default assigned
            // graphical object.
            var controls = new List<ModelInfo>();

            // As of now, only allow this area's interfaces and drivers to be added to the sheet that
            // it's defined on.
            if (graphicalArea.AssociatedDomainObject.DefaultAssignedGraphicalObject == graphicalArea)
            {
                // The area's own list is returned as is, without device filtering.
                controls = graphicalArea.AssociatedDomainObject.GetInterfacesAndDrivers();
            }

            return controls;
        }

        /// <summary>
        /// Determines whether [can show device in riser] [the specified domain object].
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        /// <returns></returns>
        public static bool CanShowDeviceInRiser(ProjectDomainObjectBase domainObject) => domainObject.DefaultAssignedGraphicalObject != null && (domainObject.ObjectType == ObjectType.RadioRRTXLLRBridge || IsVisibleLimeLightRadioModule(domainObject) || (!(domainObject.DefaultAssignedGraphicalObject.IsAutoAdded && (domainObject is Enclosure enclosure && enclosure.ModelInfo?.IsHerculesController() == true)) && domainObject.DefaultAssignedGraphicalObject.GraphicalItemType.IsDevice() && (domainObject.ObjectType != ObjectType.Enclosure || !((Enclosure)domainObject).IsServerOrPC)));

        /// <summary>
        /// Determines whether [is ccx or knet connectable device] [the specified domain object].
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        /// <returns></returns>
        public static bool IsCCXorKNETConnectableDevice(ProjectDomainObjectBase domainObject)
        {
            // Chooses by ObjectType and then casts with as, so the ObjectType must agree with the
            // runtime type.
            switch (domainObject.ObjectType)
            {
                case ObjectType.EnclosureDevice:
                    EnclosureDevice device = domainObject as EnclosureDevice;
                    // Enclosure devices qualify when their model is a Oblania or PegasusN3 device.
                    return device.ModelInfo.IsOblaniaDevice() || device.ModelInfo.IsPegasusN3Device();
                case ObjectType.Enclosure:
                    return (domainObject as Enclosure).ModelInfo.IsClearConnectTypeXDevice();
                case ObjectType.ControlStationDevice:
                    return (domainObject as ControlStationDevice).ModelInfo.IsOblaniaDevice();
                case ObjectType.ControlStation:
                    // A control station qualifies only when every device on it is Oblania. All
                    // returns true for no devices, so an empty station counts as connectable.
                    return (domainObject as ControlStation).ObservableControlStationDevices.All(csd => csd.ModelInfo.IsOblaniaDevice());
                case ObjectType.RadioRRTXLLRBridge:
                    // Bridges always qualify, and every other object type never does.
                    return true;
                default: return false;
            }
        }

        public static bool IsVisibleLimeLightRadioModule(ProjectDomainObjectBase domainObject)
        {
            if (domainObject.ObjectType == ObjectType.EnclosureDevice)
            {
                EnclosureDevice domainObj = domainObject as EnclosureDevice;
                // && binds tighter than ||, so the associated-line-items check applies only to
                // designated switches. RF radio modules qualify on their type alone.
                return domainObj.EnclosureDeviceType == EnclosureDeviceType.RadioRfModule ||
                       domainObj.EnclosureDeviceType == EnclosureDeviceType.DesignatedSwitch && domainObj.ModelInfo.AssociatedLineItems.Any();
            }
            else if (domainObject.ObjectType == ObjectType.Enclosure)
            {
                Enclosure domainObj = domainObject as Enclosure;
                // Enclosures follow the same rule: RadioRfBridge alone, or
                // DesignatedSwitchingDevice with associated line items. Object types other than
                // these two give false.
                return domainObj.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.RadioRfBridge ||
                       domainObj.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DesignatedSwitchingDevice && domainObj.ModelInfo.AssociatedLineItems.Any();
            }
            return false;
        }

        public static string GetAreaDisplayText(ProjectDomainObjectBase area)
        { 
            // The label starts from the Name of the object passed in, so a graphical area shows
            // its own name even though the multiplier data comes from its Area.
            string text = area.Name;
            // Any object that is not a GraphicalArea is cast directly to Area, which throws
            // InvalidCastException if it is not one.
            Area associatedArea = area.ObjectType == ObjectType.GraphicalArea
                   ? ((GraphicalArea)area).AssociatedDomainObject
                   : (Area)area;
            if (associatedArea.IsSingleRoomMultiplierArea)
            {
                // Single-room multiplier areas get a space and the units suffix, localized in the
                // report culture with MultiplierCount filled in. Other areas return the plain
                // name.
                text = String.Format("{0} {1}", text, VisualIdManager.GetManager().GetString(I18NStringKey.Suffix_Units, ReportUtilities.ReportCultureInfo, associatedArea.MultiplierCount));
            }
            return text;
        }
    }
}
