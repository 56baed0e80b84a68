/*
 * Groups product model numbers into bill-of-materials categories, keeps a quantity for each model,
 * and counts quote line items under the user's area and material filters.
 * AddModelNumberAndCategory fills a category map whose keys follow a fixed, lazily built list of
 * category names, so report order comes from that list and not from the alphabet. AddModelCount
 * adds to per-model totals and, through ModelToGroupBy, records each model's area, floor and
 * sheet. GetCount reads those recorded pairs. The sort-order and category lookups read only the
 * category map. OnCleanUp empties every collection, including the static category list, which is
 * rebuilt on its next read.
 */
#region Using Directives

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

#endregion

namespace Belridor.Gulliver.QuantumResi.Quotes.QTT
{
    /// <summary>
    /// This class provides a mapping of model number to associated quote category. It is a Singleton to ensure
    /// the mapping is available after startup.
    /// </summary>
    [BelridorLogging]
    public class ModelToCategoryMap : Singleton<ModelToCategoryMap>
    {
        /// <summary>
        /// The mapping of control categories to associated model numbers.
        /// </summary>
        readonly SortedList<string, SortedList<string, bool>> modelToCategoryMap =
            new SortedList<string, SortedList<string, bool>>(Comparer<string>.Create(CustomCategoryCompare));

        /// <summary>
        /// Total quantity per model number, keyed exactly as passed to AddModelCount. Keys are
        /// case-sensitive here, but GetModelCount looks them up without regard to case.
        /// </summary>
        readonly Dictionary<string, int> modelToCountMap = new Dictionary<string, int>();

        /// <summary>
        /// Static and shared by every instance. Its order decides the category order in
        /// CustomCategoryCompare, so the first category in this list sorts first in the map.
        /// </summary>
        private static List<string> allSortedBomCategories;
        /// <summary>
        /// Distinct model/area, model/floor, model/sheet and area/sheet pairs that GetCount filters
        /// and counts.
        /// </summary>
        private readonly ModelToGroupBy modelToAreaMap = new ModelToGroupBy();

        /// <summary>
        /// The format string for model numbers with additional info.
        /// </summary>
        const string modelWithAdditionalInfoFormat = "{0}({1})";

        /// <summary>
        /// User friendly Unknown category of items.
        /// </summary>
        public const string UnknownCategoryName = "Unknown";

        /// <summary>
        /// Gets the ordered collection of categories used for the report.
        /// </summary>
        private static List<string> AllSortedBomCategories
        {
            get
            {
                // An emptied list is rebuilt as well as a null one. OnCleanUp clears the list, so
                // the next read fills it again.
                if (allSortedBomCategories == null || !allSortedBomCategories.Any())
                {
                    // The category descriptions in ReportCultureInfo. A category string passed to
                    // AddModelNumberAndCategory must match one of these exactly, or it is dropped.
                    allSortedBomCategories = BomControlCategoryFamilyTypesMapInfo.AvailableControlCategories
                        .Select(key => key.GetDescription(DomainObjects.Reports.ReportUtilities.ReportCultureInfo)).ToList();
                    // Unknown is appended last, so it sorts after every known category.
                    allSortedBomCategories.Add(UnknownCategoryName);
                }
                return allSortedBomCategories;
            }
        }

        private ModelToGroupBy ModelToAreaMap => modelToAreaMap;

        /// <summary>
        /// Wraps the live map without copying it, so later additions show through. It iterates in
        /// the same category order, and the inner model lists are the same instances.
        /// </summary>
        public ReadOnlyDictionary<string, SortedList<string, bool>> AllModelToCategoriesMap =>
            new ReadOnlyDictionary<string, SortedList<string, bool>>(modelToCategoryMap);

        //============================ PUBLIC METHODS ================================

        /// <summary>
        /// Default constructor, overridden to keep it private.
        /// </summary>
        private ModelToCategoryMap()
        {
        }

