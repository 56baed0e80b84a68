/*
 * Writes each PowerOnState object that passes the inherited check as one PowerOnStateData record.
 * Unlike the other providers, it casts the domain object to PowerOnState before building the
 * record, so the record is built from the concrete type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A PowerOnStateDataProvider class used to provide data objects from 
    /// <c>PowerOnState</c> domain objects.
    /// </summary>
    public class PowerOnStateDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerOnStateDataProvider"/> class.
        /// </summary>
        public PowerOnStateDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds) 
        {
        }
        
        /// <summary>
        /// Gets the type of object that this provider provides a data object for.
        /// </summary>
        /// <value>The type of the source domain object.</value>
        /// <inheritdoc/>
        public override ObjectType SourceDomainObjectType
        {
            // This type and the cast in GetDataObjects have to stay in step.
            get { return ObjectType.PowerOnState; }
        }
        
        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        /// <inheritdoc/>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // The collection expression builds a one-element list for the IList return type. The
            // explicit cast throws InvalidCastException if an object of any other type is passed
            // in.
            return
                [
                    new PowerOnStateData((PowerOnState)domainObject)
                ];
        }
    }
}
