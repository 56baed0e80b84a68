/*
 * Flattens a routine event association into two stored numbers: the ID of the time clock event it
 * is assigned to, and whether that event is enabled. Both getters read the wrapped association
 * when called, and both throw once Dispose has cleared it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the routine event association and contain all the mapped properties 
    /// </summary>
    public class RoutineEventAssociationData : DataObjectBase
    {
        #region | Private Members  |

        private RoutineEventAssociation routineEventAssociation;

        #endregion | Private Members  |

        /// <summary>
        /// Routinel event association constructor
        /// </summary>
        /// <param name="domainObject"></param>

        public RoutineEventAssociationData(IDomainObject domainObject) : base(domainObject)
        {
            // Null for anything that is not a RoutineEventAssociation, which makes both getters
            // throw.
            routineEventAssociation = domainObject as RoutineEventAssociation;
        }

        /// <summary>
        /// Time Clock Event Assigned To Id 
        /// </summary>
        public long TimeClockEventAssignedToID
        {
            get
            {
                // The assigned time clock event is reduced to a number through the base's
                // GetDefaultID.
                return GetDefaultID(routineEventAssociation.TimeClockEventAssignedTo);
            }
        }

        /// <summary>
        /// Time clock event enabled mask
        /// </summary>
        public long TimeClockEventEnabled
        {
            get
            {
                // Convert.ToUInt32 stores the enabled setting as an unsigned number, 1 or 0 when
                // it is a boolean.
                return Convert.ToUInt32(routineEventAssociation.TimeClockEventEnabled);
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls are ignored. The association
            // reference is dropped only on an explicit Dispose, and the base is disposed a single
            // time.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    routineEventAssociation = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions  |
    }
}
