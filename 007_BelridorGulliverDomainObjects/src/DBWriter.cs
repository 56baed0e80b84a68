/*
 * Sends one changed domain object to the database as a single stored-procedure call. Initialize
 * loads the per-type WriterInfoItem. PerformWrites then picks the insert, update or delete
 * procedure from the object's state, opens a provider for it and has the object call back the
 * Write overloads through WriteProperties; each overload adds one parameter to the provider. A
 * value is passed on only when the property's metadata marks it for the database, and during a
 * delete only the Id, NeedsTransfer and DeleteDescendants properties get through. After the call
 * the object is either removed from the cache or marked old.
 */
using System;
using System.Net;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class DBWriter : IWriter
    {
        /// <summary>
        /// Database handed to DataAccessManager.NewProvider on every procedure call; set once by
        /// the public constructor.
        /// </summary>
        private DatabaseName databaseName;
        /// <summary>
        /// Procedure chosen for the object being written; every Write overload compares it with the
        /// delete procedure to decide whether a value becomes a parameter.
        /// </summary>
        private string storedProcName = string.Empty;
        /// <summary>
        /// Metadata for the current object type, set by Initialize; every Write overload and
        /// IsForDatabase dereference it, so Initialize must run before them.
        /// </summary>
        private WriterInfoItem writerInfoItem = null;
        /// <summary>
        /// Provider of the call in progress, assigned only inside PerformWrites, so the Write
        /// overloads are meant to run from WriteProperties within that using block.
        /// </summary>
        private IDBProvider? provider = null;

        private static ILogger<DBWriter> Log => BelridorLogging<DBWriter>.Log;

        #region Constructors

        /// <summary>
        /// Keeps the writer from being built without a database name.
        /// </summary>
        private DBWriter()
        {
        }


        public DBWriter(DatabaseName databaseName)
        {
            this.databaseName = databaseName;
        }

        #endregion Constructors

        #region IWriter Members

        public void Write(string propertyName, ObjectType objectType)
        {//not needed for Data base
        }

        public void Write(string propertyName, PropertyDelegate<uint> propertyDel)
        {
            // The getter behind the delegate runs only when its value will actually be added, so a
            // delete or an unregistered property never evaluates it; the same holds for the two
            // delegate overloads below.
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    Write(propertyName, propertyDel());
            }
        }

        public void Write(string propertyName, PropertyDelegate<uint?> propertyDel)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    Write(propertyName, propertyDel());
            }
        }

        public void Write(string propertyName, PropertyDelegate<ushort> propertyDel)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    Write(propertyName, propertyDel());
            }
        }

        public void Write(string propertyName, bool propertyValue)
        {
            // Widened to bool? so both bool overloads share the delete exceptions below.
            Write(propertyName, (bool?)propertyValue);
        }

        public void Write(string propertyName, bool? propertyValue)
        {
            // Outside a delete every registered bool goes in; during a delete only
            // DeleteDescendants passes this test, NeedsTransfer falls to the else branch, and any
            // other bool is dropped.
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure || propertyName == "DeleteDescendants")
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
            else
            {
                // NeedsTransfer is the second bool that still reaches the delete procedure.
                if (storedProcName == this.writerInfoItem.DeleteStoredProcedure && propertyName == "NeedsTransfer")
                {
                    if (IsForDatabase(propertyName))
                        provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
                }
            }
        }

        public void Write(string propertyName, byte propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void Write(string propertyName, sbyte propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                // The sbyte is widened to int for the provider without changing its value, e.g. -5
                // stays -5.
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, (int)propertyValue);
            }
        }

        public void Write(string propertyName, byte? propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                // The byte? is handed to the provider as a ushort?; null stays null and 200 stays
                // 200.
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, (ushort?)propertyValue);
            }
        }

        public void Write(string propertyName, ushort? propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void Write(string propertyName, uint? propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
            else
            {
                // During a delete the Id is the only uint? sent to the procedure; the uint
                // overload below follows the same rule.
                if (propertyName == "Id")
                {
                    if (IsForDatabase(propertyName))
                        provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
                }
            }
        }

        public void Write(string propertyName, short? propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                // short? becomes int? before it reaches the provider, as the short overload below
                // does with int.
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, (int?)propertyValue);
            }
        }

        public void Write(string propertyName, short propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, (int)propertyValue);
            }
        }

        public void Write(string propertyName, int? propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void Write(string propertyName, string propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void Write(string propertyName, string propertyValue, bool sendInAsciiFormat)
        {
        }

        public void Write(string propertyName, Guid propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void Write(string propertyName, Guid? propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void Write(string propertyName, uint propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
            else
            {
                if (propertyName == "Id")
                {
                    if (IsForDatabase(propertyName))
                        provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
                }
            }
        }

        public void Write(string propertyName, ushort propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void Write(string propertyName, ulong propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void Write(string propertyName, uint[] propertyValue)
        {
            //not needed for Data base
        }

        public void Write(string propertyName, IPAddress propertyValue)
        {
            // A null address throws BelridorInvalidArgumentException before anything is added, even
            // during a delete.
            if (propertyValue is null)
                throw new BelridorInvalidArgumentException(I18NStringKey._722, "propertyValue");
            string ipAddress = propertyValue.ToString();
            if (ipAddress == "255.255.255.255")
                ipAddress = string.Empty;
            Write(propertyName, ipAddress);
        }

        public void Write(string propertyName, System.Drawing.Image propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                // Unlike the other overloads, the parameter is named with the property name
                // itself, not its PropertyNameInDB mapping.
                if (IsForDatabase(propertyName))
                    provider.Add(propertyName, propertyValue);
            }
        }

        public void Write(string propertyName, DateTime propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void Write(string propertyName, DateTime? propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void WriteDouble(string propertyName, double propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                // Doubles go to the provider through AddDouble rather than Add, in both double
                // overloads.
                if (IsForDatabase(propertyName))
                    provider.AddDouble(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void WriteDouble(string propertyName, double? propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.AddDouble(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }

        public void Initialize(ObjectType objectType)
        {
            // The metadata stays in place until the next Initialize, so each following
            // PerformWrites must be for an object of this type.
            this.writerInfoItem = WriterInfo.InfoDictionary[objectType];
        }

        public void FinalizeWriter()
        {
        }

        public void PerformWrites(IDomainObject obj)
        {
            try
            {
                // The cast throws InvalidCastException for an IDomainObject that is not a
                // DomainObjectBase.
                DomainObjectBase domainObj = (DomainObjectBase)obj;

                // Unchanged objects cause no database call and stay in the cache as they are.
                if (!obj.IsDirty) return;

                // New and not deleted selects insert, existing and deleted selects delete, and any
                // other existing object selects update. A new object that was also deleted gets no
                // procedure, so storedProcName is set to empty.
                if (domainObj.IsNew)
                {
                    if (!domainObj.IsDeleted)
                    {
                        this.storedProcName = writerInfoItem.InsertStoredProcedure;
                    }
                    else
                    {
                        storedProcName = string.Empty;
                    }
                }
                else if (domainObj.IsDeleted)
                {
                    storedProcName = writerInfoItem.DeleteStoredProcedure;
                }
                else
                {
                    storedProcName = writerInfoItem.UpdateStoredProcedure;
                }

                // An empty name covers the new-and-deleted case and a type whose metadata has no
                // procedure for this state; either way the object only leaves the cache.
                if (!string.IsNullOrEmpty(storedProcName))
                {
                    // The provider is disposed when the block ends, after ExecuteNonQuery has sent
                    // the parameters added during WriteProperties.
                    using (this.provider = DataAccessManager.NewProvider(storedProcName, this.databaseName))
                    {
                        // WriteProperties calls back the Write overloads, which read
                        // storedProcName and provider, so both must be set before this line.
                        domainObj.WriteProperties(this);
                        provider.ExecuteNonQuery();
                    }

                    // A deleted object leaves the cache; an inserted or updated one stays cached
                    // and is marked old through MarkOld.
                    if (storedProcName == writerInfoItem.DeleteStoredProcedure)
                    {
                        Cache.GetCache().Remove(obj);
                    }
                    else
                    {
                        domainObj.MarkOld();
                    }
                    // Reset so the next PerformWrites starts with no procedure.
                    storedProcName = string.Empty;
                }
                else
                    Cache.GetCache().Remove(obj);

            }
            catch (BelridorException belridorException)
            {
                // Only BelridorException is handled here: it is logged at information level with
                // the object's Id, type and chosen procedure and then rethrown unchanged, while
                // other exceptions pass straight through.
                Log.LogInformation("The above exception occured in PerformWrites(IDomainObject) for ObjectId = {ObjectId} | ObjectType = {ObjectType} | Stored procedure = {StoredProcedure}"
                    , obj.Id, obj.ObjectType, storedProcName);
                throw;
            }
        }

        private bool IsForDatabase(string propertyName)
        {
            // Unregistered names return false instead of failing on the dictionary index, and a
            // registered property counts only if its PropertyWrittenTo includes every bit of
            // WrittenTo.Database.
            return writerInfoItem.PropertyInfoList.ContainsKey(propertyName)
                   && (writerInfoItem.PropertyInfoList[propertyName].PropertyWrittenTo & WrittenTo.Database) == WrittenTo.Database;
        }

        public void Write(string propertyName, byte[] propertyValue)
        {
            if (storedProcName != this.writerInfoItem.DeleteStoredProcedure)
            {
                if (IsForDatabase(propertyName))
                    provider.Add(writerInfoItem.PropertyInfoList[propertyName].PropertyNameInDB, propertyValue);
            }
        }
        #endregion IWriter Members

    }
}
