/*
 * Writes each Processor object that passes the inherited check as one ProcessorData record. No
 * filter is added, so every processor the base accepts reaches the stream.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for ProcessorObjects through the data stream
    /// </summary>
    public class ProcessorDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes an instance of the <see cref="ProcessorDataProvider"/> class.
        /// </summary>
        public ProcessorDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }
        
        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Fixes which domain objects this provider reads; GetDataObjects wraps them without
            // checking their type.
            get { return ObjectType.Processor; }
        }   

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Returns a fresh one-element list holding the ProcessorData for this object.
            return new List<IDataObject>
                {
                    new ProcessorData(domainObject),
                };
        }
    }
    }
