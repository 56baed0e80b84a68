/*
 * Orders shared scenes so that GPD presets come first, each group sorted by name in ascending
 * order, and then rearranges the observable collection in place to match, so bound views receive
 * moves rather than a reset.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews.Utilities;

public class SharedSceneSortHelper
{
    public static void SortSharedSceneCollection(ObservableCollection<PresetModelView> shardSceneCollectionToSort)
    {
        // Collections with zero or one item are already in order.
        if(shardSceneCollectionToSort.Count > 1)
        {
            var sortedSharedSceneCollection = shardSceneCollectionToSort.ToList();
            sortedSharedSceneCollection.Sort(delegate (PresetModelView x, PresetModelView y)
            {
                if (((x.IsGPDPreset && y.IsGPDPreset) || (!x.IsGPDPreset && !y.IsGPDPreset)))
                {
                    return UtilityFunctions.CompareObjects(x.Name, y.Name, ListSortDirection.Ascending);
                }
                // Mixed pair: a non-GPD x sorts after y, so GPD presets lead.
                return !x.IsGPDPreset ? 1 : -1;
            });
            SortObservableCollectionBasedOnSortedList(sortedSharedSceneCollection, shardSceneCollectionToSort);
        }
    }

    /// <summary>
    /// Both collections must hold the same items. Walking the sorted list in order and moving each
    /// item to its target index keeps the earlier positions fixed: for [C,A,B] against [A,B,C], A
    /// moves from 1 to 0 giving [A,C,B], B moves from 2 to 1 giving [A,B,C], and C is already in
    /// place. IndexOf finds the first equal item.
    /// </summary>
    public static void SortObservableCollectionBasedOnSortedList(List<PresetModelView> sortedList, ObservableCollection<PresetModelView> observableCollectionToSort)
    {
        foreach (var currentSharedScene in sortedList)
        {
            var oldindex = observableCollectionToSort.IndexOf(currentSharedScene);
            var newIndex = sortedList.IndexOf(currentSharedScene);
            if(oldindex != newIndex)
            {
                observableCollectionToSort.Move(oldindex, sortedList.IndexOf(currentSharedScene));
            }
        }
    }
}
