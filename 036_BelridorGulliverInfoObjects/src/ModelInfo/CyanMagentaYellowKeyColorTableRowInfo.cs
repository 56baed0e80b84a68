/*
 * Represents one row of a CMYK colour table: a row number, the four CMYK byte values, a component
 * number and a link back to its table. Rows are normally built by the table's Rows property
 * through CreateNew, which reuses any cached row with the same id. Fetch loads a single row by id
 * with sel_CmykColorTableRowInfo. The link keeps the table id together with the table's Fetch as
 * its loader.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CyanMagentaYellowKeyColorTableRowInfo : ModelInfoComponentObjectBase
    {
        private CyanMagentaYellowKeyColorTableRowInfo() : base(ModelInfoObjectType.CyanMagentaYellowKeyColorTableRowInfo)
        { }

        public int RowNumber
        {
            get { return this.rowNumber; }
        }

        /// <summary>
        /// Returns the reference's Value. The reference was built with
        /// CyanMagentaYellowKeyColorTableInfo.Fetch as its loader, and that method serves a cached
        /// table before querying the database.
        /// </summary>
        public CyanMagentaYellowKeyColorTableInfo CyanMagentaYellowKeyColorTableInfo
        {
            get { return this.cyanMagentaYellowKeyColorTableInfo.Value; }
        }

        /// <summary>
        /// Each channel is a byte, so stored values range from 0 to 255.
        /// </summary>
        public byte CyanValue
        {
            get { return this.cyanValue; }
        }

        public byte MagentaValue
        {
            get { return this.magentaValue; }
        }

        public byte YellowValue
        {
            get { return this.yellowValue; }
        }

        public byte KeyValue
        {
            get { return this.keyValue; }
        }

        public ushort ComponentNumber
        {
            get { return this.componentNumber; }
        }

        #region Public Static Methods

        /// <summary>
        /// Follows the same pattern as the table's Fetch: cache first, then a single-row query.
        /// When loading leaves an invalid id, it returns null and caches nothing.
        /// </summary>
        public static CyanMagentaYellowKeyColorTableRowInfo Fetch(uint id)
        {
            CyanMagentaYellowKeyColorTableRowInfo cyanMagentaYellowKeyColorTableRowInfo = (CyanMagentaYellowKeyColorTableRowInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.CyanMagentaYellowKeyColorTableRowInfo, id);
            if (cyanMagentaYellowKeyColorTableRowInfo == null)
            {
                cyanMagentaYellowKeyColorTableRowInfo = new CyanMagentaYellowKeyColorTableRowInfo();

                cyanMagentaYellowKeyColorTableRowInfo.DBFetch(id);
                if (cyanMagentaYellowKeyColorTableRowInfo.HasValidId)
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(cyanMagentaYellowKeyColorTableRowInfo);
                }
                else
                {
                    cyanMagentaYellowKeyColorTableRowInfo = null;
                }
            }

            return cyanMagentaYellowKeyColorTableRowInfo;
        }
        /// <summary>
        /// The reader must sit on a row that carries CmykColorTableRowInfoId. A cached row for that
        /// id is returned without reading the other columns, so repeated loads of a table share the
        /// same row objects.
        /// </summary>
        internal static CyanMagentaYellowKeyColorTableRowInfo CreateNew(IBelridorDataReader reader)
        {
            CyanMagentaYellowKeyColorTableRowInfo obj = (CyanMagentaYellowKeyColorTableRowInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.CyanMagentaYellowKeyColorTableRowInfo, reader.GetNotNullUInt32("CmykColorTableRowInfoId"));
            if (obj == null)
            {
                obj = new CyanMagentaYellowKeyColorTableRowInfo();
                obj.InitializeFromDatabase(reader);

                ModelInfoController.GetController().ModelInfoObjectCache.Add(obj);
            }

            return obj;
        }

        #endregion

        protected void DBFetch(uint id)
        {
            using (IDBProvider db = DataAccessManager.NewModelInfoProvider("sel_CmykColorTableRowInfo"))
            {
                db.Add("@CmykColorTableRowInfoId", id);

                IBelridorDataReader reader = db.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// CmykColorTableInfoId goes straight into the lazy reference. ComponentNumber is read as
        /// an unsigned 16-bit value, from 0 to 65535.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("CmykColorTableRowInfoId");
            this.cyanMagentaYellowKeyColorTableInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, CyanMagentaYellowKeyColorTableInfo>(reader.GetUInt32("CmykColorTableInfoId"), CyanMagentaYellowKeyColorTableInfo.Fetch);
            this.rowNumber = reader.GetNotNullInt32("RowNumber");
            this.cyanValue = reader.GetByte("CyanValue");
            this.magentaValue = reader.GetByte("MagentaValue");
            this.yellowValue = reader.GetByte("YellowValue");
            this.keyValue = reader.GetByte("KeyValue");
            this.componentNumber = reader.GetNotNullUInt16("ComponentNumber");
        }

        private ReferenceLazyLoad<uint, ModelInfoObjectType, CyanMagentaYellowKeyColorTableInfo> cyanMagentaYellowKeyColorTableInfo;
        private int rowNumber;
        private byte cyanValue;
        private byte magentaValue;
        private byte yellowValue;
        private byte keyValue;
        private ushort componentNumber;
    }
}
