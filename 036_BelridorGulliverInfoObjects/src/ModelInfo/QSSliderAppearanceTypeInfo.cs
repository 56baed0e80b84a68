/*
 * Builds and caches a slider appearance object whose button mappings lead from one QSSlider
 * appearance to each of its target appearances. Fetch maps the numeric id to the QSSlider enum
 * name at that index and returns the cached object when one exists. Otherwise it creates the
 * object, sets its name and Id, loads it with DBFetch and caches it. DBFetch gathers distinct
 * target values through InitializeFromDatabase and then rebuilds buttonMappingInfoList from them.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class QSSliderAppearanceTypeInfo : AppearanceTypeInfo
    {
        /// <summary>
        /// QSSlider enum name for this object's Id; DBFetch passes it as the source of every
        /// mapping it creates.
        /// </summary>
        string modelAppearanceTypeInfoId;

        List<string> targetAppearanceTypes;

        private QSSliderAppearanceTypeInfo()
            : base(ModelInfoObjectType.QSSliderAppearanceTypeInfo)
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

        public static QSSliderAppearanceTypeInfo Fetch(uint id)
        {
            // converting the id number to an enum name
            string modelApperaranceValue = System.Enum.GetNames(typeof(ModelAppearanceType.QSSlider))[(int)id];
            QSSliderAppearanceTypeInfo x = (QSSliderAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.QSSliderAppearanceTypeInfo, id);
            if (x == null)
            {
                x = new QSSliderAppearanceTypeInfo();

                x.modelAppearanceTypeInfoId = modelApperaranceValue;

                // Id is assigned from the argument, because the target rows do not carry it.
                x.Id = id;
                x.DBFetch(modelApperaranceValue);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(x);

            }
            return x;
        }
        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider spProvider = DataAccessManager.NewModelInfoProvider("FETCHTRGTCMPNENTNMBRMAPQSSLIDER", true))
            {

                spProvider.Add("@SourceModelAppearanceValue", modelAppearanceValue);
                IBelridorDataReader reader = spProvider.ExecuteReader();
                InitializeFromDatabase(reader);

            }

            // Existing mappings are cleared, so a reload replaces them. Each target is trimmed and
            // used both as the key and as the target passed to CreateNew.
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
            // Keeps one entry per exact target string, compared before trimming.
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }

    }
}
