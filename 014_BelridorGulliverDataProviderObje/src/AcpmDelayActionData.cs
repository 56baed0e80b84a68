/*
 * Maps a delay action to a record of its notes, empty when null, and its delay time, which is
 * copied as a number with no conversion.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    public class AcpmDelayActionData : DataObjectBase
    {
        #region Members

        private DelayAction delayAction;

        #endregion Members

        #region Constructors

        public AcpmDelayActionData(IDomainObject domainObject) : base(domainObject)
        {
            // The `as` cast leaves the field null for any other domain type, and both properties
            // then throw.
            delayAction = domainObject as DelayAction;
        }

        #endregion Constructors

        #region Properties

        public string Notes => GetDefaultValue(delayAction.Notes);
        public long DelayTime => delayAction.DelayTime;

        #endregion Properties

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    delayAction = null;
                }

                base.Dispose(disposing);
            }
        }

        #endregion Methods
    }
}
