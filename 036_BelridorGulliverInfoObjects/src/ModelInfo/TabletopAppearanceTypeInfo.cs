/*
 * Loads the button mappings for one tabletop keypad appearance and caches the result. Fetch turns
 * a numeric id into an appearance name and checks the shared model-info cache. On a miss, DBFetch
 * runs a stored procedure with that name. InitializeFromDatabase collects the distinct target
 * appearance names. DBFetch then builds one ButtonMappingInfo per target and files it under the
 * trimmed target name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class TabletopAppearanceTypeInfo : AppearanceTypeInfo
    {
        /// <summary>
        /// Null until InitializeFromDatabase runs. After that it holds the untrimmed target values
        /// with exact-string duplicates removed.
        /// </summary>
        private List<string> targetAppearanceTypes;
        /// <summary>
        /// The enum member name picked by Fetch. It is the stored-procedure argument and the source
        /// side of every ButtonMappingInfo.CreateNew call.
        /// </summary>
        private string modelAppearanceTypeInfoId;

        private TabletopAppearanceTypeInfo() : base(ModelInfoObjectType.TabletopAppearanceTypeInfo)
        {
        }

        /// <summary>
        /// The Id of the appearance type
        /// </summary>
        public string ModelAppearanceTypeInfoId
        {
            get 
            {
                return modelAppearanceTypeInfoId;
            }
        }

        /// <summary>
        /// The id is a position in the value-ordered array from Enum.GetNames, not the enum value
        /// itself. For example, id 0 gives the lowest-valued member's name. An id past the end
        /// throws IndexOutOfRangeException, even when the object is already cached, because the
        /// lookup happens first.
        /// </summary>
        public static TabletopAppearanceTypeInfo Fetch(uint id)
        {
            string modelAppearanceValue = Enum.GetNames(typeof(ModelAppearanceType.seeTouchTabletopKeypadKits))[(int)id];
            TabletopAppearanceTypeInfo tabletopappearanceTypeInfoObject = (TabletopAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TabletopAppearanceTypeInfo, id);

            if (tabletopappearanceTypeInfoObject == null)
            {
                tabletopappearanceTypeInfoObject = new TabletopAppearanceTypeInfo();
                tabletopappearanceTypeInfoObject.modelAppearanceTypeInfoId = modelAppearanceValue;
                tabletopappearanceTypeInfoObject.Id = id;

                // Loading happens before the cache Add, so other callers never see a half-filled
                // object.
                tabletopappearanceTypeInfoObject.DBFetch(modelAppearanceValue);

                ModelInfoController.GetController().ModelInfoObjectCache.Add(tabletopappearanceTypeInfoObject as ModelInfoObjectBase);
            }

            return tabletopappearanceTypeInfoObject;
        }

        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider(
                "FETCHTRGTCMPNENTNMBRMAPTBlTOP", true))
            {
                provider.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);
                IBelridorDataReader creader = provider.ExecuteReader();
                InitializeFromDatabase(creader);
            }
            // This relies on InitializeFromDatabase having just filled targetAppearanceTypes
            // inside the using block. Without that call the field is null and the loop throws.
            foreach (string targetAppearanceTypeName in targetAppearanceTypes)
            {
                ButtonMappingInfo buttonMappingInfo = new ButtonMappingInfo();
                buttonMappingInfo = ButtonMappingInfo.CreateNew(targetAppearanceTypeName.Trim(), this.ModelAppearanceTypeInfoId);
                buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(targetAppearanceTypeName.Trim(), buttonMappingInfo));
            }

        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            targetAppearanceTypes = new List<string>();
            while (reader.Read())
            {
                targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
            }
            // Duplicates are removed on the raw strings. Trimming only happens later, when the
            // mappings are built.
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }
    }
}
