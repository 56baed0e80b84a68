/*
 * Turns each DMX control station device object into one DMXControlStationDeviceData record,
 * leaving object selection and the write filter to the base.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DMXControlStationDeviceData Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class DMXControlStationDeviceDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DMXControlStationDeviceDataProvider(IEnumerable<uint> systemIds)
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
                // Fixed for the provider's lifetime, so every read selects the same devices.
                return ObjectType.DMXControlStationDevice;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// One record per device, built from the uncast domain object. The list is created afresh
        /// on each call, so callers may change it freely.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new DMXControlStationDeviceData(domainObject) };
        }

        #endregion Protected methods
    }
}
