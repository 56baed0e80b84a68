/*
 * Maps each display object to one DisplayData record, with no filter beyond the base one.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DisplayData Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DisplayDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DisplayDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds)
        {
        }

        #endregion Public methods

        #region Public properties

        /// <summary>
        ///     The source domain object type for this data provider.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get
            {
                // A constant, so the provider reads the same object type on every read.
                return ObjectType.DisplayComponent;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// The domain object goes to the record constructor uncast; exactly one record is returned
        /// per display, in a new list each call.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new DisplayData(domainObject) };
        }

        #endregion Protected methods
    }
}
