/*
 * Chooses the localized tooltip for a scroll viewer from three bound values. If the third value is
 * a PanelComponentItem, the choice depends on whether it can be deleted. Otherwise the first two
 * values are read as numbers and summed: a total above one picks the general tooltip, and anything
 * else picks the preconfiguration tooltip.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Design.Devices.EquipmentLocations;
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design.Devices.EquipmentLocations
{
    public class ItemCountToTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string message = string.Empty;
            // Needs at least three values, and if any of the first three is still unset an empty
            // string is returned.
            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue ||
                values[2] == DependencyProperty.UnsetValue)
            {
                return message;
            }

            PanelComponentItem ctrlStation = values[2] as PanelComponentItem;
            if (ctrlStation != null)
            {
                if (ctrlStation.CanDelete)
                {
                    message = VisualIdManager.GetManager().GetString(I18NStringKey.ScrollViewerTooltip);
                }
                else
                {
                    message = VisualIdManager.GetManager().GetString(I18NStringKey.ScrollViewerTooltipForPreconfiguration);
                }
            }
            else
            {
                double assignmentCount = 0;
                double assignedCount = 0;
                // Because && short-circuits, a failed first parse leaves the count at zero and a
                // failed second parse keeps the first number without adding. For example, "1" and
                // "1" give 2 and the general tooltip, while "1" and "0" give 1 and the
                // preconfiguration one.
                if (Double.TryParse(values[0].ToString(), out assignmentCount) &&
                    Double.TryParse(values[1].ToString(), out assignedCount))
                {
                    assignmentCount = assignmentCount + assignedCount;
                }
                if (assignmentCount > 1)
                {
                    message = VisualIdManager.GetManager().GetString(I18NStringKey.ScrollViewerTooltip);
                }
                else
                {
                    message = VisualIdManager.GetManager().GetString(I18NStringKey.ScrollViewerTooltipForPreconfiguration);
                }
            }
            return message;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
