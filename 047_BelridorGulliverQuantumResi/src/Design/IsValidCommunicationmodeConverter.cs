/*
 * Reports whether a communication mode appears in a list of modes, giving false while either bound
 * value is unset.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

public class IsValidCommunicationmodeConverter : IMultiValueConverter
{
    /// <summary>
    /// <para>
    ///  This Converter is used to check the content of the communication mode from the list.
    /// </para>
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var doesContainsValue = false;
        // Fewer than two values, or an unset value in either slot, gives false without reading
        // them.
        if (values.Length >= 2 && values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
        {
            var comunicationMode = (CommunicationMode)values[0];

            // The second value is copied into a list and searched with CommunicationMode's default
            // equality; the first value must be a CommunicationMode for the cast to succeed.
            var commCollection = new List<CommunicationMode>(values[1] as IEnumerable<CommunicationMode> ?? Array.Empty<CommunicationMode>());
            doesContainsValue = commCollection.Contains(comunicationMode);
        }

        return doesContainsValue;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
}
