/*
 * Exposes product-specific preferences as a List that callers can change, plus ClearPreferences to
 * empty them.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public interface IPreferenceInfoManager
    {
        List<PreferenceInfo> ProductSpecificPreferenceInfos { get; }

        void ClearPreferences();
    }
}
