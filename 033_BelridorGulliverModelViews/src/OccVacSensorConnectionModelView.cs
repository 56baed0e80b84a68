/*
 * Exposes an occupancy or vacancy sensor connection's motion sensitivity and timeout to the UI.
 * The timeout is scaled by 6 between the view and the domain object. A shared list of the
 * selectable timeout values is also provided.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews
{

	public class OccVacSensorConnectionModelView : SensorConnectionModelViewBase
	{
        /// <summary>
        /// Built lazily on first read and then shared by every instance: the values 1 through 30.
        /// </summary>
        private static List<uint> sensorTimeoutCollection;
        public static List<uint> SensorTimeoutCollection
        {
            get
            {
                if (sensorTimeoutCollection == null)
                {
                    sensorTimeoutCollection = new List<uint>();
                    sensorTimeoutCollection.AddRange(Enumerable.Range(1, 30).Select(number => (uint)number));
                }
                return sensorTimeoutCollection;
            }
        }

        internal OccVacSensorConnection OccVacSensorConnection
        {
            get { return (OccVacSensorConnection)DomainObject; }
        }

        public MotionSensitivityType OccupancySensorSensitivity
        {
            get { return OccVacSensorConnection.OccupancySensorSensitivity; }
            set { OccVacSensorConnection.OccupancySensorSensitivity = value; }
        }

        public uint OccupancySensorTimeout
        {
            // The domain stores six times the view value, and reads use integer division. For
            // example, a stored 14 shows as 2, and writing 5 stores 30.
            get { return OccVacSensorConnection.OccupancySensorTimeout / 6u; }
            set { OccVacSensorConnection.OccupancySensorTimeout = value * 6u; }
        }
  
    }
}
