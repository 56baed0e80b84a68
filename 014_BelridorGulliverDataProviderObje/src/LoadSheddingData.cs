/*
 * Passes a load-shedding setup's programming model ID to the device side and drops the wrapped
 * object on disposal.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// communication between the IDK LoadShedding and sandwich device side LoadShedding
    /// </summary>
    public class LoadSheddingData : DataObjectBase
    {
        #region Fields
        private LoadShedding loadShedding;
        #endregion

        #region Constructors
        public LoadSheddingData(IDomainObject loadShedding)
            : base(loadShedding)
        {
            this.loadShedding = loadShedding as LoadShedding;
        }
        #endregion

        /// <summary>
        /// Gets the programming model ID.
        /// programming model id from the IDK side, not the device side
        /// </summary>
        public long ProgrammingModelID
        {
            get
            {
                // The ID is read through ProgrammingModel with no null check, so a programming
                // model must be set before this property is read.
                return loadShedding.ProgrammingModel.Id;
            }
        }

        #region Other Protected Methods
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    loadShedding = null;
                }
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
