/*
 * A templated control that fills its Part_MainView grid with 60 radio buttons, one for each entry
 * of a fixed 10-by-6 palette, and copies the clicked swatch's red, green and blue into
 * SelectedColor. OnApplyTemplate reads the palette from GetStandardColors, paints each button with
 * its color and stores the RGB triple in the button's Tag. The click handler reads that Tag back.
 * The template must supply the named grid before OnApplyTemplate runs, because the buttons are
 * added straight into it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Declares the grid the control template has to provide. OnApplyTemplate looks it up by this
    /// same name, so the two strings must stay identical.
    /// </summary>
    [TemplatePart(Name = "Part_MainView")]
    public class StandardColorSelector : Control
    {
        /// <summary>
        /// Main panel
        /// </summary>
        private Grid mainView;

         /// <summary>
         /// Palette clicks write into the ExtendedColor already held here; they set its channels
         /// instead of assigning a new ExtendedColor, so a value must be set before the first
         /// click.
         /// </summary>
         public ExtendedColor SelectedColor
        {
            get { return (ExtendedColor)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedColor.  This enables animation, styling, binding, etc...
       public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(ExtendedColor), typeof(StandardColorSelector));

         /// <summary>
         /// Points the default style key at this type so WPF uses the style defined for it, which
         /// is where the template containing Part_MainView comes from.
         /// </summary>
         static StandardColorSelector()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StandardColorSelector), new FrameworkPropertyMetadata(typeof(StandardColorSelector)));
        }

         public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Bind Control Template Parts
            mainView = GetTemplateChild("Part_MainView") as Grid;

            // Set up the standard colors
            RGB[,] standardColors = GetStandardColors();
            // The outer index i is the palette column and the inner index j is the shade within
            // it. The bounds 10 and 6 match the array size built by GetStandardColors.
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    RadioButton colorDisplayButton = new RadioButton();
                    // A shared GroupName puts all 60 swatches in one radio group, so checking one
                    // unchecks the previous one.
                    colorDisplayButton.GroupName = "StandardPaletteButton";
                    RGB colorRGB = standardColors[i, j];
                    // The RGB struct is boxed into Tag, and colorDisplayButton_Click unboxes it to
                    // learn which color was picked.
                    colorDisplayButton.Tag = colorRGB;

                    // Alpha is fixed at 255 so every swatch paints fully opaque; the palette
                    // entries carry no alpha of their own.
                    Brush b = new SolidColorBrush() { Color = new System.Windows.Media.Color() { R = colorRGB.Red, G = colorRGB.Green, B = colorRGB.Blue, A = 255 } };
                    colorDisplayButton.Background = b;
                    colorDisplayButton.Click += new RoutedEventHandler(this.colorDisplayButton_Click);
                    mainView.Children.Add(colorDisplayButton);

                    // Shade j becomes the grid row and palette index i the column; for example,
                    // standardColors[3,1] lands in row 1, column 3.
                    colorDisplayButton.SetValue(Grid.RowProperty, j);
                    colorDisplayButton.SetValue(Grid.ColumnProperty, i);
                }
            }
        }


        /// <summary>
        /// Example: the button built from standardColors[3,1] carries Red 198, Green 217, Blue 240,
        /// and those three bytes are written onto the existing SelectedColor object, so the
        /// property keeps the same instance.
        /// </summary>
        private void colorDisplayButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                // This handler is attached only to buttons created in OnApplyTemplate, so Tag
                // always holds an RGB here.
                RGB rgb = (RGB)((RadioButton)sender).Tag;

                // Update the last chosen color property
                this.SelectedColor.Red = rgb.Red;
                this.SelectedColor.Green = rgb.Green;
                this.SelectedColor.Blue = rgb.Blue;
            }
        }

        /// <summary>
        /// A private byte triple that carries palette entries from GetStandardColors to the
        /// buttons' Tag.
        /// </summary>
        private struct RGB
        {
            public Byte Red;
            public Byte Green;
            public Byte Blue;
        }

        /// <summary>
        /// Builds a new table on every call, indexed [column, shade], with shades 0 through 5 for
        /// each column; the layout in OnApplyTemplate relies on this indexing.
        /// </summary>
        private RGB[,] GetStandardColors()
        {
            RGB[,] returnColors = new RGB[10, 6];

            returnColors[0, 0] = new RGB() { Red = 255, Green = 255, Blue = 255 };
            returnColors[0, 1] = new RGB() { Red = 242, Green = 242, Blue = 242 };
            returnColors[0, 2] = new RGB() { Red = 216, Green = 216, Blue = 216 };
            returnColors[0, 3] = new RGB() { Red = 191, Green = 191, Blue = 191 };
            returnColors[0, 4] = new RGB() { Red = 165, Green = 165, Blue = 165 };
            returnColors[0, 5] = new RGB() { Red = 127, Green = 127, Blue = 127 };

            returnColors[1, 0] = new RGB() { Red = 0, Green = 0, Blue = 0 };
            returnColors[1, 1] = new RGB() { Red = 127, Green = 127, Blue = 127 };
            returnColors[1, 2] = new RGB() { Red = 89, Green = 89, Blue = 89 };
            returnColors[1, 3] = new RGB() { Red = 63, Green = 63, Blue = 63 };
            returnColors[1, 4] = new RGB() { Red = 39, Green = 39, Blue = 39 };
            returnColors[1, 5] = new RGB() { Red = 12, Green = 12, Blue = 12 };

            returnColors[2, 0] = new RGB() { Red = 238, Green = 236, Blue = 225 };
            returnColors[2, 1] = new RGB() { Red = 221, Green = 217, Blue = 195 };
            returnColors[2, 2] = new RGB() { Red = 196, Green = 189, Blue = 151 };
            returnColors[2, 3] = new RGB() { Red = 147, Green = 137, Blue = 83 };
            returnColors[2, 4] = new RGB() { Red = 73, Green = 68, Blue = 41 };
            returnColors[2, 5] = new RGB() { Red = 29, Green = 27, Blue = 16 };

            returnColors[3, 0] = new RGB() { Red = 31, Green = 73, Blue = 125 };
            returnColors[3, 1] = new RGB() { Red = 198, Green = 217, Blue = 240 };
            returnColors[3, 2] = new RGB() { Red = 141, Green = 179, Blue = 226 };
            returnColors[3, 3] = new RGB() { Red = 84, Green = 141, Blue = 212 };
            returnColors[3, 4] = new RGB() { Red = 23, Green = 54, Blue = 93 };
            returnColors[3, 5] = new RGB() { Red = 15, Green = 36, Blue = 62 };

            returnColors[4, 0] = new RGB() { Red = 79, Green = 129, Blue = 189 };
            returnColors[4, 1] = new RGB() { Red = 219, Green = 229, Blue = 241 };
            returnColors[4, 2] = new RGB() { Red = 184, Green = 204, Blue = 228 };
            returnColors[4, 3] = new RGB() { Red = 149, Green = 179, Blue = 215 };
            returnColors[4, 4] = new RGB() { Red = 54, Green = 96, Blue = 146 };
            returnColors[4, 5] = new RGB() { Red = 36, Green = 64, Blue = 97 };

            returnColors[5, 0] = new RGB() { Red = 192, Green = 80, Blue = 77 };
            returnColors[5, 1] = new RGB() { Red = 240, Green = 220, Blue = 219 };
            returnColors[5, 2] = new RGB() { Red = 229, Green = 185, Blue = 183 };
            returnColors[5, 3] = new RGB() { Red = 217, Green = 150, Blue = 148 };
            returnColors[5, 4] = new RGB() { Red = 149, Green = 55, Blue = 52 };
            returnColors[5, 5] = new RGB() { Red = 99, Green = 36, Blue = 35 };

            returnColors[6, 0] = new RGB() { Red = 155, Green = 187, Blue = 89 };
            returnColors[6, 1] = new RGB() { Red = 235, Green = 241, Blue = 221 };
            returnColors[6, 2] = new RGB() { Red = 215, Green = 227, Blue = 188 };
            returnColors[6, 3] = new RGB() { Red = 195, Green = 214, Blue = 155 };
            returnColors[6, 4] = new RGB() { Red = 118, Green = 146, Blue = 60 };
            returnColors[6, 5] = new RGB() { Red = 79, Green = 97, Blue = 40 };

            returnColors[7, 0] = new RGB() { Red = 128, Green = 100, Blue = 162 };
            returnColors[7, 1] = new RGB() { Red = 229, Green = 224, Blue = 236 };
            returnColors[7, 2] = new RGB() { Red = 204, Green = 193, Blue = 217 };
            returnColors[7, 3] = new RGB() { Red = 178, Green = 162, Blue = 199 };
            returnColors[7, 4] = new RGB() { Red = 95, Green = 73, Blue = 122 };
            returnColors[7, 5] = new RGB() { Red = 63, Green = 49, Blue = 81 };

            returnColors[8, 0] = new RGB() { Red = 75, Green = 172, Blue = 198 };
            returnColors[8, 1] = new RGB() { Red = 219, Green = 238, Blue = 243 };
            returnColors[8, 2] = new RGB() { Red = 183, Green = 221, Blue = 232 };
            returnColors[8, 3] = new RGB() { Red = 146, Green = 205, Blue = 220 };
            returnColors[8, 4] = new RGB() { Red = 49, Green = 133, Blue = 155 };
            returnColors[8, 5] = new RGB() { Red = 32, Green = 88, Blue = 103 };

            returnColors[9, 0] = new RGB() { Red = 247, Green = 150, Blue = 70 };
            returnColors[9, 1] = new RGB() { Red = 253, Green = 234, Blue = 218 };
            returnColors[9, 2] = new RGB() { Red = 251, Green = 213, Blue = 181 };
            returnColors[9, 3] = new RGB() { Red = 250, Green = 192, Blue = 143 };
            returnColors[9, 4] = new RGB() { Red = 227, Green = 108, Blue = 9 };
            returnColors[9, 5] = new RGB() { Red = 151, Green = 72, Blue = 6 };

            return returnColors;
        }

    }
}
