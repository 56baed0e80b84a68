/*
 * Keeps one process-wide map from an integer riser item key to the decorator and drawn page model
 * built for that item, so each item is composed only once per report run. Device view data checks
 * ContainsKey before building and then calls Add, while readers fetch either half through
 * GetDecorator or GetDxfPageModel. The map is concurrent, so lookups and adds may come from more
 * than one thread. OnCleanUp empties it so that the next run draws again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserDataDxfPageModelsCache : Singleton<RiserDataDxfPageModelsCache>
    {
        /// <summary>
        /// Item1 is the decorator and Item2 is its composed page model; both are always stored and
        /// replaced together.
        /// </summary>
        private ConcurrentDictionary<int, Tuple<IControlIntentItemDecorator, IDxfPageModel>> dxfPageModelsMap;
        private RiserDataDxfPageModelsCache()
        {
            dxfPageModelsMap = new ConcurrentDictionary<int, Tuple<IControlIntentItemDecorator, IDxfPageModel>>();
        }

        internal bool ContainsKey(int riserItemKey)
        {
            return dxfPageModelsMap.ContainsKey(riserItemKey);
        }

        /// <summary>
        /// Calling Add again with a key already present replaces the stored pair, so the last
        /// caller for that key wins.
        /// </summary>
        internal void Add(int riserItemKey,
                       IControlIntentItemDecorator decorator,
                       IDxfPageModel dxfPageModel)
        {
            if (dxfPageModelsMap.ContainsKey(riserItemKey))
            {
                dxfPageModelsMap[riserItemKey] = new Tuple<IControlIntentItemDecorator, IDxfPageModel>(decorator, dxfPageModel);
            }
            else
            {
                dxfPageModelsMap[riserItemKey] = new Tuple<IControlIntentItemDecorator, IDxfPageModel>(decorator, dxfPageModel);
            }
        }

        /// <summary>
        /// Both getters use the dictionary indexer, so a key that was never added throws
        /// KeyNotFoundException instead of returning null.
        /// </summary>
        internal IControlIntentItemDecorator GetDecorator(int riserItemKey)
        {
            return dxfPageModelsMap[riserItemKey].Item1;
        }

        internal IDxfPageModel GetDxfPageModel(int riserItemKey)
        {
            return dxfPageModelsMap[riserItemKey].Item2;
        }

        /// <summary>
        /// Clears the entries but keeps the dictionary instance, so the singleton can be filled
        /// again afterwards.
        /// </summary>
        protected override void OnCleanUp()
        {
            if (dxfPageModelsMap != null)
            {
                dxfPageModelsMap.Clear();
            }

            base.OnCleanUp();
        }
    }
}
