/*
 * Exposes the site-wide emergency mode as its set-level type number and its default emergency
 * level.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DomainEmergencyModeData : DataObjectBase
    {
        private DomainEmergencyMode domainEmergencyMode;

        public DomainEmergencyModeData(IDomainObject domainObject) : base(domainObject)
        {
            domainEmergencyMode = domainObject as DomainEmergencyMode;
        }

        public Int64 EmergencySetLevelType
        {
            get
            {
                // The enum is stored as its int value.
                return (int)domainEmergencyMode.EmergencySetLevelType;

            }
        }

        public Int64 DefaultEmergencyLevel
        {
            get
            {
                // DefaultLevel is passed on unchanged, with no conversion here.
                return domainEmergencyMode.DefaultLevel;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Cleared only on explicit disposal; the getters cannot be used after it.
                    domainEmergencyMode = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
