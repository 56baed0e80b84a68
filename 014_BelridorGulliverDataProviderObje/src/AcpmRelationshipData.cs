/*
 * Maps a relationship object to a record whose only added column is its evaluation operator,
 * stored as the enum's underlying number.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    public class AcpmRelationshipData : DataObjectBase
    {
        #region Members

        private Relationship relationship;

        #endregion Members

        #region Constructors

        public AcpmRelationshipData(IDomainObject domainObject) : base(domainObject)
        {
            // The `as` cast leaves the field null for any other domain type, and
            // EvaluationOperator then throws.
            relationship = domainObject as Relationship;
        }

        #endregion Constructors

        #region Properties

        public long EvaluationOperator => (long)relationship.EvaluationOperator;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    relationship = null;
                }

                // Runs only once; the base call clears the shared domain object and sets
                // isDisposed.
                base.Dispose(disposing);
            }
        }

        #endregion Methods
    }
}
