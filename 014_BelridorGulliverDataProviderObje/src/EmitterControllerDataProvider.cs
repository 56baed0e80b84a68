/*
 * Turns each emitter controller into one EmitterControllerData record, casting to
 * EmitterController before building it. DaliEmergencyTestGroupAssociationDataProvider also reads
 * emitter controllers, but only those with a test group set. A controller with a group therefore
 * yields a record from each provider, and one without yields a record only here.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     EmitterController Class
    ///
    ///         feedbackWindow
    ///         feedbackWindow_AutoMarked
    ///         flickerFreeConfiguration
    ///         replaces
    ///         reportRegisterFailures
    ///         separateChannelForWhiteLED
    ///
    ///         <dataprovidernamespace>.EmitterControllerDataProvider
    ///     </dataproviderclasspath>
    ///     <sourceobjecttype>365</sourceobjecttype>
    ///     This object currently has no properties.
    /// </summary>
    public class EmitterControllerDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public EmitterControllerDataProvider(IEnumerable<uint> systemIds)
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
                // An object of this type that is not an EmitterController would make the cast
                // below throw, so the two have to change together.
                return ObjectType.EmitterController;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Extracts the params....
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Exactly one record per controller; the explicit cast throws InvalidCastException on
            // a mismatch.
            return new List<IDataObject> { new EmitterControllerData((EmitterController)domainObject) };
        }

        #endregion Protected methods
    }
}
