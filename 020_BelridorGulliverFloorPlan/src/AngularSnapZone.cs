/*
 * Describes an angle zone of ZoneAngle ± threshold degrees. The engine replaces a stepped angle by
 * the angle of the first zone containing it. Equality and hashing go by both values.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.FloorPlan
{
    public class AngularSnapZone
    {
        public double ZoneAngle { get; private set; }

        private double threshold;
        public AngularSnapZone(double zoneAngle, double threshold)
        {
            this.threshold = threshold;
            this.ZoneAngle = zoneAngle;
        }

        public bool IsAngleBetweenZone(double targetAngle)
        {
            // Both angles are taken relative to the zone's lower edge and wrapped into 0..360.
            // Example: for zone 0 ± 5, end is 10; target 358 gives 3 (inside) and target 12 gives
            // 17 (outside).
            double end = (ZoneAngle + threshold - (ZoneAngle - threshold)) % 360.0;
            end = (end + 360.0) % 360.0;
            double target = (targetAngle - (ZoneAngle - threshold)) % 360.0;
            target = (target + 360.0) % 360.0;
            return (0.0 <= target && target <= end);
        }

        public static IList<AngularSnapZone> GetDefaultAngularSnapZone()
        {
            List<AngularSnapZone> zones = new List<AngularSnapZone>();
            // The defaults are the four axis directions, each ± 5 degrees.
            zones.Add(new AngularSnapZone(0, 5));
            zones.Add(new AngularSnapZone(90, 5));
            zones.Add(new AngularSnapZone(180, 5));
            zones.Add(new AngularSnapZone(270, 5));
            return zones;
        }

        public override bool Equals(object obj)
        {
            AngularSnapZone angularSnapZone = (obj as AngularSnapZone);
            if (angularSnapZone == null)
                return false;
            return (angularSnapZone.ZoneAngle == ZoneAngle && angularSnapZone.threshold == this.threshold);
        }

        public override int GetHashCode()
        {
            return (ZoneAngle * threshold + threshold).GetHashCode();
        }
    }
}
