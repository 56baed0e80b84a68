/*
 * Turns each device emitter properties object into one DeviceEmitterPropertiesData record.
 * GetDataObjects casts to DeviceEmitterProperties before building the record, so it depends on
 * every object of this source type being that class. There is no filter override, so the base
 * write filter alone decides which objects get that far.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DeviceEmitterProperties Class
    ///
    ///         additionalEmitterCapabilities
    ///         dimming_AutoMarked
    ///         emitter
    ///         powerDownTimeOut
    ///         wiredNetHiIp
    ///         wiredNetHiIpAddress1
    ///         wiredNetHiIpAddress1Type
    ///         wiredNetHiIpAddress2
    ///         wiredNetHiIpAddress2Type
    ///         wiredNetHiIpAddress3
    ///         wiredNetHiIpAddress3Type
    ///         wiredNetHiIpAddress4
    ///         wiredNetHiIpAddress4Type
    ///
    ///         <dataprovidernamespace>.DeviceEmitterPropertiesDataProvider
    ///     </dataproviderclasspath>
    ///     <sourceobjecttype>379</sourceobjecttype>
    ///     This object currently has no properties.
    /// </summary>
    public class DeviceEmitterPropertiesDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DeviceEmitterPropertiesDataProvider(IEnumerable<uint> systemIds)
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
                // This type and the cast below have to agree: an object of this type that is not a
                // DeviceEmitterProperties would make the cast throw.
                return ObjectType.DeviceEmitterProperties;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// setting the device emitter properties like IP address dimming above etc.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // An explicit cast throws InvalidCastException on a mismatched object rather than
            // passing null on, so a mismatch fails here instead of inside the record constructor.
            // Exactly one record is built per object.
            return new List<IDataObject> { new DeviceEmitterPropertiesData((DeviceEmitterProperties)domainObject) };
        }

        #endregion Protected methods
    }
}
