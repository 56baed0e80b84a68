/*
 * Holds the default daylight-sensor commissioning settings as one shared instance reached through
 * Instance. Most values are fixed and only read. DaylightingHysteresis and DefaultXPJOff can be
 * changed, and because there is only one instance, a change is seen by every later reader. The
 * minimum light level is stored once and converted by culture, and the sensor scaling factor is
 * chosen from the sensor's model.
 */
#region Using directives

using System;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;


#endregion

namespace Belridor.Gulliver.DomainObjects
{
    public class DefaultDayLightingCommissioningValues
    {
        private readonly uint defaultFixtureFeedback = 0;

        private const string cultureNameUS = "en-US";

        private const UInt16 FCToLUXUnitMultiplier = 10;

        private readonly uint defaultScalingFactorForWiredSensor = 19;

        private readonly uint defaultScalingFactorWirelessSensor = 32;

        private readonly uint masterGainDefault = 40;
        
        /// <summary>
        /// Returned directly by DefaultGainGroupNormalizedValues, so changes made by a caller
        /// persist for all later reads.
        /// </summary>
        private readonly uint[] defaultGainGroupNormalizedValues = new uint[] {100, 50, 15, 5, 1, 0 };

        private UInt16 defaultMinimumLightLevel = 400;

        private UInt16 defaultWorkPlaneLightLevelOff = 60;

        private UInt16 defaultPhotoSensorReadingOff = 240;

        private byte defaultXPJOff = 2;

        private byte daylightingHysteresis = 20;

        private DefaultDayLightingCommissioningValues()
        {

        }

        public byte DaylightingHysteresis
        {
            get { return daylightingHysteresis; }
            set { daylightingHysteresis = value; }
        }

        public byte DefaultXPJOff
        {
            get { return defaultXPJOff; }
            set { defaultXPJOff = value; }
        }

        public UInt16 DefaultPhotoSensorReadingOff
        {
            get { return defaultPhotoSensorReadingOff; }
        }

        public UInt16 DefaultWorkPlaneLightLevelOff
        {
            get { return defaultWorkPlaneLightLevelOff; }
        }

        /// <summary>
        /// For en-US the stored level is divided by FCToLUXUnitMultiplier with integer division, so
        /// 400 becomes 40 and any fraction is dropped. Every other culture gets the stored 400
        /// unchanged, which is also what DefaultMinimumLightLevelInLux always returns.
        /// </summary>
        public UInt16 DefaultMinimumLightLevelCultureSpecific
        {
            get
            {
                UInt16 DefaultMinLightLevelCultureSpecific = 0;
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    DefaultMinLightLevelCultureSpecific = Convert.ToUInt16(defaultMinimumLightLevel / FCToLUXUnitMultiplier);
                }
                else
                {
                    DefaultMinLightLevelCultureSpecific = defaultMinimumLightLevel;
                }
                return DefaultMinLightLevelCultureSpecific;
            }
        }

        public UInt16 DefaultMinimumLightLevelInLux
        {
            get
            {
                return defaultMinimumLightLevel;
            }
        }

        public uint DefaultScalingFactor
        {
            get { return defaultScalingFactorForWiredSensor; }
        }

        public uint DefaultWirelessSensorScalingFactor
        {
            get { return defaultScalingFactorWirelessSensor; }
        }

        /// <summary>
        /// Starts from the wired factor 19 and switches to the wireless factor 32 only when the
        /// model exists and the first entry of its sensor list reports IsWirelessSensor. A missing
        /// model, an empty list or a wireless entry later in the list all leave 19.
        /// </summary>
        public uint GetSensorConnectionScalingFactor(SensorConnectionDetailInfo sensorConnectionDetailInfo)
        {
            uint returnVal = DefaultScalingFactor;
            if (sensorConnectionDetailInfo.ModelInfo != null)
            {
                SensorInfo foundSensorInfo = null;
                foundSensorInfo = sensorConnectionDetailInfo.ModelInfo.SensorInfoList.FirstOrDefault();
                if (foundSensorInfo != null && foundSensorInfo.IsWirelessSensor())
                {
                    returnVal = DefaultWirelessSensorScalingFactor;
                }
            }
            return returnVal;
        }

        public uint DefaultMasterGain
        {
            get { return masterGainDefault; }
        }

        public uint DefaultFixtureFeedback
        {
            get { return defaultFixtureFeedback; }
        }

        public uint[] DefaultGainGroupNormalizedValues
        {
            get { return defaultGainGroupNormalizedValues; }
        }

        /// <summary>
        /// Created once when the class is initialized; the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static readonly DefaultDayLightingCommissioningValues instance = new DefaultDayLightingCommissioningValues();

        public static DefaultDayLightingCommissioningValues Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
