/*
 * Shows the Ethernet breadcrumb only when the flag in values[0] is true and the Ethernet entry in
 * values[2] belongs to a processor other than the one in values[1]. Missing or wrongly typed
 * values hide it, and writing back does nothing.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using Belridor.Gulliver.ModelViews;

    public class EthernetBreadCrumbVisibiltyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;
            if (values[0] is bool)
            {
                var ethernet = values[2] as EthernetModelView;
                var processorMv = values[1] as ProcessorModelView;
                // The processor's own Ethernet entry has that processor as parent, so it gets no
                // breadcrumb.
                if (ethernet == null || processorMv == null)
                {
                    visibility = Visibility.Collapsed;
                }
                else if (ethernet.ParentModelView != processorMv && ((bool)values[0]))
                {
                    visibility = Visibility.Visible;
                }
            }

            return visibility;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new[] { Binding.DoNothing };
        }
    }
}
