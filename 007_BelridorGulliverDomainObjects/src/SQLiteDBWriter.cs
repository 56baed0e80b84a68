/*
 * Saves a domain object as one row of a SQLite table. Initialize starts an empty row and looks up
 * the table name and column list for the object type. PerformWrites lets the object call back the
 * Write overloads, which add each value whose name is a column, and then runs an
 * insert-or-replace, or a delete keyed by the first collected column, through SQLiteWriterService.
 * Only byte, string, uint and int? values are accepted; every other overload and FinalizeWriter
 * throw NotSupportedException, so an object's WriteProperties must use only those four. Afterwards
 * a deleted object leaves the cache and any other is marked old.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.SQLiteDataWriterService;
using System.Net;
using System.Drawing;

namespace Belridor.Gulliver.DomainObjects
{
    internal class SQLiteDBWriter : IWriter
    {
        /// <summary>
        /// Target file, fixed by the constructor and passed to every SQLiteWriterService.
        /// </summary>
        private readonly ISQLiteDataFile sqliteFile;
        /// <summary>
        /// Column-to-value map for the object being written; created only by Initialize.
        /// </summary>
        private Dictionary<string, object> tableRow;
        private SQLiteTables sqLiteTableName;
        /// <summary>
        /// Columns of the current table; properties outside this list are dropped by AddTableRow.
        /// </summary>
        private IList<string> columnNames;
        
        /// <summary>
        /// Keeps the writer from being built without a data file.
        /// </summary>
        private SQLiteDBWriter()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SQLiteDBWriter"/>
        /// </summary>
        /// <param name="sqliteFile">A SQLite data file</param>
        public SQLiteDBWriter(ISQLiteDataFile sqliteFile)
        {
            this.sqliteFile = sqliteFile;
        }

        public void FinalizeWriter()
        {
            // Callers of this writer must not call FinalizeWriter, since it always throws.
            throw new NotSupportedException();
        }

        public void Initialize(ObjectType objectType)
        {
            // Initialize must run again before each PerformWrites, because tableRow is replaced
            // only here and a second object writing the same column would make Dictionary.Add
            // throw ArgumentException.
            this.tableRow = new Dictionary<string, object>();
            this.sqLiteTableName = objectType.GetSQLiteTableName();
            this.columnNames = objectType.GetColumnNames();
        }

        public void PerformWrites(IDomainObject obj)
        {
            // The as cast yields null for other IDomainObject types, and the next check then
            // throws NullReferenceException, so obj must be a DomainObjectBase.
            var domainObj = obj as DomainObjectBase;
            string commandText = string.Empty;

            // Clean objects issue no command and stay cached.
            if (!domainObj.IsDirty)
                return;
            if (domainObj.IsDeleted)
            {
                // A new object that was deleted gets no command, so the final branch only removes
                // it from the cache.
                if (!domainObj.IsNew)
                {
                    domainObj.WriteProperties(this);
                    // The delete is keyed by the first key in tableRow, so WriteProperties must
                    // write the key column first among the table's columns; an empty row makes
                    // First throw InvalidOperationException.
                    commandText = SQLiteDatabaseUtilities.GetDeleteCommandText(this.sqLiteTableName, this.tableRow.Keys.First());
                }
            }
            else
            {
                domainObj.WriteProperties(this);
                // New and existing objects take the same path; the command covers exactly the
                // collected columns, e.g. writes of two known columns give a two-column command.
                commandText = SQLiteDatabaseUtilities.GetInsertOrReplaceCommandText(this.tableRow.Keys, this.sqLiteTableName);
            }

            if (!string.IsNullOrWhiteSpace(commandText))
            {
                // The single row is wrapped in a one-item list, and the service is disposed once
                // Write returns.
                using (var domainObjectWriter = new SQLiteWriterService(this.sqliteFile, commandText, new List<Dictionary<string, object>> { this.tableRow }))
                {
                    domainObjectWriter.Write();
                }
                if (domainObj.IsDeleted)
                {
                    Cache.GetCache().Remove(obj);
                }
                else
                {
                    domainObj.MarkOld();
                }
            }
            else
            {
                // Reached for the new-and-deleted case; the object only leaves the cache.
                Cache.GetCache().Remove(obj);
            }
        }

        /// <summary>
        /// Adds a table value to the tableRow <see cref="Dictionary{TKey, TValue}"/>.
        /// </summary>
        /// <param name="propertyName">Column name in the <see cref="ISQLiteDataFile"/></param>
        /// <param name="propertyValue">Column value</param>
        private void AddTableRow(string propertyName, object propertyValue)
        {
            // Names missing from columnNames are ignored, so a property without a column adds
            // nothing to the row.
            if(this.columnNames.Contains(propertyName))
            {
                this.tableRow.Add(propertyName, propertyValue);
            }
        }
        
        /// <inheritdoc/>
        public void Write(string propertyName, byte propertyValue)
        {
            AddTableRow(propertyName, propertyValue);
        }

        /// <inheritdoc/>
        public void Write(string propertyName, string propertyValue)
        {
            AddTableRow(propertyName, propertyValue);
        }

        /// <inheritdoc/>
        public void Write(string propertyName, uint propertyValue)
        {
            AddTableRow(propertyName, propertyValue);
        }

        /// <inheritdoc/>
        public void Write(string propertyName, int? propertyValue)
        {
            // A null int? is kept as a null entry in the row.
            AddTableRow(propertyName, propertyValue);
        }

        #region Unused IWriter methods 

        public void Write(string propertyName, ObjectType objectType)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, bool propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, bool? propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, sbyte propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, byte[] propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, byte? propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, ushort propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, ushort? propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, short propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, short? propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, uint? propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, ulong propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, string propertyValue, bool sendInAsciiFormat)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, Guid propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, Guid? propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, IPAddress propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, uint[] propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, DateTime propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, DateTime? propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, Image propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, PropertyDelegate<uint> propertyDel)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, PropertyDelegate<uint?> propertyDel)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void Write(string propertyName, PropertyDelegate<ushort> propertyDel)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void WriteDouble(string propertyName, double propertyValue)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public void WriteDouble(string propertyName, double? propertyValue)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
