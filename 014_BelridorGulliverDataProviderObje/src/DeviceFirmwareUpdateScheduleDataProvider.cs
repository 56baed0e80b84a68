/*
 * Emits one DeviceFirmwareUpdateScheduleData record for each device firmware update schedule
 * object. The provider keeps no state beyond what the base holds and overrides no filter, so
 * selection rests with the base. It passes the domain object uncast, so type handling rests with
 * the record constructor.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DeviceFirmwareUpdateSchedule Class
    ///
    ///     Added in R2.1
    /// 
    ///         deviceFirmwareUpdateSchedule
    ///
    ///         <dataprovidernamespace>.DeviceFirmwareUpdateScheduleDataProvider
    ///     </dataproviderclasspath>
    ///     <sourceobjecttype>387</sourceobjecttype>
    ///     This object currently has no properties.
    /// </summary>
    public class DeviceFirmwareUpdateScheduleDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DeviceFirmwareUpdateScheduleDataProvider(IEnumerable<uint> systemIds)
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
                // A constant, so every read selects the same object type for the provider's whole
                // lifetime.
                return ObjectType.DeviceFirmwareUpdateSchedule;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extracts the fields whose value is related to when to see if a FW update is available and if so what to do next.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Exactly one record per schedule; each call returns a new list, so a caller that
            // changes it affects no other call.
            return new List<IDataObject> { new DeviceFirmwareUpdateScheduleData(domainObject) };
        }

        #endregion Protected methods
    }
}
