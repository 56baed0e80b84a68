/*
 * Maps a keypad kit appearance to the target appearances it converts to, and builds a button
 * mapping for each target. The kit is chosen by its position among the names of
 * ModelAppearanceType.OblaniaKeypadKits. On a cache miss, Fetch stores the kit name and id before
 * DBFetch runs, because DBFetch passes the stored name to ButtonMappingInfo.CreateNew. DBFetch
 * reads every row of its query through InitializeFromDatabase, then walks the distinct targets to
 * fill buttonMappingInfoList.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Derived InfoObject for Oblania Path Keypad Appearance types
    /// </summary>
    public class OblaniaAppearanceTypeInfo : AppearanceTypeInfo
    {
        #region Constructor
        /// <summary>
        /// Construct a Keypad Appearance Type object
        /// </summary>
        private OblaniaAppearanceTypeInfo()
            : base(ModelInfoObjectType.OblaniaAppearanceTypeInfo)
        {

        }
        #endregion
        /// <summary>
        /// Fetch a Oblania Path Keypad Appearance Type Object by its unique id.
        /// </summary>
        /// <param name="id">The unique id of the object to fetch</param>
        /// <returns>A Oblania Path Keypad Appearance Type object</returns>
        public static OblaniaAppearanceTypeInfo Fetch(uint id)
        {
            //Oblania Keypad Kit list
            var oblaniaKeypadKitTypeList = Enum.GetNames(typeof(ModelAppearanceType.OblaniaKeypadKits));
            // fetch by Id
            var modelAppearanceTypeInfoId = oblaniaKeypadKitTypeList[(int)id];
            // The cache is keyed by the numeric id, not the kit name. The name came from
            // Enum.GetNames, which orders names by underlying value, so id 0 selects the
            // lowest-valued kit. An id at or past the name count has already thrown.
            OblaniaAppearanceTypeInfo appearanceTypeInfo = (OblaniaAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.OblaniaAppearanceTypeInfo, id);
            if (appearanceTypeInfo == null)
            {
                appearanceTypeInfo = new OblaniaAppearanceTypeInfo();
                appearanceTypeInfo.modelAppearanceTypeInfoId = modelAppearanceTypeInfoId;
                appearanceTypeInfo.Id = id;
                // Id and the kit name must be set before DBFetch, since the mapping loop reads
                // ModelAppearanceTypeInfoId. There is no valid-id check, so an empty result is
                // cached too.
                appearanceTypeInfo.DBFetch(modelAppearanceTypeInfoId);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(appearanceTypeInfo);
            }

            return appearanceTypeInfo;
        }
        /// <summary>
        /// Fetch a Oblania Path Keypad Appearance Type Info object from the database by its unique id.
        /// </summary>
        /// <param name="modelAppearanceValue">The Modelappearance Value of the object to fetch, a Many to One Scenario</param>
        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPFORKYPD", true))
            {
                provider.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);

                var reader = provider.ExecuteReader();
                // The whole reader is passed on, not just one row, because one source appearance
                // maps to many target rows.
                InitializeFromDatabase(reader);
            }

            foreach (var targetAppearanceType in targetAppearanceTypes)
            {
                var buttonMappingInfo = new ButtonMappingInfo();
                // Each target is trimmed and used both as the mapping lookup value and as the list
                // key, with the kit name as the source.
                buttonMappingInfo = ButtonMappingInfo.CreateNew(targetAppearanceType.Trim(), ModelAppearanceTypeInfoId);

                buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targetAppearanceType.Trim(), buttonMappingInfo));
            }
        }

        private List<string> targetAppearanceTypes;
        private string modelAppearanceTypeInfoId;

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
            // Distinct compares the untrimmed strings and keeps first-seen order.
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }
        #endregion
    }
}
