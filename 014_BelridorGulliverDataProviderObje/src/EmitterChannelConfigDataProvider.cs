/*
 * Turns each emitter channel config object into one EmitterChannelConfigData record.
 * GetDataObjects casts to EmitterChannelConfig before building the record, so the typed record
 * constructor receives the concrete class rather than the interface. There is no filter override,
 * so every channel config the base write filter accepts is written, and each produces exactly one
 * record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     EmitterChannelConfig Class
    ///
    ///         ballastType
    ///         embeddedAlgorithmCommonFadeRate
    ///         embeddedAlgorithmDefaultLevel
    ///         embeddedAlgorithmFadeRateEnable
    ///         embeddedAlgorithmFadeRateThreshold
    ///         embeddedAlgorithmMaxLevel
    ///         embeddedAlgorithmMinLevel
    ///         embeddedAlgorithmMinLevelEnable
    ///         emergencyLevel
    ///         feedbackLimitationEnable
    ///         feedbackLimitationMaxLevel
    ///         feedbackLimitationMinLevel
    ///         initialOutputLevel
    ///         isLoadShedEligible
    ///         isLoadSheddable
    ///         isSupportSystemOnOffTwoWireStrategy
    ///         isSupportSystemOnOffWithTone
    ///         isSupportSystemOnOffWithToneAndPumpExercise
    ///         isSupportSystemOnOffWithToneAndReactivationCycle
    ///         lightLevelFadeCrossoverLevel
    ///         lightLevelFadeCrossoverLevelEnable
    ///         maxLightLevelFadeCrossoverLevelEnable
    ///         minLightLevelFadeCrossoverLevelEnable
    ///         normalFadeRateEnable
    ///         phaseControlDimmingMode
    ///         powerfailOutputLevel
    ///         powerOnLevelEnable
    ///         powerOnOutputLevel
    ///         scaledToMinLevel
    ///
    ///         <dataprovidernamespace>.EmitterChannelConfigDataProvider
    ///     </dataproviderclasspath>
    ///     <sourceobjecttype>399</sourceobjecttype>
    ///     This object currently has no properties.
    /// </summary>
    public class EmitterChannelConfigDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public EmitterChannelConfigDataProvider(IEnumerable<uint> systemIds)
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
                // This type and the EmitterChannelConfig cast below have to agree. An object of
                // this type that is not an EmitterChannelConfig would make the cast throw, so
                // changing one means changing the other.
                return ObjectType.EmitterChannelConfig;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// extracts the object property....
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // An explicit cast throws InvalidCastException on a mismatched object rather than
            // passing null on, so a mismatch surfaces here instead of inside the record
            // constructor. The result is a one-element list created fresh on every call, so
            // callers may modify it without affecting later calls.
            return new List<IDataObject> { new EmitterChannelConfigData((EmitterChannelConfig)domainObject) };
        }

        #endregion Protected methods
    }
}
