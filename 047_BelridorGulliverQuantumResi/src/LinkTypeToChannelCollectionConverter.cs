/*
 * Turns a link's type into the channel list its selector should offer: A3 gets DefaultRFChannels
 * and A0 gets ClearConnectTypeXChannels. A null, a value that is not a LinkType, or any other link
 * type returns Binding.DoNothing, which leaves the target unchanged.
 */
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi;

public class LinkTypeToChannelCollectionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is null || value is not LinkType)
        {
            return Binding.DoNothing;
        }
        value = (LinkType)value;

        return value is LinkType linkType ? linkType switch
        {
            LinkType.A3 => Common.ApplicationViewModel.Instance.DefaultRFChannels,
            LinkType.A0 => Common.ApplicationViewModel.Instance.ClearConnectTypeXChannels,
            _ => Binding.DoNothing,
        } : Binding.DoNothing;
    }
    /// <summary>
    /// Conversion back always does nothing, so the binding only works one way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}
