/*
 * Maps each emitter object to one EmitterData record, casting to Emitter first and keeping the
 * base write filter unchanged.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    ///     Emitter Data Provider
    /// </summary>
    /// <inherirdoc/>
    public class EmitterDataProvider : DataProviderBase
    {
        #region Public methods

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="systemIDs"></param>
        public EmitterDataProvider(IEnumerable<uint> systemIds)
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
                // Has to agree with the Emitter cast below; an object of this type that is not an
                // Emitter would make the cast throw.
                return ObjectType.Emitter;
            }
        }

        #endregion Public properties

        #region Protected methods

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // One record per emitter, in a list created fresh on each call.
            return new List<IDataObject> { new EmitterData((Emitter)domainObject) };
        }

        #endregion Protected methods
    }
}
