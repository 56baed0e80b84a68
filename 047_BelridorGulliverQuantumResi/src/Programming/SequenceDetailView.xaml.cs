/*
 * Holds the sequence detail view's UI context in its own resources under the key "UIContext", so
 * markup can reach it as a resource.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for SequenceDetailView.xaml
    /// </summary>
    public partial class SequenceDetailView :
        UserControl,
        IView,
        IUIContextAware
    {
        public SequenceDetailView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource exists while the markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }
        public UIContext UIContext
        {
            get { return Resources[nameof(UIContext)] as UIContext; }
            private set { Resources[nameof(UIContext)] = value; }
        }     
    }
}
