/*
 * Looks up a model's supplier lead time in weeks from the database and formats it for display.
 * Each result is cached per model number in a static dictionary that lives as long as the process.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class LeadTimeInfo
    {
        private static Dictionary<string, int> modelnumberToLeadTimeMapping = new Dictionary<string, int>();

        /// <summary>
        /// A negative value shows the text for the given string key. Values above 1 use the plural,
        /// for example 3 gives "3" plus the Weeks text, and both 0 and 1 use the singular Week
        /// text.
        /// </summary>
        public static string GetLeadTimeAsString(int leadTime, I18NStringKey cfrLeadTimeStringKey)
        {
            string LeadTimeStr = string.Empty;
            if (leadTime < 0)
                LeadTimeStr = VisualIdManager.GetManager().GetString(cfrLeadTimeStringKey);
            else if(leadTime > 1)
                LeadTimeStr= string.Format("{0} {1}", leadTime, VisualIdManager.GetManager().GetString(I18NStringKey.Weeks));
            else
                LeadTimeStr = string.Format("{0} {1}", leadTime, VisualIdManager.GetManager().GetString(I18NStringKey.Week));

            return LeadTimeStr;
        }

        /// <summary>
        /// The -1 returned when the query finds no row is cached too, so that model is never
        /// queried again. Because the cache key is only the model number, the modelInfo passed on
        /// later calls has no effect once the number is cached.
        /// </summary>
        public static int GetLeadTimeCorrespondingToModel(string modelNumber, ModelInfo modelInfo)
        {
            int leadTime = -1;
            if (!modelnumberToLeadTimeMapping.ContainsKey(modelNumber))
            {
                using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_MODELNUMBERLEADTIME", true))
                {
                    provider.Add("@MODELNUMBER", modelNumber);
                    // A null modelInfo sends a null parameter rather than an id.
                    provider.Add("@ModelInfo", modelInfo != null ? modelInfo.Id : (uint?)null);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    if (reader.Read())
                    {
                        leadTime = reader.GetNotNullInt32("LeadTime");
                    }
                   
                }
                // Dictionary.Add throws on an existing key, so the key is checked again before
                // adding.
                if(!modelnumberToLeadTimeMapping.ContainsKey(modelNumber))
                    modelnumberToLeadTimeMapping.Add(modelNumber, leadTime);
            }
        
            return modelnumberToLeadTimeMapping[modelNumber];
        }
    }
}
