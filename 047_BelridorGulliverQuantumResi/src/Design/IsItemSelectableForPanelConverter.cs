/*
 * A one-way WPF converter that decides whether an item may be picked as a new panel. It applies
 * the same rule to a domain EnclosureDevice and to an EnclosureDeviceModelView: a processor, or a
 * device whose enclosure type is HQeWP, is not selectable. Null and every other type count as
 * selectable.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Converter to determine whether an item can be selected as a new panel. If the source object is
    /// a processor then it's false
    /// </summary>
    public class IsItemSelectableForPanelConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starts as true, so null input and types other than the two handled ones are
            // selectable.
            bool isItemSelectable = true;

            if (value != null)
            {
                EnclosureDevice d = value as EnclosureDevice;
                if (d != null)
                {
                    // The item is selectable only when it is not a processor and either has no
                    // enclosure device info or has a type other than HQeWP. A non-processor with
                    // no enclosure info gives true.
                    isItemSelectable =
                        (d.IsProcessor == false
                        && (d.ModelInfo.EnclosureDeviceInfo == null ||
                            d.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.HQeWP) == true);
                }
                else
                {
                    EnclosureDeviceModelView c = value as EnclosureDeviceModelView;
                    if (c != null)
                    {
                        isItemSelectable =
                        (c.IsProcessor == false &&
                        (c.ModelInfo.EnclosureDeviceInfo == null ||
                        c.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.HQeWP) == true);
                    }
                }
            }

            return isItemSelectable;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so bindings that use this converter must be one-way.
            throw new NotSupportedException();
        }
        #endregion
    }
}
