/*
 * Maps a ShadeGroupButtonGroupTemplateData record to the ShadeGroupButtonGroupTemplate table. It
 * writes identity, parent, ETag, sort order and name, plus the template button group info ID and
 * the shade groups to control. The writer is a lazily created singleton, and its private
 * constructor leaves Instance as the only outside route to it.
 */
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ShadeGroupButtonGroupTemplateSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Private Members

        /// <summary>
        /// Guards the one-time creation in Instance.
        /// </summary>
        private static readonly object objectLock = new object();

        private static ShadeGroupButtonGroupTemplateSQLiteDataWriter instance;
        #endregion Private Members

        #region Public Methods
        /// <summary>
        /// Locks only while instance is null and re-checks inside the lock, so simultaneous first
        /// readers receive one shared writer.
        /// </summary>
        public static ShadeGroupButtonGroupTemplateSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ShadeGroupButtonGroupTemplateSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Public Methods

        #region Public Members

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.ShadeGroupButtonGroupTemplate;

        #endregion Public Members

        #region Protected Methods
        /// <summary>
        /// A null or non-ShadeGroupButtonGroupTemplateData argument leaves the map empty; the map
        /// itself is never null.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            ShadeGroupButtonGroupTemplateData shadeGroupButtonGroupTemplateData = dataObject as ShadeGroupButtonGroupTemplateData;
            Dictionary<string, object> valueDictionary = new Dictionary<string, object>();
            if (shadeGroupButtonGroupTemplateData != null)
            {
                // Each key is the column enum's member name; a key added twice would make Add
                // throw.
                valueDictionary.Add(ShadeGroupButtonGroupTemplateTableColumns.ObjectID.ToString(), shadeGroupButtonGroupTemplateData.ObjectID);
                valueDictionary.Add(ShadeGroupButtonGroupTemplateTableColumns.ParentID.ToString(), shadeGroupButtonGroupTemplateData.ParentID);
                valueDictionary.Add(ShadeGroupButtonGroupTemplateTableColumns.ParentType.ToString(), shadeGroupButtonGroupTemplateData.ParentType);
                // The key is spelled ETag from the enum; the property is Etag.
                valueDictionary.Add(ShadeGroupButtonGroupTemplateTableColumns.Etag.ToString(), shadeGroupButtonGroupTemplateData.Etag);
                valueDictionary.Add(ShadeGroupButtonGroupTemplateTableColumns.SortOrder.ToString(), shadeGroupButtonGroupTemplateData.SortOrder);
                valueDictionary.Add(ShadeGroupButtonGroupTemplateTableColumns.Name.ToString(), shadeGroupButtonGroupTemplateData.Name);
                valueDictionary.Add(ShadeGroupButtonGroupTemplateTableColumns.TemplateButtonGroupInfoID.ToString(), shadeGroupButtonGroupTemplateData.TemplateButtonGroupInfoID);
                // ShadeGroupsToControl is stored as whatever object the property returns; this
                // method does no formatting of it.
                valueDictionary.Add(ShadeGroupButtonGroupTemplateTableColumns.ShadeGroupsToControl.ToString(), shadeGroupButtonGroupTemplateData.ShadeGroupsToControl);
            }
            return valueDictionary;
        }
        #endregion Protected Methods

        #region Private Methods
        /// <summary>
        /// Private and empty, so outside code has to go through Instance.
        /// </summary>
        private ShadeGroupButtonGroupTemplateSQLiteDataWriter()
        {

        }
        #endregion Private Methods
    }
}
