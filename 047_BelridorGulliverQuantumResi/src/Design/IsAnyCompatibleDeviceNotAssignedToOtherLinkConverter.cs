/*
 * Tells whether a link can still be offered more devices. It searches the bound area for at least
 * one device or smart lamp that passes the link filters and is free or already on this link.
 * Filtering happens only for the AllEnterpriseLocation product type; every other product gets
 * true. values holds area, link, show-assigned flag, item-type filter and QS device-type filter;
 * the last two default to All when unset. The search walks leaf areas, their device groups and
 * devices, then each area's smart lamps, and stops at the first match.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;
using System.Linq;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Determines if there is any compatible cononection product not aready assigned to other link.
    /// </summary>
    /// <remarks>Checks across all leafs area under the current node.</remarks>
    public class IsAnyCompatibleDeviceNotAssignedToOtherLinkConverter : IMultiValueConverter
    {
        /// <summary>
        /// Determines if any compatible device in the area can still be assigned to the link
        /// </summary>
        /// <param name="values">Area and Link</param>
        /// <param name="targetType">Not used</param>
        /// <param name="paramter">Not used</param>
        /// <param name="culture">Culture</param>
        /// <returns>True if a compatible device is available for the link</returns>
        public object Convert(object[] values, Type targetType, object paramter, System.Globalization.CultureInfo culture)
        {

            bool showAssignedItems;
            LinkAssignableItemType selectedFilterOption;

            // Read once; it decides both the DBI early exit and whether any filtering is done.
            bool isAllEnterpriseArea = (GulliverConfiguration.Instance.ProductType == ProductType.AllEnterpriseLocation);

            // An unset or null area leaves nothing to search, so the answer is false; any other
            // non-area value makes the cast below throw.
            if (values[0] == DependencyProperty.UnsetValue || values[0] == null)
                return false;

            AreaModelView areaModelView = (AreaModelView)values[0];

            // Same rule for the link: unset or null gives false, and a non-link value makes the
            // cast throw.
            if (values[1] == DependencyProperty.UnsetValue || values[1] == null)
                return false;
            LinkModelView linkModelView = (LinkModelView)values[1];

            //Updated for DBI AIO - As Airo IO is by default associated with Main CCO fo DBI it is blocking the right click on Main CCO
            //for assigning other devices. To prevent this we are returning false from here, if it is our dbi row.
            //checking whether the linkModelView is DbiLink here instead of checking inside Do DeviceMatchFilter as DBI link is an Enclosure article link,
            //We have not even handled this in the first place, So handling it here as the main purpose of this converter is for filtering purpose only
            if (linkModelView.IsDbiLink && isAllEnterpriseArea)
                return false;

            // Outside AllEnterpriseLocation no filtering is done and the answer is true.
            if (isAllEnterpriseArea)
            {
                // In this product values[2] must be a boxed bool, while the two filters fall back
                // to All when unset.
                showAssignedItems = (bool)values[2];
                if (values[3] == DependencyProperty.UnsetValue)
                {
                    selectedFilterOption = LinkAssignableItemType.All;
                }
                else
                {
                    selectedFilterOption = (LinkAssignableItemType)values[3];
                }
                QSDeviceType selectedQSDeviceType;
                if (values[4] == DependencyProperty.UnsetValue)
                {
                    selectedQSDeviceType = QSDeviceType.All;
                }
                else
                {
                    selectedQSDeviceType = (QSDeviceType)values[4];
                }

                List<AreaModelView> leafAreas;

                // A leaf area is searched on its own; otherwise its list of descendant leaf areas
                // is searched.
                if (areaModelView.IsLeaf)
                {
                    leafAreas = new List<AreaModelView>() { areaModelView };
                }
                else
                {
                    leafAreas = areaModelView.ChildLeafAreaModelViewList;
                }
                foreach (var childLeafArea in leafAreas)
                {
                    foreach (DeviceGroupModelViewBase deviceGroupModelView in childLeafArea.DeviceGroupModelViewCollection)
                    {
                        foreach (DeviceModelViewBase deviceModelView in deviceGroupModelView.DeviceModelViewCollection)
                        {
                            // Devices that fail the filters for this link are skipped before any
                            // assignment check.
                            if (!LinkAssignableDeviceFilterHelper.DoesDevicePassFilter(deviceModelView, showAssignedItems, selectedFilterOption, selectedQSDeviceType,
                                                                                       linkModelView))
                                continue;

                            // A device on no link and with no power-supply link association is
                            // free, so the link can take it.
                            if (!deviceModelView.IsAssignedToLink && deviceModelView.PowerSupplyLinkAssociationModelViewCollection.Count == 0)
                                return true;

                            // A device already tied to this link also counts, through its
                            // responsible link node or its first power-supply association. A
                            // device tied to another link does not.
                            if ((deviceModelView.IsAssignedToLink && deviceModelView.LinkNodeResponsibleForLinkAssignment?.LinkAssignedTo == linkModelView)
                                || (deviceModelView.PowerSupplyLinkAssociationModelViewCollection.Count > 0 && deviceModelView.PowerSupplyLinkAssociationModelViewCollection[0].LinkAssignedTo == linkModelView))
                                return true;
                        }
                    }

                    // Smart lamps count when they pass their own filter, which takes no QS device
                    // type, and their link node is unassigned or on this link.
                    bool isAnyCompatibleSmartLamp = childLeafArea.SmartLampModelViewCollection.Any<SmartLampModelView>(sl => LinkAssignableDeviceFilterHelper.DoesSmartLampPassFilter(sl, showAssignedItems, selectedFilterOption) && (sl.LinkNodeModelView.LinkAssignedTo == null || sl.LinkNodeModelView.LinkAssignedTo == linkModelView));
                    if (isAnyCompatibleSmartLamp)
                    {
                        return true;
                    }
                }
                // No device or smart lamp matched in any leaf area.
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Convert Back method is not supported
        /// </summary>
        /// <param name="value">Not used</param>
        /// <param name="targetTypes">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>Binding.DoNothing</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Writing back is ignored.
            return new[] { System.Windows.Data.Binding.DoNothing };
        }
    }
}
