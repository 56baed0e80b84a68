/*
 * Turns a device emitter's properties into database fields. Trims and minimum brightness pass
 * straight through, and the power-on state becomes its enum number. The optional power-on level is
 * split into intensity, chromaticity, vibrancy, warm-dim curve, colour temperature and
 * auto-vibrancy fields. Every power-on field is nullable and becomes null when no power-on level
 * exists, and several also treat Int32.MinValue as no value. A written null therefore means the
 * setting is absent, not zero.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DeviceEmitterPropertiesData : DataObjectBase
    {
        private DeviceEmitterProperties deviceEmitterProperties;

        public DeviceEmitterPropertiesData(IDomainObject domainObject)
            : base(domainObject)
        {
            deviceEmitterProperties = (DeviceEmitterProperties)domainObject;
        }

        public Int64 DeviceComponentNumber
        {
            get
            {
                // Both component-number fields return the same GetComponentNumber result.
                return deviceEmitterProperties.GetComponentNumber();
            }
        }

        public Int64 CommMasterComponentNumber
        {
            get
            {
                return deviceEmitterProperties.GetComponentNumber();
            }
        }

        public Int64 CommMasterDeviceID
        {
            get
            {
                // The communications master device is the emitter's BelridorParent.
                return GetDefaultID(deviceEmitterProperties.BelridorParent);
            }
        }

        public Int64 HighEndBrightnessTrim
        {
            get
            {
                return deviceEmitterProperties.HighEndBrightnessTrim;
            }
        }

        public Int64 LowEndBrightnessTrim
        {
            get
            {
                return deviceEmitterProperties.LowEndBrightnessTrim;
            }
        }

        public Int64 MinimumBrightness
        {
            get
            {
                return deviceEmitterProperties.MinimumBrightness;
            }
        }

        public Int64 PowerOnStateType
        {
            get
            {
                return (Int64)deviceEmitterProperties.PowerOnStateType;
            }
        }

        public long? IntensityLevel
        {
            get
            {
                // Intensity is converted by Utilities.CalculateProcessorLevel, and the result is
                // null only when no power-on level is set.
                return (deviceEmitterProperties.PowerOnLevel == null) ? (long?)null : Utilities.CalculateProcessorLevel(deviceEmitterProperties.PowerOnLevel.IntensityLevel);
            }
        }

        public long? Chromaticity_X
        {
            get
            {
                // A coordinate is written only when a power-on level and a colour model both exist
                // and the coordinate is neither null nor Int32.MinValue. Otherwise the result is
                // null. The same test guards Chromaticity_Y.
                if (deviceEmitterProperties.PowerOnLevel != null && deviceEmitterProperties.PowerOnLevel.ColorModel != null &&
                    deviceEmitterProperties.PowerOnLevel.CIE1931X != null && deviceEmitterProperties.PowerOnLevel.CIE1931X != Int32.MinValue)
                {
                    // The coordinate is passed as a double to
                    // Utilities.GetCIE1931DatabaseFriendlyValue, which produces the stored number.
                    return Utilities.GetCIE1931DatabaseFriendlyValue((double)deviceEmitterProperties.PowerOnLevel.CIE1931X);
                }
                return null;
            }
        }

        public long? Chromaticity_Y
        {
            get
            {
                if (deviceEmitterProperties.PowerOnLevel != null && deviceEmitterProperties.PowerOnLevel.ColorModel != null &&
                    deviceEmitterProperties.PowerOnLevel.CIE1931Y != null && deviceEmitterProperties.PowerOnLevel.CIE1931Y != Int32.MinValue)
                {
                    return Utilities.GetCIE1931DatabaseFriendlyValue((double)deviceEmitterProperties.PowerOnLevel.CIE1931Y);
                }
                return null;
            }
        }

        public long? Vibrancy
        {
            get
            {
                // Vibrancy has no sentinel test: any value present on the power-on level is
                // written as it is.
                return (deviceEmitterProperties.PowerOnLevel == null) ? (long?)null : (long?)deviceEmitterProperties.PowerOnLevel.Vibrancy;
            }
        }

        public long? WarmDimCurveID
        {
            get
            {
                // Warm-dim curve ID and colour temperature both map Int32.MinValue to null.
                return (deviceEmitterProperties.PowerOnLevel == null || deviceEmitterProperties.PowerOnLevel.WarmDimCurveID == Int32.MinValue) ? (long?)null : deviceEmitterProperties.PowerOnLevel.WarmDimCurveID;
            }
        }

        public long? ColorTemperature
        {
            get
            {
                return (deviceEmitterProperties.PowerOnLevel == null || deviceEmitterProperties.PowerOnLevel.ColorTemperature == Int32.MinValue) ? (long?)null : deviceEmitterProperties.PowerOnLevel.ColorTemperature;
            }
        }

        public long? IsAutoVibrancyOn
        {
            get
            {
                // An unset flag gives null, and a set flag goes through GetDefaultValue.
                return (deviceEmitterProperties.PowerOnLevel == null || !deviceEmitterProperties.PowerOnLevel.IsAutoVibrancyOn.HasValue) ? (long?)null : GetDefaultValue(deviceEmitterProperties.PowerOnLevel.IsAutoVibrancyOn);
            }
        }

        public string Xid
        {
            get
            {
                return deviceEmitterProperties.Xid;
            }
        }
    }
}
