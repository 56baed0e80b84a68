/*
 * Exposes a sensor group as stored numbers: the IDs of its model info and associated template, its
 * custom sort order and its BACnet ID. Unlike SensorData, the BACnet ID is passed through the
 * base's GetDefaultValue rather than tested with a HasBACNetId check. Every getter reads the
 * wrapped group when called.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the sensor group and contain all the mapped properties 
    /// </summary>
    public class SensorGroupData : DataObjectBase
    {
        #region | Private Members  |
        /// <summary>
        /// No access modifier, so private by default; null when the object is not a SensorGroup,
        /// and then every getter throws.
        /// </summary>
        SensorGroup sensorGroup;
        #endregion | Private Members  |

        /// <summary>
        /// Sensor group constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SensorGroupData(IDomainObject domainObject) : base(domainObject)
        {
            this.sensorGroup = domainObject as SensorGroup;
        }

        /// <summary>
        /// Get models info id of the sensor group
        /// </summary>
        public long ModelInfoID
        {
            get
            {
                // The related model info and template are both reduced to IDs through the base's
                // GetDefaultID.
                return GetDefaultID(this.sensorGroup.ModelInfo);
            }
        }

        /// <summary>
        /// CustomSortOrder
        /// </summary>
        public long CustomSortOrder
        {
            get
            {
                return sensorGroup.CustomSortOrder;
            }
        }

        /// <summary>
        /// BACNetId
        /// </summary>
        public long BACNetId
        {
            get
            {
                // The group's BACnet ID goes through GetDefaultValue, so what a group without one
                // stores depends on that base method.
                return GetDefaultValue(sensorGroup.BACNetId);
            }
        }

        /// <summary>
        /// AssociatedTemplateID
        /// </summary>
        public long AssociatedTemplateID
        {
            get
            {
                return GetDefaultID(sensorGroup.AssociatedTemplate);
            }
        }

        #region | Dispose  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls are ignored. The group
            // reference is dropped only on an explicit Dispose, and the base is disposed once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    sensorGroup = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Dispose  |
    }
}
