/*
 * Decides whether a panel's power feed is drawn, in two ways. As a multi-value converter, it shows
 * the feed only when the realistic control is not switched on and the bound panel device supports
 * multiple feeds. As a single-value converter, it shows a device only if it is a FEED in a panel
 * with a terminal block. Both paths default to Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
    public class FeedVisibilityConverter : IMultiValueConverter, IValueConverter
    {
        /// <summary>
        /// Needs at least two values; with fewer, the result is Collapsed without inspecting
        /// anything.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var visibility = Visibility.Collapsed;

            if (values.Length > 1)
            {
                // Find Realistic Control On Off
                object value = values[0];

                // Only a boolean true counts as on; null or a non-bool first value is treated as
                // off and goes on to the panel check.
                if (value is bool isOn && isOn)
                {
                    visibility = Visibility.Collapsed;
                }
                else
                {
                    // Get Panel Object
                    if (values[1] is EnclosureDeviceModelView enclosureDeviceMV && enclosureDeviceMV.EnclosureDevice.DoesMultiFeedSupport())
                    {
                        visibility = Visibility.Visible;
                    }
                }
            }

            return visibility;
        }
        /// <summary>
        /// Answers with a single DoNothing entry, so no bound source is written back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[1] { Binding.DoNothing };
        }

#region IValueConverter Members

        /// <summary>
        /// Converts value to Visibility 
        /// </summary>
        /// <remarks>
        /// IValueConverter Members
        /// </remarks>
        /// <param name="value">enclosure device</param>
        /// <param name="targetType">unused</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        /// <returns>Returns Visible for a feed device in a panel with a terminal block, otherwise Collapsed.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Default behaviour
            var visibility = Visibility.Collapsed;
            // The terminal-block test is made on the enclosure's model info, not on the device's
            // own.
            if (value is EnclosureDeviceModelView enclosureDeviceMV &&enclosureDeviceMV.EnclosureModelView.ModelInfo.IsPanelWithTerminalBlock)
            {
                // Only the first family category decides; further entries in the list are ignored.
                if (enclosureDeviceMV.ModelInfo.FamilyCategoryInfoList[0].FamilyType == InfoObjects.ModelInfo.FamilyType.FEED)
                {
                    visibility = Visibility.Visible;
                }
            }


            return visibility;
        }

        /// <summary>
        /// Not supported, always throws NotSupportedException.
        /// </summary>
        /// <remarks>IValueConverterMembers</remarks>
        /// <param name="value">unused</param>
        /// <param name="targetType">unused</param>
        /// <param name="parameter">unused</param>
        /// <param name="culture">unused</param>
        /// <returns>Never</returns>
        /// <exception cref="NotSupportedException">Thrown any time this is called.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
