/*
 * Exposes the daylight work-environment values (work-surface height, maximum sunlight penetration
 * and civil twilight) plus the settings type. Each value is read through from Settings on every
 * access rather than stored here.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public partial class HyperionWorkEnvironmentSettingsState : IHyperionWorkEnvironmentSettingsState
    {       
        public virtual bool UseDefaultHyperionWorkEnvironmentSettings {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        protected virtual IHyperionWorkEnvironmentSettings Settings {
            get { throw new NotImplementedException(); }
        }

        public virtual double WorkSurfaceHeight {
            get { return Settings.WorkSurfaceHeight; }
            set { throw new NotImplementedException(); }
        }

        public virtual double MaxSunlightPenetration {
            get { return Settings.MaxSunlightPenetration; }
            set { throw new NotImplementedException(); }
        }

        public virtual double CivilTwilight {
            get { return Settings.CivilTwilight; }
            set { throw new NotImplementedException(); }
        }

        public HyperionSettingsType SettingsType {
            get { return Settings.SettingsType; }
        }

        /// <summary>
        /// Writes nothing here; because it is virtual, a derived state can override it to write its
        /// properties.
        /// </summary>
        public virtual void WriteProperties(IWriter writer) {
        }

        public virtual IHyperionWorkEnvironmentSettingsState ChangeToGlobal() {
            throw new NotImplementedException();
        }

        public virtual IHyperionWorkEnvironmentSettingsState ChangeToLocal() {
            throw new NotImplementedException();
        }
    }
}
