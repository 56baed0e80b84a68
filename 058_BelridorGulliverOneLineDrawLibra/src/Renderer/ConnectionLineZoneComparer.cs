/*
 * Treats two connection lines as equal when they lead to the same zone. A destination that is a
 * power booster stands for its parent zone's ID, and any other destination stands for its own ID.
 * One shared instance is exposed and the constructor is private.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.DomainObjects.OneLine;


namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Comparer class used to compare ConnectionLine objects 
    /// </summary>
    internal class ConnectionLineZoneComparer : System.Collections.Generic.IEqualityComparer<IConnectionLine>
    {
        public static ConnectionLineZoneComparer Instance = new ConnectionLineZoneComparer();

        private ConnectionLineZoneComparer()
        {

        }
        /// <summary>
        /// Comparison is done using the destination
        /// </summary>
        public bool Equals(IConnectionLine x, IConnectionLine y)
        {
            // Two nulls are equal; a single null is unequal.
            if (x == null && y == null)
                return true;

            if (x == null || y == null) return false;

            // When x goes to a power booster, its parent zone ID is compared with y's zone ID if y
            // is also a booster, and otherwise with y's destination ID. A booster therefore
            // matches the zone it belongs to.
            var currSensorPowerBooster = (x.ToDestination as IOneLinePowerBooster);
            var prevSensorPowerBooster = (y.ToDestination as IOneLinePowerBooster);
            if (currSensorPowerBooster != null)
            {
                if (prevSensorPowerBooster != null)
                {
                    return currSensorPowerBooster.ParentZone.ID.Equals(prevSensorPowerBooster.ParentZone.ID);
                }
                else
                {
                    return currSensorPowerBooster.ParentZone.ID.Equals(y.ToDestination.ID);
                }
            }
            else
            {
                // When x is not a power booster, its destination ID is compared with y's parent
                // zone ID if y is a booster, and otherwise with y's destination ID.
                if (prevSensorPowerBooster != null)
                {
                    return x.ToDestination.ID.Equals(prevSensorPowerBooster.ParentZone.ID);
                }
                return x.ToDestination.ID.Equals(y.ToDestination.ID);
            }
        }
        /// <summary>
        /// HashCode is generated based on Destination hashcode
        /// </summary>
        public int GetHashCode(IConnectionLine obj)
        {
            // Hashes the same ID that Equals compares, so a booster and its parent zone produce
            // the same hash.
            var currSensorPowerBooster = (obj.ToDestination as IOneLinePowerBooster);
            if (currSensorPowerBooster != null)
            {
                return currSensorPowerBooster.ParentZone.ID.GetHashCode();
            }
            else
            {
                return obj.ToDestination.ID.GetHashCode();
            }
        }

    }
}
