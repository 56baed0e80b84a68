/*
 * Builds, for one keypad appearance in the Palladiom kit enumeration, the button mappings to every
 * target appearance the database lists for it. Fetch turns the numeric id into an enum name by
 * position. DBFetch then normalises that name through CalculateAppearanceType, queries the target
 * appearance values, and creates one ButtonMappingInfo per distinct target. GetButtonMappingInfo
 * later normalises the target model's appearance the same way and looks up the matching entry in
 * the inherited buttonMappingInfoList. The instance is cached under the numeric id.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Newtonsoft.Json;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class PalladiomAppearanceTypeInfo : AppearanceTypeInfo
    {

        /// <summary>
        /// Distinct target appearance names from the last query; InitializeFromDatabase must fill
        /// this before DBFetch loops over it.
        /// </summary>
        private List<string> targetAppearanceTypes;
        /// <summary>
        /// The enum name chosen by the id, kept as given, before any normalisation.
        /// </summary>
        private string modelAppearanceTypeInfoId;
        public string ModelAppearanceTypeInfoId { get { return this.modelAppearanceTypeInfoId; } }

        private PalladiomAppearanceTypeInfo():base(ModelInfoObjectType.PalladiomAppearanceTypeInfo)
        {

        }

        /// <summary>
        /// Looks up the mapping whose key equals the normalised target appearance. It returns null
        /// when there is none, because the default pair's Value is null, and SingleOrDefault throws
        /// if more than one entry matches.
        /// </summary>
        public override ButtonMappingInfo GetButtonMappingInfo(ModelInfo targetModelInfo)
        {
            var targetModelAppearance = CalculateAppearanceType(targetModelInfo.ModelAppearanceEnumerationValue);
            ButtonMappingInfo result = new ButtonMappingInfo();
            return this.buttonMappingInfoList.SingleOrDefault(p => p.Key == targetModelAppearance).Value;
        }

        /// <summary>
        /// A name that parses as a PalladiomKits value is replaced by the name of the appearance
        /// the extension method returns for it. Any other string is returned unchanged, so source
        /// and target names are compared in the same normalised form.
        /// </summary>
        private static string CalculateAppearanceType(string modelAppearanceEnumerationValue)
        {
            ModelAppearanceType.PalladiomKits pKit;
            string sourceModelAppearance = modelAppearanceEnumerationValue;
            if (Enum.TryParse(modelAppearanceEnumerationValue, out pKit))
            {
                sourceModelAppearance = Enum.GetName(typeof(ModelAppearanceType.PalladiomKits), PalladiomExtensionMethods.GetPalladiomCustomKeypadAppearanceTypeForStandardEngravingPalladiomKeypad(pKit));
            }
            return sourceModelAppearance;
        }

        /// <summary>
        /// The id indexes the enum's declared names, so an id past the last name throws before the
        /// cache is checked. Unlike the other Fetch methods, there is no validity check: the
        /// instance is cached even when the query returns no rows.
        /// </summary>
        public static PalladiomAppearanceTypeInfo Fetch(uint id)
        {
            String modelAppearanceValue = Enum.GetNames(typeof(ModelAppearanceType.PalladiomKits))[id];

            PalladiomAppearanceTypeInfo retInfo = (PalladiomAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PalladiomAppearanceTypeInfo, id);
            if (retInfo == null)
            {
                retInfo = new PalladiomAppearanceTypeInfo();
                retInfo.modelAppearanceTypeInfoId = modelAppearanceValue;
                // Id is set here because InitializeFromDatabase for this type reads only target
                // appearance values, not an id.
                retInfo.Id = id;
                retInfo.DBFetch(modelAppearanceValue);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(retInfo);
            }
            return retInfo;
        }
        #region Database fetch

        protected void DBFetch(string modelAppearanceValue)
        {
            String sourceModelAppearance = CalculateAppearanceType(modelAppearanceValue);

            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPFORPLDM"))
            {
                dbProvider.Add("@SOURCEMODELAPPEARANCEVALUE", sourceModelAppearance);
                var reader = dbProvider.ExecuteReader();
                InitializeFromDatabase(reader);
            }

            // Each target is trimmed both when building its mapping and when used as the key,
            // matching the trimmed names compared in GetButtonMappingInfo.
            foreach (String targetAppearanceType in this.targetAppearanceTypes)
            {
                ButtonMappingInfo buttonMappingInfo = new ButtonMappingInfo();
                buttonMappingInfo = ButtonMappingInfo.CreateNewForPalladiom(targetAppearanceType.Trim(), sourceModelAppearance);
                buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targetAppearanceType.Trim(), buttonMappingInfo));
            }
        }
        #endregion

        
        
        #region Initialization
        /// <summary>
        /// Consumes every row, not just the first. Distinct removes duplicate trimmed names, and zero
        /// rows leave an empty list, which gives no mappings.
        /// </summary>
        protected override void InitializeFromDatabase(PCDesignerDataAccessServices.IBelridorDataReader reader)
        {
            targetAppearanceTypes = new List<string>();

            while (reader.Read())
            {

                targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
            }
            targetAppearanceTypes = targetAppearanceTypes.Select(t => t.Trim()).Distinct().ToList();
        }
        #endregion
    }
}
