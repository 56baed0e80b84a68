/*
 * Emits one DaliEmergencyTestInfoData record for each domain object, so these emergency test
 * settings are written at domain level rather than per group or controller. DomainDataProvider
 * reads the same domain objects and builds its own record kind from them, so each domain
 * yields one record from each provider. No filter override exists here, so the base write filter
 * alone decides.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     DaliEmergencyTestInfoDataProvider Class
    ///
    ///         autoConfiguration
    ///         emergencyTestFailLevel
    ///         emergencyTestInterval_Auto
    ///         emergencyTestInterval_Inhibit_Auto
    ///         emergencyTestInterval_Inhibit_Manual
    ///         emergencyTestInterval_Manual
    ///
    ///         <dataprovidernamespace>.DaliEmergencyTestInfoDataProvider
    ///     </dataproviderclasspath>
    ///     <sourceobjecttype>1</sourceobjecttype>
    ///     This object currently has no properties.
    /// </summary>
    public class DaliEmergencyTestInfoDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public DaliEmergencyTestInfoDataProvider(IEnumerable<uint> systemIds)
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
                // Shared with DomainDataProvider; changing it here moves only these records to
                // another object type.
                return ObjectType.Domain;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extraction of DALI emergency test params....
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // The domain object is passed uncast, leaving any type handling to the record
            // constructor.
            return new List<IDataObject>() { new DaliEmergencyTestInfoData(domainObject) };
        }

        #endregion Protected methods
    }
}
