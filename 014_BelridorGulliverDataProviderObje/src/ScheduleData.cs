/*
 * Exposes a schedule as stored numbers: the default and exception schedule types are read from the
 * wrapped schedule as enum integers. The six exception start and end date fields each return 1 for
 * every schedule and never touch it. Only the two type getters depend on the schedule, so only
 * they throw after Dispose.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the schedule and contain all the mapped properties 
    /// </summary>
    public class ScheduleData : DataObjectBase
    {
        #region | Private Members  |

        private Schedule schedule;

        #endregion | Private Members  |

        /// <summary>
        /// ScheduleData constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public ScheduleData(IDomainObject domainObject) : base(domainObject)
        {
            // Null for anything that is not a Schedule, which makes the two type getters throw;
            // the date getters are unaffected.
            this.schedule = domainObject as Schedule;
        }

        /// <summary>
        /// Exception start month
        /// </summary>
        public long ExceptionStartMonth
        {
            get
            {
                // This and the other five exception date getters return 1 without reading the
                // schedule, so the start and end fields are identical for every schedule.
                return 1;
            }
        }

        /// <summary>
        /// Exception start day of month
        /// </summary>
        public long ExceptionStartDayOfMonth
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Exception start year
        /// </summary>
        public long ExceptionStartYear
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Exception end month
        /// </summary>
        public long ExceptionEndMonth
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Exception end day of month
        /// </summary>
        public long ExceptionEndDayOfMonth
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Exception end year
        /// </summary>
        public long ExceptionEndYear
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Default schedule type.
        /// </summary>
        public long DefaultScheduleType
        {
            get
            {
                // The enum's underlying integer is stored, so reordering DefaultScheduleType or
                // ExceptionScheduleType changes what is saved.
                return (int)schedule.DefaultScheduleType;
            }
        }

        /// <summary>
        /// Exception schedule type.
        /// </summary>
        public long ExceptionScheduleType
        {
            get
            {
                return (int)schedule.ExceptionScheduleType;
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls do nothing. The schedule
            // reference is cleared only on an explicit Dispose, and the base is disposed once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    schedule = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions  |
    }
}
