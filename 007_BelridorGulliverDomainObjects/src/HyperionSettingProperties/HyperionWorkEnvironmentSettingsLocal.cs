/*
 * Work-environment state that owns its own HyperionWorkEnvironmentSettings copy and always reports
 * the UseDefault flag as false. Setters write only to that copy, and reads go through the base
 * getters to the same Settings.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    internal class HyperionWorkEnvironmentSettingsLocal : HyperionWorkEnvironmentSettingsState
    {
        private IHyperionWorkEnvironmentSettings settings;

        /// <summary>
        /// Starts from the configured defaults in HyperionDefaultsConfiguration.
        /// </summary>
        internal HyperionWorkEnvironmentSettingsLocal()
        {
            settings = new HyperionWorkEnvironmentSettings();
        }

        internal HyperionWorkEnvironmentSettingsLocal(IHyperionWorkEnvironmentSettings settings)
        {
            // Takes a copy, so the caller's object is never changed through this state.
            this.settings = new HyperionWorkEnvironmentSettings(settings);
        }

        internal static HyperionWorkEnvironmentSettingsLocal CreateFrom(IBelridorDataReader reader)
        {
            IHyperionWorkEnvironmentSettings settings = HyperionWorkEnvironmentSettings.CreateFrom(reader);

            // Null when any of the three columns is missing, and the container then falls back to
            // the global state.
            if (settings != null)
            {
                return new HyperionWorkEnvironmentSettingsLocal(settings);
            }
            else
            {
                return null;
            }
        }

        protected override IHyperionWorkEnvironmentSettings Settings
        {
            get { return settings; }
        }

        public override bool UseDefaultHyperionWorkEnvironmentSettings
        {
            get { return false; }
        }

        public override double MaxSunlightPenetration
        {
            set { Settings.MaxSunlightPenetration = value; }
        }

        public override double WorkSurfaceHeight
        {
            set { Settings.WorkSurfaceHeight = value; }
        }

        public override double CivilTwilight
        {
            set { Settings.CivilTwilight = value; }
        }

        public override IHyperionWorkEnvironmentSettingsState ChangeToGlobal()
        {
            // Returns a fresh global state; the local values are not kept.
            return new HyperionWorkEnvironmentSettingsGlobal();
        }   

        public override void WriteProperties(IWriter writer)
        {
            // Writes the local copy's values, not the project's.
            Settings.WriteProperties(writer);
        }
    }
}
