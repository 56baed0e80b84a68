/*
 * Code-behind for the key-card input selector view. Setting UIContext stores it in the resources
 * under "UIContext" and merges the shared Programming/Devices resource dictionary. The constructor
 * does this before InitializeComponent so the markup can resolve both. Once the view has loaded,
 * the device context menu is given the view model, and Alt+Delete is bound to clearing custom
 * programming and engraving.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for VingCardInputSelectorView.xaml
    /// </summary>
    public partial class VingCardInputSelectorView : UserControl, IView
    {
        private KeyBinding clearKeyBinding;

        public VingCardInputSelectorView(UIContext uiContext)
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

                // The dictionary is loaded and merged on every set. The setter is private and only
                // the constructor calls it, so the dictionary is merged once per view.
                ResourceDictionary dictionary = Application.LoadComponent(new System.Uri("Programming/Devices/Resources.xaml", System.UriKind.Relative)) as ResourceDictionary;
                this.Resources.MergedDictionaries.Add(dictionary);
            }
        }

        private VingCardInputSelectorViewModel ViewModel
        {
            get { return this.DataContext as VingCardInputSelectorViewModel; }
        }


        /// <summary>
        /// A ContextMenu opens in its own popup and does not inherit the view's DataContext, so it
        /// is handed the view model when it loads.
        /// </summary>
        private void ContextMenu_ForDevice_Loaded(object sender, RoutedEventArgs e)
        {
            ((ContextMenu)sender).DataContext = this.ViewModel;
        }

        private void VingCardInputSelectorView_Loaded(object sender, RoutedEventArgs e)
        {
            // Add the keybindings after loading to allow parent datacontext to be set
            if (clearKeyBinding != null)
            {
                this.InputBindings.Remove(clearKeyBinding);
            }
            clearKeyBinding = new KeyBinding(this.ViewModel.ClearDeviceCustomProgrammingAndEngravingCommand, Key.Delete, ModifierKeys.Alt);
            this.InputBindings.Add(clearKeyBinding);
        }

    }
}
