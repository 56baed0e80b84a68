/*
 * Draws a handheld remote and maps its buttons to component numbers. The multi-value converter
 * takes a device model view and a set of physical button types and returns the component number of
 * the first matching button as text, falling back to the converter parameter. The control holds
 * six overlaid button layers, one for each pairing of colour group with light or shade use.
 * Whenever the colour or the light/shade flag changes, all layers are collapsed first and then the
 * one that matches is shown.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Maps a device's physical button types to the component number of the matching button.
    /// </summary>
    internal class PicoButtonToComponentNumberConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Convert to multivalue binding
        /// </summary>
        /// <param name="values">Multiple binding values</param>
        /// <param name="targetType">The Type of the target</param>
        /// <param name="parameter">The converter parameter</param>
        /// <param name="culture">The culture information</param>
        /// <returns>Returns the number as string.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter parameter is the fallback result, returned when values[0] is not a
            // device model view, when the device has other than exactly one button group, or when
            // no button matches.
            object result = parameter;
            DeviceModelViewBase deviceModelViewBase = values[0] as DeviceModelViewBase;
            if (null != deviceModelViewBase)
            {
                // Button types are read from values[2] onward; values[1] is not read by this
                // converter.
                var buttonTypes = this.GetPhysicalButtonTypeCollection(values);

                // Matching button types are single button groups.
                if (deviceModelViewBase.ChildButtonGroupModelViewCollection.Count == 1)
                {
                    // Buttons are checked in collection order and the first one whose type is in
                    // the list wins, so later buttons with a listed type are ignored.
                    foreach (var buttonModel in deviceModelViewBase.ChildButtonGroupModelViewCollection[0].KeypadButtonModelViewCollection)
                    {
                        if (buttonTypes.Contains(buttonModel.PhysicalButtonType))
                        {
                            // The component number is formatted with the invariant culture, so the
                            // text does not depend on the user's locale.
                            result = buttonModel.ComponentNumber.ToString(I18NManager.InvariantCulture);
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// For values of length two or less the list is empty, and Convert then returns the
        /// parameter because nothing can match. Each value from index 2 onward must be a boxed
        /// PhysicalButtonType, or the cast throws.
        /// </summary>
        private System.Collections.Generic.List<Belridor.Gulliver.InfoObjects.ModelInfo.PhysicalButtonType> GetPhysicalButtonTypeCollection(object[] values)
        {
            var buttonTypesCollection = new System.Collections.Generic.List<Belridor.Gulliver.InfoObjects.ModelInfo.PhysicalButtonType>();
            if (values.Length > 2)
            {
                for (int i = 2; i < values.Length; i++)
                {
                    buttonTypesCollection.Add((Belridor.Gulliver.InfoObjects.ModelInfo.PhysicalButtonType)values[i]);
                }
            }

            return buttonTypesCollection;
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">Source value</param>
        /// <param name="targetTypes">The array of types of the target</param>
        /// <param name="parameter">The converter parameter</param>
        /// <param name="culture">The culture information</param>
        /// <returns>Never returns.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    public partial class RealisticPico : RealisticControlBase 
    {
        #region DependencyProperties

        /// <summary>
        /// Defaults to true, so the light button layers are chosen until the property is set to
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsLightPicoProperty =
           DependencyProperty.Register(nameof(IsLightPico), typeof(bool),
           typeof(RealisticPico),
           new UIPropertyMetadata(true, new PropertyChangedCallback(IsLightPicoChanged)));

        public bool IsLightPico
        {
            get
            {
                return (bool)GetValue(IsLightPicoProperty);
            }
            set
            {
                SetValue(IsLightPicoProperty, value);
            }
        }

        /// <summary>
        /// The value is a colour abbreviation matched against the cases in UpdateButtons.
        /// </summary>
        public static readonly DependencyProperty PicoColorProperty =
          DependencyProperty.Register(nameof(PicoColor), typeof(string),
          typeof(RealisticPico),
          new UIPropertyMetadata("", new PropertyChangedCallback(PicoColorChanged)));

        public string PicoColor
        {
            get
            {
                return (string)GetValue(PicoColorProperty);
            }
            set
            {
                SetValue(PicoColorProperty, value);
            }
        }

        /// <summary>
        /// Collapsing comes before UpdateButtons because UpdateButtons only ever makes a layer
        /// visible; without it, the layer from the previous state would stay shown under the new
        /// one.
        /// </summary>
        private static void IsLightPicoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPico csd = (RealisticPico)d;
            csd.CollapseButtons();
            UpdateButtons(csd);
        }

        private static void PicoColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPico csd = (RealisticPico)d;
            csd.CollapseButtons();
            UpdateButtons(csd);
        }

        /// <summary>
        /// Only one layer becomes visible, chosen by colour group and IsLightPico. For example,
        /// "GR" with IsLightPico false shows Pico_Buttons_Shade_For_Dark_Colors. A colour not
        /// listed leaves every layer collapsed.
        /// </summary>
        private static void UpdateButtons(RealisticPico csd)
        {
            switch (csd.PicoColor)
            {
                // "WG" has its own pair of layers, apart from the light and dark colour groups.
                case "WG":
                    if (csd.IsLightPico)
                        csd.Pico_Buttons.Visibility = Visibility.Visible;
                    else
                        csd.Pico_Buttons_Shade.Visibility = Visibility.Visible;
                    break;
                case "WH":
                case "IV":
                case "AL":
                case "LA":
                    if (csd.IsLightPico)
                        csd.Pico_Buttons_For_Light_Colors.Visibility = Visibility.Visible;
                    else
                        csd.Pico_Buttons_Shade_For_Light_Colors.Visibility = Visibility.Visible;
                    break;
                case "BL":
                case "GR":
                case "SR":
                    if (csd.IsLightPico)
                        csd.Pico_Buttons_For_Dark_Colors.Visibility = Visibility.Visible;
                    else
                        csd.Pico_Buttons_Shade_For_Dark_Colors.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Hides all six layers, so that the caller can then show just one.
        /// </summary>
        private void CollapseButtons()
        {
            this.Pico_Buttons.Visibility = Visibility.Collapsed;
            this.Pico_Buttons_For_Dark_Colors.Visibility = Visibility.Collapsed;
            this.Pico_Buttons_For_Light_Colors.Visibility = Visibility.Collapsed;
            this.Pico_Buttons_Shade.Visibility = Visibility.Collapsed;
            this.Pico_Buttons_Shade_For_Dark_Colors.Visibility = Visibility.Collapsed;
            this.Pico_Buttons_Shade_For_Light_Colors.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Constructor(s)

        private const string ResourceDictionaryName = "Pico/PicoResources.xaml";
        
        /// <summary>
        /// The resource dictionary path passed to the base is relative to the RealisticControls
        /// folder.
        /// </summary>
        public RealisticPico()
            :base(ResourceDictionaryName)                              
        {            
            InitializeComponent();
        }
        
        #endregion
    }
}
