/*
 * Maps a conditional action to a record that adds only its notes, written as an empty string when
 * null, to the base id, name, parent and sort order columns.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    public class AcpmConditionalActionData : DataObjectBase
    {
        #region Members

        private ConditionalAction conditionalAction;

        #endregion Members

        #region Constructors

        public AcpmConditionalActionData(IDomainObject domainObject) : base(domainObject)
        {
            // The `as` cast leaves the field null for any other domain type, and Notes then
            // throws.
            conditionalAction = domainObject as ConditionalAction;
        }

        #endregion Constructors

        #region Properties

        public string Notes => GetDefaultValue(conditionalAction.Notes);

        #endregion Properties

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    conditionalAction = null;
                }

                // Runs only once; the base call clears the shared domain object and marks the
                // record disposed.
                base.Dispose(disposing);
            }
        }

        #endregion Methods
    }
}
