/*
 * Code-behind for the day/night mode settings screen; it keeps the UIContext in the control's
 * resources under the "UIContext" key and sets it before InitializeComponent runs.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting.DayNightModeSettings
{
    /// <summary>
    /// Interaction logic for DayNightModeSettingsView.xaml
    /// </summary>
    public partial class DayNightModeSettingsView : UserControl, IView, IUIContextAware
    {
        public DayNightModeSettingsView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }
        public UIContext UIContext
        {
            get { return (this.Resources[(object)"UIContext"] as UIContext)!; }
            private set { this.Resources[(object)"UIContext"] = (object)value; }
        }
    }
}
