/*
 * Builds, for one Darter keypad appearance, the distinct target appearance values it maps to and a
 * ButtonMappingInfo for each. Fetch turns the numeric id into the appearance name, checks the
 * cache, and on a miss runs DBFetch with that name. InitializeFromDatabase collects the target
 * values, and DBFetch then adds one mapping per value to the inherited buttonMappingInfoList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class DarterKeypadAppearanceTypeInfo : AppearanceTypeInfo
    {
        public string ModelAppearanceTypeInfoId { get; private set; }

        private DarterKeypadAppearanceTypeInfo() : base(ModelInfoObjectType.DarterAppearanceTypeInfo)
        { }

        #region Public Static Methods

        public static DarterKeypadAppearanceTypeInfo Fetch(uint id)
        {
            // The id is a position in Enum.GetNames of ModelAppearanceType.DarterDevices, which
            // lists the names in order of their underlying values. This runs before the cache
            // lookup, so an id past the last name throws IndexOutOfRangeException even on a cache
            // hit.
            string modelAppearanceTypeInfoId = Enum.GetNames(typeof(ModelAppearanceType.DarterDevices))[id];

            DarterKeypadAppearanceTypeInfo darterAppearanceTypeInfo = (DarterKeypadAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.DarterAppearanceTypeInfo, id);

            if (darterAppearanceTypeInfo == null)
            {
                darterAppearanceTypeInfo = new DarterKeypadAppearanceTypeInfo();
                darterAppearanceTypeInfo.ModelAppearanceTypeInfoId = modelAppearanceTypeInfoId;
                darterAppearanceTypeInfo.Id = id;

                darterAppearanceTypeInfo.DBFetch(modelAppearanceTypeInfoId);
                // Cached even when the query returns no rows, in which case the mapping list is
                // empty.
                ModelInfoController.GetController().ModelInfoObjectCache.Add(darterAppearanceTypeInfo);
            }

            return darterAppearanceTypeInfo;
        }

        #endregion

        #region Private and Protected

        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider db = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPFORKYPD"))
            {
                db.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);

                IBelridorDataReader reader = db.ExecuteReader();
                this.InitializeFromDatabase(reader);
            }

            foreach (string value in this.targetAppearanceTypes)
            {
                // Each value is trimmed for both the pair key and the mapping.
                ButtonMappingInfo buttonMappingInfo = ButtonMappingInfo.CreateNew(value.Trim(), this.ModelAppearanceTypeInfoId);
                this.buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(value.Trim(), buttonMappingInfo));
            }
        }
        #endregion

        #region Protected
        /// <summary>
        /// Consumes every row itself, so DBFetch hands over the reader without calling Read first.
        /// Distinct then drops repeated target values and keeps them in first-seen order.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.targetAppearanceTypes = new List<string>();

            while (reader.Read())
            {
                this.targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
            }

            this.targetAppearanceTypes = this.targetAppearanceTypes.Distinct().ToList();
        }
        #endregion

        private List<string> targetAppearanceTypes;
    }
}
