/*
 * Exposes the site-wide nightlight mode as database fields. These are how its level is set, how it
 * operates, when night begins and ends, and the default nightlight level. Start and end are each a
 * time of day plus an offset, and all four values are passed on unchanged.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DomainNightlightModeData : DataObjectBase
    {
        private DomainObjects.DomainNightLightMode domainNightlightMode;

        public DomainNightlightModeData(IDomainObject domainObject) : base(domainObject)
        {
            // `as` yields null for any other type, after which every getter throws
            // NullReferenceException.
            domainNightlightMode = domainObject as DomainObjects.DomainNightLightMode;
        }

        public Int64 NightlightSetLevelType
        {
            get
            {
                // Enum types are stored as their int values.
                return (int)domainNightlightMode.NightlightSetLevelType;
            }
        }

        public Int64 NightlightOperationType
        {
            get
            {
                return (int)domainNightlightMode.NightlightOperation;
            }

        }

        public Int64 NightlightBeginsTime
        {
            get
            {
                // Time of day and offset are separate fields, and neither is adjusted by the other
                // here.
                return domainNightlightMode.NightBeginsTimeOfDay;
            }
        }

        public Int64 NightlightBeginsOffset
        {
            get
            {
                return domainNightlightMode.NightBeginsOffset;
            }
        }

        public Int64 NightlightEndsTime
        {
            get
            {
                return domainNightlightMode.NightEndsTimeOfDay;
            }
        }

        public Int64 NightlightEndsOffset
        {
            get
            {
                return domainNightlightMode.NightEndsOffset;
            }
        }

        public Int64 DefaultNightlightLevel
        {
            get
            {
                return domainNightlightMode.DefaultLevel;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Cleared only on explicit disposal; the getters cannot be used after it.
                    domainNightlightMode = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
