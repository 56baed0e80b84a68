/*
 * Formats a processor's one-based position within its assigned processor system as a label prefix:
 * the third processor in the collection gives "3 : ", and any other value gives an empty string.
 */
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common;

internal class ProcessorIndexInProcessorSystemConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var processor = value as ProcessorModelView;

        if (processor != null)
        {
            // IndexOf returns -1 for a processor that is not in the collection, which shows as "0
            // : ".
            return $"{(processor.AssignedProcessorSystemModelView.ProcessorModelViewCollection.IndexOf(processor) + 1).ToString()} : ";
        }

        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // One-way binding only.
        throw new NotImplementedException();
    }
}
