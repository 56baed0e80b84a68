/*
 * Builds the active-of-total count text for a node that gathers several assignments. The largest
 * of the bound active counts becomes the active count, which is recounted for some object types on
 * non-leaf areas. The result is then formatted by
 * ConverterUtilities.GetSummaryStringFromTotalAndActiveCount.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    public class TotalAndActiveCountForMultipleAssignmentsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var noOfAssociatedAssignments = 0;
            // The parameter n is the number of active-count values; values are laid out as [object
            // type, total, n active counts, area model view].
            int.TryParse((string)parameter, out noOfAssociatedAssignments);

            if (values.Count() < (noOfAssociatedAssignments + 2))
            {
                throw new ArgumentException("Argument format is not valid.");
            }

            // Only the first n + 2 slots are checked; an unset area slot becomes null through the
            // as cast and skips the recount below.
            if (values.Take(noOfAssociatedAssignments + 2).Any(value => value == DependencyProperty.UnsetValue))
            {
                return string.Empty;
            }

            var assignObjectType = (AssignObjectType)values[0];
            var totalAssignableObjectCount = (int)values[1];
            var areaModelView = values.Length > (noOfAssociatedAssignments + 2) ? values[noOfAssociatedAssignments + 2] as AreaModelView : null;

            // Example: active counts 3 and 5 with a total of 8 give an active count of 5.
            var activeAssignableObjectCount = values.Skip(2).Take(noOfAssociatedAssignments).Cast<int>().Max();

            // On a non-leaf area whose counts disagree, these two types replace the maximum with
            // the number of leaf areas that have any positive descendant count of the listed
            // kinds.
            if (activeAssignableObjectCount != totalAssignableObjectCount && areaModelView != null && areaModelView.IsLeaf == false)
            {
                switch (assignObjectType)
                {
                    case AssignObjectType.PowSavLedLogic:
                        {
                            activeAssignableObjectCount = areaModelView.GetAllLeafAreas(false).Count(leafArea => leafArea.DescendantActiveOccGroupWithUnoccupiedLevelAssignments > 0 || leafArea.DescendantActiveOccGroupWithOccupiedLevelAssignments > 0 || leafArea.DescendantActiveOccGroupCount > 0);
                            break;
                        }
                    case AssignObjectType.DimmedTvLightingMode:
                        {
                            activeAssignableObjectCount = areaModelView.GetAllLeafAreas(false).Count(leafArea => leafArea.DescendantActiveHyperionStateCount > 0 || leafArea.DescendantActiveHyperionModeCount > 0);
                            break;
                        }
                }
            }

            return ConverterUtilities.GetSummaryStringFromTotalAndActiveCount(assignObjectType, activeAssignableObjectCount, totalAssignableObjectCount);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConverterUtilities.DoNothingCallbackForConvertBackInMultiLevelConverter();
        }
    }
}
