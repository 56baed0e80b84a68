/*
 * Maps a keypad appearance to the touchscreen keypad appearances it can convert to, and holds one
 * button mapping per target. The appearance is chosen by its position among the names of
 * ModelAppearanceType.seeTouchWallButtonKits. On a cache miss, Fetch stores the kit name with the
 * id and runs DBFetch. DBFetch reads all target rows and builds each mapping with
 * ButtonMappingInfo.CreateNewForKeypadToDKP. GetButtonMappingInfo then picks the mapping whose key
 * equals a given touchscreen keypad's appearance name. Objects are cached even when no targets
 * were found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Derived InfoObject for TouchScreen Keypad Appearance types
    /// </summary>
    public class KeypadToTouchScreenKeypadAppearanceTypeInfo : ModelInfoObjectBase
    {
        #region Constructor
        /// <summary>
        /// Construct a TouchScreen Keypad Appearance Type object
        /// </summary>
        private KeypadToTouchScreenKeypadAppearanceTypeInfo()
            : base(ModelInfoObjectType.KeypadToTouchScreenKeypadAppearanceTypeInfo)
        {

        }
        #endregion
        /// <summary>
        /// Fetch a TouchScreen Keypad Appearance Type Object by its unique id.
        /// </summary>
        /// <param name="id">The unique id of the object to fetch</param>
        /// <returns>A TouchScreen Keypad Appearance Type object</returns>
        public static KeypadToTouchScreenKeypadAppearanceTypeInfo Fetch(uint id)
        {
            //TouchScreen Keypad Kit list
            var dkpKeypadKitTypeList = Enum.GetNames(typeof(ModelAppearanceType.seeTouchWallButtonKits));
            // fetch by Id
            var modelAppearanceTypeInfoId = dkpKeypadKitTypeList[(int)id];
            // The cache is keyed by the numeric id. The kit name came from Enum.GetNames, ordered
            // by underlying value, so id 1 is the second-lowest kit. An id at or past the name
            // count has already thrown.
            KeypadToTouchScreenKeypadAppearanceTypeInfo appearanceTypeInfo = (KeypadToTouchScreenKeypadAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.KeypadToTouchScreenKeypadAppearanceTypeInfo, id);
            if (appearanceTypeInfo == null)
            {
                appearanceTypeInfo = new KeypadToTouchScreenKeypadAppearanceTypeInfo();
                appearanceTypeInfo.modelAppearanceTypeInfoId = modelAppearanceTypeInfoId;
                appearanceTypeInfo.Id = id;
                // The kit name must be stored before DBFetch, because the mapping loop passes
                // ModelAppearanceTypeInfoId as the source appearance.
                appearanceTypeInfo.DBFetch(modelAppearanceTypeInfoId);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(appearanceTypeInfo);
            }

            return appearanceTypeInfo;
        }
        /// <summary>
        /// Fetch a TouchScreen Keypad Appearance Type Info object from the database by its unique id.
        /// </summary>
        /// <param name="modelAppearanceValue">The Modelappearance Value of the object to fetch, a Many to One Scenario</param>
        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TargetAppearanceValueDKP", true))
            {
                provider.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);

                var reader = provider.ExecuteReader();
                // All rows are consumed, since one source appearance can map to several targets.
                InitializeFromDatabase(reader);
            }

            foreach (var targetAppearanceType in targetAppearanceTypes)
            {
                var buttonMappingInfo = new ButtonMappingInfo();
                // Each target is trimmed and used both to build the mapping and as its key in the
                // list.
                buttonMappingInfo = ButtonMappingInfo.CreateNewForKeypadToDKP(targetAppearanceType.Trim(), ModelAppearanceTypeInfoId);

                buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targetAppearanceType.Trim(), buttonMappingInfo));
            }
        }

        private List<string> targetAppearanceTypes;
        private string modelAppearanceTypeInfoId;
        /// <summary>
        /// Filled once by DBFetch and only read afterwards; the keys are trimmed target appearance
        /// names.
        /// </summary>
        protected List<KeyValuePair<string, ButtonMappingInfo>> buttonMappingInfoList = new List<KeyValuePair<string, ButtonMappingInfo>>();

        public string ModelAppearanceTypeInfoId { get { return modelAppearanceTypeInfoId; } }

        #region Protected Methods
        /// <summary>
        /// Initialize the object from the data reader.
        /// </summary>
        /// <param name="reader">The reader containing data to initialize the object with</param> 
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            targetAppearanceTypes = new List<string>();
            while (reader.Read())
            {
                targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
            }
            // Distinct removes exact repeats before trimming and keeps first-seen order.
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }
        /// <summary>
        /// Get the target button mapping info for the keypad
        /// </summary>
        /// <param name="keypadInfo">The touchscreen keypad info</param>
        /// <returns>The matching button mapping info</returns>
        public virtual ButtonMappingInfo GetButtonMappingInfo(TouchscreenKeypadInfo keypadInfo)
        {
            //get the target model appearance of the keypad
            string targetModelAppearance = keypadInfo.ModelAppearance.ToString();
            ButtonMappingInfo mappingInfo = new ButtonMappingInfo();

            // Matching is exact against the appearance's enum name. With no matching key,
            // SingleOrDefault returns the default pair, whose Value is null; more than one match
            // throws.
            return buttonMappingInfoList.SingleOrDefault(p => p.Key == targetModelAppearance).Value;

        }
        #endregion
    }
}
