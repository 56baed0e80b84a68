/*
 * Builds the tooltip text for an RF link's device-capacity progress bar from a multi-binding of
 * three values: the bar's maximum, the available device count and the link node view model. Non-RF
 * links and inputs of the wrong types yield Binding.DoNothing, so the target keeps its current
 * value. The remaining count picks one of two localized messages, and a third message is always
 * appended on a new line.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// AssignedDeviceProgressBarConverter: public class to convert device count for RF
    /// </summary>
    [ValueConversion(typeof(int), typeof(string))]
    public class AssignedDeviceProgressBarConverter : IMultiValueConverter
    {
        public const int MessageForRemainingDevices = 29420;
        public const int MessageForNoMoreRemainingDevices = 25465;
        public const int MessageForRepeater = 16824;
        /// <summary>
        /// Addresses held back on an RF link, subtracted from the headroom above the bar's maximum.
        /// </summary>
        public const int numberOfReservedAddressForRepeater = 5;
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The values must arrive in this order: an int maximum, a uint available count, then a
            // LinkNodeModelView.
            if (values[0] is int && values[1] is uint && values[2] is LinkNodeModelView && values[0] != null && values[1] != null)
            {
                int assistantValueForProgressBar = 0;
                int maxValueForProgressBar = (int)values[0];
                int availableDeviceCount = System.Convert.ToInt32(values[1]);
                var linkNodeMv = (LinkNodeModelView)values[2];
                if (!linkNodeMv.LinkNode.IsRFLink)
                {
                    return Binding.DoNothing;
                }
                // Example: available 40 and maximum 30 give 40 - 30 - 5 = 5 remaining, while an
                // available count of 35 or less gives 0.
                if (availableDeviceCount <= maxValueForProgressBar + numberOfReservedAddressForRepeater)
                {
                    assistantValueForProgressBar = 0;
                }
                else
                {
                    // the RF link is using the reserved address of RF module, need to minus number of address reserved for future use.
                    assistantValueForProgressBar = availableDeviceCount - maxValueForProgressBar - numberOfReservedAddressForRepeater;
                }

                string tooltipMessage;
                // A zero count selects the no-more-devices message. Any other count is passed as
                // the format argument of the remaining-devices message.
                if (assistantValueForProgressBar == 0)
                {
                    tooltipMessage = ProjectModelView.GetI18NString((I18NStringKey)MessageForNoMoreRemainingDevices);
                }
                else
                {
                    tooltipMessage = ProjectModelView.GetI18NString((I18NStringKey)MessageForRemainingDevices, assistantValueForProgressBar);
                }
                tooltipMessage += Environment.NewLine + ProjectModelView.GetI18NString((I18NStringKey)MessageForRepeater);
                return tooltipMessage;
            }

            return Binding.DoNothing;
        }

        /// <summary>
        /// One-way only: converting back returns Binding.DoNothing and never pushes a value to the
        /// sources.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing };
        }
    }
}
