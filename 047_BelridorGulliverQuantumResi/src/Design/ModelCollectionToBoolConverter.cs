/*
 * Given the parameter "PicoHasRaiseLower" and a list of PicoFilterInfo, returns true when the
 * items disagree on HasRaiseLower and false when they all agree. Every other value or parameter
 * yields false.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Returns a true/false value to determine if certain known IL pico type collection(s) have homogeneity.
    /// </summary>
    public class ModelCollectionToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IList && ((IList)value).Count > 0 && parameter != null && parameter.ToString() == "PicoHasRaiseLower")
            {
                // The list must be non-empty, since item [0] is read up front, and every item must
                // be a PicoFilterInfo or the cast throws.
                var prevItem = (PicoFilterInfo)((IList)value)[0];
                foreach (PicoFilterInfo item in (IList)value)
                {
                    // Each item is compared with the one before it, and the first pass compares
                    // item [0] with itself. Example: [true, true, false] returns true at the third
                    // item.
                    if (prevItem.HasRaiseLower != item.HasRaiseLower)
                    {
                        return true;
                    }

                    prevItem = item;
                }

                return false;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
