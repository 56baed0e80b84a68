/*
 * Loads the target appearance values for one large-button architrave model and builds a button
 * mapping for each, caching the finished object in the model info object cache. Fetch turns the
 * numeric id into a model enum name, returns a cached instance if there is one, and otherwise
 * creates the object, sets its id fields, and loads it through DBFetch before caching it. DBFetch
 * runs the stored procedure and lets InitializeFromDatabase collect the distinct target values.
 * Only after that does it create a ButtonMappingInfo for each target and append it to
 * buttonMappingInfoList, so these two steps must stay in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class LargeButtonArchitraveAppearanceTypeInfo : AppearanceTypeInfo
    {
        List<string> targetAppearanceTypes;
        string modelAppearanceTypeInfoId;
        private LargeButtonArchitraveAppearanceTypeInfo() : base(ModelInfoObjectType.LargeButtonArchitraveAppearanceTypeInfo) { }
        public string ModelAppearanceTypeInfoId
        {
            get { return modelAppearanceTypeInfoId; }
        }
        public static LargeButtonArchitraveAppearanceTypeInfo Fetch(uint id)
        {
            // The id is used as a position in the enum's declared names, so id 0 gives the first
            // declared model name. An id at or past the number of names throws
            // IndexOutOfRangeException, and this happens even on a cache hit because the lookup
            // comes first.
            string modelAppearanceValue = Enum.GetNames(typeof(ModelAppearanceType.LargeButtonArchitraveModels))[(int)id];
            LargeButtonArchitraveAppearanceTypeInfo appearanceTypeInfo = (LargeButtonArchitraveAppearanceTypeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LargeButtonArchitraveAppearanceTypeInfo, id);
            if (appearanceTypeInfo == null)
            {
                appearanceTypeInfo = new LargeButtonArchitraveAppearanceTypeInfo();
                // This must be set before DBFetch, because DBFetch passes
                // ModelAppearanceTypeInfoId to ButtonMappingInfo.CreateNew for every target.
                appearanceTypeInfo.modelAppearanceTypeInfoId = modelAppearanceValue;
                appearanceTypeInfo.Id = id;
                appearanceTypeInfo.DBFetch(modelAppearanceValue);
                // The object is cached only after loading finishes, so an exception thrown from
                // the database call leaves nothing in the cache.
                ModelInfoController.GetController().ModelInfoObjectCache.Add(appearanceTypeInfo);
            }
            return appearanceTypeInfo;
        }
        protected void DBFetch(string modelAppearanceValue)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FTHTRGTCMPNENTNMBRMAPLRGARCKYPD", true))
            {
                dbProvider.Add("@SOURCEMODELAPPEARANCEVALUE", modelAppearanceValue);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                InitializeFromDatabase(reader);
            }
            // Values are trimmed here but not when they are read, so two rows that differ only in
            // surrounding spaces survive Distinct and produce two entries with the same trimmed
            // key.
            foreach (string appearanceType in targetAppearanceTypes)
            {
                ButtonMappingInfo buttonMappingInfo = new ButtonMappingInfo();
                buttonMappingInfo = ButtonMappingInfo.CreateNew(appearanceType.Trim(), ModelAppearanceTypeInfoId);
                buttonMappingInfoList.Add(new KeyValuePair<string, ButtonMappingInfo>(appearanceType.Trim(), buttonMappingInfo));
            }
        }
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            targetAppearanceTypes = new List<string>();
            while (reader.Read())
            {
                targetAppearanceTypes.Add(reader.GetString("TARGETMODELAPPEARANCEVALUE"));
            }
            // Distinct keeps the first occurrence of each value in reader order, so the mapping
            // order follows the order of the database rows.
            targetAppearanceTypes = targetAppearanceTypes.Distinct().ToList();
        }
    }
}
