/*
 * Maps each daylighting group object to one DaylightingGroupData record. There is no filter
 * override, so every group the base write filter accepts is written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DaylightingGroup Class
    ///
    ///         daylightComment
    ///         daylightConnection
    ///         daylightGroup
    ///         daylightRegion
    ///         dependentDateList
    ///         dependentLedConstraint
    ///         mainsPowerSensorType
    ///         precedingDateList
    ///
    ///         <dataprovidernamespace>.DaylightingGroupDataProvider
    ///     </dataproviderclasspath>
    ///     <sourceobjecttype>37</sourceobjecttype>
    ///     This object currently has no properties.
    /// </summary>
    public class DaylightingGroupDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaylightingGroupDataProvider(IEnumerable<uint> systemIds)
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
                // Fixed for the provider's lifetime; this alone selects which domain objects this
                // provider turns into records.
                return ObjectType.DaylightingGroup;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Builds exactly one record per group and passes the domain object uncast, so any type
        /// checks are left to the DaylightingGroupData constructor.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // A new list is returned on every call, so callers may change it freely.
            return new List<IDataObject> { new DaylightingGroupData(domainObject) };
        }

        #endregion Protected methods
    }
}
