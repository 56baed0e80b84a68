/*
 * Computes the override settings shown for a parent group from the settings of its child groups,
 * and pushes edits made on the parent down to those children. Each integer setting is cached in a
 * nullable field. A getter that finds its field empty calls Recalculate, which merges the
 * children's values into one of three results: -1 (no children or no value), the single value they
 * share, or int.MaxValue (the children differ). The result is stored through SetValue, and then
 * the parent container is asked to recalculate. SetValue with recursiveUpdate copies a new value
 * into every child whose sensor override status is not Unknown.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class HyperionOverrideSettingsCalculatedContainer<HOS> : HyperionOverrideSettingsContainer<HOS> where HOS : HyperionOverrideSettings

    {
        internal HyperionOverrideSettingsCalculatedContainer(IHyperionOverrideSettingsCalculatedOwner<HOS> owner) : base(owner) { }

        /// <summary>
        /// Null when the owner is not a calculated owner. Recalculate treats null like an empty
        /// list and yields -1, while the visor checks iterate the list directly.
        /// </summary>
        private ReadOnlyCollection<IHyperionOverrideSettingsOwner<HOS>> ChildOwners
        {
            get { return (this.Owner as IHyperionOverrideSettingsCalculatedOwner<HOS>) != null ? (this.Owner as IHyperionOverrideSettingsCalculatedOwner<HOS>).ChildOwners : null; }
        }

        /// <summary>
        /// Null means not yet computed, and the getter fills it on first read. After that it
        /// changes only through SetValue, which Recalculate and pushes from the parent call.
        /// </summary>
        private int? lightLevelThresholdValue;
        public override int LightLevelThresholdValue
        {
            get
            {
                // For the four known names, Recalculate always assigns the field when it is null:
                // the nullable comparison differs from any result. So .Value below does not throw.
                if (!lightLevelThresholdValue.HasValue)
                    Recalculate("LightLevelThresholdValue");

                return lightLevelThresholdValue.Value;
            }
            set
            {
                // Goes through the base setter, which compares against the merged getter and runs
                // an update command. The cached field itself is written only by SetValue.
                base.LightLevelThresholdValue = value;
            }
        }

        private int? timeUntilOverride;
        public override int TimeUntilOverride
        {
            get
            {
                if (!timeUntilOverride.HasValue)
                    Recalculate("TimeUntilOverride");

                return timeUntilOverride.Value;
            }
            set
            {
                base.TimeUntilOverride = value;
            }
        }

        private int? hysteresis;
        public override int Hysteresis
        {
            get
            {
                if (!hysteresis.HasValue)
                    Recalculate("Hysteresis");

                return hysteresis.Value;
            }
            set
            {
                base.Hysteresis = value;
            }
        }

        private int? visorPosition;
        public override int VisorPosition
        {
            get
            {
                if (!visorPosition.HasValue)
                    Recalculate("VisorPosition");

                return visorPosition.Value;
            }
            set
            {
                base.VisorPosition = value;
            }
        }

        /// <summary>
        /// Writes one cached value by property name. Names outside the four cases change nothing
        /// and raise no event.
        /// </summary>
        internal override void SetValue(string propertyName, int value, bool recursiveUpdate)
        {
            bool isValueChanged = false;

            switch (propertyName)
            {
                case "LightLevelThresholdValue":
                    if (this.lightLevelThresholdValue != value)
                    {
                        this.lightLevelThresholdValue = value;
                        isValueChanged = true;
                    }
                    break;
                case "TimeUntilOverride":
                    if (this.timeUntilOverride != value)
                    {
                        this.timeUntilOverride = value;
                        isValueChanged = true;
                    }
                    break;
                case "Hysteresis":
                    if (this.hysteresis != value)
                    {
                        this.hysteresis = value;
                        isValueChanged = true;
                    }
                    break;
                case "VisorPosition":
                    if (this.visorPosition != value)
                    {
                        this.visorPosition = value;
                        isValueChanged = true;
                    }
                    break;
            }

            // Nothing propagates and no event fires when the value was already cached, which stops
            // repeated pushes through the tree.
            if (isValueChanged)
            {
                // Recalculate passes recursiveUpdate as false, so a merged result is only cached
                // here and is never copied back into the children it came from.
                if (recursiveUpdate && this.ChildOwners != null)
                {
                    foreach (IHyperionOverrideSettingsOwner<HOS> owner in this.ChildOwners)
                    {
                        // Children whose status is Unknown keep their own value. Each other
                        // child's container gets the same call, so calculated children forward it
                        // further down and real children write their stored parameters.
                        if (owner.IsHyperionSensorOverrideEnabled.GetValueOrDefault() != HyperionSensorOverrideStatus.Unknown)
                            ((HyperionOverrideSettingsContainer<HOS>)owner.HyperionOverrideSettingsContainer).SetValue(propertyName, value, recursiveUpdate);
                    }
                }

                // Raised after the children are updated, so a listener that reads the children
                // sees the new values.
                this.OnPropertyChanged(propertyName);
            }
        }

        internal override void SetRampSlopeValue(string propertyName, RampSlopeParameters value)
        {
        }

        /// <summary>
        /// Merges the children's current values for one property. Example: children 5, -1, 5 give
        /// 5; children -1, 7 give 7; children 5, 8 give int.MaxValue and the loop stops at the 8.
        /// Reading a child's getter may itself trigger that child's Recalculate, so the merge works
        /// from the bottom of the tree up.
        /// </summary>
        protected override void Recalculate(string propertyName)
        {
            int? originalValue = default(int?);
            int? valueInOwners = default(int?);


            // With no children, originalValue stays null, so the comparison below still succeeds
            // on the first read and caches -1.
            if (this.ChildOwners == null || this.ChildOwners.Count == 0)
            {
                valueInOwners = -1;
            }
            else
            {

                switch (propertyName)
                {
                    case "LightLevelThresholdValue":
                        originalValue = this.lightLevelThresholdValue;
                        foreach (IHyperionOverrideSettingsOwner<HOS> owner in this.ChildOwners)
                        {
                            // A -1 from a later child is skipped: it neither creates a
                            // disagreement nor replaces an accepted value. An accumulated -1,
                            // however, is replaced by the next child's value.
                            if (!valueInOwners.HasValue || valueInOwners.Value == -1)
                                valueInOwners = (int)owner.HyperionOverrideSettingsContainer.LightLevelThresholdValue;
                            else if (owner.HyperionOverrideSettingsContainer.LightLevelThresholdValue != -1 && valueInOwners.Value != (int)owner.HyperionOverrideSettingsContainer.LightLevelThresholdValue)
                            {
                                // int.MaxValue marks a mixed value. This break leaves only the
                                // foreach, and the switch's own break follows it.
                                valueInOwners = int.MaxValue;
                                break;
                            }
                        }
                        break;
                    case "TimeUntilOverride":
                        originalValue = this.timeUntilOverride;
                        foreach (IHyperionOverrideSettingsOwner<HOS> owner in this.ChildOwners)
                        {
                            if (!valueInOwners.HasValue || valueInOwners.Value == -1)
                                valueInOwners = (int)owner.HyperionOverrideSettingsContainer.TimeUntilOverride;
                            else if (owner.HyperionOverrideSettingsContainer.TimeUntilOverride != -1 && valueInOwners.Value != (int)owner.HyperionOverrideSettingsContainer.TimeUntilOverride)
                            {
                                valueInOwners = int.MaxValue;
                                break;
                            }
                        }
                        break;
                    case "Hysteresis":
                        originalValue = this.hysteresis;
                        foreach (IHyperionOverrideSettingsOwner<HOS> owner in this.ChildOwners)
                        {
                            if (!valueInOwners.HasValue || valueInOwners.Value == -1)
                                valueInOwners = (int)owner.HyperionOverrideSettingsContainer.Hysteresis;
                            else if (owner.HyperionOverrideSettingsContainer.Hysteresis != -1 && valueInOwners.Value != (int)owner.HyperionOverrideSettingsContainer.Hysteresis)
                            {
                                valueInOwners = int.MaxValue;
                                break;
                            }
                        }
                        break;
                    case "VisorPosition":
                        originalValue = this.visorPosition;
                        foreach (IHyperionOverrideSettingsOwner<HOS> owner in this.ChildOwners)
                        {
                            if (!valueInOwners.HasValue || valueInOwners.Value == -1)
                                valueInOwners = (int)owner.HyperionOverrideSettingsContainer.VisorPosition;
                            else if (owner.HyperionOverrideSettingsContainer.VisorPosition != -1 && valueInOwners.Value != (int)owner.HyperionOverrideSettingsContainer.VisorPosition)
                            {
                                valueInOwners = int.MaxValue;
                                break;
                            }
                        }
                        break;

                }
            
            }

            // This is a nullable comparison, so the first read (field null) always differs. An
            // unknown property name leaves both values null and does nothing.
            if (originalValue != valueInOwners)
            {
                // recursiveUpdate is false here so the merged value does not overwrite the
                // children.
                this.SetValue(propertyName, valueInOwners.Value, false);
                // A -1 result is not passed up, so a group with no values does not trigger the
                // parent's merge. An int.MaxValue result is passed up.
                if (valueInOwners.Value != -1)
                    this.RecalculateForParent(propertyName);
            }
        }

        /// <summary>
        /// Asks each child in order and returns the first invalid result. If all are valid it
        /// returns the last child's result, or a new default result when there are no children.
        /// </summary>
        public override ValidateOverrideVisorPositionsResult CheckDarkVisorPosition(uint value)
        {
            ValidateOverrideVisorPositionsResult validateVisorResult = new ValidateOverrideVisorPositionsResult();
            foreach (IHyperionOverrideSettingsOwner<HOS> owner in this.ChildOwners)
            {
                validateVisorResult = owner.HyperionOverrideSettingsContainer.CheckDarkVisorPosition(value);
                if (!validateVisorResult.IsValid)
                    return validateVisorResult;
            }

            return validateVisorResult;
        }

        public override ValidateOverrideVisorPositionsResult CheckBrightVisorPosition(uint value)
        {
            ValidateOverrideVisorPositionsResult validateVisorResult = new ValidateOverrideVisorPositionsResult();
            foreach (IHyperionOverrideSettingsOwner<HOS> owner in this.ChildOwners)
            {
                validateVisorResult = owner.HyperionOverrideSettingsContainer.CheckBrightVisorPosition(value);
                if (!validateVisorResult.IsValid)
                    return validateVisorResult;
            }

            return validateVisorResult;
        }
    }
}
