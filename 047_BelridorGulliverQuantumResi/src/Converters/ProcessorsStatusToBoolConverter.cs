/*
 * Reports whether processor change data can be acted on. The value is a nested dictionary keyed by
 * subsystem id and then processor id, holding property lists. The result is true only when some
 * processor has at least one property and no property anywhere is still Updating; any other value
 * type gives false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using Belridor.Gulliver.QuantumResi.Activate;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    internal class ProcessorsStatusToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = false;
            if (value is Dictionary<uint, Dictionary<uint, List<ProcessorPropertyData>>> subSys)
            {
                // A single Updating property in any subsystem wins over everything else, so the
                // result is false even when other processors have pending data.
                if (subSys.Any(subSys => subSys.Value != null && subSys.Value.Any(processor => processor.Value.Any(data => data.ProcessorPropertyStatus == ProcessorPropertyStatus.Updating))))
                {
                    result = false;
                    return result;
                }
            }

            if (value is Dictionary<uint, Dictionary<uint, List<ProcessorPropertyData>>> subSystem)
            {
                if (subSystem.Any(subSys => subSys.Value != null && subSys.Value.Any(processor => processor.Value.Count > 0)))
                {
                    result = true;
                }
            }


            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
