/*
 * Gathers every link node of each input node's device and keeps only the Dali links, returning a
 * new list. Null or unset input gives null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class DigitalBallastLinkOnDbiLinkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return null;
            }
            // Value must be an ObservableCollection<LinkNodeModelView> whose nodes all have a
            // DeviceModelView; a device reached from several nodes contributes its links once per
            // node.
            return (value as ObservableCollection<LinkNodeModelView>).SelectMany(p => p.DeviceModelView.LinkNodeModelViewCollection).Where(p => p.LinkType == Gulliver.InfoObjects.ModelInfo.LinkType.Dali).ToList();
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
