/*
 * Hosts the select-links-and-devices page. The constructor stores the UIContext in the control's
 * resource dictionary before InitializeComponent runs. The explicit IView.DataContext forwards to
 * WPF's DataContext, so the framework can attach a view model through the interface.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for PegasusFirmwareUpgradeSelectLinksAndDevicesView.xaml
    /// </summary>
    public partial class PegasusFirmwareUpgradeSelectLinksAndDevicesView : UserControl, IView, IUIContextAware
    {
        public PegasusFirmwareUpgradeSelectLinksAndDevicesView(UIContext uiContext)
        {
            // Stored first, so the UIContext resource already exists when InitializeComponent
            // loads the markup.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // The as cast yields null when the resource is missing or holds another type.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
