/*
 * Builds the appearance mapping for one EuroSeeTouch wall button kit. Fetch turns the numeric id
 * into the kit's enum member name. DBFetch runs the mapping query with that name and lets
 * InitializeFromDatabase collect the distinct target appearance values. It then adds one
 * ButtonMappingInfo per target to the inherited mapping list, keyed by the trimmed target name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class EuroSeetouchAppearanceTypeInfo : AppearanceTypeInfo
    {
        private List<string> targetAppearanceTypes;

        private string modelAppearanceTypeInfoId;

        private EuroSeetouchAppearanceTypeInfo() : base(ModelInfoObjectType.EuroSeetouchAppearanceTypeInfo)
        {
        }

        public string ModelAppearanceTypeInfoId
        {
            get { return this.modelAppearanceTypeInfoId; }
        }

        public static EuroSeetouchAppearanceTypeInfo Fetch(uint id)
        {
            // Enum.GetNames lists names in order of their underlying values, so id is a position
            // in that order. An id at or past the number of kit names throws
            // IndexOutOfRangeException before the cache is checked.
            string key = Enum.GetNames(typeof(ModelAppearanceType.EuroSeeTouchWallButtonKits))[id];

            EuroSeetouchAppearanceTypeInfo esati = (EuroSeetouchAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.EuroSeetouchAppearanceTypeInfo, id);
            if (esati == null)
            {
                esati = new EuroSeetouchAppearanceTypeInfo();
                esati.modelAppearanceTypeInfoId = key;
                esati.Id = id;
                esati.DBFetch(key);

                // Unlike the other Fetch methods there is no validity check here, so an id whose
                // name has no mapping rows is still cached, with an empty list.
                ModelInfoController.GetController().ModelInfoObjectCache.Add(esati);
            }
            return esati;
        }

        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("FTCHTRGTCOMPNMBRMAPEUROSEETCH", true))
            {
                provider.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);
                IBelridorDataReader reader = provider.ExecuteReader();
                // The reader is passed on before any Read call, and InitializeFromDatabase itself
                // loops over every row.
                this.InitializeFromDatabase(reader);
            }

            foreach (var targetAppearanceType in this.targetAppearanceTypes)
            {
                ButtonMappingInfo buttonMappingInfo = new ButtonMappingInfo();
                buttonMappingInfo = ButtonMappingInfo.CreateNew(targetAppearanceType.Trim(), this.ModelAppearanceTypeInfoId);
                this.buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targetAppearanceType.Trim(), buttonMappingInfo));
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            targetAppearanceTypes = new List<string>();

            while (reader.Read())
            {
                targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
            }
            // Distinct compares the untrimmed strings, so values that differ only in surrounding
            // spaces each produce an entry under the same trimmed key.
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }
    }
}
