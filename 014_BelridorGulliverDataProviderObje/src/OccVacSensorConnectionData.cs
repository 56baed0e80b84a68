/*
 * Extends SensorConnectionData with values specific to occupancy/vacancy sensor connections: the
 * sensor timeout, sensitivity and settings id, plus fixed constants for the normal input state,
 * programming model id and sensor type. Only the timeout, sensitivity and settings id read from
 * the connection object.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class OccVacSensorConnectionData : SensorConnectionData
    {
        /// <summary>
        /// Set through an `as` cast, so it is null for any other connection type, and cleared on
        /// Dispose.
        /// </summary>
        OccVacSensorConnection occVacSensorConnection = null;

        public OccVacSensorConnectionData(IDomainObject domainObject) : base(domainObject)
        {
            occVacSensorConnection = domainObject as OccVacSensorConnection;
        }

        public long ContactClosureInputNormalState 
        {
            // Returns 0 for every connection.
            get { return 0; }
        }

        public long OccSensorTimeoutInTensOfSeconds
        {
            get
            {
                // Returns OccupancySensorTimeout unchanged, with no unit conversion.
                return occVacSensorConnection.OccupancySensorTimeout;
            }
        }

        public long OccupancySensorSensitivity
        {
            get
            {
                // Exports the raw enum number of OccupancySensorSensitivity.
                return (int)occVacSensorConnection.OccupancySensorSensitivity;
            }
        }

        public long RefProgrammingModelID
        {
            get { return 0; }
        }

        public long SensorType
        {
            get
            {
                // Every instance reports the same sensor type number, whatever the connection's
                // settings.
                return 6;
            }
        }

        public long? SensorSettingsID
        {
            get
            {
                // The null-conditional operator gives null when no SensorSettings object is
                // attached.
                return occVacSensorConnection.SensorSettings?.Id;
            }
        }        

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    occVacSensorConnection = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
