/*
 * Provides the list of all currency records through a replaceable static resolver. GetInfo asks
 * GreenGlanceInfoResolver for the instance. On first use, that instance runs sel_CurrencyInfoIDs
 * and wraps each id in a lazy reference whose loader is CurrencyInfo.Fetch. Each currency row is
 * therefore read, and cached, only when its value is first used.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This class holds the information about currencies.
    /// </summary>
    public class GreenGlanceInfo : IGreenGlanceInfo
    {
        /// <summary>List of CurrencyInfos.</summary>
        private List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, CurrencyInfo>> currencyInfos = null;

        /// <summary>
        /// Returns the information about currencies
        /// </summary>
        /// <returns>An <c>GreenGlanceInfo</c> instance.</returns>
        public static IGreenGlanceInfo GetInfo()
        {
            // Assigning a different resolver to GreenGlanceInfoResolver changes which instance,
            // and so which cached list, every later caller receives.
            return GreenGlanceInfoResolver.ResolveGreenGlanceInfo();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal GreenGlanceInfo()
        {
        }

        /// <summary>
        /// Gets the List of CurrencyInfos.
        /// </summary>
        private List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, CurrencyInfo>> CurrencyInfos
        {
            get
            {
                // The id list is built once per instance and then reused, so ids added to the
                // database afterwards are not picked up by this instance.
                if (this.currencyInfos == null)
                {
                    List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, CurrencyInfo>> list = new List<ReferenceLazyLoad<uint, ReferenceInfoObjectType, CurrencyInfo>>();

                    using (IDBProvider db = DataAccessManager.NewReferenceInfoProvider("sel_CurrencyInfoIDs", true))
                    {
                        IBelridorDataReader reader = db.ExecuteReader();
                        while (reader.Read())
                        {
                            uint id = reader.GetNotNullUInt32("CurrencyInfoID");

                            list.Add(
                            new ReferenceLazyLoad<uint, ReferenceInfoObjectType, CurrencyInfo>(
                                id,
                                CurrencyInfo.Fetch));
                        }
                    }

                    this.currencyInfos = list;
                }

                return this.currencyInfos;
            }
        }

        public ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, CurrencyInfo> GetAllCurrencyInfos()
        {
            return new ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, CurrencyInfo>(this.CurrencyInfos); ;
        }

        /// <summary>
        /// Gets or sets the GreenGlanceInfo resolver.
        /// The default is a <c>SingletonGreenGlanceInfoResolver</c> instance.
        /// </summary>
        public static IGreenGlanceInfoResolver GreenGlanceInfoResolver { get; set; } = new SingletonGreenGlanceInfoResolver();
    }
}
