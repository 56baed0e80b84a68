/*
 * Holds one BOM report item per model number within each report category and tells subscribers
 * whenever an item is actually added or removed. Callers change it only through AddReportItem and
 * RemoveReportItem. The event is raised after the map has changed, so handlers see the new state.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ReportItemCache : Singleton<ReportItemCache>
    {

        /// <summary>
        /// The outer key is the category and the inner key is the item's Name. An inner map is
        /// dropped once empty, so a category key is present only while it holds items.
        /// </summary>
        private Dictionary<ReportControlCategoryTypeOptions, Dictionary<string, IBOMReportItem>> reportCategoryReportItemsMap = new Dictionary<ReportControlCategoryTypeOptions, Dictionary<string, IBOMReportItem>>();
      
        public delegate void ReportItemCacheUpdatedHandler(IBOMReportItem item, ReportControlCategoryTypeOptions category, bool isAdded); //Add/Remove and fill grids

        public event ReportItemCacheUpdatedHandler ReportItemCacheUpdated;


        private ReportItemCache()
        {
        }

        /// <summary>
        /// Returns null when either the category or the model number is unknown.
        /// </summary>
        internal IBOMReportItem GetReportItem(ReportControlCategoryTypeOptions category, string modelNumber)
        {
            if (this.reportCategoryReportItemsMap.ContainsKey(category) && this.reportCategoryReportItemsMap[category].ContainsKey(modelNumber))
            {
              
              return this.reportCategoryReportItemsMap[category][modelNumber];
            }

            return null;
        }

        internal void AddReportItem(ReportControlCategoryTypeOptions category, IBOMReportItem reportItem)
        {
            if (!this.reportCategoryReportItemsMap.ContainsKey(category))
            {
                this.reportCategoryReportItemsMap.Add(category, new Dictionary<string, IBOMReportItem>());
            }

            // A second item with an existing name is ignored and raises no event.
            if (!this.reportCategoryReportItemsMap[category].ContainsKey(reportItem.Name))
            {
                this.reportCategoryReportItemsMap[category].Add(reportItem.Name, reportItem);

                this.RaiseCacheUpdatedEvent(reportItem, category, true);
            }
        }

        internal void RemoveReportItem(ReportControlCategoryTypeOptions category, string modelNumber)
        {
            if (this.reportCategoryReportItemsMap.ContainsKey(category) && this.reportCategoryReportItemsMap[category].ContainsKey(modelNumber))
            {
                IBOMReportItem removedItem = reportCategoryReportItemsMap[category][modelNumber];
                this.reportCategoryReportItemsMap[category].Remove(modelNumber);

                if (this.reportCategoryReportItemsMap[category].Count == 0)
                {
                    this.reportCategoryReportItemsMap.Remove(category);
                }

                // The event carries the removed instance so handlers can find it in their own
                // collections.
                this.RaiseCacheUpdatedEvent(removedItem, category, false);
            }
        }

        private void RaiseCacheUpdatedEvent(IBOMReportItem item, ReportControlCategoryTypeOptions category, bool isAdded)
        {
            if (this.ReportItemCacheUpdated != null)
            {
                this.ReportItemCacheUpdated(item, category, isAdded);
            }
        }

        protected override void OnCleanUp()
        {
            base.OnCleanUp();
            this.reportCategoryReportItemsMap.Clear();
            // Besides clearing the map, every subscriber is detached, so managers that hooked the
            // event in their constructors stop receiving updates.
            if (ReportItemCacheUpdated != null)
            {
                foreach (var item in ReportItemCacheUpdated.GetInvocationList().OfType<ReportItemCacheUpdatedHandler>())
                {
                    ReportItemCacheUpdated -= item;
                }
            }
        }
    }
}
