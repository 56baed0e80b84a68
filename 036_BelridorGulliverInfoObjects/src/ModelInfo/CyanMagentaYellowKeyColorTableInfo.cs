/*
 * Represents a CMYK colour table of a model and lazily loads its rows. Fetch checks the model-info
 * cache and otherwise reads the table header through DBFetch. The instance is cached only when
 * that load yields a valid id; otherwise null is returned. The header also ties the table to its
 * model through SetModelInfo. Rows load on first access, and each row object is shared through the
 * cache with CyanMagentaYellowKeyColorTableRowInfo.Fetch.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CyanMagentaYellowKeyColorTableInfo : ModelInfoComponentObjectBase
    {
        private CyanMagentaYellowKeyColorTableInfo() : base(ModelInfoObjectType.CyanMagentaYellowKeyColorTableInfo)
        { }

        /// <summary>
        /// Read from its own column, independently of how many entries the Rows query returns.
        /// </summary>
        public int NumberOfRows
        {
            get { return this.numberOfRows; }
        }

        /// <summary>
        /// First access runs sel_CmykClrTblRowForTblInfo with this table's Id, and later accesses
        /// reuse the list. Rows keep the order the query returns them in and are not sorted by
        /// RowNumber here.
        /// </summary>
        public ReadOnlyCollection<CyanMagentaYellowKeyColorTableRowInfo> Rows
        {
            get
            {
                if (this.rows == null)
                {
                    this.rows = new List<CyanMagentaYellowKeyColorTableRowInfo>();

                    using (IDBProvider db = DataAccessManager.NewModelInfoProvider("sel_CmykClrTblRowForTblInfo"))
                    {
                        db.Add("@InpCmykColorTableInfoId", this.Id);


                        IBelridorDataReader reader = db.ExecuteReader();
                        while (reader.Read())
                        {
                            this.rows.Add(CyanMagentaYellowKeyColorTableRowInfo.CreateNew(reader));
                        }
                    }
                }

                return this.rows.AsReadOnly();
            }
        }

        #region Public Static Methods

        public static CyanMagentaYellowKeyColorTableInfo Fetch(uint id)
        {
            CyanMagentaYellowKeyColorTableInfo cyanMagentaYellowKeyColorTableInfo = (CyanMagentaYellowKeyColorTableInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.CyanMagentaYellowKeyColorTableInfo, id);
            if (cyanMagentaYellowKeyColorTableInfo == null)
            {
                cyanMagentaYellowKeyColorTableInfo = new CyanMagentaYellowKeyColorTableInfo();

                cyanMagentaYellowKeyColorTableInfo.DBFetch(id);
                if (cyanMagentaYellowKeyColorTableInfo.HasValidId)
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(cyanMagentaYellowKeyColorTableInfo);
                }
                else
                {
                    cyanMagentaYellowKeyColorTableInfo = null;
                }
            }

            return cyanMagentaYellowKeyColorTableInfo;
        }

        #endregion

        #region Private and Protected

        /// <summary>
        /// Only the first returned row is read. With none, InitializeFromDatabase is never called
        /// and the Id is left unset.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider db = DataAccessManager.NewModelInfoProvider("sel_CmykColorTableInfo"))
            {
                db.Add("@CmykColorTableInfoId", id);

                IBelridorDataReader reader = db.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("CmykColorTableInfoId");
            this.numberOfRows = reader.GetNotNullInt32("NumberOfRows");
            // Links the table to its owning model by that model's id, through the base class.
            this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        }

        private int numberOfRows;
        private List<CyanMagentaYellowKeyColorTableRowInfo> rows;
    }
}
