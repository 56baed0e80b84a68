/*
 * Holds the plumbing shared by the SQLite readers: query fragments read from configuration, a
 * lazily opened connection, and its release. Subclasses name their table through SQLiteTable and
 * its columns through TableColumns. DatabaseName defaults to the table enum's name, so queries
 * target a table with that name. The connection is created on first use from the data file
 * returned by CreateDataFile, or from a source that an override supplies. It stays open across
 * queries until Dispose closes it, so readers are meant to be disposed after use.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;


namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    /// <summary>
    /// Base class for SQLiteDataReader
    /// </summary>
    public abstract partial class SQLiteDataReaderBase 
    {
         #region Member Variables
        /// <summary>
        /// Separator used to concatenate multiple row values
        /// </summary>
        protected readonly string StatementAchorSeparator = GulliverConfiguration.Instance.MultiColumnRowValueSeparator;

        /// <summary>
        /// Name of the database used for the
        /// </summary>
        protected virtual string DatabaseName
        {
            // The table name is the enum member's name; for example, SQLiteTables.Zone
            // gives Zone.
            get { return this.SQLiteTable.ToString(); }
        }

        /// <summary>
        /// This is the base WHERE clause which will be used for all the reader implementations
        /// 
        /// Any special implmentations can use their own
        /// </summary>
        protected virtual string WhereClauseFormat
        {
            // This format is used in two ways: the global readers fill it with string.Format using
            // the select query, column and value, while ProcessorDBDataReaderBase places it in
            // front of its own column condition.
            get { return GulliverConfiguration.Instance.WhereClauseFormat; }
        }

        /// <summary>
        /// Filter for selecting a single dhidden record , this will prefix the WHERE {0} AND IsUserViewed=0 OR IsUserViewed= 1 for the import process to succeed.
        /// </summary>
        protected virtual string OnlyHiddenRowSelectFilter
        {
            // GetHiddenObjects places this filter after the table name in its query.
            get { return GulliverConfiguration.Instance.OnlyHiddenRowSelectFilter; }
        }

        /// <summary>
        /// For the Where IsUserViewed condition 
        /// </summary>
        protected virtual string HiddenRowCondition
        {
            // Read from configuration on every access, so a configuration change takes effect on
            // the next query.
            get { return GulliverConfiguration.Instance.IsHiddenClause; }
        }

        /// <summary>
        /// For the only Non hidden row condition for the import process
        /// </summary>
        protected virtual string NonHiddenRowCondition
        {
            // GetObject and GetNextUnmappedObject append this after their column condition, so
            // hidden rows are left out of those lookups.
            get { return GulliverConfiguration.Instance.AllNonHiddenRowsClause; }
        }
       
        /// <summary>
        /// The force commit opertaion for SQLite database will ensure the data is flushed into the database file.
        /// Default value is True.
        /// Set this to false only when SQLite database is ready to be Saved into disk.
        /// </summary>
        protected virtual bool ForceCommitOnQueryExecution { get; set; }
        
        protected virtual SQLiteConnection SQLiteConnection
        {
            get
            {
                // The connection is opened once and reused; overriding this property changes only
                // where the connection string comes from, not this lifetime.
                if (sqliteConnection == null)
                {
                    var sqdf = CreateDataFile();

                    sqliteConnection = new SQLiteConnection(sqdf.ConnectionString);
                    sqliteConnection.Open();
                }

                return sqliteConnection;
            }

        }

        /// <summary> For disposing this object once the Reader is used.
        /// Note: SQLiteDataReaderBase is expected to have calling code with the using() keyword
        /// </summary>
        public void Dispose()
        {
            // Closing and clearing the field makes a second Dispose call do nothing, and a later
            // query opens a fresh connection.
            if (this.sqliteConnection != null)
            {
                this.sqliteConnection.Close();
                this.sqliteConnection = null;
            }
        }
        #endregion Member Variables

        #region Properties and Methods to Inherit

        /// <summary>
        /// Name of the database into which the System database is created.
        /// </summary>
        public abstract SQLiteTables SQLiteTable { get; }

        /// <summary>
        /// The colnames in the database.
        /// </summary>
        public abstract IList<string> TableColumns { get; }

        #endregion Properties and Methods to Inherit

    }
}
