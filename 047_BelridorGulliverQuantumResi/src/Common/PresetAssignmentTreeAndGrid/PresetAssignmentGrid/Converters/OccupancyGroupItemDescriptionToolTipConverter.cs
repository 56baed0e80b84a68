/*
 * Builds tooltip text for an occupancy group: its name, then, when it has associated areas, one
 * area full path per line, each followed by a newline. A group named G1 with areas A and B gives
 * G1, a newline, A's path, a newline, B's path and a final newline. Any other value yields an
 * empty string, and ConvertBack is not supported.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Common.PresetAssignmentTreeAndGrid.PresetAssignmentGrid.Converters
{
    public class OccupancyGroupItemDescriptionToolTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string description = string.Empty;
            if (value is OccupancyGroupModelView occupancyGroupModelView)
            {
                description += occupancyGroupModelView.Name;
                if (occupancyGroupModelView.AssociatedArea.Count > 0)
                {
                    description += Environment.NewLine;

                    foreach (AreaModelView areaMv in occupancyGroupModelView.AssociatedArea)
                    {
                        description += areaMv.FullPath;
                        description += Environment.NewLine;
                    }
                }
            }
            return description;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
