/*
 * Work-environment settings that either follow the project defaults or hold a local copy.
 * Switching replaces the inner state object. CreateFrom picks the local state when the row carries
 * all three values and the global state otherwise. All reads, writes and WriteProperties are
 * forwarded to whichever state is current.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public class HyperionWorkEnvironmentSettingsContainer : HyperionWorkEnvironmentSettingsState
    {
        /// <summary>
        /// Set once at construction and replaced only by ChangeToGlobal and ChangeToLocal.
        /// </summary>
        private IHyperionWorkEnvironmentSettingsState state;

        internal HyperionWorkEnvironmentSettingsContainer() : this(new HyperionWorkEnvironmentSettingsGlobal())
        {
        }

        private HyperionWorkEnvironmentSettingsContainer(IHyperionWorkEnvironmentSettingsState state)
        {
            this.state = state;
        }

        internal static HyperionWorkEnvironmentSettingsContainer CreateFrom(IBelridorDataReader reader)
        {
            IHyperionWorkEnvironmentSettingsState state = HyperionWorkEnvironmentSettingsLocal.CreateFrom(reader);

            if (state == null)
            {
                state = new HyperionWorkEnvironmentSettingsGlobal();
            }
            return new HyperionWorkEnvironmentSettingsContainer(state);
        }

        public override bool UseDefaultHyperionWorkEnvironmentSettings
        {
            get
            {
                return state.UseDefaultHyperionWorkEnvironmentSettings;
            }
            set
            {
                // This only switches state and stores no flag. Each state reports the flag as a
                // constant, true for global and false for local, so the new state's answer becomes
                // the flag's value.
                if (UseDefaultHyperionWorkEnvironmentSettings != value)
                {
                    if (value)
                    {
                        ChangeToGlobal();
                    }
                    else
                    {
                        ChangeToLocal();
                    }
                }
            }
        }

        public override double MaxSunlightPenetration
        {
            get { return state.MaxSunlightPenetration; }
            set { state.MaxSunlightPenetration = value; }
        }

        public override double WorkSurfaceHeight
        {
            get { return state.WorkSurfaceHeight; }
            set { state.WorkSurfaceHeight = value; }
        }

        public override double CivilTwilight
        {
            get { return state.CivilTwilight; }
            set { state.CivilTwilight = value; }
        }

        public override IHyperionWorkEnvironmentSettingsState ChangeToGlobal()
        {
            // From local this yields a fresh global state, and the local values are discarded.
            state = state.ChangeToGlobal();
            return state;
        }

        public override IHyperionWorkEnvironmentSettingsState ChangeToLocal()
        {
            // From global this copies the current project values into a new local state, so the
            // area starts from the defaults it was using.
            state = state.ChangeToLocal();
            return state;
        }

        public override void WriteProperties(IWriter writer)
        {
            state.WriteProperties(writer);
        }
    }
}
