/*
 * Exposes the project-wide raise/lower preference as three numbers: direction, lower level and
 * raise level. Each is read from the wrapped RaiseLowerProjectPreference on every access.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Global preferences
    /// </summary>
    public class GlobalPreferenceData : DataObjectBase
    {
        private RaiseLowerProjectPreference globalPreference;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public GlobalPreferenceData(IDomainObject domainObject)
            : base(domainObject)
        {
            // No type check follows this as cast, so wrapping any other domain object leaves the
            // field null and every getter then throws NullReferenceException.
            this.globalPreference = domainObject as RaiseLowerProjectPreference;
        }

        /// <summary>
        /// RaiseLowerDirection
        /// </summary>
        public long RaiseLowerDirection => (long)globalPreference.RaiseLowerDirection;

        /// <summary>
        /// Lower level
        /// </summary>
        public long LowerLevel => (long)globalPreference.LowerLevel;

        /// <summary>
        /// Raise level
        /// </summary>
        public long RaiseLevel => (long)globalPreference.RaiseLevel;

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // After this the getters can no longer be read, since the class keeps no
                    // copied values.
                    this.globalPreference = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
