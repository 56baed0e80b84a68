/*
 * Writes each Preset object that the inherited check accepts as one PresetData record. Only the
 * source type and the record factory are overridden, so selection is the base class's alone.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for Preset objects through the data stream
    /// </summary>
    public class PresetDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes an instance of the <see cref="PresetDataProvider"/> class.
        /// </summary>
        public PresetDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }
        
        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Fixes which domain objects this provider reads; the record below is built from them.
            get { return ObjectType.Preset; }
        }   

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // A new one-element list per preset, with the preset passed on as IDomainObject
            // without a cast.
            return new List<IDataObject>
                {
                    new PresetData(domainObject),
                };
        }
    }
    }
