/*
 * Turns pairs of bound values, a level number and the list of presets it may match, into one
 * summary string for several preset assignments. Each level is matched to its preset display
 * object, and the pairs are passed to
 * ConverterUtilities.SummarizeLevelValueForMultiplePresetAssignments for joining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;


namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    public class MultiplePresetAssignmentsLevelToSummaryStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var noOfAssociatedAssignments = 0;
            // The parameter is the number of assignments n; if it does not parse, n stays 0 and
            // the summarizer returns the no-command text.
            int.TryParse((string)parameter, out noOfAssociatedAssignments);

            // Values must hold n pairs: an int level at each even index and a preset list right
            // after it.
            if (values.Count() < (noOfAssociatedAssignments * 2))
            {
                throw new ArgumentException("Converter to display summary value for multiple assignment have invalid arguments.");
            }

            var convertedValues = new object[noOfAssociatedAssignments * 2];

            for (var i = 0; i < noOfAssociatedAssignments; i++)
            {
                // If either value is still unset, that assignment gets an empty entry instead of
                // failing.
                if (values[i * 2] != DependencyProperty.UnsetValue && values[(i * 2) + 1] != DependencyProperty.UnsetValue)
                {
                    var levelValueFromTimeClockSchedule = (int)values[i * 2];
                    var PresetsParameters = values[(i * 2) + 1] as List<ParameterValueDisplayObject>;

                    ParameterValueDisplayObject preset = null;

                    // The first preset whose DisplayValue equals the level wins; no match leaves
                    // null, which the summarizer shows as an empty entry. Example: level 75 picks
                    // the preset with DisplayValue 75.
                    foreach (ParameterValueDisplayObject presetParameter in PresetsParameters)
                    {
                        if (presetParameter.DisplayValue == levelValueFromTimeClockSchedule)
                        {
                            preset = presetParameter;
                            break;
                        }
                    }

                    convertedValues[i * 2] = (preset);
                    // The mixed flag is always false here, so no entry from this converter shows
                    // Mixed.
                    convertedValues[(i * 2) + 1] = (false);
                }
                else
                {
                    convertedValues[i * 2] = null;
                    convertedValues[(i * 2) + 1] = false;
                }
            }

            return (ConverterUtilities.SummarizeLevelValueForMultiplePresetAssignments(noOfAssociatedAssignments, convertedValues));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return (new object[] { Binding.DoNothing });
        }


    }
}
