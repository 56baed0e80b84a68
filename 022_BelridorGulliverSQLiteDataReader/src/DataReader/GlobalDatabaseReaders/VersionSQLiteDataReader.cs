/*
 * Reads every row of the global database version table from the shared reference database.
 */
using System;
using System.Collections.Generic;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders
{
    public class VersionSQLiteDataReader: SQLiteGlobalDBDataReaderBase
    {
        #region Overriden Properties

        public override SQLiteTables SQLiteTable
        {
            get { return SQLiteTables.TblDatabaseVersion; }
        }

        public override IList<string> TableColumns
        {
            get { return Enum.GetNames(typeof(GlobalDatabaseVersionColumns)); }
        }

        #endregion

        #region Methods

        public IBelridorDataReader GetReader()
        {
            // Runs the unfiltered select query, so callers receive all version rows.
            return GetDataReader(GetSelectQuery());
        }
        #endregion


    }
    
}
