/*
 * Writes each PegasusLink object that passes the inherited check as one PegasusLinkData record.
 * Nothing is filtered beyond what the base class does.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PegasusLink objects through the data stream
    /// </summary>
    public class PegasusLinkDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids go straight to the base constructor, and this provider keeps no state.
        /// </summary>
        public PegasusLinkDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Decides which kind of domain object this provider wraps.
            get { return ObjectType.PegasusLink; }
        }

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            //Add our own data objects for the DataStream
            return new List<IDataObject>()
            {
                new PegasusLinkData(domainObject),
            };
        }
    }
}
