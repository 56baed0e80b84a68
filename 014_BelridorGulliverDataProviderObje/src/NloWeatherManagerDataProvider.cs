/*
 * Selects natural light optimizers that own a weather manager and writes one NloWeatherManagerData
 * record for each. The filter runs the inherited check first and then requires a non-null
 * NLOWeatherManager. That matches the record's needs, since every NloWeatherManagerData property
 * reads through that manager.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for NloWeatherManager objects through the data stream
    /// </summary>
    public class NloWeatherManagerDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes an instance of the <see cref="NloWeatherManagerDataProvider"/> class.
        /// </summary>
        public NloWeatherManagerDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds)
        {
        }
                
        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.NaturalLightOptimizer; }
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
                    new NloWeatherManagerData(domainObject)
                };
        }

        /// <summary>
        /// Determines if a given domain object is to be written to the datastream
        /// </summary>
        /// <param name="domainObject">Domain object to examine</param>
        /// <returns>True if the specified domain object is to be written to the datastream</returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // The && short-circuits, so the cast to NaturalLightOptimizer only runs for objects
            // the base check accepts. An accepted object of any other type makes the cast throw
            // InvalidCastException. Optimizers without a weather manager are skipped rather than
            // written with empty values.
            return base.IsObjectToBeWritten(domainObject) &&
                (((NaturalLightOptimizer)domainObject).NLOWeatherManager != null);
        }
    }
}
