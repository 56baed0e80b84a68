/*
 * Converts one scene button group template into a record for the AreaSceneButtonGroupTemplate
 * table. The private constructor means Instance is the only way to obtain the writer, which it
 * creates once under a lock. SQLiteTable names the target table, and GetDataDictionary maps each
 * template field to the column named after its AreaSceneButtonGroupTemplateTableColumns member.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class AreaSceneButtonGroupTemplateSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        /// <summary>
        /// Private, so code outside the class cannot create a second writer.
        /// </summary>
        private AreaSceneButtonGroupTemplateSQLiteDataWriter()
        {
        }
        private static AreaSceneButtonGroupTemplateSQLiteDataWriter? instance;
        public static AreaSceneButtonGroupTemplateSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Re-tested inside the lock, so a thread that waited while another created
                        // the writer does not replace it.
                        if (instance == null)
                        {
                            instance = new AreaSceneButtonGroupTemplateSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteTables SQLiteTable => SQLiteTables.AreaSceneButtonGroupTemplate;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null argument or another data type casts to null and leads to an empty record.
            AreaSceneButtonGroupTemplateData? areaSceneButtonGroupTemplateData = dataObject as AreaSceneButtonGroupTemplateData;
            Dictionary<string, object> record = new();
            if (areaSceneButtonGroupTemplateData != null)
            {
                // Column keys are enum member names, so Name maps to the key "Name". Add throws
                // ArgumentException if a key is repeated.
                record.Add(AreaSceneButtonGroupTemplateTableColumns.ObjectID.ToString(),areaSceneButtonGroupTemplateData.ObjectID);
				record.Add(AreaSceneButtonGroupTemplateTableColumns.ParentID.ToString(),areaSceneButtonGroupTemplateData.ParentID);
				record.Add(AreaSceneButtonGroupTemplateTableColumns.ParentType.ToString(),areaSceneButtonGroupTemplateData.ParentType);
				record.Add(AreaSceneButtonGroupTemplateTableColumns.Etag.ToString(),areaSceneButtonGroupTemplateData.Etag);
				record.Add(AreaSceneButtonGroupTemplateTableColumns.SortOrder.ToString(),areaSceneButtonGroupTemplateData.SortOrder);
				record.Add(AreaSceneButtonGroupTemplateTableColumns.Name.ToString(),areaSceneButtonGroupTemplateData.Name);
				record.Add(AreaSceneButtonGroupTemplateTableColumns.TemplateButtonGroupInfoID.ToString(),areaSceneButtonGroupTemplateData.TemplateButtonGroupInfoID);
				record.Add(AreaSceneButtonGroupTemplateTableColumns.UseAreaSceneNamesForEngraving.ToString(),areaSceneButtonGroupTemplateData.UseAreaSceneNamesForEngraving);
				record.Add(AreaSceneButtonGroupTemplateTableColumns.UsePartitionAreaOperation.ToString(),areaSceneButtonGroupTemplateData.UsePartitionAreaOperation);
				// AreasToControl is written as the single object the property returns; nothing
				// here splits it into separate rows.
				record.Add(AreaSceneButtonGroupTemplateTableColumns.AreasToControl.ToString(),areaSceneButtonGroupTemplateData.AreasToControl);
            }
            return record;
        }
    }
}
