/*
 * Hosts the right-hand diagnosis panel, storing the UIContext in the control's resources under
 * "UIContext" before InitializeComponent runs, so it is present when the markup loads, and
 * exposing DataContext through IView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsIdentifyLoadsRightView.xaml
    /// </summary>
    public partial class DiagnosticsIdentifyLoadsRightView : UserControl, IView
    {
        public DiagnosticsIdentifyLoadsRightView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        object IView.DataContext
        {
            get => DataContext;
            set => DataContext = value;
        }
    }
}
