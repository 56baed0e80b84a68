/*
 * Represents a panel position type loaded from the model database, with its description and the
 * models that may sit in that position. Fetch returns the cached instance for an id or builds one
 * through DBFetch, which fills Id and description from the first row. When the lookup returns no
 * row, the Id stays invalid, so Fetch returns null and caches nothing. ModelInfos and
 * CompatibleModelInfo are both filled on first access from the same stored procedure, keyed by Id.
 * The first holds plain ModelInfo objects; the second wraps each one with a localized name, a sort
 * order and an abbreviation.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;

    

    public class QSPanelPositionTypeInfo : ModelInfoObjectBase
    {
        /// <summary>
        /// Stays null until ModelInfos is first read; later reads return the same read-only list.
        /// </summary>
        private IReadOnlyCollection<ModelInfo> modelInfos;
        private string description;
        /// <summary>
        /// Stays null until CompatibleModelInfo is first read; later reads return the same list.
        /// </summary>
        private IReadOnlyCollection<PanelPositionTypeCompatibleModelInfo> compatibleModelInfo;

        public int QSPanelInfoID { get; private set; }

        public int SortOrder { get; private set; }

        public IReadOnlyCollection<ModelInfo> ModelInfos
        {
            get
            {
                // Only the ModelInfoID column is used here; each id is resolved through
                // ModelInfoController, so the list holds the objects that controller returns.
                if (modelInfos == null)
                {
                    List<ModelInfo> modelInfoList = new List<ModelInfo>();
                   
                    using (var provider = DataAccessManager.NewModelInfoProvider("sel_MdlInfByPstnTypInf", true))
                    {
                        provider.Add("@QSPanelPositionTypeID", Id);

                        var reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            modelInfoList.Add(ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID")));
                        }
                    }

                    modelInfos = modelInfoList.AsReadOnly();
                }

                return modelInfos;
            }
        }

        public IReadOnlyCollection<PanelPositionTypeCompatibleModelInfo> CompatibleModelInfo
        {
            get
            {
                if (compatibleModelInfo == null)
                {
                    // Requires Id to be loaded, because the query behind this list is keyed by it.
                    compatibleModelInfo = GetCompatibleModelInfos();
                }

                return compatibleModelInfo;
            }
        }

        public string Description
        {
            get { return description; }
        }

        public QSPanelPositionTypeInfo()
          : base(ModelInfoObjectType.PositionTypeInfo)
        {
        }

        public static QSPanelPositionTypeInfo Fetch(uint id)
        {
            QSPanelPositionTypeInfo x = (QSPanelPositionTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PositionTypeInfo, id);
            if (x == null)
            {
                x = new QSPanelPositionTypeInfo();
                // DBFetch sets Id only when the query returns a row.
                x.DBFetch(id);
                /* If we don't have a valid Id at this point, something failed in the fetch of the data. */
                if (!x.HasValidId)
                {
                    x = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(x);
                }
            }
            return x;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider spProvider = DataAccessManager.NewModelInfoProvider("sel_QSPanelPositionTypeInfo", true))
            {
                spProvider.Add("@QSPanelPositionTypeID", id);

                IBelridorDataReader reader = spProvider.ExecuteReader();
                // Only the first row is read. Any extra rows are ignored, and with no row the
                // object keeps its unset Id.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        private static uint GetIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetNotNullUInt32("QSPanelPositionTypeID");
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Id is taken from the row rather than from the id passed to DBFetch.
            Id = GetIdFromReader(reader);
            description = reader.GetString("Description");
        }

        /// <summary>
        /// Gets a collection of all model info objects that conform to this position.
        /// </summary>
        /// <returns>A collection of compatible model info objects.</returns>
        private IReadOnlyCollection<PanelPositionTypeCompatibleModelInfo> GetCompatibleModelInfos()
        {
            List<PanelPositionTypeCompatibleModelInfo> compatibleModelInfoList = new List<PanelPositionTypeCompatibleModelInfo>();
            using (IDBProvider spProvider = DataAccessManager.NewModelInfoProvider("sel_MdlInfByPstnTypInf", true))
            {
                spProvider.Add("@QSPanelPositionTypeID", Id);

                IBelridorDataReader reader = spProvider.ExecuteReader();
                while (reader.Read())
                {
                    // Each row becomes a new wrapper; assigning ModelInfo also derives the
                    // wrapper's PanelModuleType.
                    PanelPositionTypeCompatibleModelInfo panelPositionTypeCompatibleModelInfo = new PanelPositionTypeCompatibleModelInfo();
                    panelPositionTypeCompatibleModelInfo.ModelInfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
                    // The name is a localization key built from the NameStringKey and NameStringId
                    // columns and resolved to text here.
                    panelPositionTypeCompatibleModelInfo.Description = BelridorI18NReader.GetReader().GetInstance().GetString(reader.GetNotNullI18NStringKey("NameStringKey", "NameStringId"));
                    // SortOrderInPanel becomes SortOrderInGroup, the order of this module among
                    // those listed for the position.
                    panelPositionTypeCompatibleModelInfo.SortOrderInGroup = reader.GetNotNullInt32("SortOrderInPanel");
                    panelPositionTypeCompatibleModelInfo.Abbreviation = reader.GetString("Abbreviation");
                    compatibleModelInfoList.Add(panelPositionTypeCompatibleModelInfo);
                }
            }

            return compatibleModelInfoList.AsReadOnly();
        }
    }
}
