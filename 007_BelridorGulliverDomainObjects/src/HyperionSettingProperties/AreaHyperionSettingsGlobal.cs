/*
 * Represents an area that follows the project-wide defaults. It owns no record, reports all four
 * UseDefault flags as true, and reads and writes every value on the settings of the project's
 * first domain.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    internal class AreaHyperionSettingsGlobal : AreaHyperionSettingsState
    {
        public AreaHyperionSettingsGlobal(Area owner)
            : base(owner)
        {
        }

        public override IHyperionSettings Settings
        {
            // Looked up on every access rather than cached, so it always reflects the project's
            // current settings.
            get { return Project.Fetch().GetDomains()[0].HyperionInfo.HyperionSettings; }
        }

        public override bool UseDefaultHyperionBehaviorSettings
        {
            get { return true; }
        }

        public override bool UseDefaultHyperionManualOverrideSettings
        {
            get { return true; }
        }

        public override bool UseDefaultHyperionNighttimeSettings
        {
            get { return true; }
        }

        public override bool UseDefaultHyperionWorkEnvironmentSettings
        {
            get { return true; }
        }

        public override IAreaHyperionSettingsState ChangeToGlobal()
        {
            return this;
        }

        public override IAreaHyperionSettingsState ChangeToLocal()
        {
            // Leaving the defaults builds a local state through the public constructor, which
            // calls SetNew.
            return new AreaHyperionSettingsLocal(Owner);
        }
    }
}
