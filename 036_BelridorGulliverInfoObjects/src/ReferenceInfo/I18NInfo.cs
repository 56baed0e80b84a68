/*
 * Provides supported-culture lists and the current language name from static caches that are
 * filled on first access and kept for the life of the process. SupportedCultureInfos queries
 * culture ids for the configured product and keeps only cultures whose application flags include
 * the current application. The kept cultures are held as lazy references that load through
 * SupportedCultureInfo.Fetch. AllCultureInfos reads every culture row directly through the shared
 * cache without filtering. CurrentCultureLanguageName searches the filtered list, so reading it
 * loads every supported culture.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This class holds all the information about i18n.
    /// </summary>
    [BelridorLogging()]
    public class I18NInfo
    {
        /// <summary>
        /// These static fields are shared by all callers. The shown code fills each one once and
        /// never resets it.
        /// </summary>
        private static List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, SupportedCultureInfo>> supportedCultureInfos = null;
        private static readonly object supportedCultureInfosLock = new object();
        private static List<SupportedCultureInfo> allCultureInfos = null;
        private static string currentCultureLangaugeName = null;

        private I18NInfo()
        {

        }

        private static List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, SupportedCultureInfo>> SupportedCultureInfos
        {
            get
            {
                lock (supportedCultureInfosLock)
                if (supportedCultureInfos == null)
                {
                    List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, SupportedCultureInfo>> loaded = new List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, SupportedCultureInfo>>();

                    using (IDBProvider db = DataAccessManager.NewReferenceInfoProvider("sel_SupportedCultureInfoIDs", true))
                    {
                        db.Add("@INPRODUCTINFOID", (int)GulliverConfiguration.Instance.ProductType);

                        IBelridorDataReader reader = db.ExecuteReader();
                        while (reader.Read())
                        {
                            uint id = reader.GetNotNullUInt32("CultureID");
                            int appIds = reader.GetNotNullInt32("SupportedApplicationIds");
                            GulliverApplicationId applicationId = (GulliverApplicationId)(System.Enum.Parse(typeof(GulliverApplicationId), appIds.ToString()));

                            // A culture is kept only when its flags contain every bit of the
                            // current application id. For example, flags 3 with current 2 give 3 &
                            // 2 = 2, so the culture is kept. With current 4, 3 & 4 = 0, so the
                            // culture is logged and skipped.
                            if ((applicationId & GulliverConfiguration.Instance.CurrentApplicationId) == GulliverConfiguration.Instance.CurrentApplicationId)
                            {
                                loaded.Add(new ReferenceLazyLoad<uint, ReferenceInfoObjectType, SupportedCultureInfo>(id, SupportedCultureInfo.Fetch));
                            }
                            else
                            {
                                Log.LogInformation("SupportedCultureInfo can not be added for applicationId : {ApplicationId}, CurrentApplicationId : {CurrentApplicationId}", applicationId, GulliverConfiguration.Instance.CurrentApplicationId);
                            }
                        }
                    }
                    supportedCultureInfos = loaded;
                }

                return supportedCultureInfos;
            }
        }

        public static ReadOnlyCollection<SupportedCultureInfo> AllCultureInfos
        {
            get
            {
                // Unlike the supported list, this reads every culture with no product or
                // application filter. It builds each object from the current row through the cache
                // helper, so later reads return the same cached objects.
                if (allCultureInfos == null)
                {
                    allCultureInfos = new List<SupportedCultureInfo>();

                    using (IDBProvider db = DataAccessManager.NewReferenceInfoProvider("SEL_ALLCULTUREINFOS", true))
                    {
                        IBelridorDataReader reader = db.ExecuteReader();
                        while (reader.Read())
                        {
                            uint id = reader.GetNotNullUInt32("CultureID");

                            allCultureInfos.Add(SupportedCultureInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));

                        }
                    }
                }

                return allCultureInfos.AsReadOnly();
            }
        }
        /// <summary>
        /// Returns the name of the current culture, e.g. en-US.
        /// </summary>
        public static string CurrentCultureLanguageName
        {
            get
            {
                // The result starts as the culture name, such as en-US, and becomes the
                // DisplayName of a supported culture whose CultureName matches. The loop does not
                // stop at a match, so the last match wins. The value is fixed after the first
                // read, so a later culture change does not update it.
                if (currentCultureLangaugeName == null)
                {
                    currentCultureLangaugeName = I18NManager.CurrentCulture.Name;

                    foreach (ReferenceLazyLoad<uint, ReferenceInfoObjectType, SupportedCultureInfo> reference in SupportedCultureInfos)
                    {
                        if (reference.Value.CultureName.Equals(I18NManager.CurrentCulture.Name))
                        {
                            currentCultureLangaugeName = reference.Value.DisplayName;
                        }
                    }
                }

                return currentCultureLangaugeName;
            }
        }

        /// <summary>
        /// Returns the information about supported cultures.
        /// </summary>
        /// <returns>A <c>SupportedCultureInfo</c> object.</returns>
        public static ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, SupportedCultureInfo> GetAllSupportedCultureInfos()
        {
            return new ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, SupportedCultureInfo>(SupportedCultureInfos);
        }

        private static ILogger<I18NInfo> Log
        {
            get
            {
                return BelridorLogging<I18NInfo>.Log;
            }
        }
    }
}
