/*
 * Hosts the activation screen's XAML and keeps its UIContext in the control's Resources under the
 * key "UIContext".
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for ActivateView.xaml
    /// </summary>
    public partial class ActivateView : UserControl, IView
    {
        public ActivateView(UIContext uiContext)
        {
            // The value is set before InitializeComponent, so it is already in Resources when the
            // XAML loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // The "as" cast gives null if the entry is missing or is not a UIContext.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }
    }
}
