/*
 * Work-environment state that reads the project-wide values from the first domain on every access
 * and always reports the UseDefault flag as true.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    internal class HyperionWorkEnvironmentSettingsGlobal : HyperionWorkEnvironmentSettingsState
    {
        protected override IHyperionWorkEnvironmentSettings Settings
        {
            get { return Project.Fetch().GetDomains()[0].HyperionInfo.HyperionSettings.WorkEnvironmentSettings; }
        }

        public override bool UseDefaultHyperionWorkEnvironmentSettings
        {
            get { return true; }
        }

        public override IHyperionWorkEnvironmentSettingsState ChangeToLocal()
        {
            // Copies the values as they are now, so later edits to the project defaults do not
            // reach the new local state.
            return new HyperionWorkEnvironmentSettingsLocal(Settings);
        }
    }
}
