/*
 * Expands each date list into one DateListFixedDatesData record per entry in its Dates collection,
 * pairing the parent list with that date. DateListDataProvider writes the list itself from the
 * same objects.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DateListFixedDates Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DateListFixedDatesDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DateListFixedDatesDataProvider(IEnumerable<uint> systemIds)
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
                return ObjectType.DateList;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extracts a list of specific dates from the domain object.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Grown one record at a time because the count depends on how many dates the list
            // holds.
            List<IDataObject> dataObjects = new List<IDataObject>();

            // Dates are visited in the collection's own order, so a list with dates A, B and C
            // yields the records (list, A), (list, B) and (list, C) in that order.
            foreach(var currentDate in (domainObject as DateList).Dates)
            {
                dataObjects.Add(new DateListFixedDatesData(domainObject, currentDate));
            }
            
            // An empty Dates collection returns an empty list, so that date list adds no
            // fixed-date records.
            return dataObjects;
        }

        #endregion Protected methods
    }
}
