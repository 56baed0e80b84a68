/*
 * Pairs the day/night mode settings view model, which goes to the base composer, with its view,
 * which CreateView resolves by type through the service locator.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.ProjectSetting.DayNightModeSettings;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// View Composer for Day/Night mode settings view
    /// </summary>
    public class DayNightModeSettingsViewComposer : ViewComposer
    {
        public DayNightModeSettingsViewComposer(DayNightModeSettingsViewModel dayNightModeSettingsViewModel)
            : base(dayNightModeSettingsViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(DayNightModeSettingsView));
        }
    }
}
