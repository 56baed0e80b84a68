/*
 * Turns each door object into one DoorData record. GetDataObjects casts to Door before building
 * the record, so it depends on every object of the DOOR type being a Door. There is no filter
 * override, so the base write filter alone decides which doors reach that cast.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     Door Class
    ///
    ///         addSchedule_AutoMarked
    ///         doorLastResetCount
    ///         doorLastResetSchedule
    ///         doorLastResetTime
    ///         doorNotificationMessage
    ///         doorOpenCount
    ///         doorPhysicalConfiguration
    ///         doorRoutingConfiguration
    ///         ekEnableGroup
    ///         ekEnableGroup_AutoMarked
    ///         extendedModulesConfigurationCount
    ///         insertSchedule
    ///         lockMode
    ///         lockReleaseDuration
    ///         openDuration
    ///         outputGroup
    ///         outputGroup_AutoMarked
    ///         powerSource_AutoMarked
    ///         removeSchedule_AutoMarked
    ///         requestToEnterEntity
    ///         secondLockReleaseDuration
    ///         secondOpenDuration
    ///
    ///         <dataprovidernamespace>.DoorDataProvider
    ///     </dataproviderclasspath>
    ///     <sourceobjecttype>320</sourceobjecttype>
    ///     This object currently has no properties.
    /// </summary>
    public class DoorDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DoorDataProvider(IEnumerable<uint> systemIds)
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
                // This type and the Door cast below have to agree; an object of this type that is
                // not a Door would make the cast throw.
                return ObjectType.Door;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Builds exactly one record per door, in a new list each call.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // An explicit cast throws InvalidCastException on a mismatched object instead of
            // yielding null, so a mismatch fails here rather than inside the DoorData constructor.
            return new List<IDataObject> { new DoorData((Door)domainObject) };
        }

        #endregion Protected methods
    }
}
