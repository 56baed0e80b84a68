/*
 * Builds, for one keypad appearance in the Palladiom international kit enumeration, the button
 * mappings to each target appearance listed for it in the database. Fetch picks the enum name by
 * the id's position. DBFetch normalises that name, runs the international target query, and
 * creates one mapping per distinct target through CreateNewForPalladiomInternatioal.
 * GetButtonMappingInfo normalises a target model's appearance the same way before looking it up.
 * Instances are cached under their numeric id with the PalladiomInternationalTypeInfo object type.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Newtonsoft.Json;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class PalladiomInternationalAppearanceTypeInfo : AppearanceTypeInfo
    {

        /// <summary>
        /// Distinct target appearance names read by InitializeFromDatabase; DBFetch depends on this
        /// list being filled before its loop runs.
        /// </summary>
        private List<string> targetAppearanceTypes;
        /// <summary>
        /// The enum name for this instance's id, stored before normalisation.
        /// </summary>
        private string modelAppearanceTypeInfoId;
        public string ModelAppearanceTypeInfoId { get { return this.modelAppearanceTypeInfoId; } }

        private PalladiomInternationalAppearanceTypeInfo()
            : base(ModelInfoObjectType.PalladiomInternationalTypeInfo)
        {

        }
        /// <summary>
        /// An id beyond the number of declared names throws before the cache is consulted. An
        /// instance is cached even when the query yields no targets, so later fetches return it
        /// with an empty mapping list.
        /// </summary>
        public static PalladiomInternationalAppearanceTypeInfo Fetch(uint id)
        {
            String modelAppearanceValue = Enum.GetNames(typeof(ModelAppearanceType.PalladiomInternationalKits))[id];

            PalladiomInternationalAppearanceTypeInfo retInfo = (PalladiomInternationalAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PalladiomInternationalTypeInfo, id);
            if (retInfo == null)
            {
                retInfo = new PalladiomInternationalAppearanceTypeInfo();
                retInfo.modelAppearanceTypeInfoId = modelAppearanceValue;
                // Assigned here because InitializeFromDatabase reads only target names, never an
                // id.
                retInfo.Id = id;
                retInfo.DBFetch(modelAppearanceValue);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(retInfo);
            }
            return retInfo;
        }

        /// <summary>
        /// Steps must run in this order: normalise the source name, read the targets, then build
        /// the mappings. The same normalised source name is passed to every mapping.
        /// </summary>
        protected void DBFetch(string modelAppearanceValue)
        {
            String sourceModelAppearance = CalculateAppearanceType(modelAppearanceValue);

            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPFORPLDMINTL"))
            {
                dbProvider.Add("@SOURCEMODELAPPEARANCEVALUE", sourceModelAppearance);
                var reader = dbProvider.ExecuteReader();
                InitializeFromDatabase(reader);
            }

            foreach (String targetAppearanceType in this.targetAppearanceTypes)
            {
                ButtonMappingInfo buttonMappingInfo = new ButtonMappingInfo();
                // Target names are trimmed here and for the key, so lookups compare against
                // trimmed values.
                buttonMappingInfo = ButtonMappingInfo.CreateNewForPalladiomInternatioal(targetAppearanceType.Trim(), sourceModelAppearance);
                buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targetAppearanceType.Trim(), buttonMappingInfo));
            }
        }

        /// <summary>
        /// Names that parse as a PalladiomInternationalKits value are swapped for the enum name the
        /// extension method returns; anything else passes through as is.
        /// </summary>
        private static string CalculateAppearanceType(string modelAppearanceEnumerationValue)
        {
            ModelAppearanceType.PalladiomInternationalKits pKit;
            string sourceModelAppearance = modelAppearanceEnumerationValue;
            if (Enum.TryParse(modelAppearanceEnumerationValue, out pKit))
            {
                sourceModelAppearance = Enum.GetName(typeof(ModelAppearanceType.PalladiomInternationalKits), PalladiomInternationalExtensionMethods.GetPalladiomCustomKeypadAppearanceTypeForStandardEngravingPalladiomKeypad(pKit));
            }
            return sourceModelAppearance;
        }

        /// <summary>
        /// Returns the single mapping keyed by the target's normalised appearance. It returns null
        /// when absent, and SingleOrDefault throws if two entries share that key.
        /// </summary>
        public override ButtonMappingInfo GetButtonMappingInfo(ModelInfo targetModelInfo)
        {
            var targetModelAppearance = CalculateAppearanceType(targetModelInfo.ModelAppearanceEnumerationValue);
            ButtonMappingInfo result = new ButtonMappingInfo();
            return this.buttonMappingInfoList.SingleOrDefault(p => p.Key == targetModelAppearance).Value;
        }

        #region Initialization
        /// <summary>
        /// Reads all rows, keeping only exact-distinct names; an empty result leaves the list empty
        /// and no mappings are built.
        /// </summary>
        protected override void InitializeFromDatabase(PCDesignerDataAccessServices.IBelridorDataReader reader)
        {
            targetAppearanceTypes = new List<string>();

            while (reader.Read())
            {

                targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
            }
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }
        #endregion
    }
}
