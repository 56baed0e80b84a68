/*
 * Represents project items that have been deleted so their removal can later be sent to the
 * hardware. LoadAllObjectsFromDB walks every row of every result set and routes each through
 * FetchInternal, which returns the cached record for that ID or builds one with
 * InitializeFromDatabase. InitializeFromDatabase marks each loaded record deleted, old and needing
 * transfer, then adds it to the shared cache. WriteProperties serialises the record with fixed
 * parent and revision fields, and DeleteAll removes every stored record with one stored procedure.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    class DeletedDomainObject : ProjectDomainObjectBase
    {
        /// <summary>
        /// Set from the row's ID during loading, so it always equals Id.
        /// </summary>
        uint deletedDomainObjectId;
        ObjectType deletedDomainObjectType;

        internal ObjectType DeletedDomainObjectType
        {
            get { return deletedDomainObjectType; }
        }

        DeletedDomainObject()
        {
            this.ObjectType = ObjectType.DeletedDomainObject;
        }

        override protected void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Held true while fields are filled, and cleared only after the record is cached.
            SuppressEvent = true;

            //Deleted domain object info
            id = reader.GetUInt32("ID").Value;
            this.deletedDomainObjectId = this.Id;
            this.deletedDomainObjectType = (ObjectType) reader.GetUInt16("ObjectType").Value;
            // Every loaded record is flagged for transfer, because its removal has yet to reach
            // the hardware.
            this.needsTransfer = true;

            this.MarkDeleted();
            this.MarkOld();

            // Caching here is what lets later FetchInternal calls with the same ID return this
            // instance instead of building a duplicate.
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }
        override protected void DeleteDescendants()
        {
            // A deleted record has no descendants to cascade to, so this always throws the
            // unsupported-method exception.
            throw new Exception(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.DomainObjectMethodUnsupportedException, "DeleteDescendants", "deletedDomainObject"));
        }

        internal static DeletedDomainObject CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetUInt32("ID").Value, reader);
        }
        static DeletedDomainObject FetchInternal(uint id, IBelridorDataReader reader)
        {
            DeletedDomainObject deletedDomainObject = Cache.GetCache().Get(ObjectType.DeletedDomainObject, id) as DeletedDomainObject;
            if(deletedDomainObject == null)
            {
                deletedDomainObject = new DeletedDomainObject();
                // With a null reader the new object is returned uninitialised and is never cached,
                // because only InitializeFromDatabase adds it to the cache.
                if(reader != null)
                {
                    deletedDomainObject.InitializeFromDatabase(reader);
                }
            }
            return deletedDomainObject;
        }
        
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if(reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullParameterPassed, "reader");
            }

            // The do/while reads every result set in turn; rows whose ID is already cached are
            // skipped by FetchInternal.
            do
            {
                while(reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion((IBelridorDataReader)reader);
                    
                }//while
            }//do
            while(reader.NextResult());
        }

        override internal void WriteProperties(IWriter writer)
        {

            // The record always goes out with no parent (ParentId 0, ParentType 0), DesignRevision
            // 1, DatabaseRevision 0 and SortOrder 0; only Id and the deleted item's type vary.
            int? sortOrder = 0;

            writer.Write("Id", this.Id);
            writer.Write("ObjectType", (ushort)this.deletedDomainObjectType);
            writer.Write("ParentId", 0u);
            writer.Write("ParentType", (ushort)0);
            writer.Write("DesignRevision", (ushort)1);
            writer.Write("DatabaseRevision", (ushort)0);
            writer.Write("SortOrder", sortOrder);

        }

        public override void CompileProcessorsToTransferTo()
        {
            
        }
        public static void DeleteAll()
        {
            using(IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_DeletedDomainObjectAll"))
            {
                dbProvider.ExecuteNonQuery();
            }
        }
    }
}
