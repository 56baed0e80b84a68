/*
 * Writes each PegasusLinkNode object that the inherited check accepts as one PegasusLinkNodeData
 * record. No filter of its own is added, so the base decides which nodes reach the stream.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PegasusLinkNode objects through the data stream
    /// </summary>
    public class PegasusLinkNodeDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids go straight to the base constructor, and this provider keeps no state.
        /// </summary>
        public PegasusLinkNodeDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Fixes the kind of domain object this provider wraps.
            get { return ObjectType.PegasusLinkNode; }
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
                new PegasusLinkNodeData(domainObject),
            };
        }
    }
}
