/*
 * Written from its callers (declared nowhere in the first commit): 047's XC bulk operation view
 * uses it as a button that names its icon by a path and lays its icon and content out in an
 * orientation; its style draws them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls.Native
{
    public class Button : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty IconPathProperty = DependencyProperty.Register(
            nameof(IconPath), typeof(string), typeof(Button), new PropertyMetadata(null));

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            nameof(Orientation), typeof(Orientation), typeof(Button), new PropertyMetadata(Orientation.Horizontal));

        public string IconPath
        {
            get { return (string)GetValue(IconPathProperty); }
            set { SetValue(IconPathProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
    }
}
