/*
 * Maps each DMX zone controller UI object to one DMXZoneControllerUIData record, keeping the base
 * write filter unchanged.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DMXZoneControllerUIData Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DMXZoneControllerUIDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DMXZoneControllerUIDataProvider(IEnumerable<uint> systemIds)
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
                return ObjectType.DMX_ZONE_CONTROLLER_UI;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Exactly one record per object; the domain object is passed uncast. A new list is
        /// returned on every call, so callers can modify it without affecting later calls.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new DMXZoneControllerUIData(domainObject) };
        }

        #endregion Protected methods
    }
}
