/*
 * Code-behind for a color picker control that keeps one selected `ExtendedColor` and changes its
 * properties in place, so anything bound to that object updates through its own change events.
 * Pressing or dragging on the canvas turns the pointer's x and y into hue and saturation on that
 * object. The Apply button puts the color at the front of a fixed list of 20 recent colors and
 * then runs `ApplyCommand`. Picking a swatch in the `ListBox` copies its RGB values back into the
 * selected color.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for ColorPalette.xaml
    /// </summary>
    public partial class ColorPalette
    {
        /// <summary>
        /// The default is black (0, 0, 0); the handlers below always change this object's
        /// properties and never assign a new one.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(nameof(SelectedColor), typeof(ExtendedColor),
                typeof(ColorPalette), new PropertyMetadata(new ExtendedColor(0, 0, 0)));

        public static readonly DependencyProperty ColorFormatProperty =
            DependencyProperty.Register(nameof(ColorFormat), typeof(ColorFormat),
                typeof(ColorPalette), new PropertyMetadata(ColorFormat.RGB));

        public static readonly DependencyProperty ApplyCommandProperty =
            DependencyProperty.Register(nameof(ApplyCommand), typeof(ICommand), typeof(ColorPalette));

        /// <summary>
        /// Currently selected color
        /// </summary>
        public ExtendedColor SelectedColor
        {
            get => (ExtendedColor)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        /// <summary>
        /// Represents the selected color type
        /// </summary>
        public ColorFormat ColorFormat
        {
            get => (ColorFormat)GetValue(ColorFormatProperty);
            set => SetValue(ColorFormatProperty, value);
        }

        ///<summary>
        /// The command to be executed when color is applied to or
        /// selected from recent color palette
        /// </summary>
        public ICommand ApplyCommand
        {
            get => (ICommand)GetValue(ApplyCommandProperty);
            set => SetValue(ApplyCommandProperty, value);
        }

        /// <summary>
        /// Holds exactly 20 entries at all times: the constructor adds 20, and each apply removes
        /// one entry and inserts one, which `ApplyButton_Click` relies on when it drops index 19.
        /// </summary>
        private ObservableCollection<ExtendedColor> recentColors;

        /// <summary>
        /// Color options to be selected from
        /// </summary>
        public ObservableCollection<ExtendedColor> RecentColors => recentColors;

        public ColorPalette()
        {
            // Created before `InitializeComponent`, so the `RecentColors` binding never reads
            // null; the property raises no change notification that could recover from a later
            // assignment.
            recentColors = new ObservableCollection<ExtendedColor>();
            for (var i = 0; i < 20; i++)
            {
                recentColors.Add(new ExtendedColor(0, 0, 0));
            }

            // Each palette gets its own black color, so in-place edits stay within this control.
            SetCurrentValue(SelectedColorProperty, new ExtendedColor(0, 0, 0));

            InitializeComponent();
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            //Adding the selected color to recently used color list
            var matchedColor = RecentColors.FirstOrDefault(color =>
                color.Blue == SelectedColor.Blue &&
                color.Red == SelectedColor.Red &&
                color.Green == SelectedColor.Green);
            // The match compares red, green and blue only. A found entry is moved to the front, so
            // the count stays 20 and the list never holds that color twice.
            if (matchedColor != null)
            {
                // Found, move it to first element
                RecentColors.Remove(matchedColor);
                RecentColors.Insert(0, matchedColor);
            }
            else
            {
                // Not Found, insert it at first position
                RecentColors.RemoveAt(19);
                // A new `ExtendedColor` is inserted instead of `SelectedColor` itself, because the
                // wheel keeps changing `SelectedColor`; storing that object would make the front
                // swatch follow every later edit.
                RecentColors.Insert(0,
                    new ExtendedColor(SelectedColor.Red, SelectedColor.Green, SelectedColor.Blue));
            }

            // Runs only after the recent list is updated, and the parameter is always null.
            ApplyCommand?.Execute(null);
        }

        private void RecentColors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is used, and a pure deselection (no added items) is
            // ignored. The three channels are copied into the existing `SelectedColor`. Each set
            // recomputes HSL and raises its own events, so listeners briefly see mixes such as the
            // new red with the old green.
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is ExtendedColor color)
            {
                SelectedColor.Red = color.Red;
                SelectedColor.Green = color.Green;
                SelectedColor.Blue = color.Blue;
            }
        }

        private void ColorPalette_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Canvas canvas))
            {
                return;
            }

            // The strict bounds exclude the edges, so x stays inside (0, 175) and y inside (0,
            // 138). This keeps hue below 240 and saturation inside (0, 239) before the byte casts.
            var position = Mouse.GetPosition(canvas);
            if (position.X > 0 && position.X < 175 && position.Y > 0 && position.Y < 138)
            {
                // Hue is set before saturation, and each setter rebuilds RGB with the current Lum.
                // At Lum 0 every point on the wheel therefore stays black.
                SelectedColor.Hue = (byte)GetHueFromColorWheel(position.X);
                SelectedColor.Sat = (byte)GetSatFromColorWheel(position.Y);
            }
        }

        private void ColorPalette_MouseMove(object sender, MouseEventArgs e)
        {
            // Only moves with the left button held count, so dragging keeps picking with the same
            // mapping as a click.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (!(sender is Canvas canvas))
                {
                    return;
                }

                var position = Mouse.GetPosition(canvas);
                if (position.X > 0 && position.X < 175 && position.Y > 0 && position.Y < 138)
                {
                    SelectedColor.Hue = (byte)GetHueFromColorWheel(position.X);
                    SelectedColor.Sat = (byte)GetSatFromColorWheel(position.Y);
                }
            }
        }

        /// <summary>
        /// Converts selected X-coordinate position on color wheel to corresponding Hue Value
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private double GetHueFromColorWheel(double x)
        {
            // Linear scale from the canvas width to 0..240; for example x = 87.5 gives 87.5 * 240
            // / 175 = 120.
            return x * 240 / 175;
        }

        /// <summary>
        /// Converts selected Y-coordinate position on color wheel to corresponding Sat Value
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        private double GetSatFromColorWheel(double y)
        {
            //We need to reverse the y order in color wheel. Calculate the difference
            //and deduct it from the max saturation range(239)
            double diff = (y * 239 / 138); //Difference in reverse order
            // Top of the canvas gives full saturation. For example y = 69 gives 239 - 119.5 =
            // 119.5, which the caller's byte cast stores as 119.
            return 239 - diff;
        }
    }
}
