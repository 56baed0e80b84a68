/*
 * Loads a shade power supply record and its list of power types from a database reader, reusing a
 * cached instance when one exists for the same id. Fetch reads the id from the current row and
 * checks the model-info cache. Only on a miss does it build a new object, whose
 * InitializeFromDatabase walks the remaining rows to collect every power type. The new object is
 * cached only when it ends up with a valid id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Holds information related to power supply information.
    /// </summary>
    public class ShadePowerSupplyInfo : ModelInfoComponentObjectBase
    {
        #region Member Variables

        private List<PowerType> powerTypes = new List<PowerType>();

        #endregion

        /// <summary>
        /// Callers get a read-only view, so the list changes only through InitializeFromDatabase.
        /// </summary>
        public ReadOnlyCollection<PowerType> PowerTypes => powerTypes.AsReadOnly();

        #region Constructor

        public ShadePowerSupplyInfo() : base(ModelInfoObjectType.ShadePowerSupplyInfo) { }

        #endregion Constructor

        #region Public Static Methods
        /// <summary>
        /// A cache hit returns the shared instance without reading further rows. A miss loads the
        /// object and caches it, or returns null when HasValidId is false, in which case nothing is
        /// cached.
        /// </summary>
        public static ShadePowerSupplyInfo Fetch(PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            uint shadePowerSupplyInfoId = GetShadePowerSupplyInfoIdFromReader(reader);
            ShadePowerSupplyInfo shadePowerSupplyInfo = (ShadePowerSupplyInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ShadePowerSupplyInfo, shadePowerSupplyInfoId);

            if (shadePowerSupplyInfo == null)
            {
                shadePowerSupplyInfo = new ShadePowerSupplyInfo();
                //Load the Members from database.
                shadePowerSupplyInfo.InitializeFromDatabase(reader);
                if (!shadePowerSupplyInfo.HasValidId)
                {
                    shadePowerSupplyInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(shadePowerSupplyInfo);
                }
            }

            return shadePowerSupplyInfo;
        }

        public static uint GetShadePowerSupplyInfoIdFromReader(PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("ShadePowerSupplyInfoId");
        }

        #endregion Public Static Methods

        protected override void InitializeFromDatabase(PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("ShadePowerSupplyInfoId");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoId"));
            // The first power type comes from the row the reader already sits on, so the reader
            // must be on a row before this is called.
            powerTypes = new List<PowerType> { (PowerType)reader.GetNotNullUInt32("POWERTYPEID") };
            // Each following row adds one more power type, duplicates included, until Read returns
            // false. For example, rows with power type ids 2, 2 and 5 give three entries. The id
            // and model of later rows are not checked, and the reader is left past its last row.
            while (reader.Read())
            {
                powerTypes.Add((PowerType)reader.GetNotNullUInt32("POWERTYPEID"));
            }
        }
    }
}
