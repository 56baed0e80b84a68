/*
 * Turns cloud BOM differences into MaterialDifference rows, then merges them per floor or across
 * the whole quote by summing quantities per target model. It pairs added smart-lamp variants with
 * their removed default model and sorts each batch by category sort order. Last, it filters out
 * unchanged rows or OQT rows on request. GroupMaterialDifferences first registers unknown models
 * in the shared ModelToCategoryMap singleton. CreateCustomDifferenceData then uses that map for
 * sorting and rebuilds its own regex map on every call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;

namespace Belridor.Gulliver.QuantumResi.Quotes.MaterialDifferenceView
{
    public class QuotesMaterialDifferenceDataService : IQuotesMaterialDifferenceDataService
    {        
        /// <summary>
        /// A null input gives an empty list, not null. Each DTO becomes one row, and its category
        /// is looked up in the shared ModelToCategoryMap by model number.
        /// </summary>
        public IEnumerable<MaterialDifference> GetQuoteMaterialDifference(IEnumerable<BOMDifferenceDto> bomDifferences)
        {
            List<MaterialDifference> materialDifferences = new List<MaterialDifference>();

            if (bomDifferences != null)
            {
                foreach (var diff in bomDifferences)
                {
                    materialDifferences.Add(new MaterialDifference(diff.AreaReference.AreaName, 
                                                                   Singleton<ModelToCategoryMap>.Instance.GetModelCategory(diff.ModelNumber), 
                                                                   diff.ModelNumber, 
                                                                   diff.LineItemName, 
                                                                   diff.ModelNumberType, 
                                                                   diff.SourceQuantity, 
                                                                   diff.TargetQuantity, 
                                                                   diff.ReleasedQuantity));
                }
            }
            return materialDifferences;
        }

        public IEnumerable<MaterialDifference> GroupMaterialDifferences(IEnumerable<MaterialDifference> materialDifferences, bool displayPerFloor, bool showOnlyDifferences, bool showOQTModels)
        {
            List<MaterialDifference> materialDifferenceResult = new List<MaterialDifference>();

            if(materialDifferences == null)
            {
                return materialDifferenceResult;
            }

            // This runs before any grouping so that every model the sort later asks about is
            // already in the shared map, even if only as "Unknown".
            AddUncategorizedMetrialDifferenceToCategoryMap(materialDifferences);
                       

            if (displayPerFloor)
            {
                // Floor headers are uppercased before grouping, so "Level 1" and "LEVEL 1" become
                // one floor. Floors keep the order of their first appearance.
                var groupedByFloor = materialDifferences.GroupBy(data => data.GroupHeader.ToUpper());

                foreach (var floorMaterialGroup in groupedByFloor)
                {
                    // Within a floor, rows with the same TargetModelNumberWithName merge into one.
                    // The descriptive fields come from the first row, and the source, target and
                    // released quantities are summed.
                    var floorMaterialData =
                        floorMaterialGroup.GroupBy(data => data.TargetModelNumberWithName)
                        .Select(data => new MaterialDifference(data.First().GroupHeader.ToUpper(),
                                                               data.First().CategoryType,
                                                               data.First().TargetModelNumber,
                                                               data.First().LineItemName,
                                                               data.First().ModelNumberType,
                                                               data.First().IsOQTModel,
                                                               data.Sum(model => model.SourceQuantity),
                                                               data.Sum(model => model.TargetQuantity),
                                                               data.Sum(model => model.TargetReleasedQuantity)));

                    // Each floor goes through the smart-lamp pairing and sort on its own. Variants
                    // are therefore only matched with a default on the same floor, and the sort
                    // order restarts for each floor.
                    materialDifferenceResult.AddRange(CreateCustomDifferenceData(floorMaterialData));
                }
            }
            else
            {
                // Without floors, the header is empty and rows merge across all areas before the
                // same pairing and sort.
                materialDifferenceResult = CreateCustomDifferenceData(materialDifferences
                                                                     .GroupBy(data => data.TargetModelNumberWithName)
                                                                     .Select(group => new MaterialDifference(string.Empty,
                                                                                                             group.First().CategoryType,
                                                                                                             group.First().TargetModelNumber,
                                                                                                             group.First().LineItemName,
                                                                                                             group.First().ModelNumberType,
                                                                                                             group.First().IsOQTModel,
                                                                                                             group.Sum(data => data.SourceQuantity),
                                                                                                             group.Sum(data => data.TargetQuantity),
                                                                                                             group.Sum(data => data.TargetReleasedQuantity)))).ToList();
            }

            if (showOnlyDifferences)
            {
                // OQT rows survive this filter even when unchanged. The next filter can still drop
                // them.
                materialDifferenceResult = materialDifferenceResult.Where(materialDifference => materialDifference.IsQuantityChanged || materialDifference.IsOQTModel).ToList();
            }

            if(!showOQTModels)
            {
                materialDifferenceResult = materialDifferenceResult.Where(materialDifference => !materialDifference.IsOQTModel).ToList();
            }

            return materialDifferenceResult;
        }



        #region Private Methods

        /// <summary>
        /// This methods process the given material difference data based on Oblania associated model numbers
        /// </summary>
        IEnumerable<MaterialDifference> CreateCustomDifferenceData(IEnumerable<MaterialDifference> diffData)
        {
            var materialDifferences = new List<MaterialDifference>();

            var oblaniaModelMap = CreateOblaniaCustomProductsMap();

            foreach (var materialDifference in diffData)
            {
                if (materialDifference.SourceQuantity == 0 || materialDifference.TargetQuantity == 0)
                {
                    // Only rows added (source 0) or removed (target 0) are candidates for pairing.
                    // A row that matches several patterns goes to the first key in dictionary
                    // enumeration order. A null TargetModelNumber makes Regex.IsMatch throw.
                    if (oblaniaModelMap.Keys.Any(key => Regex.IsMatch(materialDifference.TargetModelNumber, key.Regex, RegexOptions.Singleline)))
                    {
                        var oblaniaKey = oblaniaModelMap.Keys.First(key => Regex.IsMatch(materialDifference.TargetModelNumber, key.Regex, RegexOptions.Singleline));
                        oblaniaModelMap[oblaniaKey].Add(materialDifference);
                        continue;
                    }
                }

                // Rows that don't match any pattern, or that have both quantities non-zero, pass
                // through unchanged.
                materialDifferences.Add(materialDifference);
            }

            materialDifferences.AddRange(GetOblaniaCustomProductsData(oblaniaModelMap));

            // The paired rows are appended after the others, and the whole batch is then ordered
            // by the category map's sort order. OrderBy is stable, so ties keep this order. The
            // result is evaluated lazily, and the callers enumerate it through AddRange or ToList.
            return materialDifferences.OrderBy(materialDifference => CustomMaterialDifferenceSort(materialDifference));
        }
        /// <summary>
        /// This struct is used as a dictionary key. Equality compares both fields, so two keys
        /// built from the same model code are equal.
        /// </summary>
        private struct OblaniaModel
        {
            /// <summary>
            /// The manufacturer model code as returned by the fixture type, before any X is
            /// removed.
            /// </summary>
            public string DefaultModel;
            /// <summary>
            /// Regex matching the model numbers derived from the default model
            /// </summary>
            public string Regex;
        }
        private IEnumerable<MaterialDifference> GetOblaniaCustomProductsData(Dictionary<OblaniaModel,List<MaterialDifference>> oblaniaCustomProductsMap)
        {
            var materialDifferences = new List<MaterialDifference>();

            foreach (var kvp in oblaniaCustomProductsMap)
            {
                // A default counts only when the default model itself was removed in the target
                // (target 0). Its source quantity is what gets handed to the added variants.
                var defaultMaterial = kvp.Value.FirstOrDefault(diff => (diff.TargetQuantity == 0) && diff.TargetModelNumber == kvp.Key.DefaultModel);
                foreach (var material in kvp.Value)
                {
                    // With no removed default, every row in the bucket, including a default row
                    // that was not removed, is emitted unchanged.
                    if(defaultMaterial == null)
                    {
                        materialDifferences.Add(material);
                        continue;
                    }
                    // The default row is skipped here and added after the loop only if it still
                    // has quantity left.
                    if(material.TargetModelNumber != defaultMaterial.TargetModelNumber)
                    {
                        // Only newly added variants take over quantity, and only while the default
                        // still has source quantity. Variants earlier in the list are served
                        // first.
                        if(material.SourceQuantity == 0 && defaultMaterial.SourceQuantity >0 )
                        {
                            material.SourceModelNumber = defaultMaterial.TargetModelNumber;

                            // Moves min(default source, variant target) from the default to the
                            // variant. Example: default source 10, variant A target 4 gives A
                            // source 4 and leaves the default at 6. Variant B target 8 then gets
                            // source 6, and the default drops to 0.
                            if (defaultMaterial.SourceQuantity > material.TargetQuantity )
                            {
                                material.SourceQuantity = material.TargetQuantity;
                                defaultMaterial.SourceQuantity -= material.TargetQuantity;
                            }
                            else
                            {
                                material.SourceQuantity = defaultMaterial.SourceQuantity;
                                defaultMaterial.SourceQuantity = 0;
                            }

                                
                             
                        }
                        materialDifferences.Add(material);
                    }
                    
                }
                // A default whose source quantity was fully handed out is dropped. Otherwise it
                // remains as a removal of the quantity left over.
                if (defaultMaterial != null && defaultMaterial.SourceQuantity > 0)
                {
                    materialDifferences.Add(defaultMaterial);
                }

            }

            return materialDifferences;
        }

        /// <summary>
        /// Collects the manufacturer codes of all SmartLampFixtureType values and skips those that
        /// are null or blank.
        /// </summary>
        IEnumerable<string> GetDefaultOblaniaModels()
        {
            List<string> keaModels = new List<string>();
            foreach (SmartLampFixtureType oblaniaModel in SmartLampFixtureType.AllEnumValues)
            {
                var model = oblaniaModel.GetManufacturerModelCode();
                if ( !string.IsNullOrWhiteSpace(model))
                {
                    keaModels.Add(model);
                }
            }
            return keaModels;
        }

        Dictionary<OblaniaModel,List<MaterialDifference>> CreateOblaniaCustomProductsMap()
        {
            var defaultModels = GetDefaultOblaniaModels();
            var materialDifferenceMap = new Dictionary<OblaniaModel,List<MaterialDifference>>();

            foreach (var model in defaultModels)
            {
                // Every uppercase X is removed, not only trailing ones, and the rest becomes a
                // prefix pattern. For example, "A2X" gives "^A2.*$", which matches any model
                // starting with "A2". Other characters are used as regex syntax as they stand.
                var modelKey = model.Replace("X","");
                modelKey = $"^{modelKey}.*$";

                var oblaniaModel = new OblaniaModel
                {
                    DefaultModel = model,
                    Regex = modelKey
                };
                // A model code that appears twice produces an equal key, and Add then throws.
                materialDifferenceMap.Add(oblaniaModel, new List<MaterialDifference>());
            }

            return materialDifferenceMap;
        }


        /// <summary>
        /// When the row has a line item name, the sort order is looked up by model number and line
        /// item name. Otherwise the lookup uses the model number alone.
        /// </summary>
        int CustomMaterialDifferenceSort(MaterialDifference materialDifference)
        {
            int materialSortOrder;
            if (string.IsNullOrEmpty(materialDifference.LineItemName))
            {
                materialSortOrder = Singleton<ModelToCategoryMap>.Instance.GetModelSortOrder(materialDifference.TargetModelNumber);
            }
            else
            {
                materialSortOrder = Singleton<ModelToCategoryMap>.Instance.GetModelSortOrder(materialDifference.TargetModelNumber, materialDifference.LineItemName);
            }
            return materialSortOrder;
        }
        void AddUncategorizedMetrialDifferenceToCategoryMap(IEnumerable<MaterialDifference> materialDifferences)
        {
            foreach (var materialDifference in materialDifferences)
            {
                // An entry is added when the model is missing under either lookup form, by model
                // alone or by model plus line item name. These entries persist in the shared
                // singleton across calls.
                if (!Singleton<ModelToCategoryMap>.Instance.ContainsModel(materialDifference.TargetModelNumber) ||
                    !Singleton<ModelToCategoryMap>.Instance.ContainsModel(materialDifference.TargetModelNumber, materialDifference.LineItemName))
                {
                    // An empty line item name is stored as null, so it matches the one-argument
                    // sort lookup.
                    if (string.IsNullOrEmpty(materialDifference.LineItemName))
                    {
                        Singleton<ModelToCategoryMap>.Instance.AddModelNumberAndCategory("Unknown", materialDifference.TargetModelNumber, null);
                    }
                    else
                    {
                        Singleton<ModelToCategoryMap>.Instance.AddModelNumberAndCategory("Unknown", materialDifference.TargetModelNumber, materialDifference.LineItemName);
                    }
                }
            }
        }
        #endregion
    }
}
