/*
 * Flattens a sensor link association into the ID of its associated sensor and its sensor address.
 * The ID comes through the base's GetDefaultID and the address through GetDefaultValue. Both are
 * read from the wrapped association when asked for.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the sensor link association and contain all the mapped properties 
    /// </summary>
    public class SensorLinkAssociationData : DataObjectBase
    {
        #region | Private Members  |

        private SensorLinkAssociation sensorLinkAssociation;

        #endregion | Private Members  |

        /// <summary>
        /// Sensor link association constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SensorLinkAssociationData(IDomainObject domainObject) : base(domainObject)
        {
            // Null for anything that is not a SensorLinkAssociation, making both getters throw.
            this.sensorLinkAssociation = domainObject as SensorLinkAssociation;
        }

        /// <summary>
        /// SensorID
        /// </summary>
        public long? SensorID
        {
            get
            {
                // Stores the associated sensor's ID as a nullable long.
                return GetDefaultID(sensorLinkAssociation.AssociatedSensor);
            }
        }

        /// <summary>
        /// SensorAddress
        /// </summary>
        public long SensorAddress
        {
            get
            {
                // The address is passed through the base's GetDefaultValue rather than returned
                // directly.
                return GetDefaultValue(sensorLinkAssociation.SensorAddress);
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls do nothing. The association
            // reference is cleared only when called from Dispose(), and the base is disposed once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    sensorLinkAssociation = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions  |
    }
}
