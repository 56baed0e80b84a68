/*
 * Turns a sensor mode manager into stored numbers. These are its integration, master processor and
 * default mode IDs, and its lower and upper transition hysteresis times. They also include its
 * time-enable mode with start and end times and offsets, the IDs of its programming model and
 * associated variable, and its logging bitmap. The master processor and default mode IDs come from
 * methods the manager computes on each read. Filtering algorithm is 1 for every manager. Every
 * other getter reads the wrapped manager when called.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the sensor mode manager and contain all the mapped properties 
    /// </summary>
    public class SensorModeManagerData : DataObjectBase
    {
        #region | Private Members | 

        private SensorModeManager sensorModeManager;

        #endregion | Private Members | 

        /// <summary>
        /// SensorModeManagerData constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SensorModeManagerData(IDomainObject domainObject) : base(domainObject)
        {
            // Null for anything that is not a SensorModeManager, making every getter except
            // FilteringAlgorithm throw.
            this.sensorModeManager = domainObject as SensorModeManager;
        }

        /// <summary>
        /// Return Integration ID
        /// </summary>
        public long IntegrationID
        {
            get
            {
                // Integration ID, master processor ID and default mode ID all pass through the
                // base's GetDefaultValue.
                return GetDefaultValue(sensorModeManager.IntegrationId);

            }
        }

        /// <summary>
        /// Return master processor id
        /// </summary>
        public long MasterProcessorID
        {
            get
            {
                // Computed by the manager's GetMasterProcessorID on every read rather than read
                // from a stored field.
                return GetDefaultValue(sensorModeManager.GetMasterProcessorID());
            }
        }

        /// <summary>
        /// Return default mode id
        /// </summary>
        public long DefaultModeID
        {
            get
            {
                // Computed by GetDefaultModeID on every read, so it follows the manager's current
                // default mode.
                return GetDefaultValue(sensorModeManager.GetDefaultModeID());
            }
        }

        /// <summary>
        /// Return Lower transactoin hysterisis time
        /// </summary>
        public long LowerTransitionHysteresisTime
        {
            get
            {
                // Stored from LowerStateTransitionTime, while the upper value below comes from
                // HigherStateTransitionTime.
                return sensorModeManager.LowerStateTransitionTime;
            }
        }

        /// <summary>
        /// Return Upper trasaction hysterisis time
        /// </summary>
        public long UpperTransitionHysteresisTime
        {
            get
            {
                return sensorModeManager.HigherStateTransitionTime;
            }
        }

        /// <summary>
        /// Return sensor time enable mode 
        /// </summary>
        public long SensorTimeEnableMode
        {
            get
            {
                // The enum's underlying integer is stored, so reordering SensorEnableTimeMode
                // changes what is saved.
                return (int)sensorModeManager.SensorEnableTimeMode;
            }
        }

        /// <summary>
        /// Return start time
        /// </summary>
        public long StartTime
        {
            get
            {
                // The start and end times below are copied unchanged, each with its offset in a
                // separate field.
                return sensorModeManager.StartTimeOfDay;
            }
        }

        /// <summary>
        /// Return start time offset
        /// </summary>
        public long StartTimeOffset
        {
            get
            {
                return sensorModeManager.StartTimeOffset;
            }
        }

        /// <summary>
        /// Return end time
        /// </summary>
        public long EndTime
        {
            get
            {
                return sensorModeManager.EndTimeOfDay;
            }
        }

        /// <summary>
        /// Return end time offset
        /// </summary>
        public long EndTimeOffset
        {
            get
            {
                return sensorModeManager.EndTimeOffset;
            }
        }

        /// <summary>
        /// Return filtering alogrithm
        /// </summary>
        public long  FilteringAlgorithm
        {
            get
            {
                // Returns 1 for every manager without reading it.
                return 1;
            }
        }

        /// <summary>
        /// Return child programming model id
        /// </summary>
        public long ChildProgrogrammingModelId
        {
            get
            {
                return GetDefaultID(sensorModeManager.ProgrammingModel);
            }
        }

        /// <summary>
        /// Return AssociatedStateVariableObject
        /// </summary>
        public long AssociatedStateVariableObject
        {
            get
            {
                return GetDefaultID(sensorModeManager.AssociatedVariable);
            }
        }

        /// <summary>
        /// Return SensorLoggingEnabled mask
        /// </summary>
        public long SensorLoggingEnabled
        {
            get
            {
                // The whole logging options bitmap is stored unchanged in one field, despite the
                // name SensorLoggingEnabled.
                return sensorModeManager.SensorLoggingOptionsBitmap;
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls do nothing. The manager
            // reference is cleared only on an explicit Dispose, and the base is disposed once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    sensorModeManager = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions  |
    }
}
