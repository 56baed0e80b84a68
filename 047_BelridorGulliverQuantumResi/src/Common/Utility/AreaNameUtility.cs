/*
 * Records where an area name came from: NameSuggestionProvider classifies the name and its custom
 * flag, and the result is logged as a "Area Name Assistant Used" analytics event with one
 * "Suggestion Type" property.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Common.Utility
{
    public static class AreaNameUtility
    {
        public static void LogAreaNameAnalytics(string areaName, bool isCustom)
        {
            string suggestionType = NameSuggestionProvider.Instance.GetSelectedSuggestionType(areaName, isCustom);
            DaldeVoUtilities.LogAppCenterEvent("Area Name Assistant Used", new Dictionary<string, string>
            {
                { "Suggestion Type", suggestionType }
            });
        }
    }
}
