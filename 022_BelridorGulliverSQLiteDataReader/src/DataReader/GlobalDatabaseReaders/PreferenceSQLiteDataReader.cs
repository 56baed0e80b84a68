/*
 * Reads global preference rows from the shared reference database, either all rows or the rows
 * with one preference ID.
 */
using System;
using System.Collections.Generic;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders
{
    public class PreferenceSQLiteDataReader : SQLiteGlobalDBDataReaderBase
    {
        #region Overriden Properties

        public override SQLiteTables SQLiteTable
        {
            get { return SQLiteTables.TblPreferences; }
        }

        public override IList<string> TableColumns
        {
            get { return Enum.GetNames(typeof(GlobalPreferenceColumns)); }
        }

        #endregion
        
        #region Methods

        public IBelridorDataReader GetReader()
        {
            // Runs the plain select query, so every preference row is returned.
            return GetDataReader(GetSelectQuery());
        }

        public IBelridorDataReader GetReader(uint preferenceID)
        {
            // Filters on the PreferenceID column through the configured WHERE format, so a missing
            // ID yields a reader with no rows.
            return GetDataReader(string.Format(WhereClauseFormat, GetSelectQuery(),GlobalPreferenceColumns.PreferenceId,preferenceID));
        }
                
        #endregion


    }
    
}
