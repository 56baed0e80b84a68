/*
 * Picks the designer finish image for a control-station list box. It builds a resource key from
 * the number of stations in the list and the finish name. Gloss and Unknown finishes, missing
 * inputs and unknown keys all yield null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    [ValueConversion(typeof(System.Object[]), typeof(Image))]
    public class DesignerFaceplateFinishConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Image img = null;
            if (value[0] != null && value[0] != DependencyProperty.UnsetValue && value[1] != null && value[1] != DependencyProperty.UnsetValue)
            {
                RealisticControlStationListBox realisticCsListBox = (RealisticControlStationListBox)value[0];
                // Slot 1 must be a ColorFinish; its enum name becomes part of the resource key.
                string finish = ((ColorFinish)value[1]).ToString();

                if ((finish != "Gloss") && (finish != "Unknown"))
                {
                    // With three items, the key is "3-Designer-" followed by the finish name and
                    // "FinishImage". TryFindResource returns null for a missing key, so no
                    // exception reaches the binding.
                    img = (Image)realisticCsListBox.TryFindResource(string.Format("{0}-Designer-{1}FinishImage", realisticCsListBox.Items.Count, finish));
                }
                
            }
            return img;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns a one-element array whatever the number of bound sources, telling WPF to
            // leave the sources unchanged.
            return new object[1] { Binding.DoNothing };
        }

        #endregion
    }
}
