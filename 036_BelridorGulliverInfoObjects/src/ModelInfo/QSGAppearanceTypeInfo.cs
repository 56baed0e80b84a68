/*
 * Builds the GrafikEye button mapping table for one source appearance type. Fetch turns the id
 * into a GrafikEyeType name. When the entry is not cached, DBFetch queries every target appearance
 * mapped from that name and removes repeated values. It then creates one ButtonMappingInfo per
 * target, keyed by the trimmed target name. GetButtonMappingInfo later looks a mapping up by the
 * target model's appearance.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class QSGAppearanceTypeInfo : AppearanceTypeInfo
    {
        private List<string> targetAppearanceTypes;
        private string modelAppearanceTypeInfoId;

        private QSGAppearanceTypeInfo()
            : base(ModelInfoObjectType.QSGAppearanceTypeInfo)
        {
        }

        public string ModelAppearanceTypeInfoId
        {
            get { return modelAppearanceTypeInfoId; }
        }

        public static QSGAppearanceTypeInfo Fetch(uint id)
        {
            // Enum.GetNames returns names ordered by underlying value, so id is a position in that
            // order; an id past the last name throws IndexOutOfRangeException before the cache is
            // consulted.
            string modelAppearanceId = System.Enum.GetNames(typeof(ModelAppearanceType.GrafikEyeType))[(int)id];
            QSGAppearanceTypeInfo info = (QSGAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.QSGAppearanceTypeInfo, id);
            if (info == null)
            {
                info = new QSGAppearanceTypeInfo();
                info.modelAppearanceTypeInfoId = modelAppearanceId;
                info.Id = id;
                info.DBFetch(modelAppearanceId);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
            }
            return info;
        }

        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPQSG"))
            {
                dbProvider.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // InitializeFromDatabase reads every row itself, so no Read call comes first here.
                InitializeFromDatabase(reader);
            }

            // Relies on targetAppearanceTypes having been filled by InitializeFromDatabase above.
            foreach (string trgtMdlApprncVal in targetAppearanceTypes)
            {
                ButtonMappingInfo info = new ButtonMappingInfo();
                info = ButtonMappingInfo.CreateNewForGrafikEye(trgtMdlApprncVal.Trim(), this.ModelAppearanceTypeInfoId);
                buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(trgtMdlApprncVal.Trim(), info));
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            targetAppearanceTypes = new List<string>();
            while (reader.Read())
            {
                targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
            }

            //Remove duplicates
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }

        public override ButtonMappingInfo GetButtonMappingInfo(ModelInfo targetModelInfo)
        {
            ButtonMappingInfo mappingInfo = new ButtonMappingInfo();
            // SingleOrDefault gives a pair with a null Value when no key matches the string form
            // of the target's ModelAppearance, and throws if more than one entry has that key.
            return buttonMappingInfoList.SingleOrDefault(p => p.Key == targetModelInfo.ModelAppearance.ToString()).Value;
        }
    }
}
