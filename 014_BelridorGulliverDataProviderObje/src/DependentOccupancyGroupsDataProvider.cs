/*
 * Writes one DependentOccupancyGroupsData record for each dependent occupancy group returned by an
 * occupancy group, pairing the parent group with each dependent. A group with no dependents adds
 * nothing. Unlike the one-record providers, this one can therefore yield zero, one or many records
 * per source object.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DependentOccupancyGroups Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DependentOccupancyGroupsDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DependentOccupancyGroupsDataProvider(IEnumerable<uint> systemIds)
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
                return ObjectType.OccupancyGroup;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extracts data about dependent occupancy group from the domain object.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            List<IDataObject> dataObjects = new List<IDataObject>();

            // Dependents are visited in the order the method returns them; a group with two
            // dependents gives two records, both carrying the same parent.
            foreach (var currentGroup in (domainObject as OccupancyGroup).GetChildOccupancyDependentOccupancyGroups())
            {
                dataObjects.Add(new DependentOccupancyGroupsData(domainObject, currentGroup));
            }

            // An empty result from the dependent lookup returns an empty list.
            return dataObjects;
        }

        #endregion Protected methods
    }
}
