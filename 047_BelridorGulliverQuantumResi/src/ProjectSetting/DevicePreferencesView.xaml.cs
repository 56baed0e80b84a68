/*
 * A user control that keeps its UIContext as a resource under the key "UIContext", so the markup
 * and code can both reach it.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Interaction logic for DevicePreferencesView.xaml
    /// </summary>
    public partial class DevicePreferencesView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DevicePreferencesView(UIContext uiContext)
        {
            // This is stored before InitializeComponent so the resource already exists when the
            // markup loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Get the UIContext.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Because of the cast with "as", this returns null if the entry is not a
                // UIContext.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
    }
}
