/*
 * Maps each device touch screen user interface object to one DeviceTouchScreenUserInterfaceData
 * record. Only the source type and the record builder are supplied here. The constructor forwards
 * the system ids unchanged and the base write filter is kept as is, so every object of this type
 * the base accepts becomes a record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DeviceTouchScreenUserInterface Class
    ///
    ///         backLightDimmingLevel
    ///         backLightDimmingMinimum
    ///         backLightDimmingTimeout
    ///         brightnessControlFreezeThreshold
    ///         brightnessControlGain
    ///         interfaceData
    ///         interfaceInfo
    ///         lightSensorOffset
    ///         screensaverImage
    ///         screensaverStatus
    ///
    ///         <dataprovidernamespace>.DeviceTouchScreenUserInterfaceDataProvider
    ///     </dataproviderclasspath>
    ///     <sourceobjecttype>177</sourceobjecttype>
    ///     This object currently has no properties.
    /// </summary>
    public class DeviceTouchScreenUserInterfaceDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DeviceTouchScreenUserInterfaceDataProvider(IEnumerable<uint> systemIds)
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
                // A constant, so the provider reads the same object type on every read.
                return ObjectType.TouchscreenDeviceUserInterface;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extracts the params set on the domain object.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // The domain object is passed without a cast, leaving any type handling to the record
            // constructor. Exactly one record is built per object, in a list created fresh on each
            // call.
            return new List<IDataObject> { new DeviceTouchScreenUserInterfaceData(domainObject) };
        }

        #endregion Protected methods
    }
}
