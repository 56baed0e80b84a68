/*
 * Reads and writes the override settings of one shade group, whose values are stored on its
 * owner's Settings.Parameters. Getters cast the stored unsigned values to int. Every write,
 * whether of one property, of all parameters or of the ramp slope, rebuilds the full set of five
 * values and hands it to HyperionFlyWeightFactory together with the owner, changing only the
 * targeted value. The container also listens to the HyperionInfo of the project's first domain.
 * When a light level that the threshold equals changes, the change is announced and re-merged up
 * the tree. Visor position checks are delegated to HyperionOverrideValidationsHelper, with the
 * owner treated as a ShadeGroup.
 */
using System;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;

namespace Belridor.Gulliver.DomainObjects
{
    public class HyperionOverrideSettingsRealContainer<HOS> : HyperionOverrideSettingsContainer<HOS> where HOS : HyperionOverrideSettings
    {
        #region Constructor
        /// <summary>
        /// Every real container that is built subscribes to the first domain's HyperionInfo, so
        /// each one reacts to light level edits there.
        /// </summary>
        internal HyperionOverrideSettingsRealContainer(IHyperionOverrideSettingsRealOwner<HOS> owner) : base(owner)
        {
            // Start listening to the HyperionInfo object
            Project.Fetch().GetDomains()[0].HyperionInfo.PropertyChanged += new PropertyChangedEventHandler(hyperionInfo_PropertyChanged);
        }
        #endregion

        #region Properties

        private IHyperionOverrideSettingsRealOwner<HOS> RealOwner
        {
            get { return this.Owner as IHyperionOverrideSettingsRealOwner<HOS>; }
        }

        /// <summary>
        /// Read fresh on every access, so the values reflect whatever Settings the owner holds at
        /// that moment.
        /// </summary>
        internal HyperionOverrideParameters Parameters
        {
            get { return this.RealOwner.Settings.Parameters;}
        }

        public override int LightLevelThresholdValue
        {
            get
            {
                return (int)this.Parameters.LightLevelThresholdValue;
            }
            set
            {
                base.LightLevelThresholdValue = value;
            }
        }

        public override int TimeUntilOverride
        {
            get
            {
                return (int)this.Parameters.TimeUntilOverride;
            }
            set
            {
                // The comparison uses the stored value. Only a real change runs the command and
                // mirrors into AssociatedContainer, so two containers that mirror into each other
                // stop echoing once both hold the value.
                if (this.TimeUntilOverride != value)
                {
                    base.TimeUntilOverride = value;
                    if (this.AssociatedContainer != null)
                    {
                        this.AssociatedContainer.TimeUntilOverride = value;
                    }
                }

            }
        }

        public override int Hysteresis
        {
            get
            {
                return (int)this.Parameters.Hysteresis;
            }
            set
            {
                base.Hysteresis = value;
            }
        }

        public override RampSlopeParameters RampSlopeParameter
        {
            get
            {
                return this.Parameters.RampSlopeParameter;
            }
            set
            {
                base.RampSlopeParameter = value;
            }
        }

        public override int VisorPosition
        {
            get
            {
                return (int)this.Parameters.VisorPosition;
            }
            set
            {
                // Follows the same mirroring rule as TimeUntilOverride. The other three properties
                // are not mirrored.
                if (this.VisorPosition != value)
                {
                    base.VisorPosition = value;
                    if (this.AssociatedContainer != null)
                    {
                        this.AssociatedContainer.VisorPosition = value;
                    }
                }

            }
        }
        #endregion

        /// <summary>
        /// Always passes all five values. Callers supply the current values for the fields they are
        /// not changing.
        /// </summary>
        private void UpdateHyperionParameters(uint darkThreshold, uint timeUntilOverride, uint hysteresis, uint visorPosition, RampSlopeParameters rampSlopeParameter)
        {
            HyperionFlyWeightFactory<HOS>.UpdateHyperionOverrideSettings(darkThreshold, timeUntilOverride, hysteresis, visorPosition, rampSlopeParameter, this.RealOwner);
        }

        internal override void SetValue(HyperionOverrideParameters parameters, bool recursiveUpdate)
        {
            bool isValueChanged = false;
            // The four integers and the ramp slope are compared. The whole set is written
            // whenever any of them differs.
            if (this.LightLevelThresholdValue != parameters.LightLevelThresholdValue || this.TimeUntilOverride != parameters.TimeUntilOverride ||
                this.Hysteresis != parameters.Hysteresis || this.VisorPosition != parameters.VisorPosition ||
                !IsRampSlopeEqual(parameters.RampSlopeParameter))
            {
                UpdateHyperionParameters(parameters.LightLevelThresholdValue, parameters.TimeUntilOverride, parameters.Hysteresis, parameters.VisorPosition, parameters.RampSlopeParameter);
                isValueChanged = true;
            }
            
            if (isValueChanged)
            {
                // All four notifications are raised whenever any value changed, because the whole
                // set was written at once.
                this.OnPropertyChanged("LightLevelThresholdValue");
                this.OnPropertyChanged("TimeUntilOverride");
                this.OnPropertyChanged("Hysteresis");
                this.OnPropertyChanged("VisorPosition");
            }
        }