        /// <summary>
        /// Adds a category if needed and a model number to this category if needed.
        /// </summary>
        public void AddModelNumberAndCategory(string category, string modelNumber, string additionalInfo = null)
        {
            // A null or empty category files the model under Unknown.
            if (string.IsNullOrEmpty(category))
            {
                category = UnknownCategoryName;
            }

            var withAdditionalInfo = false;
            // With additional info the stored key becomes composite. For example, model "M1" with
            // info "X" is stored as "M1(X)" with the value true, and the overloads that take
            // additionalInfo must build the same string to find it.
            if (!string.IsNullOrEmpty(additionalInfo))
            {
                withAdditionalInfo = true;
                modelNumber = string.Format(modelWithAdditionalInfoFormat, modelNumber, additionalInfo);
            }
            if (!modelToCategoryMap.ContainsKey(category))
            {
                // A category missing from the BOM list is ignored and its model is not stored.
                // This also keeps every key inside the comparer's list, because unlisted names
                // would all get index -1 and compare equal to one another.
                if (AllSortedBomCategories.Contains(category))
                {
                    // Models within a category are kept sorted by SimpleOrdinalStringComparer.
                    // GetModelSortOrder relies on that order.
                    modelToCategoryMap.Add(category,
                        new SortedList<string, bool>(new SimpleOrdinalStringComparer()));
                    modelToCategoryMap[category].Add(modelNumber, withAdditionalInfo);
                }
            }
            else if (!modelToCategoryMap[category].ContainsKey(modelNumber))
            {
                // A duplicate model in the same category is ignored, and the first
                // withAdditionalInfo flag is kept.
                modelToCategoryMap[category].Add(modelNumber, withAdditionalInfo);
            }
        }

        /// <summary>
        /// Gets the order in which the given model should appear in the report.
        /// </summary>
        /// <param name="modelNumber">The model number to look up.</param>
        /// <returns>The order number.</returns>
        public int GetModelSortOrder(string modelNumber)
        {
            // The sort order is 1-based and runs across categories in map order. For example, if
            // category A holds 3 models and category B holds 2, the second model of B gives 1 + 3
            // + 1 = 5. A model found in no category returns -1.
            int categorySortOrder = 1;
            foreach (KeyValuePair<string, SortedList<string, bool>> controlCategories in modelToCategoryMap)
            {
                if (controlCategories.Value.ContainsKey(modelNumber))
                {
                    return categorySortOrder + modelToCategoryMap[controlCategories.Key].IndexOfKey(modelNumber);
                }
                categorySortOrder += controlCategories.Value.Count;
            }
            return -1;
        }

        /// <summary>
        /// Gets the order in which the given model should appear in the report.
        /// </summary>
        /// <param name="modelNumber">The model number to look up.</param>
        /// <param name="additionalInfo">The additional info that models are grouped by.</param>
        /// <returns>The order number.</returns>
        public int GetModelSortOrder(string modelNumber, string additionalInfo)
        {
            // The composite key must equal the one AddModelNumberAndCategory built from the same
            // two values.
            return GetModelSortOrder(string.Format(modelWithAdditionalInfoFormat, modelNumber, additionalInfo));
        }

        /// <summary>
        /// Retrieves the index of the category if exists otherwise returns -1.
        /// </summary>
        public int GetCategoryIndex(string category)
        {
            // The index counts only categories that currently hold models, not the whole BOM list.
            // If only the second and fourth BOM categories are present, the fourth one gets index
            // 1.
            int categoryIndex = 0;
            foreach (string categoryName in modelToCategoryMap.Keys)
            {
                if (categoryName == category)
                {
                    return categoryIndex;
                }
                categoryIndex++;
            }
            return -1;
        }

