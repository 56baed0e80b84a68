/*
 * Maps one dynamic keypad button kit appearance to the button mappings for each appearance it can
 * target. Fetch turns the numeric id into a kit name by its position in the
 * DynamicKeypadButtonKits enum names, then caches the object under that id. DBFetch loads the
 * distinct target appearance values and builds one ButtonMappingInfo per target through
 * ButtonMappingInfo.CreateNewForDKP. GetButtonMappingInfo then picks the entry whose key equals a
 * keypad's current appearance name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class TouchScreenKeypadAppearanceTypeInfo : ModelInfoObjectBase
    {
        #region member variables
        private List<string> targetAppearanceTypes;
        private string modelAppearanceTypeInfoId;
        #endregion
        #region protected variable
        /// <summary>
        /// Keys are the trimmed target appearance names; the list is filled once, in DBFetch.
        /// </summary>
        protected List<KeyValuePair<string,ButtonMappingInfo>> buttonMappingInfoList = new List<KeyValuePair<string,ButtonMappingInfo>>();
        #endregion

        #region constructor
        private TouchScreenKeypadAppearanceTypeInfo()
            : base(ModelInfoObjectType.TouchScreenKeypadAppearanceTypeInfo)
        {
        }
        #endregion

        #region Properties
        public string ModelAppearanceTypeInfoId
        {
            get
            {
                return modelAppearanceTypeInfoId;
            }
        }
        #endregion

        #region "Methods"
        public static TouchScreenKeypadAppearanceTypeInfo Fetch(uint id)
        {
            // The id is a position in the enum name array, which is ordered by underlying value.
            // An id past the last name throws IndexOutOfRangeException before the cache is
            // checked.
            string modelAppearanceValue = Enum.GetNames(typeof(ModelAppearanceType.DynamicKeypadButtonKits))[(int) id];
            TouchScreenKeypadAppearanceTypeInfo keypadAppearanceTypeInfo =
                (TouchScreenKeypadAppearanceTypeInfo)
                ModelInfoController.GetController().ModelInfoObjectCache.Get(
                    ModelInfoObjectType.TouchScreenKeypadAppearanceTypeInfo, id);
            if (keypadAppearanceTypeInfo == null)
            {
                keypadAppearanceTypeInfo = new TouchScreenKeypadAppearanceTypeInfo();
                // Id and the kit name must be set before DBFetch, because DBFetch builds every
                // mapping from ModelAppearanceTypeInfoId.
                keypadAppearanceTypeInfo.modelAppearanceTypeInfoId = modelAppearanceValue;
                keypadAppearanceTypeInfo.Id = id;
                keypadAppearanceTypeInfo.DBFetch(modelAppearanceValue);
                // Cached even when the query returned no rows. Such an object has an empty mapping
                // list, so every lookup on it returns null.
                ModelInfoController.GetController().ModelInfoObjectCache.Add(keypadAppearanceTypeInfo);
            }
            return keypadAppearanceTypeInfo;
        }
        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("FTCHTRGTPOSTEMPTOUCHSCREENKP", true))
            {
                provider.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);
                IBelridorDataReader reader = provider.ExecuteReader();
                // InitializeFromDatabase drains all rows here, so targetAppearanceTypes is
                // complete before the loop below uses it.
                InitializeFromDatabase(reader);

            }
            // Each name is trimmed for both the mapping call and the key, so lookups must use
            // names without surrounding spaces.
            foreach (string  mappingInfo in targetAppearanceTypes)
            {
                ButtonMappingInfo buttonMappingInfo = new ButtonMappingInfo();
                buttonMappingInfo = ButtonMappingInfo.CreateNewForDKP(mappingInfo.Trim(), ModelAppearanceTypeInfoId);
                buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(mappingInfo.Trim(), buttonMappingInfo));
            }
        }
       
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            targetAppearanceTypes = new List<string>();
            while(reader.Read())
            {
                targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
            }
            // Repeated target values from the query collapse into one entry, so each distinct
            // value produces a single mapping.
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }

        /// <summary>
        /// Compares the keypad's ModelAppearance name with the stored keys. No match returns the
        /// default pair, whose Value is null. Two equal keys would make SingleOrDefault throw
        /// InvalidOperationException.
        /// </summary>
        public virtual ButtonMappingInfo GetButtonMappingInfo(TouchscreenKeypadInfo keypadInfo)
        {
           string targetModelAppearance = keypadInfo.ModelAppearance.ToString();
            ButtonMappingInfo buttonMappingInfo = new ButtonMappingInfo();
            return buttonMappingInfoList
                .SingleOrDefault(p => p.Key == targetModelAppearance).Value;
        }
        #endregion

    }
}
