/*
 * Reads Scene table rows into SceneDBData and fills modification records for scenes.
 * PopulatePropertyData looks the scene up by id and copies its parent for every action. For an
 * addition only, it also copies the scene name.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    internal class SceneSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Public Properties
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.Scene; }
        }

        public override IList<string> TableColumns
        {
            // Names of the SceneTableColumns enum members, built anew on each call.
            get { return typeof(SQLiteDBInfo.SceneTableColumns).GetEnumNames(); }
        }
        #endregion

        #region Constructors

        public SceneSQLiteDataReader(uint systemId)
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
            return new SceneDBData(reader);
        }
        #endregion


        #region PopulatePropertyData
        /// <summary>
        /// Populates the processor DB data properties.
        /// </summary>
        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // The as cast gives null for a missing row or a different type, and the record is then
            // left as it was.
            SceneDBData sceneDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as SceneDBData;
            if (sceneDBData != null)
            {
                databaseModificationsDBData.ParentID = sceneDBData.ParentID;
                databaseModificationsDBData.ParentType = sceneDBData.ParentType;

                // Updates and other actions get only the parent fields, and none of them throw.
                if (databaseModificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Insert)
                {
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.SceneTableColumns.Name, sceneDBData.Name);
                }
            }
        }
        #endregion
    }
}
