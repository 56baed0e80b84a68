/*
 * Written for the build: the shade-movement behaviour group (HyperionBehavior, minimum time between
 * movements, maximum movements a day) that HyperionSettings, AreaHyperionSettings and
 * IHyperionBehaviorSettingsState name and the first commit declares nowhere. It follows the
 * manual-override and nighttime files: a value holder, a container that hands every read, write and
 * save to its current Global or Local state, and the two states. The defaults configuration gives
 * the behaviour and the minimum time; it holds no daily maximum, so a new holder leaves it null.
 */
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public interface IHyperionBehaviorSettings : IHyperionSettingsProperties, IHyperionBehaviorSettingProperties
    {
    }

    public interface IAreaHyperionBehaviorSettings : IHyperionSettingsProperties, IAreaHyperionBehaviorSettingProperties, IHyperionBehaviorSettingProperties
    {
    }

    /// <summary>
    /// Value holder for the behaviour group. The fields are plain, with no change notification, and
    /// each setter assigns only when the new value differs from the stored one.
    /// </summary>
    public class HyperionBehaviorSettings : IHyperionBehaviorSettings
    {
        private HyperionBehavior? hyperionBehavior;
        private ushort? minTimeBetweenShadeMovements;
        private byte? maxShadeMovementsPerDay;

        /// <summary>
        /// Fills the behaviour (cast from the defaults configuration's HyperionWillMoveShadesTo)
        /// and the minimum time from the defaults singleton. The daily maximum starts null.
        /// </summary>
        internal HyperionBehaviorSettings() : this((HyperionBehavior)HyperionDefaultsConfiguration.Instance.HyperionWillMoveShadesTo, HyperionDefaultsConfiguration.Instance.MinimumTimeBetweenMovement, null) { }

        /// <summary>
        /// Copy constructor. Calling .Value means the source must have both the behaviour and the
        /// minimum time set, or it throws InvalidOperationException; the daily maximum is copied as
        /// is, null included.
        /// </summary>
        internal HyperionBehaviorSettings(IHyperionBehaviorSettings settings) : this(settings.HyperionBehavior.Value, settings.MinTimeBetweenShadeMovements.Value, settings.MaxShadeMovementsPerDay) { }

        private HyperionBehaviorSettings(HyperionBehavior hyperionBehavior, ushort minTimeBetweenShadeMovements, byte? maxShadeMovementsPerDay)
        {
            this.hyperionBehavior = hyperionBehavior;
            this.minTimeBetweenShadeMovements = minTimeBetweenShadeMovements;
            this.maxShadeMovementsPerDay = maxShadeMovementsPerDay;
        }

        public HyperionBehavior? HyperionBehavior
        {
            get { return hyperionBehavior; }
            set { if (hyperionBehavior != value) { hyperionBehavior = value; } }
        }

        public ushort? MinTimeBetweenShadeMovements
        {
            get { return minTimeBetweenShadeMovements; }
            set { if (minTimeBetweenShadeMovements != value) { minTimeBetweenShadeMovements = value; } }
        }

        public byte? MaxShadeMovementsPerDay
        {
            get { return maxShadeMovementsPerDay; }
            set { if (maxShadeMovementsPerDay != value) { maxShadeMovementsPerDay = value; } }
        }

        /// <summary>
        /// This constant type is saved as the first column by WriteProperties, marking the row as
        /// the shade-movement group.
        /// </summary>
        public HyperionSettingsType SettingsType { get { return HyperionSettingsType.ShadeMovementBehavior; } }

        /// <summary>
        /// Null unless the row holds the behaviour and the minimum time; the area then follows the defaults.
        /// </summary>
        internal static HyperionBehaviorSettings CreateFrom(IBelridorDataReader reader)
        {
            byte? hyperionBehavior = reader.GetNullableByte("HyperionBehavior");
            ushort? minTimeBetweenShadeMovements = reader.GetUInt16("MinTimeBetweenShadeMovements");
            byte? maxShadeMovementsPerDay = reader.GetNullableByte("MaxShadeMovementsPerDay");
            // A missing daily maximum alone still yields a holder. For example, behaviour 1,
            // minimum 30 and maximum null give a holder with a null maximum, while a null
            // behaviour gives null whatever the other columns hold.
            if (hyperionBehavior != null && minTimeBetweenShadeMovements != null)
            {
                return new HyperionBehaviorSettings((HyperionBehavior)hyperionBehavior.Value, minTimeBetweenShadeMovements.Value, maxShadeMovementsPerDay);
            }
            return null;
        }

        /// <summary>
        /// The behaviour is cast to byte? so that a null behaviour is written as null rather than
        /// failing.
        /// </summary>
        public void WriteProperties(IWriter writer)
        {
            writer.Write("HyperionBehaviorType", (byte)SettingsType);
            writer.Write("HyperionBehavior", (byte?)HyperionBehavior);
            writer.Write("MinTimeBetweenShadeMovements", MinTimeBetweenShadeMovements);
            writer.Write("MaxShadeMovementsPerDay", MaxShadeMovementsPerDay);
        }
    }

    /// <summary>
    /// Base for the states. Every member throws NotImplementedException unless a subclass overrides
    /// it. The value getters read through Settings, so each subclass must supply Settings.
    /// WriteProperties writes nothing by default, so a state that doesn't override it saves no
    /// columns.
    /// </summary>
    public class HyperionBehaviorSettingsState : IHyperionBehaviorSettingsState
    {
        public virtual bool UseDefaultHyperionBehaviorSettings { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

        protected virtual IHyperionBehaviorSettings Settings { get { throw new NotImplementedException(); } }

        public virtual HyperionBehavior? HyperionBehavior { get { return Settings.HyperionBehavior; } set { throw new NotImplementedException(); } }

        public virtual ushort? MinTimeBetweenShadeMovements { get { return Settings.MinTimeBetweenShadeMovements; } set { throw new NotImplementedException(); } }

        public virtual byte? MaxShadeMovementsPerDay { get { return Settings.MaxShadeMovementsPerDay; } set { throw new NotImplementedException(); } }

        /// <summary>
        /// This is not virtual, so every state reports the type of whatever holder its Settings
        /// returns.
        /// </summary>
        public HyperionSettingsType SettingsType { get { return Settings.SettingsType; } }

        public virtual IHyperionBehaviorSettingsState ChangeToGlobal() { throw new NotImplementedException(); }

        public virtual IHyperionBehaviorSettingsState ChangeToLocal() { throw new NotImplementedException(); }

        public virtual void WriteProperties(IWriter writer)
        {
        }
    }

    /// <summary>
    /// Holds the current Global or Local state and hands every read, write, switch and save to it.
    /// Switching replaces the held state with the one the old state returns.
    /// </summary>
    public class HyperionBehaviorSettingsContainer : HyperionBehaviorSettingsState
    {
        private IHyperionBehaviorSettingsState state;

        /// <summary>
        /// A new container starts on the project-wide values.
        /// </summary>
        internal HyperionBehaviorSettingsContainer() : this(new HyperionBehaviorSettingsGlobal()) { }

        private HyperionBehaviorSettingsContainer(IHyperionBehaviorSettingsState state)
        {
            this.state = state;
        }

        internal static HyperionBehaviorSettingsContainer CreateFrom(IBelridorDataReader reader)
        {
            // A row holding the behaviour and the minimum time gives a Local state; any other row
            // falls back to Global.
            IHyperionBehaviorSettingsState state = HyperionBehaviorSettingsLocal.CreateFrom(reader);
            if (state == null)
            {
                state = new HyperionBehaviorSettingsGlobal();
            }
            return new HyperionBehaviorSettingsContainer(state);
        }

        public override bool UseDefaultHyperionBehaviorSettings
        {
            get { return state.UseDefaultHyperionBehaviorSettings; }
            // Compares first, so setting the current value does nothing. That matters because the
            // Global state has no ChangeToGlobal and the Local state has no ChangeToLocal, so
            // either call on the wrong state throws. Setting true on a Local state discards its
            // values.
            set { if (UseDefaultHyperionBehaviorSettings != value) { if (value) { ChangeToGlobal(); } else { ChangeToLocal(); } } }
        }

        public override HyperionBehavior? HyperionBehavior
        {
            get { return state.HyperionBehavior; }
            // The Global state overrides none of the value setters, so a write while
            // UseDefaultHyperionBehaviorSettings is true throws. Switch to Local first.
            set { state.HyperionBehavior = value; }
        }

        public override ushort? MinTimeBetweenShadeMovements
        {
            get { return state.MinTimeBetweenShadeMovements; }
            set { state.MinTimeBetweenShadeMovements = value; }
        }

        public override byte? MaxShadeMovementsPerDay
        {
            get { return state.MaxShadeMovementsPerDay; }
            set { state.MaxShadeMovementsPerDay = value; }
        }

        public override IHyperionBehaviorSettingsState ChangeToGlobal()
        {
            // Calling this directly while already Global throws NotImplementedException. The
            // UseDefaultHyperionBehaviorSettings setter avoids this by comparing first.
            state = state.ChangeToGlobal();
            return state;
        }

        public override IHyperionBehaviorSettingsState ChangeToLocal()
        {
            state = state.ChangeToLocal();
            return state;
        }

        public override void WriteProperties(IWriter writer)
        {
            state.WriteProperties(writer);
        }
    }

    /// <summary>
    /// Uses the project-wide values. It saves nothing, so a reload finds no behaviour column value
    /// and comes back Global.
    /// </summary>
    class HyperionBehaviorSettingsGlobal : HyperionBehaviorSettingsState
    {
        protected override IHyperionBehaviorSettings Settings
        {
            // Read on every access from the first domain's Hyperion info, so later changes to the
            // project settings show through at once.
            get { return Project.Fetch().GetDomains()[0].HyperionInfo.HyperionSettings.ShadeMovementBehaviorSettings; }
        }

        public override bool UseDefaultHyperionBehaviorSettings { get { return true; } }

        public override IHyperionBehaviorSettingsState ChangeToLocal()
        {
            // Starts the local values as a copy of the current project settings. Later local edits
            // then leave the project object untouched.
            return new HyperionBehaviorSettingsLocal(Settings);
        }
    }

    class HyperionBehaviorSettingsLocal : HyperionBehaviorSettingsState
    {
        private IHyperionBehaviorSettings settings;

        internal HyperionBehaviorSettingsLocal(IHyperionBehaviorSettings settings)
        {
            // Always stores its own copy made by the copy constructor, so the caller's holder is
            // never shared. The source must have the behaviour and the minimum time set.
            this.settings = new HyperionBehaviorSettings(settings);
        }

        internal static HyperionBehaviorSettingsLocal CreateFrom(IBelridorDataReader reader)
        {
            IHyperionBehaviorSettings settings = HyperionBehaviorSettings.CreateFrom(reader);
            if (settings != null)
            {
                // The holder from HyperionBehaviorSettings.CreateFrom has both required values, so
                // the copy in the constructor cannot throw here.
                return new HyperionBehaviorSettingsLocal(settings);
            }
            return null;
        }

        protected override IHyperionBehaviorSettings Settings { get { return settings; } }

        public override bool UseDefaultHyperionBehaviorSettings { get { return false; } }

        /// <summary>
        /// Only the setters are overridden. The getters are inherited and read this state's own
        /// holder through Settings.
        /// </summary>
        public override HyperionBehavior? HyperionBehavior { set { Settings.HyperionBehavior = value; } }

        public override ushort? MinTimeBetweenShadeMovements { set { Settings.MinTimeBetweenShadeMovements = value; } }

        public override byte? MaxShadeMovementsPerDay { set { Settings.MaxShadeMovementsPerDay = value; } }

        /// <summary>
        /// Drops the local values; a later switch back to Local copies the project settings afresh.
        /// </summary>
        public override IHyperionBehaviorSettingsState ChangeToGlobal() { return new HyperionBehaviorSettingsGlobal(); }

        /// <summary>
        /// Writes the holder's four columns, so the next load sees a behaviour and a minimum time
        /// and restores the Local state.
        /// </summary>
        public override void WriteProperties(IWriter writer)
        {
            Settings.WriteProperties(writer);
        }
    }
}
