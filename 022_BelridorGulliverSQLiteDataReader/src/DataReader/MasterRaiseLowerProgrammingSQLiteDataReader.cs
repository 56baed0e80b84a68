/*
 * Reads MasterRaiseLowerProgramming table rows into MasterRaiseLowerProgrammingDBData and fills
 * modification records for them. PopulatePropertyData first copies the object's parent and then
 * accepts only one action. An update copies five values keyed by
 * MasterRaiseLowerProgrammingModelTableColumns. Every other action, additions included, raises
 * NotImplementedException.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    /// <summary>
    /// Class to read from the MasterRaiseLowerProgramming Table
    /// </summary>
    public class MasterRaiseLowerProgrammingSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Constructors
        public MasterRaiseLowerProgrammingSQLiteDataReader(uint systemId)
            : base(systemId)
        {

        }

        #endregion

        #region Public Properties
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.MasterRaiseLowerProgrammingModel; }
        }

        public override IList<string> TableColumns
        {
            // The column list comes from the enum with Model in its name, the same enum used for
            // the property ids below.
            get { return typeof(SQLiteDBInfo.MasterRaiseLowerProgrammingModelTableColumns).GetEnumNames(); }
        }
        #endregion

        #region Overridable Functions
        /// <summary>
        /// Gets the processor DB data.
        /// </summary>
        /// <param name="reader">The reader in use.</param>
        /// <returns></returns>
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            // The base class calls this factory to build a data object from the reader's current
            // row.
            return new MasterRaiseLowerProgrammingDBData(reader);
        }
        #endregion

        #region PopulatePropertyData
        /// <summary>
        /// Populates the processor DB data properties.
        /// </summary>
        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // A null result, from a missing row or a different data type, returns without checking
            // the action, so even an unsupported action does not throw in that case.
            MasterRaiseLowerProgrammingDBData masterRaiseLowerProgrammingDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as MasterRaiseLowerProgrammingDBData;
            if (masterRaiseLowerProgrammingDBData != null)
            {
                databaseModificationsDBData.ParentID = masterRaiseLowerProgrammingDBData.ParentID;
                databaseModificationsDBData.ParentType = masterRaiseLowerProgrammingDBData.ParentType;

                // UPDATE is the only case, so an ADD for this table ends up in the default branch.
                switch (databaseModificationsDBData.DatabaseUpdateAction)
                {
                    case SQLiteDBInfo.DatabaseUpdateActions.Update:
                        {
                            // The extended object id, raise/lower direction, LED logic,
                            // reverse-LED flag and lighting control type are all sent on every
                            // update, as the object holds them.
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.MasterRaiseLowerProgrammingModelTableColumns.ExtendedObjectID, masterRaiseLowerProgrammingDBData.ExtendedObjectID);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.MasterRaiseLowerProgrammingModelTableColumns.RaiseLowerDirection, masterRaiseLowerProgrammingDBData.RaiseLowerDirection);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.MasterRaiseLowerProgrammingModelTableColumns.LedLogic, masterRaiseLowerProgrammingDBData.LedLogic);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.MasterRaiseLowerProgrammingModelTableColumns.UseReverseLedLogic, masterRaiseLowerProgrammingDBData.UseReverseLedLogic);
                            databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.MasterRaiseLowerProgrammingModelTableColumns.LightingControlType, masterRaiseLowerProgrammingDBData.LightingControlType);
                            break;
                        }
                    default:
                        {
                            // ParentID and ParentType are already set when this throws, so a
                            // caller that catches it keeps a partly filled record.
                            throw new NotImplementedException($"Action {databaseModificationsDBData.DatabaseUpdateAction} is not defined for MasterRaiseLowerProgrammingModel {databaseModificationsDBData.ObjectID}");
                        }
                }
            }
        }
        #endregion
    }
}
