/*
 * Shared base for the two area states. Every setting value is forwarded to the Settings record
 * that a derived state supplies. The global and local states therefore differ only in where that
 * record comes from, how they answer the four UseDefault flags and how they switch to each other.
 * Members a state must supply throw NotImplementedException here, and Clear does nothing unless
 * overridden.
 */
using System;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    internal class AreaHyperionSettingsState : IAreaHyperionSettingsState
    {
        /// <summary>
        /// Protected so the local state's Fetch can assign it after using the parameterless
        /// constructor.
        /// </summary>
        protected Area owner;

        /// <summary>
        /// Leaves owner null; the caller must assign it before Settings or Owner is used.
        /// </summary>
        protected AreaHyperionSettingsState()
        {
        }

        protected AreaHyperionSettingsState(Area owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Each call goes through Settings, so no value is held here. Reads and writes hit
        /// whichever record the derived state returns, and for the global state that is the
        /// project-wide record.
        /// </summary>
        public virtual ushort? MinTimeBetweenShadeMovements
        {
            get { return Settings.MinTimeBetweenShadeMovements; }
            set { Settings.MinTimeBetweenShadeMovements = value; }
        }

        public virtual byte? MaxShadeMovementsPerDay
        {
            get { return Settings.MaxShadeMovementsPerDay; }
            set { Settings.MaxShadeMovementsPerDay = value; }
        }

        public virtual HyperionBehavior? HyperionBehavior
        {
            get { return Settings.HyperionBehavior; }
            set { Settings.HyperionBehavior = value; }
        }

        public virtual ushort? OverrideTime
        {
            get { return Settings.OverrideTime; }
            set { Settings.OverrideTime = value; }
        }

        /// <summary>
        /// AreaHyperionSettingsContainer does not override this property or CivilTwilight. On a
        /// container they act on the current state's record through the container's Settings, and
        /// writing them does not update the area's HyperionSettingsId.
        /// </summary>
        public virtual byte? OverrideIndividualShadeGroup
        {
            get { return Settings.OverrideIndividualShadeGroup; }
            set { Settings.OverrideIndividualShadeGroup = value; }
        }

        public virtual ushort? HyperionStartTimeOfDay
        {
            get { return Settings.HyperionStartTimeOfDay; }
            set { Settings.HyperionStartTimeOfDay = value; }
        }

        public virtual ushort? HyperionEndTimeOfDay
        {
            get { return Settings.HyperionEndTimeOfDay; }
            set { Settings.HyperionEndTimeOfDay = value; }
        }

        public virtual short? OffsetStartTimeOfDay
        {
            get { return Settings.OffsetStartTimeOfDay; }
            set { Settings.OffsetStartTimeOfDay = value; }
        }

        public virtual short? OffsetEndTimeOfDay
        {
            get { return Settings.OffsetEndTimeOfDay; }
            set { Settings.OffsetEndTimeOfDay = value; }
        }

        public virtual HyperionEndBehaviourEnum? HyperionEndBehaviour
        {
            get { return Settings.HyperionEndBehaviour; }
            set { Settings.HyperionEndBehaviour = value; }
        }

        public virtual double WorkSurfaceHeight
        {
            get { return Settings.WorkSurfaceHeight; }
            set { Settings.WorkSurfaceHeight = value; }
        }

        public virtual double MaxSunlightPenetration
        {
            get { return Settings.MaxSunlightPenetration; }
            set { Settings.MaxSunlightPenetration = value; }
        }

        public virtual double CivilTwilight
        {
            get { return Settings.CivilTwilight; }
            set { Settings.CivilTwilight = value; }
        }

        public Area Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Throws unless overridden. The global state overrides only the getter, so setting this
        /// flag on a global state still throws; the container orders its steps around that.
        /// </summary>
        public virtual bool UseDefaultHyperionBehaviorSettings
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public virtual bool UseDefaultHyperionManualOverrideSettings
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public virtual bool UseDefaultHyperionNighttimeSettings
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public virtual bool UseDefaultHyperionWorkEnvironmentSettings
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Must be overridden, because every forwarding property above and Id and NeedsTransfer
        /// depend on it.
        /// </summary>
        public virtual IHyperionSettings Settings
        {
            get { throw new NotImplementedException(); }
        }

        public void WriteProperties(IWriter writer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Does nothing by default; only the local state overrides it to clear its record.
        /// </summary>
        public virtual void Clear()
        {
        }

        public virtual void LoadChildInternal(AreaHyperionSettings settings)
        {
            throw new NotImplementedException();
        }

        public virtual IAreaHyperionSettingsState ChangeToLocal()
        {
            throw new NotImplementedException();
        }

        public virtual IAreaHyperionSettingsState ChangeToGlobal()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Id and NeedsTransfer come from the current record and cannot be overridden.
        /// </summary>
        public uint Id
        {
            get { return Settings.Id; }
        }

        public bool NeedsTransfer
        {
            get { return Settings.NeedsTransfer; }
        }
    }
}
