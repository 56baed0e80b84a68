/*
 * Plain holder for three work-environment numbers: work surface height, maximum sunlight
 * penetration and civil twilight. The values come from the configured defaults, from another
 * instance, or from a database row. WriteProperties emits them to an IWriter in a fixed order.
 */
using System;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public class HyperionWorkEnvironmentSettings : IHyperionWorkEnvironmentSettings
    {
        private double workSurfaceHeight;
        private double maxSunlightPenetration;
        private double civilTwilight;

        /// <summary>
        /// Reads HyperionDefaultsConfiguration.Instance once, at construction, so later
        /// configuration changes do not reach this object.
        /// </summary>
        internal HyperionWorkEnvironmentSettings() : this(HyperionDefaultsConfiguration.Instance.WorkSurfaceHeight, HyperionDefaultsConfiguration.Instance.MaximumSunlightPenetration, HyperionDefaultsConfiguration.Instance.CivilTwilight)
        {
        }

        /// <summary>
        /// Copies the three doubles, so the new instance is independent and later edits to either
        /// object do not affect the other.
        /// </summary>
        internal HyperionWorkEnvironmentSettings(IHyperionWorkEnvironmentSettings settings) : this(settings.WorkSurfaceHeight, settings.MaxSunlightPenetration, settings.CivilTwilight)
        {
        }

        private HyperionWorkEnvironmentSettings(double workSurfaceHeight, double maxSunlightPenetration, double civilTwilight)
        {
            this.workSurfaceHeight = workSurfaceHeight;
            this.maxSunlightPenetration = maxSunlightPenetration;
            this.civilTwilight = civilTwilight;
        }

        public double WorkSurfaceHeight
        {
            get { return workSurfaceHeight; }
            set
            {
                if (workSurfaceHeight != value)
                { workSurfaceHeight = value; }
            }
        }

        public double MaxSunlightPenetration
        {
            get { return maxSunlightPenetration; }
            set
            {
                if (maxSunlightPenetration != value)
                { maxSunlightPenetration = value; }
            }
        }

        public double CivilTwilight
        {
            get { return civilTwilight; }
            set
            {
                if (civilTwilight != value)
                { civilTwilight = value; }
            }
        }

        public HyperionSettingsType SettingsType
        {
            get { return HyperionSettingsType.WorkEnvironmentSettings; }
        }

        internal static HyperionWorkEnvironmentSettings CreateFrom(IBelridorDataReader reader)
        {
            double? workSurfaceHeight = (reader.IsNull("WorkSurfaceHeight")) ? (double?)null : reader.GetDouble("WorkSurfaceHeight");
            double? maxSunlightPenetration = (reader.IsNull("MaxSunlightPenetration")) ? (double?)null : reader.GetDouble("MaxSunlightPenetration");
            double? civilTwilight = (reader.IsNull("CivilTwilight")) ? (double?)null : reader.GetDouble("CivilTwilight");

            // All three columns must be non-null. If any one is null the row counts as absent and
            // null is returned, and HyperionWorkEnvironmentSettingsLocal.CreateFrom passes that
            // null on.
            if (workSurfaceHeight != null && maxSunlightPenetration != null && civilTwilight != null)
            {
                return new HyperionWorkEnvironmentSettings(workSurfaceHeight.Value, maxSunlightPenetration.Value, civilTwilight.Value);
            }
            else
            {
                return null;
            }
        }

        public void WriteProperties(IWriter writer)
        {
            // Fields are written in this order: type byte, penetration, height, twilight.
            writer.Write("WorkEnvironmentType", (byte)SettingsType);
            // Convert.ToUInt16 rounds to the nearest whole number with ties to even, so 2.5
            // becomes 2 and 3.5 becomes 4. It throws OverflowException outside roughly -0.5 to
            // 65535.5. Height and penetration are therefore written as whole numbers, while
            // CivilTwilight keeps its fraction.
            writer.Write("MaxSunlightPenetration", Convert.ToUInt16(MaxSunlightPenetration));
            writer.Write("WorkSurfaceHeight", Convert.ToUInt16(WorkSurfaceHeight));
            writer.WriteDouble("CivilTwilight", CivilTwilight);
        }
    }
}
