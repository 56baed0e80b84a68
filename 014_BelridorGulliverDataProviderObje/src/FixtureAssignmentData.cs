/*
 * Turns a fixture assignment into a fixed snapshot of its id, parent link, name, sort order,
 * assigned fixture id, fixture count and Xid. Every value is copied into readonly fields when the
 * object is built, so later changes to the domain object are not reflected. The lighter
 * constructor skips the domain object entirely and fills in defaults with a newly issued id and
 * Xid.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class FixtureAssignmentData : DataObjectBase
    {
        private FixtureAssignment fixtureAssignment;

        private readonly long objectId;
        private readonly long parentId;
        private readonly long parentType;

        private readonly long fixtureId;
        private readonly string name;
        private readonly long numberOfFixtures;
        private readonly long sortOrder;
        private readonly string xid;

        // For faster data retrieval
        public FixtureAssignmentData(long parentId, long parentType, long fixtureId, long numberOfFixtures)
        {
            objectId = IdFetcherWrapper.NextId();
            this.parentId = parentId;
            this.parentType = parentType;
            name = string.Empty;
            // Sort order is fixed at 0 for records built this way.
            sortOrder = 0;
            this.fixtureId = fixtureId;
            this.numberOfFixtures = numberOfFixtures;
            // A fresh random v4 UUID, Base64url-encoded with the padding removed; a 16-byte value
            // gives 22 characters.
            xid = StringUtilities.ConvertToBase64UrlEncodeNoPadding(V4UUIDGenerator.GenerateGuidInByteArray());
        }

        public FixtureAssignmentData(IDomainObject domainObject)
            : base(domainObject)
        {
            // No type check follows the cast, so a domain object of another type fails with
            // NullReferenceException on the next line.
            fixtureAssignment = domainObject as FixtureAssignment;

            objectId = fixtureAssignment.Id;
            parentId = GetDefaultID(fixtureAssignment.BelridorParent);
            parentType = GetDefaultObjectType(fixtureAssignment.BelridorParent);
            name = GetDefaultValue(fixtureAssignment.Name);
            sortOrder = fixtureAssignment.SortOrder;

            // The assignment must have an AssignedFixture, because it is dereferenced without a
            // check.
            fixtureId = fixtureAssignment.AssignedFixture.Id;
            numberOfFixtures = fixtureAssignment.NumberOfFixtures;
            xid = fixtureAssignment.Xid;
        }

        /// <summary>
        /// Returns the unique ID.
        /// </summary>
        public override long ObjectID => objectId;

        /// <inheritdoc cref="DataObjectBase"/>
        public override string Name => name;

        /// <inheritdoc cref="DataObjectBase"/> 
        public override long SortOrder => sortOrder;

        ///<inheritdoc cref="DataObjectBase"/>
        public override long? ParentID => parentId;

        /// <inheritdoc cref="DataObjectBase"/>
        public override long? ParentType => parentType;

        /// <inheritdoc cref="DataObjectBase"/>
        public long RefFixtureId => fixtureId;

        /// <inheritdoc cref="DataObjectBase"/>
        public long NumberOfFixtures => numberOfFixtures;

        /// <inheritdoc cref="DataObjectBase"/>
        public string Xid => xid;

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dropping the reference leaves the copied values intact, so the getters keep
                    // working after disposal.
                    fixtureAssignment = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
