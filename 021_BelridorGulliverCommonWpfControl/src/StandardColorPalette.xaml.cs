/*
 * Defines a control with no visual tree of its own, whose look comes from a default style keyed by
 * its own type. It exposes a `SelectedColor` dependency property with no default value. Each time
 * a template is applied, it resets the bound `ExtendedColor` to black by changing its properties
 * in place.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class StandardColorPalette : Control
    {
        public static readonly System.Windows.DependencyProperty SelectedColorProperty;

        #region Dependency Properties

        /// <summary>
        /// Currently selected color
        /// </summary>
        public ExtendedColor SelectedColor
        {
            get => (ExtendedColor)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        

        #endregion

        static StandardColorPalette()
        {
            // Registered in the static constructor so the property and the style key exist before
            // any instance is built.
            SelectedColorProperty =
                System.Windows.DependencyProperty.Register(nameof(SelectedColor), typeof(ExtendedColor),
                    typeof(StandardColorPalette));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(StandardColorPalette),
                new FrameworkPropertyMetadata(typeof(StandardColorPalette)));
        }

        /// <summary>
        /// Resets the selected color to black
        /// </summary>
        private void InitializeColorPalette()
        {
            // Only R, G and B of this color are read below, and all three are 0.
            var defaultColor = System.Windows.Media.Color.FromArgb(1, 0, 0, 0);        
            // Black is a gray, so this gives HSL (0, 0, 0).
            HSL hsl = ColorConversionUtilityFuntions.RGBtoHSL(new RGB(0, 0, 0));
            // HSL is set first and RGB after. Each setter skips unchanged values, so a color that
            // is already black raises no events. For red (0, 240, 120), setting Sat to 0 first
            // gives gray (127, 127, 127), then Lum 0 gives black, and the RGB sets then do
            // nothing.
            SelectedColor.Hue = hsl.Hue;
            SelectedColor.Sat = hsl.Saturation;
            SelectedColor.Lum = hsl.Lum;           
            SelectedColor.Red = defaultColor.R;
            SelectedColor.Green = defaultColor.G;
            SelectedColor.Blue = defaultColor.B;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Runs after the base template is applied, so every re-templating resets the color
            // again.
            InitializeColorPalette();        
        }
    }
}
