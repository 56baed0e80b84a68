/*
 * Holds one area's manual-override timeout and shade-group flag, either as the area's own copy or
 * as a live view of the project-wide values. HyperionManualOverrideSettings is the plain value
 * holder. The container owns a replaceable state object: a Global state, which reads the first
 * domain's settings on every access, or a Local state, which owns a private copy. The container
 * passes every read, write and save to its current state and swaps that state when
 * UseDefaultHyperionManualOverrideSettings changes. Loading picks Local only when both database
 * columns hold values, and picks Global otherwise.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public interface IHyperionManualOverrideSettings : IHyperionSettingsProperties, IHyperionManualOverrideSettingProperties
    {
    }

    public class HyperionManualOverrideSettings : IHyperionManualOverrideSettings
    {

        private ushort? overrideTime;
        private byte? overrideIndividualShadeGroup;


        #region Constructors

        /// <summary>
        /// Builds a fresh local copy from the defaults configuration, not from the settings stored
        /// in the project.
        /// </summary>
        internal HyperionManualOverrideSettings() : this(HyperionDefaultsConfiguration.Instance.ManualOverrideTime, HyperionDefaultsConfiguration.Instance.OverrideIndividualShadeGroup) { }

        /// <summary>
        /// Copies the values so later edits never reach the source object; .Value throws
        /// InvalidOperationException if either source property is null.
        /// </summary>
        internal HyperionManualOverrideSettings(IHyperionManualOverrideSettings settings) : this(settings.OverrideTime.Value, settings.OverrideIndividualShadeGroup.Value) { }

        private HyperionManualOverrideSettings(ushort overrideTime, byte overrideIndividualShadeGroup)
        {
            this.overrideTime = overrideTime;
            this.overrideIndividualShadeGroup = overrideIndividualShadeGroup;
        }

        #endregion

        #region Properties

        public ushort? OverrideTime
        {
            get { return overrideTime; }
            set { if (overrideTime != value) { overrideTime = value; } }
        }

        public byte? OverrideIndividualShadeGroup
        {
            get { return overrideIndividualShadeGroup; }
            set { if (overrideIndividualShadeGroup != value) { overrideIndividualShadeGroup = value; } }
        }


        public HyperionSettingsType SettingsType { get { return HyperionSettingsType.ManualOverrideSettings; } }

        #endregion

        #region Methodss

        internal static HyperionManualOverrideSettings CreateFrom(IBelridorDataReader reader)
        {
            ushort? overrideTime = reader.GetUInt16("OverrideTime");
            byte? overrideIndividualShadeGroup = reader.GetNullableByte("OverrideIndividualShadeGroup");
            // Both columns must hold values; if either is null, the row counts as having no local
            // settings and the caller falls back to the project defaults.
            if (overrideTime != null && overrideIndividualShadeGroup != null)
            {
                return new HyperionManualOverrideSettings((ushort)overrideTime.Value, (byte)overrideIndividualShadeGroup.Value);
            }
            return null;
        }

        public void WriteProperties(IWriter writer)
        {
            // Writes the settings type as a byte tag ahead of the two values.
            writer.Write("OverrideTimeType", (byte)SettingsType);
            writer.Write("OverrideTime", OverrideTime);
            writer.Write("OverrideIndividualShadeGroup", OverrideIndividualShadeGroup);
        }

        #endregion
    }

    public class HyperionManualOverrideSettingsContainer : HyperionManualOverrideSettingsState
    {
        #region Private Data Members

        private IHyperionManualOverrideSettingsState state;

        #endregion

        #region Constructors

        /// <summary>
        /// A new area starts out following the project defaults.
        /// </summary>
        internal HyperionManualOverrideSettingsContainer() : this(new HyperionManualOverrideSettingsGlobal()) { }

        private HyperionManualOverrideSettingsContainer(IHyperionManualOverrideSettingsState state)
        {
            this.state = state;
        }

        #endregion

        #region Methods

        internal static HyperionManualOverrideSettingsContainer CreateFrom(IBelridorDataReader reader)
        {
            // For example, a row whose OverrideTime column is null yields null here, so the area
            // loads as Global; a Global state writes nothing, so saving and reloading that area
            // keeps it Global.
            IHyperionManualOverrideSettingsState state = HyperionManualOverrideSettingsLocal.CreateFrom(reader);
            if (state == null)
            {
                state = new HyperionManualOverrideSettingsGlobal();
            }
            return new HyperionManualOverrideSettingsContainer(state);
        }

        public override bool UseDefaultHyperionManualOverrideSettings
        {
            get { return state.UseDefaultHyperionManualOverrideSettings; }
            // Does nothing when the flag already matches, so the state is never asked to switch to
            // the mode it is already in; the base implementation of that switch throws.
            set { if (UseDefaultHyperionManualOverrideSettings != value) { if (value) { ChangeToGlobal(); } else { ChangeToLocal(); } } }
        }

        public override ushort? OverrideTime
        {
            get { return state.OverrideTime; }
            // Global states don't override this setter, so assigning in Global mode throws
            // NotImplementedException until the area has been switched to local.
            set { state.OverrideTime = value; }
        }

        public override byte? OverrideIndividualShadeGroup
        {
            get { return state.OverrideIndividualShadeGroup; }
            set { state.OverrideIndividualShadeGroup = value; }
        }

        public override IHyperionManualOverrideSettingsState ChangeToGlobal()
        {
            // Replaces the state and discards any local values; a later ChangeToLocal copies the
            // project values as they are at that moment, not the earlier local ones.
            state = state.ChangeToGlobal();
            return state;
        }

        public override IHyperionManualOverrideSettingsState ChangeToLocal()
        {
            state = state.ChangeToLocal();
            return state;
        }


        public override void WriteProperties(IWriter writer)
        {
            state.WriteProperties(writer);
        }


        #endregion
    }

    class HyperionManualOverrideSettingsGlobal : HyperionManualOverrideSettingsState
    {
        protected override IHyperionManualOverrideSettings Settings
        {
            // Read on every access, so a Global area always shows the current values of the first
            // domain's settings.
            get { return Project.Fetch().GetDomains()[0].HyperionInfo.HyperionSettings.ManualOverrideSettings; }
        }

        public override Boolean UseDefaultHyperionManualOverrideSettings { get { return true; } }

        /// <summary>
        /// Takes a copy of the current project values as the new local settings.
        /// </summary>
        public override IHyperionManualOverrideSettingsState ChangeToLocal()
        {
            return new HyperionManualOverrideSettingsLocal(Settings);
        }
    }

    class HyperionManualOverrideSettingsLocal : HyperionManualOverrideSettingsState
    {
        #region Constructors

        private IHyperionManualOverrideSettings settings;

        public HyperionManualOverrideSettingsLocal()
        {
            // Starts from the defaults configuration rather than from the project's stored values.
            settings = new HyperionManualOverrideSettings();
        }

        internal HyperionManualOverrideSettingsLocal(IHyperionManualOverrideSettings settings)
        {
            // Copies again, so a Local state never shares its settings object with the
            // project-wide settings or with the object the reader produced.
            this.settings = new HyperionManualOverrideSettings(settings);
        }

        internal static HyperionManualOverrideSettingsLocal CreateFrom(IBelridorDataReader reader)
        {
            IHyperionManualOverrideSettings settings = HyperionManualOverrideSettings.CreateFrom(reader);
            if (settings != null)
            {
                return new HyperionManualOverrideSettingsLocal(settings);
            }
            return null;
        }

        #endregion

        protected override IHyperionManualOverrideSettings Settings { get { return settings; } }

        public override Boolean UseDefaultHyperionManualOverrideSettings { get { return false; } }

        public override ushort? OverrideTime
        { set { Settings.OverrideTime = value; } }

        public override byte? OverrideIndividualShadeGroup
        { set { Settings.OverrideIndividualShadeGroup = value; } }

        /// <summary>
        /// Drops the local copy; the new Global state reads the project values afresh.
        /// </summary>
        public override IHyperionManualOverrideSettingsState ChangeToGlobal()
        { return new HyperionManualOverrideSettingsGlobal(); }

        /// <summary>
        /// Writes the hyperion manual override settings
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteProperties(IWriter writer)
        {
            Settings.WriteProperties(writer);
        }

    }
}