        /// <summary>
        /// Changes exactly one value by name and keeps the rest. For example, setting Hysteresis to
        /// 20 rewrites threshold, time, visor and ramp slope with their current values and
        /// hysteresis with 20. Unknown names do nothing. The parent re-merge is left to
        /// SetPropertyInternal, which calls this method first.
        /// </summary>
        internal override void SetValue(string propertyName, int value, bool recursiveUpdate)
        {
            bool isValueChanged = false;

            switch (propertyName)
            {
                case "LightLevelThresholdValue":
                    if (this.LightLevelThresholdValue != value)
                    {
                        UpdateHyperionParameters((uint)value, this.Parameters.TimeUntilOverride, this.Parameters.Hysteresis, this.Parameters.VisorPosition, this.Parameters.RampSlopeParameter);
                        isValueChanged = true;
                    }
                    break;
                case "TimeUntilOverride":
                    if (this.TimeUntilOverride != value)
                    {
                        UpdateHyperionParameters(this.Parameters.LightLevelThresholdValue, (uint)value, this.Parameters.Hysteresis, this.Parameters.VisorPosition, this.Parameters.RampSlopeParameter);
                        isValueChanged = true;
                    }
                    break;
                case "Hysteresis":
                    if (this.Hysteresis != value)
                    {
                        UpdateHyperionParameters(this.Parameters.LightLevelThresholdValue, this.Parameters.TimeUntilOverride, (uint)value, this.Parameters.VisorPosition, this.Parameters.RampSlopeParameter);
                        isValueChanged = true;
                    }
                    break;
                case "VisorPosition":
                    if (this.VisorPosition != value)
                    {
                        UpdateHyperionParameters(this.Parameters.LightLevelThresholdValue, this.Parameters.TimeUntilOverride, this.Parameters.Hysteresis, (uint)value, this.Parameters.RampSlopeParameter);
                        isValueChanged = true;
                    }
                    break;
            }

            if(isValueChanged)
                this.OnPropertyChanged(propertyName);

        }

        /// <summary>
        /// propertyName is used only for the notification.
        /// </summary>
        internal override void SetRampSlopeValue(string propertyName, RampSlopeParameters value)
        {
            if (!IsRampSlopeEqual(value))
            {
                UpdateHyperionParameters(this.Parameters.LightLevelThresholdValue, this.Parameters.TimeUntilOverride, this.Parameters.Hysteresis, this.Parameters.VisorPosition, value);
                this.OnPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Reaching this always throws NotSupportedException. The values here come from stored
        /// parameters, not from children.
        /// </summary>
        protected override void Recalculate(string p)
        {
            throw new NotSupportedException();
        }

        private bool IsRampSlopeEqual(RampSlopeParameters value)
        {
            return value.sunriseDarkLowAngleCutOff == this.RampSlopeParameter.sunriseDarkLowAngleCutOff &&
            value.sunriseDarkRampEnd == this.RampSlopeParameter.sunriseDarkRampEnd &&
            value.sunriseDarkRampStart == this.RampSlopeParameter.sunriseDarkRampStart &&
            value.sunsetDarkLowAngleCutOff == this.RampSlopeParameter.sunsetDarkLowAngleCutOff &&
            value.sunsetDarkRampEnd == this.RampSlopeParameter.sunsetDarkRampEnd &&
            value.sunsetDarkRampStart == this.RampSlopeParameter.sunsetDarkRampStart;
        }

        public override ValidateOverrideVisorPositionsResult CheckDarkVisorPosition(uint value)
        {
            ValidateOverrideVisorPositionsResult validateVisorResult = new ValidateOverrideVisorPositionsResult();

            // The owner must be a ShadeGroup; any other owner type makes the cast throw
            // InvalidCastException.
            return HyperionOverrideValidationsHelper.CheckDarkVisorPosition(((ShadeGroup)this.Owner), value);

        }

        public override ValidateOverrideVisorPositionsResult CheckBrightVisorPosition(uint value)
        {
            ValidateOverrideVisorPositionsResult validateVisorResult = new ValidateOverrideVisorPositionsResult();

            return HyperionOverrideValidationsHelper.CheckBrightVisorPosition(((ShadeGroup)this.Owner), value);
        }

        #region PropertyChanged Eventhandlers
        void hyperionInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The event is ignored while the owner has no Settings. The sender is read as the
            // HyperionInfo whose level changed.
            if (this.RealOwner.Settings != null)
            {
                bool isValueChanged = false;
                HyperionInfo owner = (HyperionInfo)sender;

                switch (e.PropertyName)
                {
                    // Each case flags a change only when the threshold equals the new level of the
                    // named property. Example: with a threshold of 500, PartiallyCloudyLightLevel
                    // becoming 500 announces a change, while becoming 600 does nothing. Property
                    // names not listed are ignored.
                    case "PartiallyCloudyLightLevel":
                        if (this.LightLevelThresholdValue != owner.PartiallyCloudyLightLevel)
                            break;
                        isValueChanged = true;
                        break;
                    case "MostlyCloudyLightLevel":
                        if (this.LightLevelThresholdValue != owner.MostlyCloudyLightLevel)
                            break;
                        isValueChanged = true;
                        break;
                    case "CompletelyCloudyLightLevel":
                        if (this.LightLevelThresholdValue != owner.CompletelyCloudyLightLevel)
                            break;
                        isValueChanged = true;
                        break;
                    case "PartiallyBrightLightLevel":
                        if (this.LightLevelThresholdValue != owner.PartiallyBrightLightLevel)
                            break;
                        isValueChanged = true;
                        break;
                    case "MostlyBrightLightLevel":
                        if (this.LightLevelThresholdValue != owner.MostlyBrightLightLevel)
                            break;
                        isValueChanged = true;
                        break;
                    case "CompletelyBrightLightLevel":
                        // Same rule as the cases above, written as a positive test.
                        if (this.LightLevelThresholdValue == owner.CompletelyBrightLightLevel)
                        {
                            isValueChanged = true;
                        }
                        break;
                }

                if (isValueChanged)
                {
                    // Listeners are told the threshold changed even though the stored number did
                    // not, and the ancestors re-merge it.
                    this.OnPropertyChanged("LightLevelThresholdValue");
                    this.RecalculateForParent("LightLevelThresholdValue");
                }
            }
        }
        #endregion
    }
}
