/*
 * Code-behind for the phase control helper dialog, keeping the given UI context in the control's
 * resources under the key UIContext for the XAML to use.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Controls;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for PhaseControlHelperView.xaml
    /// </summary>
    public partial class PhaseControlHelperView : UserControl, IView, IUIContextAware
    {
        public PhaseControlHelperView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource is already present while the XAML
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        #region UIContext Support

        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }
        #endregion
    }
}
