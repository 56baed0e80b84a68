/*
 * Multi-value converter that returns true when the first bound value is a processor system with at
 * least one processor whose response state is Succeeded. A null, wrong-typed or empty system gives
 * false, and the other values are ignored.
 */
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Common;

internal class ProcessorSystemStatusConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        bool result = false;
        // values[0] is indexed directly, so an empty values array throws instead of returning
        // false.
        var system = values[0] as ProcessorSystemModelView;

        if (system != null)
        {
            if (system.ProcessorModelViewCollection.Any(processor => processor.ResponseReceived == DeviceResponseStateEnum.Succeeded))
            {
                result = true;
            }
        }

        return result;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
