/*
 * Checks whether a load type suits a smart lamp fixture type by handing both to ProductInfoHelper.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Design.Loads
{
    public class IsLoadTypeCompatibleWithProductTypeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Answers only when both values have the expected types and the fixture type's
            // Description is not "None". Otherwise Binding.DoNothing leaves the target property's
            // current value in place.
            if (values.Length >= 2 && values[0] is LoadType value &&
                values[1] is SmartLampFixtureType otherValue && otherValue.Description != "None")
            {
                return ProductInfoHelper.IsLoadTypeCompatibleWithProductType(value, otherValue);
            }

            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
