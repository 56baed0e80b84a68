/*
 * Code-behind for the sensor input selector. It stores the UI context and merges the shared
 * Programming/Devices resources, like the other selector views. When the realistic device drawing
 * loads, it matches the drawing's toggle buttons to the selected control station's keypad buttons
 * by component number. It then unchecks the first match it finds.
 */
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for SensorInputSelectorView.xaml
    /// </summary>
    public partial class SensorInputSelectorView : UserControl, IView
    {
        public SensorInputSelectorView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;

                ResourceDictionary dictionary = Application.LoadComponent(new System.Uri("Programming/Devices/Resources.xaml", System.UriKind.Relative)) as ResourceDictionary;
                this.Resources.MergedDictionaries.Add(dictionary);
            }
        }

        private void RealisticDevice_Loaded(object sender, RoutedEventArgs e)
        {
            SensorInputSelectorViewModel viewModel = this.DataContext as SensorInputSelectorViewModel;
            // Keypad buttons are tried in collection order, so the earliest model that has a
            // matching visible toggle decides which button is unchecked.
            foreach (ModelViews.KeypadButtonModelView kbModelView in viewModel.SelectedControlStationDevice.KeypadButtonModelViewCollection)
            {
                foreach (ToggleButton button in UtilityFunctions.FindVisualChildren<ToggleButton>(sender as RealisticProgrammableDevice))
                {
                    // A toggle's Tag must be a string of digits naming a component number. For
                    // example, a Tag of "3" matches the keypad button with ComponentNumber 3.
                    // Hidden toggles and toggles without a Tag are skipped before any parsing is
                    // attempted.
                    if (button.Visibility == Visibility.Visible
                        && button.Tag != null
                        && uint.Parse((string)button.Tag, CultureInfo.InvariantCulture) == kbModelView.ComponentNumber)
                    {
                        button.IsChecked = false;
                        // Returning here leaves only one toggle unchecked, and any later matches
                        // are left as they are.
                        return;
                    }
                }
            }
        }
    }
}
