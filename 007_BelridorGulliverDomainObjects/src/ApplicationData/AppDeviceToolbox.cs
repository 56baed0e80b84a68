/*
 * Represents the device toolbox for one design action, kept in the global database as a single row
 * whose buckets are stored together as one XML string. Toolboxes are obtained through
 * FetchInternal, which returns null for deleted ids, reuses a cached instance when there is one,
 * and otherwise fills a new one from a reader row or from a query by id. InitializeFromDatabase
 * parses the XML into buckets, logs any selected model ids the current product does not offer,
 * parents the toolbox to the ApplicationData singleton and caches it. Callers edit the buckets in
 * memory, and WriteProperties serializes them back to XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.GlobalData;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    [BelridorLogging]
    public class AppDeviceToolbox : ApplicationDomainObjectBase, IDeviceToolbox
    {
        /// <summary>
        /// The design action this toolbox serves. It comes from the constructor or from the
        /// ActionId column, and ApplicationData matches project toolboxes to this toolbox by this
        /// value.
        /// </summary>
        private DesignAction actionId;
        /// <summary>
        /// The live bucket list: each database load replaces it and WriteProperties serializes it.
        /// DeviceBuckets returns this same list, so changes a caller makes through it are what gets
        /// written.
        /// </summary>
        private List<IDeviceBucket> appDeviceBuckets = new List<IDeviceBucket>();
        /// <summary>
        /// The XML exactly as last read from the database. Bucket edits and WriteProperties never
        /// update it, so after edits ToolBoxData can differ from what would be saved.
        /// </summary>
        private string toolboxData = string.Empty;

        /// <summary>
        /// Used only by FetchInternal. It sets the object type but leaves the id unset, because
        /// InitializeFromDatabase fills in the id and every other column.
        /// </summary>
        private AppDeviceToolbox()
        {
            ObjectType = ObjectType.AppDeviceToolbox;
        }

        /// <summary>
        /// Builds a brand-new toolbox. The base constructor gives it a fresh global id and adds it
        /// to the cache before actionId is assigned here.
        /// </summary>
        private AppDeviceToolbox(string name, ApplicationData belridorParent, DesignAction actionId)
            : base(ObjectType.AppDeviceToolbox, name, belridorParent)
        {
            this.actionId = actionId;
        }

        /// <summary>
        /// Action Id
        /// </summary>
        public DesignAction ActionId
        {
            get { return actionId; }
        }

        /// <summary>
        /// Fetches all the associalted device buckets
        /// </summary>
        public IList<IDeviceBucket> DeviceBuckets
        {
            get { return appDeviceBuckets; }
        }

        /// <summary>
        /// Data part of the toolbox
        /// </summary>
        public string ToolBoxData => toolboxData;

        #region Static Methods

        /// <summary>
        /// The order of checks matters. Deleted ids are rejected first, so a toolbox pending
        /// deletion is never brought back from the cache or the database. A cached instance is
        /// returned as it is and is not reread.
        /// </summary>
        private static AppDeviceToolbox FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Check to see if the id exists in the deletemanager, if so then return null
            if (DeleteManager.IsContained(ObjectType.AppDeviceToolbox, id))
                return null;
            // Not in the deletemanager so check to see if it already exists in the cache
            // If not in the cache then create a new one, 
            var foundAppDeviceToolbox = Cache.GetCache().Get(ObjectType.AppDeviceToolbox, id) as AppDeviceToolbox;
            if (foundAppDeviceToolbox == null)
            {
                foundAppDeviceToolbox = new AppDeviceToolbox();
                // A null reader means the call came from Fetch(id) and must query the database
                // itself; otherwise the reader is already positioned on this toolbox's row.
                if (reader == null)
                    foundAppDeviceToolbox.DBFetch(id);
                else
                    foundAppDeviceToolbox.InitializeFromDatabase(reader);
            }
            return ValidateAndReturn(foundAppDeviceToolbox);
        }

        internal static AppDeviceToolbox Create(string name, ApplicationData parent, DesignAction actionId)
        {
            return new AppDeviceToolbox(name, parent, actionId);
        }

        internal static AppDeviceToolbox CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the current row first, so a cached toolbox with that id takes
            // precedence and the rest of the row is ignored.
            return FetchInternal(GetAppDeviceToolboxIdFromReader(reader), reader);
        }

        /// <summary>
        /// Will return an existing object in the cache, or will go to the database, retrieve what it needs
        ///  to construct itself and put itself on in the cache.
        /// </summary>
        public static AppDeviceToolbox Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// returns the application device toolbox id from the reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static uint GetAppDeviceToolboxIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32(DeviceToolboxColumns.DeviceToolboxId.ToString()).Value;
        }

        /// <summary>
        /// This will go to the database, retrieve what it needs and populate itself
        /// </summary>
        /// <param name="id">the id of the toolbox to fetch</param>
        protected void DBFetch(uint id)
        {
            using (IGlobalDBDataManager globalDBDataManager = new GlobalDBDataManagerProvider().GetGlobalDBDataManager())
            {
                using (IBelridorDataReader reader = globalDBDataManager.GetDeviceToolboxReader(id))
                {
                    // When no row matches, InitializeFromDatabase is not called, so the object
                    // keeps no id and is not added to the cache.
                    if (reader.Read())
                        InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            this.id = GetAppDeviceToolboxIdFromReader(reader);
            name = reader.GetNotNullString(DeviceToolboxColumns.Name.ToString());
            actionId = DesignAction.FromCode(reader.GetInt32(DeviceToolboxColumns.ActionId.ToString()).Value);
            toolboxData = reader.GetNotNullString(DeviceToolboxColumns.ToolBoxData.ToString());
            // The XML is parsed into a fresh list, and that list replaces any buckets held before.
            appDeviceBuckets = new List<IDeviceBucket>(DeSerializeToolBoxData(toolboxData));
            if (appDeviceBuckets.Any())
            {
                // Gathers the distinct selected model ids over every placeholder in every bucket
                // and keeps those missing from the current product's model ids. For example, ids
                // 5, 5 and 9 against a product set of {5} give [9], which is logged once.
                // Placeholders with invalid ids are only logged; they stay in the buckets.
                var invalidModelInfoIds = appDeviceBuckets
                    .SelectMany(bucket => bucket.FamilyCategoryPlaceholders)
                    .Select(f => f.SelectedModelInfoId)
                    .Distinct()
                    .Where(modelInfoId => !ProductInfo.Instance.GetAllModelInfoIdsForProduct().Contains(modelInfoId))
                    .ToList();
                if (invalidModelInfoIds.Any())
                {
                    Log.LogWarning(
                        "AppDeviceToolbox.InitializeFromDatabase | Toolbox ID: {ToolboxId}, ProductType: {ProductType}, Invalid ModelInfoIds: [{InvalidModelInfoIds}]",
                        id,
                        GulliverConfiguration.Instance.ProductType,
                        String.Join(", ", invalidModelInfoIds)
                    );
                }
            }
            // The parent is a lazy reference to the single ApplicationData instance, whatever row
            // this toolbox came from.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(ApplicationData.Fetch()));
            // The freshly loaded state counts as already stored rather than as a new object.
            MarkOld();
            SuppressEvent = false;
            // The toolbox enters the cache only once fully populated, so later FetchInternal calls
            // for this id return this same instance.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Buckets live inside the XML column rather than as separate objects, so deleting a
        /// toolbox has no children to remove.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Business rules run for the concrete type first; the base then prevalidates again against
        /// ApplicationDomainObjectBase.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The id is written even for a deleted toolbox so its row can be identified; the other
            // columns are written only for live ones.
            writer.Write(DeviceToolboxColumns.DeviceToolboxId.ToString(), Id);
            if (IsDeleted) return;
            writer.Write(DeviceToolboxColumns.Name.ToString(), Name);
            writer.Write(DeviceToolboxColumns.ActionId.ToString(), ActionId.Code);
            // The buckets are serialized afresh on every write, so what is stored reflects the
            // in-memory buckets and not toolboxData.
            var toolBoxData = SerializeToolBoxData();
            writer.Write(DeviceToolboxColumns.ToolBoxData.ToString(), toolBoxData);
            // Stores the current product type, the same value AppDeviceToolboxList filters on when
            // it loads toolboxes.
            writer.Write(DeviceToolboxColumns.ProductType.ToString(), (byte)GulliverConfiguration.Instance.ProductType); 
        }

        /// <summary>
        /// Walks every row of every result set, creating or reusing a cached toolbox for each. The
        /// returned objects are discarded, so the only effect is filling the cache.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.BelridorCollection_NullReader_Msg, "reader");
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Neither adding nor clearing buckets marks the toolbox dirty. MarkMeDirty has to be
        /// called for such changes to count as unsaved.
        /// </summary>
        internal AppDeviceBucket AddNewAppDeviceBucket(string name)
        {
            var bucket = new AppDeviceBucket(name);
            appDeviceBuckets.Add(bucket);
            return bucket;
        }

        internal AppDeviceBucket AddNewAppDeviceBucket(string name, DeviceBucketType deviceBucketType)
        {
            var bucket = new AppDeviceBucket(name, deviceBucketType);
            appDeviceBuckets.Add(bucket);
            return bucket;
        }

        internal void ClearBuckets()
        {
            appDeviceBuckets.Clear();
        }

        /// <summary>
        /// Marks only this toolbox and not its parent. The guard avoids marking again when the
        /// toolbox is already dirty.
        /// </summary>
        internal void MarkMeDirty()
        {
            if (!IsDirty)
                MarkDirty(false);
        }

        /// <summary>
        /// Reads the document's root element through an XmlNodeReader as a
        /// List&lt;AppDeviceBucket&gt;. The list is built completely before the reader is disposed,
        /// so the lazy OfType view stays usable afterwards.
        /// </summary>
        private IEnumerable<IDeviceBucket> DeSerializeToolBoxData(string toolbox)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(toolbox);
            var xmlSerializer = new XmlSerializer(typeof(List<AppDeviceBucket>));
            using (var reader = new XmlNodeReader(xmlDocument.DocumentElement))
            {
                var list = (List<AppDeviceBucket>)xmlSerializer.Deserialize(reader);
                return list.OfType<IDeviceBucket>();
            }
        }

        /// <summary>
        /// Only AppDeviceBucket instances are serialized. Any other IDeviceBucket added through
        /// DeviceBuckets does not appear in the XML.
        /// </summary>
        private string SerializeToolBoxData()
        {
            var xmlSerializer = new XmlSerializer(typeof(List<AppDeviceBucket>));
            var builder = new StringBuilder();
            using (var writer = new System.IO.StringWriter(builder))
            {
                xmlSerializer.Serialize(writer, appDeviceBuckets.OfType<AppDeviceBucket>().ToList());
            }
            return builder.ToString();
        }


        private static ILogger<AppDeviceToolbox> Log => BelridorLogging<AppDeviceToolbox>.Log;
  }
}
