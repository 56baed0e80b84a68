/*
 * Describes where an engraving sits on a faceplate as a start row, a start column and row and
 * column spans, each a byte read from the product database. Objects are cached by id. They come
 * either from Fetch, which queries the database on a cache miss, or from CreateNew, which builds
 * one from a row the caller's reader is already positioned on.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class FaceplateEngravingPositionInfo : EngravingPositionInfo
    {
        private byte startRow;

        private byte startColumn;

        private byte rowSpan;

        private byte columnSpan;

        /// <summary>
        /// The constructor is private, so instances come only from CreateNew or Fetch.
        /// </summary>
        private FaceplateEngravingPositionInfo() : base(ModelInfoObjectType.FaceplateEngravingPositionInfo)
        {
        }

        public byte StartRow
        {
            get { return this.startRow; }
        }

        public byte StartColumn
        {
            get { return this.startColumn; }
        }

        public byte RowSpan
        {
            get { return this.rowSpan; }
        }

        public byte ColumnSpan
        {
            get { return this.columnSpan; }
        }

        /// <summary>
        /// The caller must already have called Read on the reader, because no query runs here. The
        /// new object is cached without a HasValidId check.
        /// </summary>
        internal static FaceplateEngravingPositionInfo CreateNew(IBelridorDataReader reader)
        {
            FaceplateEngravingPositionInfo faceplateEngravingPositionInfo = (FaceplateEngravingPositionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.FaceplateEngravingPositionInfo, reader.GetNotNullUInt32("FaceplateEngravingPstInfoId"));
            if (faceplateEngravingPositionInfo == null)
            {
                faceplateEngravingPositionInfo = new FaceplateEngravingPositionInfo();
                faceplateEngravingPositionInfo.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(faceplateEngravingPositionInfo);
            }
            return faceplateEngravingPositionInfo;
        }

        public static FaceplateEngravingPositionInfo Fetch(uint id)
        {
            FaceplateEngravingPositionInfo faceplateEngravingPositionInfo = (FaceplateEngravingPositionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.FaceplateEngravingPositionInfo, id);
            if (faceplateEngravingPositionInfo == null)
            {
                faceplateEngravingPositionInfo = new FaceplateEngravingPositionInfo();
                faceplateEngravingPositionInfo.DBFetch(id);

                // A missing row yields null and no cache entry.
                if (!faceplateEngravingPositionInfo.HasValidId)
                {
                    faceplateEngravingPositionInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(faceplateEngravingPositionInfo);
                }
            }
            return faceplateEngravingPositionInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_FACEPLATEENGRAVINGPSTINFO", true))
            {
                provider.Add("@faceplateEngravingPostInfoId", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is read; when there is none the object stays uninitialised
                // and Fetch discards it.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Id is assigned after the base call, so this table's column sets the final Id even if the
        /// base reads one too.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            this.Id = reader.GetNotNullUInt32("FaceplateEngravingPstInfoId");
            // Each value is a single byte, so positions and spans range from 0 to 255.
            this.startRow = reader.GetByte("StartRow");
            this.startColumn = reader.GetByte("StartColumn");
            this.rowSpan = reader.GetByte("RowSpan");
            this.columnSpan = reader.GetByte("ColumnSpan");
        }
    }
}
