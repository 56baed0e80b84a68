/*
 * Shows the add-device option for a link only when the filter helper finds a device in the area
 * available for that link. values holds area, link, show-assigned flag, item-type filter and QS
 * device-type filter. Unlike the not-assigned-to-other-link check, it filters in every product and
 * has no DBI exception. The device search itself is done by the helper.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Determines if there is any compatible connection product that could be assigned.
    /// </summary>
    /// <remarks>Checks across all leafs area under the current node.</remarks>
    public class IsAnyDeviceCompatibleConverter : IMultiValueConverter
    {
        /// <summary>
        /// Determines the visibility of the add device option for the given link
        /// </summary>
        /// <param name="values">Area, link, show assigned items, filter option and QS device type</param>
        /// <param name="targetType">Not used</param>
        /// <param name="paramter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>Visibility of the add device option for the given link</returns>
        public object Convert(object[] values, Type targetType, object paramter, System.Globalization.CultureInfo culture)
        {
            // Only UnsetValue is tested for the area; any other non-area value makes the cast
            // below throw.
            if (values[0] == DependencyProperty.UnsetValue)
                return Visibility.Collapsed;

            bool showAssignedItems;
            LinkAssignableItemType selectedFilterOption;
            QSDeviceType selectedQSDeviceType;
            AreaModelView areaModelView = (AreaModelView)values[0];


            // No link means there is nothing to add to, so the option is hidden.
            if (values[1] == DependencyProperty.UnsetValue || values[1] == null)
                return Visibility.Collapsed;
            // as gives null for a value that is not a link, and that null is passed on to the
            // helper.
            LinkModelView linkModelView = values[1] as LinkModelView;

            // The show-assigned flag has no default, so values[2] must be a boxed bool.
            showAssignedItems = (bool)values[2];
            // Unset filters fall back to All, so an unresolved filter binding does not narrow the
            // search.
            if (values[3] == DependencyProperty.UnsetValue)
            {
                selectedFilterOption = LinkAssignableItemType.All;
            }
            else
            {
                selectedFilterOption = (LinkAssignableItemType)values[3];
            }
            if (values[4] == DependencyProperty.UnsetValue)
            {
                selectedQSDeviceType = QSDeviceType.All;
            }
            else
            {
                selectedQSDeviceType = (QSDeviceType)values[4];
            }

            // The helper gets the same filter values the other tree converters use, so the option
            // matches what the filtered list can offer.
            if (LinkAssignableDeviceFilterHelper.IsAnyDeviceInAreaAvailableForLinkAssignment(areaModelView, showAssignedItems, selectedFilterOption, selectedQSDeviceType, linkModelView))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;

        }

        /// <summary>
        /// Convert Back method is not supported
        /// </summary>
        /// <param name="value">Not implemented</param>
        /// <param name="targetTypes">Not implemented</param>
        /// <param name="parameter">Not implemented</param>
        /// <param name="culture">Culture</param>
        /// <returns>Exception for not implemented</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotFiniteNumberException();
        }
    }
}
