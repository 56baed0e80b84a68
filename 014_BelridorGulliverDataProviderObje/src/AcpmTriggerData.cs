/*
 * Maps a trigger to a record whose only added column is its trigger type, stored as the enum's
 * underlying number.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    public class AcpmTriggerData : DataObjectBase
    {
        #region Members

        private Trigger trigger;

        #endregion Members

        #region Constructors

        public AcpmTriggerData(IDomainObject domainObject) : base(domainObject)
        {
            // The `as` cast leaves the field null for any other domain type, and TriggerType then
            // throws.
            trigger = domainObject as Trigger;
        }

        #endregion Constructors

        #region Properties

        public long TriggerType => (long)trigger.TriggerType;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    trigger = null;
                }

                base.Dispose(disposing);
            }
        }

        #endregion Methods
    }
}