        /// <summary>
        /// Retrieves the category under which the given model falls.
        /// </summary>
        /// <param name="modelNumber">The model for which we're looking up the control category.</param>
        /// <returns>The category which the model belongs under.</returns>
        public string GetModelCategory(string modelNumber)
        {
            // Unknown is skipped, so a model filed only under Unknown yields an empty string. When
            // nothing matches, FirstOrDefault returns a default pair whose Key and Value are null.
            KeyValuePair<string, SortedList<string, bool>> modelEntry = modelToCategoryMap.Where(
                    keyValuePair => keyValuePair.Key != UnknownCategoryName)
                .FirstOrDefault(keyValuePair => keyValuePair.Value.ContainsKey(modelNumber));
            // Comparing with the default pair is how the no-match case is detected, because
            // KeyValuePair is a struct and is never null.
            if (!modelEntry.Equals(default(KeyValuePair<string, SortedList<string, bool>>)))
            {
                return modelEntry.Key;
            }

            // Assuming the if-block will return, this method returns the nuthin' if no model is found.
            return string.Empty;
        }

        /// <summary>
        /// Retrieves the category under which the given model falls.
        /// </summary>
        /// <param name="modelNumber">The model for which we're looking up the control category.</param>
        /// <param name="additionalInfo">The additional info that models are grouped by.</param>
        /// <returns>The category which the model belongs under.</returns>
        public string GetModelCategory(string modelNumber, string additionalInfo)
        {
            return GetModelCategory(string.Format(modelWithAdditionalInfoFormat, modelNumber, additionalInfo));
        }

        /// <summary>
        /// To see if the collection contains the given model number.
        /// </summary>
        /// <param name="modelNumber">The model to search for.</param>
        /// <returns>True if the model exists in the mapping.</returns>
        public bool ContainsModel(string modelNumber)
        {
            // Unlike GetModelCategory, this search includes Unknown. It is an exact,
            // case-sensitive scan over every stored key.
            return AllModelToCategoriesMap.Values.SelectMany(list => list.Keys).Contains(modelNumber);
        }


        /// <summary>
        /// To see if the collection contains the given model number.
        /// </summary>
        /// <param name="modelNumber">The model to search for.</param>
        /// <param name="additionalInfo">The additional info that models are grouped by.</param>
        /// <returns>True if the model exists in the mapping.</returns>
        public bool ContainsModel(string modelNumber, string additionalInfo)
        {
            return ContainsModel(string.Format(modelWithAdditionalInfoFormat, modelNumber, additionalInfo));
        }

        /// <summary>
        /// The count is keyed by the raw model number, never the composite form. A null area still
        /// adds to the count but records no grouping pairs, because AddArea skips it.
        /// </summary>
        public void AddModelCount(Area area, string modelNumber, int count = 1)
        {
            if (!modelToCountMap.ContainsKey(modelNumber))
            {
                modelToCountMap.Add(modelNumber, 0);
            }

            modelToCountMap[modelNumber] += count;

            modelToAreaMap.AddArea(modelNumber, area);
        }

