/*
 * Produces the column values of a zone button group template row for the
 * ZONE_BUTTON_GROUP_TEMPLATE table, using one process-wide writer. SQLiteTable supplies the table
 * choice and GetDataDictionary the mapping. Anything but ZoneButtonGroupTemplateData maps to an
 * empty dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ZoneButtonGroupTemplateSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static ZoneButtonGroupTemplateSQLiteDataWriter instance;

        /// <summary>
        /// Private, so code outside the class can reach the writer only through Instance, which
        /// keeps it to one object.
        /// </summary>
        private ZoneButtonGroupTemplateSQLiteDataWriter()
        {
        }

        public static ZoneButtonGroupTemplateSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked locking on objectLock creates that one object on first use, and
                // only once under concurrent calls.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ZoneButtonGroupTemplateSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        override public SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.ZoneButtonGroupTemplate;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Non-matching or null input becomes null and leaves the dictionary empty.
            ZoneButtonGroupTemplateData oData = dataObject as ZoneButtonGroupTemplateData;
            var dataDictionary = new Dictionary<string, object>();

            if (oData != null)
            {
                dataDictionary.Add(SQLiteDBInfo.ZoneButtonGroupTemplateTableColumns.ObjectID.ToString(), oData.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.ZoneButtonGroupTemplateTableColumns.ParentID.ToString(), oData.ParentID);
                dataDictionary.Add(SQLiteDBInfo.ZoneButtonGroupTemplateTableColumns.ParentType.ToString(), oData.ParentType);
                dataDictionary.Add(SQLiteDBInfo.ZoneButtonGroupTemplateTableColumns.Etag.ToString(), oData.Etag);
                dataDictionary.Add(SQLiteDBInfo.ZoneButtonGroupTemplateTableColumns.SortOrder.ToString(), oData.SortOrder);
                dataDictionary.Add(SQLiteDBInfo.ZoneButtonGroupTemplateTableColumns.Name.ToString(), oData.Name);
                // TemplateButtonGroupInfoID fills BUTTON_GROUP_TEMPLATE_INFO_ID; the words are in
                // a different order, so the two names do not match in a search. ZonesToControl
                // goes into a single column as the record holds it.
                dataDictionary.Add(SQLiteDBInfo.ZoneButtonGroupTemplateTableColumns.BUTTON_GROUP_TEMPLATE_INFO_ID.ToString(), oData.TemplateButtonGroupInfoID);
                dataDictionary.Add(SQLiteDBInfo.ZoneButtonGroupTemplateTableColumns.ZonesToControl.ToString(), oData.ZonesToControl);
            }

            return dataDictionary;
        }

    }
}
