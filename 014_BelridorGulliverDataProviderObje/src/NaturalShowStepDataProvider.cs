/*
 * Supplies NaturalShowStep objects to the data stream. The provider reports the object type it
 * handles, and for each object of that type it returns a list holding a single NaturalShowStepData
 * record built from it. It adds no filter of its own, so selection is left to the inherited
 * IsObjectToBeWritten.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for NaturalShowStep objects through the data stream
    /// </summary>
    public class NaturalShowStepDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids go straight to the base constructor, and this provider keeps no state of
        /// its own.
        /// </summary>
        public NaturalShowStepDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.NaturalShowStep; }
        }

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            //Create and add our own data objects for the data stream
            return new List<IDataObject>
                {
                    new NaturalShowStepData(domainObject),
                };
        }
    }
}
