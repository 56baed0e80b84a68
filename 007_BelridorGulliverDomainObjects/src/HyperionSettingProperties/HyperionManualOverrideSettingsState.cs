/*
 * Defines the contract for an area's manual-override state: the settings values plus the
 * UseDefault flag and the two mode-switch methods. It also provides the base class that the
 * Global, Local and container variants derive from. Every base member throws
 * NotImplementedException unless a subclass overrides it; the exception is WriteProperties, which
 * writes nothing. Getters read through Settings, so a subclass gets working reads just by
 * overriding Settings.
 */
using System;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public interface IAreaHyperionManualOverrideSettings : IHyperionSettingsProperties, IAreaHyperionManualOverrideSettingProperties, IHyperionManualOverrideSettingProperties
    {

    }

    public class HyperionManualOverrideSettingsState : IHyperionManualOverrideSettingsState
    {

        public virtual Boolean UseDefaultHyperionManualOverrideSettings { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

        protected virtual IHyperionManualOverrideSettings Settings { get { throw new NotImplementedException(); } }

        public virtual ushort? OverrideTime { get { return Settings.OverrideTime; } set { throw new NotImplementedException(); } }

        public virtual byte? OverrideIndividualShadeGroup { get { return Settings.OverrideIndividualShadeGroup; } set { throw new NotImplementedException(); } }

        /// <summary>
        /// Reads through Settings, so it works only in a subclass that overrides Settings.
        /// </summary>
        public HyperionSettingsType SettingsType { get { return Settings.SettingsType; } }

        public virtual IHyperionManualOverrideSettingsState ChangeToGlobal()
        { throw new NotImplementedException(); }

        public virtual IHyperionManualOverrideSettingsState ChangeToLocal()
        { throw new NotImplementedException(); }

        public virtual void WriteProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
        }
    }
}
