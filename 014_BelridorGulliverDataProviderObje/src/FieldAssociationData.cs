/*
 * Turns an integration command argument into a flat record of its id, parent link, argument index
 * and type, and two template reference fields. One constructor copies these values from a live
 * domain object when it is built. The other builds a fresh record with a newly fetched id and no
 * domain object behind it, so FieldArgument1 and FieldArgument2 stay at 0 until a caller sets
 * them.
 */
using System;
using System.Diagnostics;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class FieldAssociationData : DataObjectBase
    {
        private IntegrationCommandArgument integrationCommandArgument;

        private readonly long sortOrder;

        private readonly long objectId;

        private readonly long? parentId;

        private readonly long? parentType;

        public FieldAssociationData(IDomainObject domainObject)
            : base(domainObject)
        {
            integrationCommandArgument = domainObject as IntegrationCommandArgument;
            // Debug.Assert is compiled out of release builds. There, a domain object of another
            // type leaves the field null, and the next line throws NullReferenceException.
            Debug.Assert(null != integrationCommandArgument);

            objectId = integrationCommandArgument.Id;
            // The parent is dereferenced without a check, so an argument with no BelridorParent
            // cannot be wrapped.
            parentId = (long)integrationCommandArgument.BelridorParent.Id;
            parentType = (long)integrationCommandArgument.BelridorParent.ObjectType;
            FieldIndex = integrationCommandArgument.IntegrationCommandArgumentIndex;
            Type = (int)integrationCommandArgument.IntegrationCommandArgumentType;
            FieldArgument1 = GetDefaultValue(integrationCommandArgument.GetRefProDescriptionObjectId()); // Originated with IntegrationProtocolDescriptionInfo.IntegrationCommand
            FieldArgument2 = GetDefaultValue(integrationCommandArgument.GetRefObjectIdOwner()); // Originated with Loads.Selectable.Id
            sortOrder = integrationCommandArgument.SortOrder;
        }

        /// <summary>
        /// No base domain object is passed here, so the integrationCommandArgument field stays null
        /// and Dispose has nothing to release.
        /// </summary>
        public FieldAssociationData(IntegrationCommandArgumentType argumentType, long fieldIndex, long parentId, long parentType, long sortOrder)
        {
            objectId = IdFetcher.GetFetcher().NextId();
            FieldIndex = fieldIndex;
            Type = (int)argumentType;
            this.parentId = parentId;
            this.parentType = parentType;
            this.sortOrder = sortOrder;
        }

        ///<inheritdoc cref="DataObjectBase"/>
        public override long ObjectID => objectId;

        /// <inheritdoc cref="DataObjectBase"/>
        public override long? ParentID => parentId;

        /// <inheritdoc cref="DataObjectBase"/>
        public override long? ParentType => parentType;

        /// <inheritdoc cref="DataObjectBase"/>
        public override long SortOrder => sortOrder;

        /// <summary>
        /// FieldIndex and Type are set only by the constructors. Type holds the numeric value of
        /// the IntegrationCommandArgumentType enum.
        /// </summary>
        public long FieldIndex { get; private set; }

        public long Type { get; private set; }

        /// <summary>
        /// The parameter 'FieldArgumentId' is a template field. It is excluded from JSON project serialization but persisted to SQLite. If the object is created for a project file, this value will also get written to that file.
        /// </summary>
        public long FieldArgument1 { get; set; }

        /// <summary>
        /// The parameter 'FieldArgumentId2' is a template field. It is excluded from JSON project serialization but persisted to SQLite. If the object is created for a project file, this value will also get written to that file.
        /// </summary>
        public long FieldArgument2 { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Only the reference is dropped, and only on explicit disposal. The values
                    // copied in the constructor stay readable afterwards.
                    integrationCommandArgument = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
