/*
 * Exposes the project-wide timeouts for DALI emergency function and duration tests. Unlike the
 * other wrappers, it expects the project's Domain object rather than a test object, and reads both
 * values straight from it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// DaliEmergencyTestInfoData is the class the wraps the Domain and allows
    /// for dynamic properties to be set on the DataObjects
    /// </summary>
    public class DaliEmergencyTestInfoData : DataObjectBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public DaliEmergencyTestInfoData(IDomainObject domainObject)
            : base(domainObject)
        {
            domain = domainObject as Domain;
        }
        
        /// <summary>
        /// Null if the constructor was given anything other than a Domain, in which case both
        /// properties dereference null.
        /// </summary>
        private Domain domain = null;

        public long DALIEmergencyFunctionTestTimeout => domain.DaliEmergencyFunctionTestTimeout;

        public long DALIEmergencyDurationTestTimeout => domain.DaliEmergencyDurationTestTimeout;
        

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    domain = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
