/*
 * Builds and caches a keypad appearance object that maps one source appearance to its target
 * appearances. Fetch turns the numeric id into the QSKeySwitches enum name at that index and
 * checks the shared model-info cache. On a miss it creates the object, loads it with DBFetch and
 * caches it. DBFetch collects the distinct target values through InitializeFromDatabase and then
 * rebuilds buttonMappingInfoList with one ButtonMappingInfo per target.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class QSKeySwitchAppearanceTypeInfo : AppearanceTypeInfo
    {
        /// <summary>
        /// Enum name for this object's id, set by Fetch before DBFetch runs; every mapping uses it
        /// as the source passed to ButtonMappingInfo.CreateNew.
        /// </summary>
        string modelAppearanceTypeInfoId;

        /// <summary>
        /// Target appearance values read from the database; InitializeFromDatabase reduces them to
        /// distinct entries before DBFetch builds the mappings.
        /// </summary>
        List<string> targetAppearanceTypes;

        private QSKeySwitchAppearanceTypeInfo()
            : base(ModelInfoObjectType.QSKeySwitchAppearanceTypeInfo)
        {
            targetAppearanceTypes = new List<string>();
        }


        public string ModelAppearanceTypeInfoId
        {
            get
            {
                return modelAppearanceTypeInfoId;
            }
        }

        /// <summary>
        /// The id is an index into the names Enum.GetNames returns, ordered by underlying value: id
        /// 0 gives the first name, id 2 the third. An id past the last name throws before the cache
        /// is consulted.
        /// </summary>
        public static QSKeySwitchAppearanceTypeInfo Fetch(uint id)
        {
            // converting the id number to an enum name
            string modelAppearanceValue = System.Enum.GetNames(typeof(ModelAppearanceType.QSKeySwitches))[(int)id];
            QSKeySwitchAppearanceTypeInfo x = (QSKeySwitchAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.QSKeySwitchAppearanceTypeInfo, id);
            if (x == null)
            {
                x = new QSKeySwitchAppearanceTypeInfo();
                x.modelAppearanceTypeInfoId = modelAppearanceValue;
                // Id comes from the caller because the reader rows carry only target values.
                x.Id = id;
                x.DBFetch(modelAppearanceValue);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(x);

            }
              return x;
        }
        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider spProvider = DataAccessManager.NewModelInfoProvider("FetchTrgetCompnentNmbrMap", true))
            {
         
                spProvider.Add("@SorceModelAppearanceValue", modelAppearanceValue);
                IBelridorDataReader reader = spProvider.ExecuteReader();
                InitializeFromDatabase(reader);

            }
            // Clearing first makes a repeated load replace the mappings rather than add to them;
            // each key is the trimmed target value.
            buttonMappingInfoList.Clear();
            foreach (string targetMappingvalues in targetAppearanceTypes)
            {
                ButtonMappingInfo buttonInfo = new ButtonMappingInfo();
                buttonInfo = ButtonMappingInfo.CreateNew(targetMappingvalues.Trim(), ModelAppearanceTypeInfoId); ;
                buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targetMappingvalues.Trim(), buttonInfo));
                }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {

            while (reader.Read())
            {
                targetAppearanceTypes.Add(reader.GetString("TargetModelAppearanceValue"));
            }
            // Removes exact duplicates only; the comparison uses the untrimmed strings.
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }

    }
}
