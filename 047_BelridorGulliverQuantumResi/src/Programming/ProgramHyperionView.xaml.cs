/*
 * Code-behind for the Hyperion programming view; the constructor stores the given UIContext in the
 * control's resources under the key "UIContext", and the property reads it back from there.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for ProgramHyperionView.xaml
    /// </summary>
    public partial class ProgramHyperionView : UserControl, IView, IUIContextAware
    {
        public ProgramHyperionView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get => (UIContext)Resources["UIContext"];
            private set => Resources["UIContext"] = value;
        }
    }
}
