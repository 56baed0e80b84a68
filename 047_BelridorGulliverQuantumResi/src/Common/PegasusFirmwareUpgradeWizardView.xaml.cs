/*
 * Outer view of the firmware upgrade wizard, built like the page views. The UIContext is placed in
 * the control's resources under the UIContext key before the markup loads. IView.DataContext
 * passes straight through to WPF's DataContext.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
	/// <summary>
	/// Interaction logic for PegasusFirmwareUpgradeWizardView.xaml
	/// </summary>
	public partial class PegasusFirmwareUpgradeWizardView : UserControl, IView, IUIContextAware
    {
        public PegasusFirmwareUpgradeWizardView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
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
