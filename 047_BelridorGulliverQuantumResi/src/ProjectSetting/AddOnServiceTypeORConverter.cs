/*
 * Turns a startup-and-warranty value into a bool for a binding: false for BAS3Year or BAS5Year,
 * and true for every other value and for null.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    class AddOnServiceTypeORConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           if (value != null)
            {
                // Parses the value's text, so both the enum value and its name work; text that
                // names no member makes Enum.Parse throw.
                StartupAndWarrantyType startupAndWarrantyType = (StartupAndWarrantyType)Enum.Parse(typeof(StartupAndWarrantyType), value.ToString());
                if (startupAndWarrantyType == StartupAndWarrantyType.BAS3Year || startupAndWarrantyType == StartupAndWarrantyType.BAS5Year)
                {
                    return false;
                }
            }

            return true;
        }

        public virtual object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
