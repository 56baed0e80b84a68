/*
 * Writes each Project object that passes the inherited check as one ProjectData record. Here
 * GetDataObjects comes before SourceDomainObjectType, the reverse of the other providers, which
 * makes no difference to behavior. No filter of its own is added.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for Project objects through the data stream
    /// </summary>
    public class ProjectDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectDataProvider"/> class.
        /// </summary>
        public ProjectDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Gets the data objects
        /// used in processing for this instance of
        /// <c>ProjectDataProvider</c> to write the data objects to the data stream through the data stream package writer.
        /// </summary>
        /// <returns>
        /// A read-only collection of data objects 
        /// of this instance of
        /// <c>ProjectDataProvider</c>.
        /// </returns>
        /// <param name="domainObject">The domain object.</param>
        /// <inheritdoc/>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Returns a new, ordinary List holding one ProjectData built from the object; nothing
            // here wraps it as read-only.
            return new List<IDataObject>
                {
                    new ProjectData(domainObject),
                };
        }

        /// <summary>
        /// Gets the type of the domain object.
        /// </summary>
        /// <value>
        /// The type of the domain object.
        /// </value>
        /// <inheritdoc/>
        public override ObjectType SourceDomainObjectType
        {
            // Set to Project, which decides the kind of object this provider's records are built
            // from.
            get { return ObjectType.Project; }
        }
    }
}
