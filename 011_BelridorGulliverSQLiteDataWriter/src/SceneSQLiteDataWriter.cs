/*
 * Builds the row values for the scene table from a SceneData object, through one writer shared
 * across callers and created on first use. SQLiteTable names the target table. GetDataDictionary
 * copies eighteen scene fields into column keys. These cover identity and parent, preset type,
 * name and number, the off and daylighting flags, attributes, icon, the fade and delay override
 * flags, override values, extraction data and Xid.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SceneSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Each writer class keeps its own lock, so building this writer does not wait on any other
        /// writer type.
        /// </summary>
        private static readonly object objectLock = new object();
        private static SceneSQLiteDataWriter instance;
        public static SceneSQLiteDataWriter Instance
        {
            get
            {
                // The outer null test avoids the lock on later reads. The inner test under the
                // lock stores only the first writer built, even when several threads arrive at
                // once.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SceneSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.Scene;
        /// <summary>
        /// When dataObject is null or is another data type, such as a RentableSpaceData, the cast
        /// yields null and an empty dictionary comes back instead of an exception.
        /// </summary>
        protected override Dictionary<string, Object> GetDataDictionary(IDataObject dataObject)
        {
            SceneData sceneData = dataObject as SceneData;
            Dictionary<string, object> myDict = new Dictionary<string, object>();

            // A real SceneData always yields eighteen entries, because every add below is
            // unconditional.
            if (sceneData != null)
            {
                // Keys are the ToString texts of the column identifiers. Dictionary.Add throws on
                // a repeated key, so each column may be listed once only.
                myDict.Add(SQLiteDBInfo.SceneTableColumns.ObjectID.ToString(), sceneData.ObjectID);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.ParentID.ToString(), sceneData.ParentID);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.ParentType.ToString(), sceneData.ParentType);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.Etag.ToString(), sceneData.Etag);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.SortOrder.ToString(), sceneData.SortOrder);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.AffectedByGuestPresenceDetection.ToString(), sceneData.AffectedByGuestPresenceDetection);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.PresetType.ToString(), sceneData.PresetType);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.Name.ToString(), sceneData.Name);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.SceneNumber.ToString(), sceneData.SceneNumber);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.OverrideParameterValues.ToString(), sceneData.OverrideParameterValues);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.IsOffScene.ToString(), sceneData.IsOffScene);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.IsDaylightingScene.ToString(), sceneData.IsDaylightingScene);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.SceneAttributes.ToString(), sceneData.SceneAttributes);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.Icon.ToString(), sceneData.Icon);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.UseOverrideFade.ToString(), sceneData.UseOverrideFade);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.UseOverrideDelay.ToString(), sceneData.UseOverrideDelay);
                // GuiDataForExtraction, OverrideParameterValues and SceneAttributes are stored as
                // they are, without conversion here. Whatever shape the properties have is passed
                // on unchanged.
                myDict.Add(SQLiteDBInfo.SceneTableColumns.GuiDataForExtraction.ToString(), sceneData.GuiDataForExtraction);
                myDict.Add(SQLiteDBInfo.SceneTableColumns.Xid.ToString(), sceneData.Xid);
            }
            return myDict;
        }
    }
}
