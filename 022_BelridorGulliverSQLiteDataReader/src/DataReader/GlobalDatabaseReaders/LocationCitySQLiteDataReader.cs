/*
 * Reads location city rows from the shared global reference database, filtered on one column.
 */
using System;
using System.Collections.Generic;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders
{
    public class LocationCitySQLiteDataReader: SQLiteGlobalDBDataReaderBase
    {
        #region Overriden Properties

        public override SQLiteTables SQLiteTable
        {
            get { return SQLiteTables.TblLocationCity; }
        }

        public override IList<string> TableColumns
        {
            get { return Enum.GetNames(typeof(LocationCityColumns)); }
        }

        #endregion

        #region Methods

        public IBelridorDataReader GetReader(LocationCityColumns columnName, uint id)
        {

            // The configured WHERE format receives the select query, the column's enum name and
            // the id as its arguments, so the column must match its database name.
            return GetDataReader(string.Format(WhereClauseFormat, GetSelectQuery(), columnName, id));
        }
        #endregion


    }
    
}
