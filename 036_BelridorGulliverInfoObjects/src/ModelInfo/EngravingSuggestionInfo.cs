/*
 * Loads the display name of an engraving suggestion from a localized string key and keeps each
 * loaded object in the shared model-info cache by id.
 */
using System.Text;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class EngravingSuggestionInfo : ModelInfoComponentObjectBase
    {

        public string EngravingSuggestionName { get; private set; }

        /// <summary>
        /// The constructor is private, so instances come only from Fetch.
        /// </summary>
        private EngravingSuggestionInfo() : base(ModelInfoObjectType.EngravingSuggestionInfo)
        {
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("EngravingSuggestionInfoId");
			// Unlike the button suggestion text, which is fixed to en-US, this lookup passes no
			// culture.
			EngravingSuggestionName = VisualIdManager.GetManager().GetString(reader.GetNotNullI18NStringKey("StringKey", "StringID"));
        }
        
        public static EngravingSuggestionInfo Fetch(uint id)
        {
            EngravingSuggestionInfo esi = (EngravingSuggestionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.EngravingSuggestionInfo, id);
            if (esi == null)
            {
                esi = new EngravingSuggestionInfo();
                esi.DBFetch(id);

                // An id with no matching row yields null and is not cached, so every later request
                // for it queries the database again.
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
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_EngravingSuggestionInfo", true)) 
            {
                // Only the first returned row is read.
                provider.Add("@EngravingSuggestionInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
    }
}
