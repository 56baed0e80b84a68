/*
 * Writes one DateListData record for each date list. DateListFixedDatesDataProvider reads the same
 * DATE_LIST objects and writes one record per contained date, so a list holding three dates gives
 * one row here and three there.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DateList Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DateListDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DateListDataProvider(IEnumerable<uint> systemIds)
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
                // Shared with DateListFixedDatesDataProvider; keeping both on the same type is
                // what makes the two record kinds describe the same lists.
                return ObjectType.DateList;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// extracting date list params from domain object.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // No filter override, so every list the base accepts is written, including one with no
            // dates.
            return new List<IDataObject> { new DateListData(domainObject) };
        }

        #endregion Protected methods
    }
}
