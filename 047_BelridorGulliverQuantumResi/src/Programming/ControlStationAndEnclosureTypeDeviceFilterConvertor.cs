/*
 * Multi-value converter that merges several bound sources into one CompositeCollection. A single
 * value is passed through unchanged. With several values, each
 * ObservableCollection<DeviceModelViewBase> adds only its integrable devices as separate items,
 * and any other enumerable is wrapped in a CollectionView inside a CollectionContainer.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ControlStationAndEnclosureTypeDeviceFilterConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object outputValue = null;
            CompositeCollection compCollection = null;
            if (values.Length == 1)
            {
                outputValue = values[0];
            }
            else if (values.Length > 1)
            {
                compCollection = new CompositeCollection();
                foreach (var value in values)
                {
                    // Devices are copied at the moment of conversion, while the other enumerables
                    // are shown through a view over their source instead of being copied.
                    if (value is ObservableCollection<DeviceModelViewBase>)
                    {
                        foreach (DeviceModelViewBase device in (ObservableCollection<DeviceModelViewBase>)value)
                        {
                            if (device.IsIntegrableDevice)
                            {
                                compCollection.Add(device);
                            }
                        }
                    }
                    else if (value is IEnumerable)
                    {
                        var collectionView = new CollectionView((IEnumerable)value);
                        var collectionCnt = new CollectionContainer();
                        collectionCnt.Collection = collectionView;
                        compCollection.Add(collectionCnt);
                    }
                }
                // When nothing was added, for example two empty device collections or values that
                // are not enumerable, null is returned; an empty values array also gives null.
                if (compCollection.Count > 0)
                {
                    outputValue = compCollection;
                }
            }
            return outputValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
