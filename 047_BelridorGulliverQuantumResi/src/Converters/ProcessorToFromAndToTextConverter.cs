/*
 * Shows the old or new value of one processor setting change for the selected item. The first
 * bound value is either a processor or a processor system, and the second is the change dictionary
 * keyed by subsystem id and then processor id. The converter parameter chooses the property name
 * and whether "From" or "To" text is wanted. Anything that cannot be matched yields an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activate;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class ProcessorToFromAndToTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = string.Empty;
            string? propertyName = null;
            string? fromAndToString = null;
            // The parameter comes in two shapes: a string array holding the property name and then
            // the From/To text, or a plain From/To string with the property name bound as the
            // third value.
            if (parameter is string[] array && array.Length >= 2)
            {
                propertyName = array[0]; // PropertyName
                fromAndToString = array[1]; // From Or To Text
            }
            else if (parameter is string fromAndTo && values.Length >= 3 && values[2] is string propName)
            {
                propertyName = propName; // PropertyName bound by the template itself
                fromAndToString = fromAndTo; // From Or To Text
            }

            // Without both a property name and a From/To choice there is nothing to look up, so
            // the empty result is returned.
            if (propertyName is null || fromAndToString is null)
            {
                return result;
            }

            if (values[0] is ProcessorModelView selectedProcessor)
            {
                // values[0] is Processors
                if (values[1] is Dictionary<uint, Dictionary<uint, List<ProcessorPropertyData>>> propertyCollection
                    && propertyCollection.Any(subSys => subSys.Value != null && subSys.Value.Any(proc => proc.Key == selectedProcessor.Id)))
                {
                    // For a processor, the first subsystem whose inner dictionary holds the
                    // processor's Id is used. Within it the processor entry is found again, and
                    // the first property with the requested name supplies the value.
                    var propertyList = propertyCollection.First(subSys => subSys.Value != null && subSys.Value.Any(proc => proc.Key == selectedProcessor.Id)).Value;
                    if (propertyList.Any(proc => proc.Value != null && proc.Key == selectedProcessor.Id && proc.Value.Any(prop => prop.PropertyName == propertyName)))
                    {
                        ProcessorPropertyData property = propertyList.First(proc => proc.Value != null && proc.Key == selectedProcessor.Id && proc.Value.Any(prop => prop.PropertyName == propertyName)).Value
                                                                .First(prop => prop.PropertyName == propertyName);

                        result = GetFromOrToValue(property, fromAndToString);
                    }
                }
            }
            else if (values[0] is ProcessorSystemModelView selectedProcessorSystem)
            {
                // values[0] is ProcessorSystems
                if (values[1] is Dictionary<uint, Dictionary<uint, List<ProcessorPropertyData>>> procSystemCollection
                    && procSystemCollection.Any(subSys => subSys.Key == selectedProcessorSystem.Id))
                {
                    // For a processor system, the outer key is compared to the system's Id. The
                    // first processor in that subsystem that has the named property supplies the
                    // value, so matching properties on later processors are not shown.
                    var systemCollection = procSystemCollection.First(subsys => subsys.Key == selectedProcessorSystem.Id).Value;
                    if (systemCollection != null
                        && systemCollection.Any(proc => proc.Value != null && proc.Value.Any(prop => prop.PropertyName == propertyName)))
                    {
                        ProcessorPropertyData property = systemCollection
                                                                    .First(proc => proc.Value != null && proc.Value.Any(prop => prop.PropertyName == propertyName)).Value
                                                                    .First(prop => prop.PropertyName == propertyName);

                        result = GetFromOrToValue(property, fromAndToString);
                    }
                }
            }

            return result;
        }

        private static string GetFromOrToValue(ProcessorPropertyData property, string fromAndToString)
        {
            // The comparison is exact and case-sensitive: "From" gives OldValue and "To" gives
            // NewValue, each as text with null becoming empty, and any other text gives empty.
            if (fromAndToString == "From")
            {
                return property.OldValue?.ToString() ?? "";
            }
            else if (fromAndToString == "To")
            {
                return property.NewValue?.ToString() ?? "";
            }
            else
            {
                return string.Empty;
            }
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