        /// <summary>
        /// Counts distinct line items for the selected grouping. A null quoteFilters gives a null
        /// groupBy, so the call logs an error and returns -1.
        /// </summary>
        public int GetCount(DesignOptionQuoteFilters quoteFilters)
        {
            var areaFilters = quoteFilters?.AreaFilters;
            var materialFilters = quoteFilters?.MaterialFilters;
            var groupBy = quoteFilters?.GroupBy;

            // Items on the root area pass the area test in every grouping, whatever the area
            // filters say.
            uint rootAreaId = Project.Fetch().GetRootArea().Id;
            if (groupBy != null)
            {
                switch (groupBy.Value)
                {
                    case Infrastructure.DomainObjectFramework.ReportGroupBy.Category:
                        // This grouping ignores recorded counts and counts the included children
                        // of the material filters. A null IsIncluded counts as excluded.
                        return materialFilters.Sum(category =>
                            category.Children.Count(child => child.IsIncluded != null && child.IsIncluded.Value));

                    case Infrastructure.DomainObjectFramework.ReportGroupBy.Floor:
                        // Each distinct model/floor pair counts once. A model placed in two areas
                        // on one floor adds 1, and on two floors adds 2. The floor id is matched
                        // against the top-level area filters only.
                        return ModelToAreaMap.FloorToModelSet.Count(
                            item => IsModelNumberIncludedInFilters(materialFilters, item.Item1) &&
                                    (IsAreaIncludedInFilters(areaFilters, item.Item2)
                                     || IsRootArea(item.Item2, rootAreaId)));

                    case Infrastructure.DomainObjectFramework.ReportGroupBy.Area:
                        int count = 0;
                        // Each distinct model/Area pair counts once when its model is included and
                        // its sheet, its floor, or the root area passes.
                        foreach (var modelAreaPair in ModelToAreaMap.AreaToModelSet)
                        {
                            var area = modelAreaPair.Item2;
                            uint areaId = area.Id;
                            if (IsModelNumberIncludedInFilters(materialFilters, modelAreaPair.Item1))
                            {
                                // The sheets recorded for this area come from AreaToSheetSet. This
                                // is a deferred query and runs inside the Any below.
                                var sheetIds = ModelToAreaMap.AreaToSheetSet
                                    .Where(a => a.Item1 == area.Id).Select(a => a.Item2);
                                // Sheet filters are the children of the top-level area filters.
                                bool isSheetIncludedInFilter = areaFilters.Any(a =>
                                    a.Children.Any(c => sheetIds.Contains(c.Id) && c.IsIncluded.GetValueOrDefault()));
                                bool isFloorIncludedInFilter = IsAreaIncludedInFilters(areaFilters, area.GetParentFloor().Id);
                                if (isSheetIncludedInFilter || isFloorIncludedInFilter || IsRootArea(areaId, rootAreaId))
                                {
                                    count++;
                                }
                            }
                        }
                        return count;

                    case Infrastructure.DomainObjectFramework.ReportGroupBy.Sheet:
                        // The sheet id is matched against the children of each area filter. The
                        // root check compares the sheet id with the root area id.
                        return ModelToAreaMap.SheetToModelSet.Count(
                            item => IsModelNumberIncludedInFilters(materialFilters, item.Item1) &&
                                    (areaFilters.Any(a => IsAreaIncludedInFilters(a.Children, item.Item2))
                                     || IsRootArea(item.Item2, rootAreaId)));
                }
            }

            // Reached when groupBy is null or holds a value with no case above.
            Log.LogError("Get Count: Unknown category {GroupBy} for groupBy in GetCount()", groupBy);
            return -1;
        }

        public int GetModelCount(string modelNumber)
        {
            int count = 0;
            // Matches case-insensitively through ToUpper. If keys differ only in case, the first
            // one found wins. A null modelNumber throws here.
            string modelNum = modelToCountMap.Keys.FirstOrDefault(key => key.ToUpper() == modelNumber.ToUpper());

            if (modelNum != null)
            {
                // A model never counted yields 0.
                count = modelToCountMap[modelNum];
            }

            return count;
        }

        public void ResetModelCount()
        { modelToCountMap?.Clear(); }

        public bool IsProductQuantityErrorThresholdBreached(int productQuantityErrorThreshold)
        {
            // Sums every model's quantity and breaches only when the sum is strictly greater than
            // the threshold.
            var isBreached = modelToCountMap?.Sum(m => m.Value) > productQuantityErrorThreshold;
            return isBreached;
        }

        public bool IsLineItemsErrorThresholdBreached(int lineItemErrorThreshold, DesignOptionQuoteFilters quoteFilter)
        {
            // Compares the line-item count from GetCount with the threshold. GetCount's -1 never
            // exceeds a non-negative threshold.
            var isBreached = GetCount(quoteFilter) > lineItemErrorThreshold;
            return isBreached;
        }

        /// <summary>
        /// Also clears the static category list, so every instance rebuilds it from
        /// AvailableControlCategories on the next read.
        /// </summary>
        protected override void OnCleanUp()
        {
            base.OnCleanUp();
            allSortedBomCategories?.Clear();
            modelToCategoryMap?.Clear();
            ResetModelCount();
            modelToAreaMap?.Clear();
        }

