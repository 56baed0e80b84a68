/*
 * Code-behind for the shade controllable output editor. It stores the given UI context in the
 * control's resources before the XAML loads. On load it fills the shared fabric model number list
 * from ShadeValidationServiceManager when shade models are available and the list is empty. The
 * remaining handlers manage focus for the fabric model number combo box and text box.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class ShadeControllableOutputView : UserControl, IView, IUIContextAware
    {
        #region Constructor
        public ShadeControllableOutputView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
            this.Loaded += this.ShadeControllableOutputView_Loaded;
        }

        /// <summary>
        /// Clears the combo's selection on load, so it starts with no item shown.
        /// </summary>
        private void fabricModelNumberComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            ((ComboBox)sender).SelectedIndex = -1;
        }

        #region UIContext Support

        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }
        #endregion

        private void FabricModelNumberTextbox_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is moved only to an editable box, with the caret placed after the last
            // character so typing appends.
            if (!((TextBox)sender).IsReadOnly)
            {
                ((TextBox)sender).Focus();
                ((TextBox)sender).CaretIndex = ((TextBox)sender).Text.Length;
            }
        }
        private void fabricModelNumberComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection moves keyboard focus to the combo, so later keys reach it rather than the
            // grid.
            Keyboard.Focus((ComboBox)sender);
        }
        private void ShadeControllableOutputView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loads only when the shared list is empty; if loading yields nothing, every later
            // load of the view tries again.
            if (ProductInfoHelper.AreShadeModelsAvailable() && ShadeValidationServiceManager.Instance.FabricModelNumbers.Count == 0)
            {
                ShadeValidationServiceManager.Instance.LoadFabricModelNumbers();
            }
        }
        #endregion
    }
}
