/*
 * Shows a programmable tabletop dimmer whose cord is chosen from a string model code instead of a
 * brush. Setting CordColor collapses both cord elements and then shows the black or white one for
 * a recognised code. No visual state is requested, so only cord visibility changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticTableTopProgrammableDimmerDevice : RealisticProgrammableDevice
    {
        #region Member variables
        private const string ResourceDictionaryName = "TabletopDimmer/TabletopDimmerResources.xaml";
        #endregion

        public RealisticTableTopProgrammableDimmerDevice()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Has no default value in its metadata, so it starts as null and the cord elements keep
        /// whatever visibility the markup gives them until the code is set.
        /// </summary>
        public string CordColor
        {
            get
            {
                return (string)GetValue(CordColorProperty);
            }
            set
            {
                SetValue(CordColorProperty, value);
            }
        }
        // Using a DependencyProperty as the backing store for CordColor. 
        // This enables animation, styling, binding, etc... 
        public static readonly DependencyProperty CordColorProperty =
            DependencyProperty.Register("CordColor", typeof(string), typeof(RealisticTableTopProgrammableDimmerDevice), new PropertyMetadata(new PropertyChangedCallback(CordColorChanged)));

        private static void CordColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            RealisticTableTopProgrammableDimmerDevice device = obj as RealisticTableTopProgrammableDimmerDevice;

            device.CollapseVisibility();
            // Reading the property here gives the same value as args.NewValue, because the
            // callback runs after the new value is stored.
            switch (device.CordColor)
            {
                // Codes are compared exactly and are case sensitive; a lower-case or padded code
                // does not match.
                case "MN":
                    device.BlackCord.Visibility = Visibility.Visible;
                    break;
                case "SW":
                    device.WhiteCord.Visibility = Visibility.Visible;
                    // There is no default branch, so a null or unrecognised code leaves both cords
                    // collapsed and no cord is drawn.
                    break;
            }
        }

        /// <summary>
        /// Runs on every change so that a code switch never leaves the previous cord showing.
        /// </summary>
        private void CollapseVisibility()
        {
            this.BlackCord.Visibility = Visibility.Collapsed;
            this.WhiteCord.Visibility = Visibility.Collapsed;
        }

    }
}
