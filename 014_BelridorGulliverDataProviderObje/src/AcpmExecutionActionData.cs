/*
 * Maps an execution action to a record of its notes, its execution type as a number and the id of
 * its associated preset.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    public class AcpmExecutionActionData : DataObjectBase
    {
        #region Members

        private ExecutionAction executionAction;

        #endregion Members

        #region Constructors

        public AcpmExecutionActionData(IDomainObject domainObject) : base(domainObject)
        {
            // The `as` cast leaves the field null for any other domain type, and every property
            // then throws.
            executionAction = domainObject as ExecutionAction;
        }

        #endregion Constructors

        #region Properties

        public string Notes => GetDefaultValue(executionAction.Notes);
        /// <summary>
        /// The enum cast stores its underlying number.
        /// </summary>
        public long ExecutionType => (long)executionAction.ExecutionType;
        /// <summary>
        /// With no associated preset the id is 0, through the GetDefaultID overload that matches
        /// the preset's type.
        /// </summary>
        public long RefPresetID => GetDefaultID(executionAction.AssociatedPreset);

        #endregion Properties

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    executionAction = null;
                }

                base.Dispose(disposing);
            }
        }

        #endregion Methods
    }
}
