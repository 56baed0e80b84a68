/*
 * Wraps a daylighting sensor connection and converts between the sensor's raw photo value and the
 * light level shown to the user. Reading CurrentSensorReading divides the photo value by Ratio
 * and, outside the en-US culture, multiplies it by FCToLUXUnitMultiplier. Writing it works
 * backwards to a new scaling factor, sends that to the runtime object and stores it on the domain
 * object. Photo value changes arrive as domain property changes and refresh the displayed reading,
 * once SubscribeToSensorReading has asked the runtime object for them.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public class DaylightingSensorConnectionModelView : SensorConnectionModelViewBase
    {
        public const uint Ratio = 4;
        internal const ushort FCToLUXUnitMultiplier = 10;

        internal DaylightingSensorConnection DaylightingSensorConnection
        {
            get
            {
                return (DaylightingSensorConnection)this.DomainObject;
            }
        }

        public uint FixtureLightFeedbackSetting
        {
            get
            {
                return DaylightingSensorConnection.FixtureLightFeedbackSetting;
            }
            set
            {
                DaylightingSensorConnection.SetProperty("FixtureLightFeedbackSetting", value);
            }
        }

        public uint ScalingFactor
        {
            get
            {
                return DaylightingSensorConnection.ScalingFactorValue;
            }
            set
            {
                DaylightingSensorConnection.SetProperty("ScalingFactorValue", value);
            }
        }

        /// <summary>
        /// To Handle the UI and overide the Scaling Factors based on sensor current reading.
        /// </summary>
        /// <remarks>i.e., Has the setter So that added the ScalingFactor to DaylightSensorConnectionModelview
        /// instead of getting bind from DaylightSensorConnection</remarks>
        public uint CurrentSensorReading
        {
            get
            {
                return GetCurrentSensorReading();
            }
            set
            {
                // The new reading is compared with the current sensor reading; when the two are
                // equal, nothing is recalculated or sent.
                if (GetCurrentSensorReading() != value)
                {
                    uint calculatedScalingFactor = SetSensorRuntimeScalingFactor(value);
                    DaylightingSensorConnection.SetProperty("ScalingFactorValue", calculatedScalingFactor);
                }
            }
        }

        public void SubscribeToSensorReading()
        {
            SensorConnectionRuntimeDomainObject.SubscribeToPhotoValue();
        }

        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "PhotoValue":
                    OnPropertyChanged("CurrentSensorReading");
                    break;
            }
        }
        
        private uint SetSensorRuntimeScalingFactor(uint scalingValue)
        {
            uint tempScalingFactorValue = SensorConnectionRuntimeDomainObject.ScalingFactor;
            // With no photo value, a zero photo value or a zero entry, the current runtime scaling
            // factor is sent back unchanged.
            if (SensorConnectionRuntimeDomainObject.PhotoValue.HasValue && SensorConnectionRuntimeDomainObject.PhotoValue > 0 && scalingValue > 0)
            {
                if (I18NManager.CurrentCulture.Name != "en-US")
                {
                    // Outside en-US the entry is first divided by FCToLUXUnitMultiplier, undoing
                    // the multiply in GetCurrentSensorReading, so 500 becomes 50.
                    scalingValue = scalingValue / FCToLUXUnitMultiplier;
                }
                // The quotient is computed in floating point before the multiply. An entry of 50
                // gives 200; against a photo value of 100 that is 2, and a current factor of 30
                // becomes 60. Against a photo value of 150 it would be 4/3, so 30 becomes 40.
                double? tempUint = (double)(scalingValue * Ratio) / SensorConnectionRuntimeDomainObject.PhotoValue;
                tempScalingFactorValue = (uint)Math.Round((double)((tempUint * SensorConnectionRuntimeDomainObject.ScalingFactor)));
            }
            // The runtime object takes the result cast to byte, while the uint returned here is
            // what CurrentSensorReading stores on the domain object.
            SensorConnectionRuntimeDomainObject.ScalingFactor = (byte)(tempScalingFactorValue);
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            return tempScalingFactorValue;
        }

        private uint GetCurrentSensorReading()
        {
            uint currentSensorReading = 0;
            if (SensorConnectionRuntimeDomainObject.PhotoValue.HasValue)
            {                // Mapping the Photo Value in Lux(keeping the LUX to FC conversion consistent with RA2Design)
                // Integer division by Ratio: a photo value of 203 shows 50, or 500 outside en-US,
                // and a missing photo value shows 0.
                currentSensorReading = (uint)SensorConnectionRuntimeDomainObject.PhotoValue.Value / Ratio;
                if (I18NManager.CurrentCulture.Name != "en-US")
                {
                    currentSensorReading = currentSensorReading * FCToLUXUnitMultiplier;
                }
            }
            return currentSensorReading;
        }
    }
}
