/*
 * Shows the shade preset detail panel with its previous and next links, and keeps the UIContext
 * passed to the constructor in the control's resources under the "UIContext" key.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for ShadePresetDetailView.xaml
    /// </summary>
    public partial class ShadePresetDetailView : UserControl, IView, IUIContextAware
    {
        public ShadePresetDetailView(UIContext uiContext)
        {
            // This is assigned before InitializeComponent so the resource already exists when the
            // markup is loaded.
            UIContext = uiContext;
            InitializeComponent();
        }
    
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
