/*
 * Maps each dual action programming model object to one DualActionProgrammingModelData record,
 * leaving selection and the write filter to the base.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DualActionProgrammingModel Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DualActionProgrammingModelDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DualActionProgrammingModelDataProvider(IEnumerable<uint> systemIds)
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
                // A constant, so every read selects the same object type.
                return ObjectType.DualActionProgrammingModel;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Exactly one record per model; the domain object is passed uncast. A new list is returned
        /// each call, so a caller may change it freely.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new DualActionProgrammingModelData(domainObject) };
        }

        #endregion Protected methods
    }
}
