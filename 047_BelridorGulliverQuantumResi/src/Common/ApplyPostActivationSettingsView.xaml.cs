/*
 * Hosts the post-activation settings view and keeps its UIContext in the control's resources under
 * the key "UIContext", so XAML can resolve it as a resource.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for ApplyPostActivationSettingsView.xaml
    /// </summary>
    public partial class ApplyPostActivationSettingsView : UserControl, IView
    {
        public ApplyPostActivationSettingsView(UIContext uiContext)
        {
			InitializeComponent();
            UIContext = uiContext; 
		}
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

    }
}
