/*
 * Maps each default schedule object to one DefaultScheduleData record. There is no filter
 * override, so the base write filter alone decides which schedules are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DefaultSchedule Class
    ///
    ///     Added in R2.1
    /// 
    ///         defaultSchedule
    ///
    ///         <dataprovidernamespace>.DefaultScheduleDataProvider
    ///     </dataproviderclasspath>
    ///     <sourceobjecttype>28</sourceobjecttype>
    ///     This object currently has no properties.
    /// </summary>
    public class DefaultScheduleDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DefaultScheduleDataProvider(IEnumerable<uint> systemIds)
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
                // A constant, so the provider reads the same object type for its whole lifetime.
                return ObjectType.DefaultSchedule;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// The domain object is handed to the record constructor without a cast.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Exactly one record per schedule, in a list created fresh on each call.
            return new List<IDataObject> { new DefaultScheduleData(domainObject) };
        }

        #endregion Protected methods
    }
}
