/*
 * Code-behind of the floor-mapping view: it keeps the UIContext in the control's resources and
 * closes a ComboBox drop-down on Enter.
 */
using System.Windows.Controls;
using System.Windows.Interop;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for AsBuiltMapFloorView.xaml
    /// </summary>
    public partial class AsBuiltMapFloorView : UserControl, IView, IUIContextAware
    {
        public AsBuiltMapFloorView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get
            {
                // Stored under the "UIContext" resource key so the markup can look it up as a
                // resource; the getter returns null if that entry is not a UIContext.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        private void ComboBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                var comboBox = sender as ComboBox;
                comboBox.IsDropDownOpen = false;
            }

            // Every key is marked handled, not only Enter, so the ComboBox's own key handling does
            // not run.
            e.Handled = true;

        }
    }
}
