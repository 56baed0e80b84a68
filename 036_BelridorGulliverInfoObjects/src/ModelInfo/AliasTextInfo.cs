/*
 * Holds one alias-text entry from the model catalogue as a localisation key rather than as text.
 * Fetch looks in the model-info cache first. On a miss, it runs a single-row query, caching the
 * object only if it has a valid ID and otherwise returning null. AliasText resolves the key on
 * every read and always uses the en-US culture, so the text does not follow the user's language.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Globalization;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class AliasTextInfo : ModelInfoComponentObjectBase
    {
        private I18NStringKey aliasTextStringKey;
        /// <summary>
        /// Each instance creates its own en-US culture, which is used for every alias lookup.
        /// </summary>
        private readonly CultureInfo usCulture = new CultureInfo("en-US");
        private AliasTextInfo()
            : base(ModelInfoObjectType.AliasTextInfo)
        {
        }

        public I18NStringKey AliasTextStringKey
        {
            get { return aliasTextStringKey; }
        }

        public string AliasText
        {
            get
            {
                // A row with no key gives an empty string instead of a lookup.
                if (AliasTextStringKey != null)
                {
                    // This lookup is not stored; each read of AliasText asks the string reader
                    // again.
                    return BelridorI18NReader.GetReader().GetInstance().GetString(AliasTextStringKey, usCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public static AliasTextInfo Fetch(uint id)
        {
            AliasTextInfo aliasTextInfo = (AliasTextInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.AliasTextInfo, id);
            if (aliasTextInfo == null)
            {
                aliasTextInfo = new AliasTextInfo();
                aliasTextInfo.DBFetch(id);

                // With no matching row, Id stays unset, so the object is dropped and null is
                // returned.
                if (aliasTextInfo.HasValidId)
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(aliasTextInfo);
                }
                else
                {
                    aliasTextInfo = null;
                }
            }

            return aliasTextInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_AliasTextInfo", true))
            {
                provider.Add("@AliasTextInfoId", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("AliasTextInfoId");
            // The key is built from both the string-key column and the string-ID column.
            aliasTextStringKey = reader.GetI18NStringKey("AliasTextStringKey", "AliasTextStringId");
        }
    }
}
