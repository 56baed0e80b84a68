/*
 * Loads one coverage drawing record from the model database and turns its two JSON columns into a
 * style object and a shape-specific drawing object. Fetch runs a query only on a cache miss and
 * hands each row to CreateNew. CreateNew checks the shared model-info cache by that row's id
 * before building and adding a new instance, so Fetch and CoverageInfo's lazy drawing list get the
 * same object for an id. InitializeFromDatabase relies on ParseJsonToDrawingData to pick the
 * concrete shape class.
 */
using System;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CoverageDrawingInfo : ModelInfoObjectBase
    {
        public CoverageDrawingInfo() : base(ModelInfoObjectType.CoverageDrawingInfo)
        {
        }

        #region Public properties
        private CoverageType coverageType;
        public CoverageType CoverageType
        {
            get { return this.coverageType; }
        }

        private CoverageStyleConfiguration coverageStyleData;
        public CoverageStyleConfiguration CoverageStyleData
        {
            get { return this.coverageStyleData; }
        }

        private ICoverageDrawingData drawingData;
        public ICoverageDrawingData DrawingData
        {
            get { return this.drawingData; }
        }

        private int sortOrder;
        public int SortOrder
        {
            get { return this.sortOrder; }
        }

        #endregion Public properties

        #region Static

        /// <summary>
        /// Returns the cached instance, or else queries sel_CoverageDrawingInfo. If the query gives
        /// several rows the last one wins, and if it gives none the result is null and nothing is
        /// cached.
        /// </summary>
        public static CoverageDrawingInfo Fetch(uint id)
        {
            CoverageDrawingInfo newObj =
                ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.CoverageDrawingInfo,
                                                                             id) as CoverageDrawingInfo;

            if (newObj == null)
            {
                using (IDBProvider db = DataAccessManager.NewModelInfoProvider("sel_CoverageDrawingInfo"))
                {
                    db.Add("@CoverageDrawingInfo", id);

                    var reader = db.ExecuteReader();

                    while (reader.Read())
                    {
                        newObj = CreateNew(reader);
                    }
                }
            }

            return newObj;
        }

        /// <summary>
        /// Internal so that loaders already holding a reader on a row, such as
        /// CoverageInfo.CoverageDrawingInfos, reuse the cached object for that row's id instead of
        /// building a second one. The reader must already be on a row, because this method never
        /// calls Read.
        /// </summary>
        internal static CoverageDrawingInfo CreateNew(IBelridorDataReader reader)
        {
            CoverageDrawingInfo obj =
                ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.CoverageDrawingInfo,
                                                                             reader.GetNotNullUInt32(
                                                                                 "CoverageDrawingInfoId")) as
                CoverageDrawingInfo;

            if (obj == null)
            {
                obj = new CoverageDrawingInfo();
                obj.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(obj);
            }

            return obj;
        }

        #endregion Static

        #region Base class overrides

        /// <summary>
        /// Populates properties from reader
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("CoverageDrawingInfoId");
            // The CoverageStyle column holds JSON that Newtonsoft maps onto
            // CoverageStyleConfiguration by property name.
            this.coverageStyleData = JsonConvert.DeserializeObject<CoverageStyleConfiguration>(reader.GetString("CoverageStyle"));
            this.coverageType = (CoverageType)reader.GetNotNullInt32("CoverageType");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.drawingData = ParseJsonToDrawingData(reader.GetString("DrawingData"));
        }

        #endregion Base class overrides

        #region Private

        /// <summary>
        /// Reads the JSON twice: first into a JObject only to get the ShapeType name, then fully
        /// into the class for that shape. For example, {"ShapeType":"Sector","Radius":2,...} parses
        /// to ShapeType.Sector and yields a SectorPatternDrawingData. That object also carries
        /// Radius because it derives from CircularPatternDrawingData.
        /// </summary>
        private ICoverageDrawingData ParseJsonToDrawingData(string data)
        {
            ICoverageDrawingData coverageDrawingData = null;

            JObject jsonObj = JObject.Parse(data);
            // Enum.Parse throws when ShapeType is missing or names no member, so such drawing data
            // fails the whole load rather than yielding null.
            ShapeType type = (ShapeType)Enum.Parse(typeof(ShapeType), (string)jsonObj["ShapeType"]);

            switch (type)
            {
                case ShapeType.Circle:
                    coverageDrawingData = JsonConvert.DeserializeObject<CircularPatternDrawingData>(data);
                    break;
                case ShapeType.Sector:
                    coverageDrawingData = JsonConvert.DeserializeObject<SectorPatternDrawingData>(data);
                    break;
                case ShapeType.Rectangle:
                    coverageDrawingData = JsonConvert.DeserializeObject<RectanglePatternDrawingData>(data);
                    break;
                case ShapeType.Polygon:
                    coverageDrawingData = JsonConvert.DeserializeObject<PolygonPatternDrawingData>(data);
                    break;
            }

            // Stays null for any parsed ShapeType that has no case above.
            return coverageDrawingData;
        }

        #endregion Private
    }
}
