/*
 * Represents a model's engraving suggestion: it links a model to a named suggestion, holds a
 * default engraving code, and lazily loads two child sets, the per-colour code overrides and the
 * per-button suggestions. GetEngravingCode picks the override for a colour or falls back to the
 * default, and GetButtonEngravingSuggestionInfo scans the button list for one button. Fetch,
 * DBFetch and InitializeFromDatabase follow the shared cache-then-database pattern, while each
 * child set is queried once on first access and then kept.
 */
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ModelEngravingSuggestionInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Null means not loaded yet. After loading it is never null, even when the query returns
        /// no rows, so an empty set is not queried again.
        /// </summary>
        IReadOnlyCollection<EngravingCodeOverrideInfo> engravingCodeOverrideInfos;
        ReferenceLazyLoadList<uint, ModelInfoObjectType, ButtonEngravingSuggestionInfo> buttonEngravingSuggestionInfo;
        public EngravingSuggestionInfo EngravingSuggestionInfo { get; private set; }
        public EngravingCodeType DefaultEngravingCode { get; private set; }

        public IReadOnlyCollection<EngravingCodeOverrideInfo> EngravingCodeOverrideInfos
        {
            get
            {
                if (engravingCodeOverrideInfos == null)
                {
                    this.FetchEngravingCodeOverrideInfo();
                }
                return engravingCodeOverrideInfos;
            }
        }

        /// <summary>
        /// The first read runs the query and records only ids, with
        /// ButtonEngravingSuggestionInfo.Fetch as the loader; each entry is loaded when its Value
        /// is read.
        /// </summary>
        public ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, ButtonEngravingSuggestionInfo> ButtonEngravingSuggestionInfoList
        {
            get
            {
                if (buttonEngravingSuggestionInfo == null)
                {
                    buttonEngravingSuggestionInfo = new ReferenceLazyLoadList<uint, ModelInfoObjectType, ButtonEngravingSuggestionInfo>();

                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ButtonEngravingSuggestionInfosByModelEngravingSuggestionInfo", true))
                    {
                        provider.Add("ModelEngravingSuggestionId", Id);
                        var reader = provider.ExecuteReader();

                        while (reader.Read())
                        {
                            buttonEngravingSuggestionInfo.Add(reader.GetNotNullUInt32("ButtonEngravingSuggestionInfoId"), ButtonEngravingSuggestionInfo.Fetch);
                        }
                    }
                }

                return buttonEngravingSuggestionInfo.AsReadOnly();
            }
        }

        private ModelEngravingSuggestionInfo() : base(ModelInfoObjectType.ModelEngravingSuggestionInfo)
        {
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ModelEngravingSuggestionInfoId");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            // The named suggestion is fetched eagerly while the row is read, unlike the two child
            // sets; an unknown id leaves the property null.
            this.EngravingSuggestionInfo = InfoObjects.ModelInfo.EngravingSuggestionInfo.Fetch(reader.GetNotNullUInt32("EngravingSuggestionInfoID"));
            // The integer is cast without a range check, so a value not defined in
            // EngravingCodeType is kept as it is.
            this.DefaultEngravingCode = (EngravingCodeType)reader.GetNotNullInt32("DefaultEngravingCode");
        }

        public static ModelEngravingSuggestionInfo Fetch(uint id)
        {
            ModelEngravingSuggestionInfo esi = (ModelEngravingSuggestionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ModelEngravingSuggestionInfo, id);
            if (esi == null)
            {
                esi = new ModelEngravingSuggestionInfo();
                esi.DBFetch(id);

                // A missing row means null and no cache entry.
                if (!esi.HasValidId)
                {
                    esi = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(esi);
                }
            }
            return esi;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ModelEngravingSuggestionInfo", true))
            {
                provider.Add("@ModelEngravingSuggestionInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        public EngravingCodeType GetEngravingCode(ColorInfo colorInfo)
        {
            // The first override whose colour equals the argument wins, and the first call also
            // triggers the override query. For example, if the only override is for colour A,
            // asking for colour B returns DefaultEngravingCode.
            EngravingCodeOverrideInfo eco = EngravingCodeOverrideInfos.FirstOrDefault(ecoi => ecoi.ColorInfo == colorInfo);
            if (eco != null)
            {
                return eco.EngravingCodeOverride;
            }

            return DefaultEngravingCode;
        }

        /// <summary>
        /// Gets the ButtonEngravingSuggestionInfo Object for the corresponding buttonInfo
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns>If not found ButtonEngravingSuggestionInfo will be null</returns>
        public ButtonEngravingSuggestionInfo GetButtonEngravingSuggestionInfo(ButtonInfo buttonInfo)
        {
            // Reading item.Value loads each button suggestion in turn until one matches, so a miss
            // loads the whole list; the first match is returned.
            foreach (var item in ButtonEngravingSuggestionInfoList)
            {
                if (item.Value.ButtonInfo == buttonInfo)
                {
                    return item.Value;
                }
            }

            return null;
        }


        private void FetchEngravingCodeOverrideInfo()
        {
            var eco = new List<EngravingCodeOverrideInfo>();

            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_EngravingCodeOverrideInfos", true))
            {
                provider.Add("@ModelEngravingSuggestionInfoID", this.Id);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    // Each row's colour is resolved at once through ColorInfo.Fetch, so loading
                    // the overrides also loads every colour they refer to.
                    eco.Add(new EngravingCodeOverrideInfo(ColorInfo.Fetch(reader.GetNotNullUInt32("ColorInfoID")), (EngravingCodeType)reader.GetNotNullInt32("EngravingCode")));
                }
            }
            // The field is assigned only after the reader has finished, so an exception during the
            // query leaves it null and the next access retries the query.
            engravingCodeOverrideInfos = eco.AsReadOnly();

        }
    }

    /// <summary>
    /// An immutable pair of a colour and the engraving code that replaces the model's default code
    /// for that colour.
    /// </summary>
    public class EngravingCodeOverrideInfo
    {
        public ColorInfo ColorInfo { get; private set; }
        public EngravingCodeType EngravingCodeOverride { get; private set; }

        public EngravingCodeOverrideInfo(ColorInfo colorInfo, EngravingCodeType engravingCode)
        {
            this.ColorInfo = colorInfo;
            this.EngravingCodeOverride = engravingCode;
        }
    }
}
