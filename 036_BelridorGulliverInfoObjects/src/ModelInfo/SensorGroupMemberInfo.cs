/*
 * Holds one row of a sensor group's membership: which sensor it is, how many of that sensor, and
 * whether it is the primary sensor. Instances are built only through CreateNew, which
 * SensorGroupInfo calls with the reader on the current row, and they are not put into the
 * model-info cache.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class SensorGroupMemberInfo : ModelInfoObjectBase
    {
        #region Private Members
        
        private SensorGroupInfo sensorGroupInfo;
        private SensorInfo sensorInfo;
        private uint quantity;
        private bool isPrimarySensor;
        #endregion

        #region Public Members

        public bool IsPrimarySensor
        {
            get
            {
                return isPrimarySensor;
            }
        }

        public SensorTypes SensorTypes
        {
            get
            {
                // Delegates to the sensor's own flags; SensorGroupInfo.SensorTypes ORs these
                // values together across members.
                return sensorInfo.SensorTypes;
            }
        }
        public SensorInfo SensorInfo
        {
            get
            {
                return sensorInfo;
            }
        }

        public uint Quantity
        {
            get
            {
                return quantity;
            }
        }
        #endregion
        
        #region Constructor
        
        private SensorGroupMemberInfo()
            : base(ModelInfoObjectType.SensorGroupMemberInfo)
        {
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The sensor is resolved through SensorInfo.Fetch, so it comes from, or is added to,
            // the shared cache instead of being built from this row.
            sensorInfo = SensorInfo.Fetch(reader.GetNotNullUInt32("SensorInfoId"));
            quantity = reader.GetNotNullUInt32("Quantity");
            isPrimarySensor = reader.GetBool("IsPrimarySensor");
        }
        
        internal static SensorGroupMemberInfo CreateNew(SensorGroupInfo sensorGroupInfo, IBelridorDataReader reader)
        {
            // The owning group is set before InitializeFromDatabase runs. The reader must already
            // be positioned on a row, since neither method calls Read.
            SensorGroupMemberInfo sensorGroupMemberInfo = new SensorGroupMemberInfo(){ sensorGroupInfo = sensorGroupInfo };
            sensorGroupMemberInfo.InitializeFromDatabase(reader);
            return sensorGroupMemberInfo;
        }
        
        #endregion
    }
}
