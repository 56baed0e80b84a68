/*
 * Hosts the adjust-daylighting page as a view that carries its UI context. The context is written
 * into the control's resources under "UIContext" before InitializeComponent, so it is already
 * present while the markup loads. The explicit IView.DataContext forwards to the WPF DataContext.
 */
using Autofac;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for AdjustDaylightingView.xaml
    /// </summary>
    public partial class AdjustDaylightingView : UserControl, IView, IUIContextAware
    {
        public AdjustDaylightingView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        object IView.DataContext { get => DataContext; set => DataContext = value; }
    }
}