        /// <summary>
        /// Custom comparer to compare the assigned sort order category strings.
        /// </summary>
        /// <param name="x">The first string to compare.</param>
        /// <param name="y">The second string to compare.</param>
        /// <returns>-1 if first string is before the second, 0 if same, 1 if after.</returns>
        private static int CustomCategoryCompare(string x, string y)
        {
            // A name missing from the list gets -1. It then sorts before every listed category and
            // ties with any other unlisted name.
            int posX = AllSortedBomCategories.IndexOf(x);
            int posY = AllSortedBomCategories.IndexOf(y);
            if (posX == posY)
            {
                return 0;
            }
            if (posX > posY)
            {
                return 1;
            }
            return -1;
        }

        private bool IsModelNumberIncludedInFilters(
            IEnumerable<DesignOptionQuoteFilterDto> materialFilters, string modelNumber)
        {
            // The model must match a child's Name exactly under any material filter, and that
            // child's IsIncluded must be true. A null IsIncluded counts as false.
            bool isModelNumberIncludedInFilters = materialFilters.Any(f => f.Children.Any(c => c.Name == modelNumber && c.IsIncluded.GetValueOrDefault()));
            return isModelNumberIncludedInFilters;
        }

        private bool IsAreaIncludedInFilters(IEnumerable<DesignOptionQuoteFilterDto> areaFilters, uint areaId)
        {
            // Checks only the filters passed in, by id, and requires IsIncluded to be true.
            var isAreaIncludedInFilter = areaFilters.Any(a => a.Id == areaId && a.IsIncluded.GetValueOrDefault());
            return isAreaIncludedInFilter;
        }

        private bool IsRootArea(uint areaId, uint rootAreaId)
        {
            return areaId == rootAreaId;
        }

        private static ILogger<ModelToCategoryMap> Log => BelridorLogging<ModelToCategoryMap>.Log;
    }

    /// <summary>
    /// Holds the grouping pairs. Tuple compares by component, so a repeated pair is stored once.
    /// For the pairs that hold an Area, this depends on Area's own equality.
    /// </summary>
    [BelridorLogging]
    internal class ModelToGroupBy
    {
        readonly HashSet<Tuple<string, Area>> areaToModelSet = new HashSet<Tuple<string, Area>>();
        readonly HashSet<Tuple<string, uint>> floorToModelSet = new HashSet<Tuple<string, uint>>();
        readonly HashSet<Tuple<string, uint>> sheetToModelSet = new HashSet<Tuple<string, uint>>();
        /// <summary>
        /// Maps an area id to its sheet id, so GetCount can find the sheets of an area.
        /// </summary>
        readonly HashSet<Tuple<uint, uint>> areaToSheetSet = new HashSet<Tuple<uint, uint>>();

        public HashSet<Tuple<string, Area>> AreaToModelSet => areaToModelSet;
        public HashSet<Tuple<uint, uint>> AreaToSheetSet => areaToSheetSet;
        public HashSet<Tuple<string, uint>> FloorToModelSet => floorToModelSet;
        public HashSet<Tuple<string, uint>> SheetToModelSet => sheetToModelSet;
        
        public void AddArea(string modelNumber, Area area)
        {
            // Null might be possible (exceptions thrown in test).
            if (area != null)
            {
                // The parent sheet and floor ids are read once, when the area is added, and stored
                // with the model.
                uint sheetId = area.GetParentSheet().Id;
                areaToModelSet.Add(new Tuple<string, Area>(modelNumber, area));
                floorToModelSet.Add(new Tuple<string, uint>(modelNumber, area.GetParentFloor().Id));
                sheetToModelSet.Add(new Tuple<string, uint>(modelNumber, sheetId));
                areaToSheetSet.Add(new Tuple<uint, uint>(area.Id, sheetId));
            }
        }

        /// <summary>
        /// Empties all four sets. ModelToCategoryMap.OnCleanUp calls this.
        /// </summary>
        public void Clear()
        {
            areaToModelSet?.Clear();
            floorToModelSet?.Clear();
            sheetToModelSet?.Clear();
            areaToSheetSet?.Clear();
        }

        private static ILogger<ModelToGroupBy> Log => BelridorLogging<ModelToGroupBy>.Log;
    }
}
