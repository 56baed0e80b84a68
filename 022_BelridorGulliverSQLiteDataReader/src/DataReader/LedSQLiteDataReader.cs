/*
 * Reads Led table rows into LedDBData and fills modification records for LEDs.
 * PopulatePropertyData is an explicit interface implementation here, so it can only be called
 * through an ITweakedPropertyDataBuilder reference. After the parent is copied, an addition
 * records only the LED number on link under a fixed id, an update records nine column values keyed
 * by LedTableColumns, and any other action throws.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    internal class LedSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Constants
        /// <summary>
        /// Property id used by the ADD case instead of an LedTableColumns member. It is passed to
        /// AddProperty unchanged.
        /// </summary>
        private const uint LedNumberOnLinkPropertyId = 24;
        #endregion

        #region Public Properties
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.Led; }
        }

        public override IList<string> TableColumns
        {
            // Names of the LedTableColumns enum members, one per column, built anew on each call.
            get { return typeof(SQLiteDBInfo.LedTableColumns).GetEnumNames(); }
        }
        #endregion

        #region Constructors
        public LedSQLiteDataReader(uint systemId)
                : base(systemId)
        {

        }

        #endregion

        #region Overridable Functions
        /// <summary>
        /// Method to get processor DB data from the reader
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            // The base class calls this factory to turn the reader's current row into an
            // LedDBData.
            return new LedDBData(reader);
        }
        #endregion

        #region PopulatePropertyData
        /// <summary>
        /// Populates the processor DB data properties.
        /// </summary>
        void ITweakedPropertyDataBuilder.PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // A null result, from a missing row or a different data type, skips everything, so no
            // action is checked and nothing throws.
            LedDBData ledDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as LedDBData;
            if (ledDBData != null)
            {
                databaseModificationsDBData.ParentID = ledDBData.ParentID;
                databaseModificationsDBData.ParentType = ledDBData.ParentType;

                switch (databaseModificationsDBData.DatabaseUpdateAction)
                {
                    // An addition sends one value and nothing else from the row.
                    case SQLiteDBInfo.DatabaseUpdateActions.Insert:
                        {
                            // We need to add because we are not able to remove a row from an attached database. This thing will not be seen in the schema
                            // But StoreLoader and TableLookUp relies on this value. Once we have a way to delete a row, we can remove this as well
                            databaseModificationsDBData.AddProperty(LedNumberOnLinkPropertyId, ledDBData.LedNumberOnLink);

                            break;
                        }
                    case SQLiteDBInfo.DatabaseUpdateActions.Update:
                        {
                            // An update re-sends all nine values as the object currently holds
                            // them, whether or not each one changed.
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.LedTableColumns.ExtendedObjectID, ledDBData.ExtendedObjectID);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.LedTableColumns.SortOrder, ledDBData.SortOrder);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.LedTableColumns.StatusOnIntensity, ledDBData.StatusOnIntensity);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.LedTableColumns.NightlightIntensity, ledDBData.NightlightIntensity);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.LedTableColumns.LedNumber, ledDBData.LedNumber);
                            // The same LedNumberOnLink value goes under the LedNumberOnLink column id
                            // here, not under the constant used for ADD.
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.LedTableColumns.LedNumberOnLink, ledDBData.LedNumberOnLink);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.LedTableColumns.ActiveLedState, ledDBData.ActiveLedState);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.LedTableColumns.InactiveLedState, ledDBData.InactiveLedState);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.LedTableColumns.LedType, ledDBData.LedType);
                            break;
                        }
                    default:
                        {
                            // Reached for any action other than ADD or UPDATE. ParentID and
                            // ParentType are already written when it throws, so a caller that
                            // catches the exception holds a partly filled record.
                            throw new NotImplementedException($"Action {databaseModificationsDBData.DatabaseUpdateAction} not defined for Led {databaseModificationsDBData.ObjectID}");
                        }
                }
            }
        }
        #endregion
    }
}
