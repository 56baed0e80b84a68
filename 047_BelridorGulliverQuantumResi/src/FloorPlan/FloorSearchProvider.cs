/*
 * Supplies the floor search list. It keeps one item per distinct parent floor, matches floor names
 * by case-insensitive prefix, and orders the hits with digit runs zero-padded so that numbers sort
 * naturally. The overload taking a current item runs the same search and drops that item from the
 * results.
 */
using Belridor.Gulliver.CommonWpfControls;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class FloorSearchProvider : ISearchDataProvider
    {
        private System.Collections.ObjectModel.ObservableCollection<FloorPlanLeftViewItem> graphicalFloorPlanItems;

        public FloorSearchProvider(System.Collections.ObjectModel.ObservableCollection<FloorPlanLeftViewItem> graphicalFloorPlanItems)
        {
            this.graphicalFloorPlanItems = graphicalFloorPlanItems;
        }

        public SearchResult DoSearch(string searchString)
        {
            List<FloorPlanLeftViewItem> selectedItems = new List<FloorPlanLeftViewItem>();

            // Grouping by parent floor keeps only the first sheet item of each floor, so a floor
            // with several sheets is listed once.
            foreach (var item in graphicalFloorPlanItems.GroupBy((item) => item.GraphicalSheet.ParentFloor))
            {
                // Get sheet associated with given floor
                var sheet = item.First();

                if (sheet.FloorName.StartsWith(searchString, System.StringComparison.OrdinalIgnoreCase))
                    selectedItems.Add(sheet);
            }

            return new SearchResult()
            {
                SearchTerm = searchString,
                Results = selectedItems.OrderBy((item) => PadNumbers(item.FloorName)).ToDictionary((item) => (object)item, (item) => item.FloorName),
            };
        }

        public SearchResult DoSearch(string searchString, object currectItem)
        {
            var result = DoSearch(searchString);

            // Matching is by reference; the keys are copied into a list first, so removing entries
            // does not disturb the enumeration.
            result.Results.Keys.Where((item) => currectItem == item).ToList().ForEach((item) => result.Results.Remove(item));

            return result;
        }

        public string PadNumbers(string input)
        {
            // Each digit run is left-padded to ten places, so "Floor 10" becomes "Floor
            // 0000000010" and sorts after "Floor 0000000002". Runs longer than ten digits stay as
            // they are.
            return Regex.Replace(input, "[0-9]+", match => match.Value.PadLeft(10, '0'));
        }
    }
}
