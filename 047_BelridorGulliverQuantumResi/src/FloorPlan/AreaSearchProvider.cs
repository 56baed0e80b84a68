/*
 * Answers search box queries by matching text against areas on one or more floor plan sheets and
 * returning each match with the text to show. DoSearch chooses which sheets to read from the
 * selected scope and the current floor. GetGraphicalAreasMatchingQuery filters and dedupes one
 * sheet, and CreateNewSearchResult maps each area to its display text. The same text from
 * GetPathNameGivenScopeLevel is used for matching, grouping and showing, so what the user sees is
 * what was searched.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using System.Collections.Generic;
using System.Linq;


namespace Belridor.Gulliver.QuantumResi.FloorPlan;

// The Canvas Search Box
// A typical search box just matched the search term against the resulting collection of objects.
// In our case this applies to areas in the Area Browser and in the current floor plan. 
// The search also factors the scope of the search and with that what floors and areas are seachable returnable options.

/// <summary>
/// This class is the providing mechanism for the search box.
/// It performs the search query part of searching
/// </summary>
public class AreaSearchProvider: ISearchDataProvider
{

	/// <summary>
	/// The Scope of Search
	/// </summary>
	public CanvasViewSearchScopeOptions SelectedScopeLevel
	{
		get { return scopeLevel; }
		set { scopeLevel = value; }
	}

	/// <summary>
	/// The search algoritum
	/// </summary>
	/// <param name="searchString"></param>
	/// <returns>List of areas to be selected</returns>
	public SearchResult DoSearch(string searchString)
	{

		if(FeatureFlagType.ConfigureCanvasSearchAdvancedFeatures.IsFeatureFlagEnabled())
		{
			// Currently only 1 floor viewed
			if (SelectedScopeLevel == CanvasViewSearchScopeOptions.OnlyOpenCanvas)
			{
				List<GraphicalArea> matches = GetGraphicalAreasMatchingQuery(searchString, FloorPlanViewCommonData.Instance.SelectedFloor, SelectedScopeLevel);
				return CreateNewSearchResult(searchString, matches, SelectedScopeLevel);
			}
			else
			{
				var floors = Project.Fetch().ObservableGraphicalFloorPlans.ToList();
				var selectedFloor = FloorPlanViewCommonData.Instance.SelectedFloor;
				// The selected sheet is searched first, so its matches lead the list; the loop
				// below skips it by reference so it is not read twice.
				List<GraphicalArea> matches = GetGraphicalAreasMatchingQuery(searchString, selectedFloor, SelectedScopeLevel);
				foreach (var floor in floors)
				{
					// For CurrentFloor only other sheets sharing the selected sheet's ParentFloor
					// are added; for PresentlyOpenCanvases every other floor plan in the project
					// is added.
					if (SelectedScopeLevel == CanvasViewSearchScopeOptions.CurrentFloor && floor.ParentFloor == selectedFloor.ParentFloor && !ReferenceEquals(floor, selectedFloor))
					{
						// each sheet of a multi-sheet floor can have unique areas on it that are not shared between sheets of the same floor.
						matches.AddRange(GetGraphicalAreasMatchingQuery(searchString, floor, SelectedScopeLevel));
					}
					else if (SelectedScopeLevel == CanvasViewSearchScopeOptions.PresentlyOpenCanvases && !ReferenceEquals(floor, selectedFloor))
					{
						matches.AddRange(GetGraphicalAreasMatchingQuery(searchString, floor, SelectedScopeLevel));
					}
				}

				return CreateNewSearchResult(searchString, matches, SelectedScopeLevel);
			}
				
		}
		else
		{
			// the old, pre-canvas search feature behavior
			var query = FloorPlanViewCommonData.Instance.SelectedFloor.GetGraphicalDomainObjects().OfType<GraphicalArea>()
				.Where(area => AreaNameMatchesQuery(searchString, area.Name))
				.GroupBy(area => area.Name).Select(r => r.First());
			// Old path: one entry per distinct name, taken from the first area with that name,
			// sorted by name and shown by name alone.
			return new SearchResult()
			{
				SearchTerm = searchString,
				Results = query.OrderBy(area => area.Name).ToDictionary(area => area as object, area => area.Name)
			};
		}
	}

	private CanvasViewSearchScopeOptions scopeLevel = CanvasViewSearchScopeOptions.PresentlyOpenCanvases;

	/// <summary>
	/// This exists for compatibiltity; the correct item is not used
	/// </summary>
	/// <param name="searchString"></param>
	/// <param name="correctItem"></param>
	/// <returns></returns>
	public SearchResult DoSearch(string searchString, object correctItem)
	{
		// The second argument is ignored, so both overloads give the same result.
		return DoSearch(searchString);
	}

	/// <summary>
	/// CurrentFloor shows the sheet-level path when the product supports advanced canvas features
	/// and the bare name otherwise; OnlyOpenCanvas shows the name; PresentlyOpenCanvases and any
	/// other value fall through to the domain object's path.
	/// </summary>
	private static string GetPathNameGivenScopeLevel(GraphicalArea graphArea, CanvasViewSearchScopeOptions scope)
	{
		switch (scope)
		{
			case CanvasViewSearchScopeOptions.CurrentFloor:
				if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
				{
					return graphArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;
				}
				else
				{
					return graphArea.Name;
				}
			case CanvasViewSearchScopeOptions.OnlyOpenCanvas:
				return graphArea.Name;
			case CanvasViewSearchScopeOptions.PresentlyOpenCanvases:
				break;
			default:
				break;
		}
		return graphArea.AssociatedDomainObject.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;
	}

	/// <summary>
	/// Keeps areas whose scope text contains the query and keeps the first area for each distinct
	/// scope text, then sorts by Name rather than by that text.
	/// </summary>
	private List<GraphicalArea> GetGraphicalAreasMatchingQuery(string searchString, GraphicalSheet sheet, CanvasViewSearchScopeOptions scope)
	{
		return
		[
			.. sheet.GetGraphicalDomainObjects().OfType<GraphicalArea>()
				.Where(graphArea => AreaNameMatchesQuery(searchString, GetPathNameGivenScopeLevel(graphArea, scope)))
				.GroupBy(graphArea => GetPathNameGivenScopeLevel(graphArea, scope))
				.Select(r => r.First())
				.OrderBy(area => area.Name),
		];
	}

	/// <summary>
	/// Keys are the GraphicalArea objects, the type SelectArea casts its parameter to; values are
	/// the scope text shown to the user.
	/// </summary>
	private SearchResult CreateNewSearchResult(string searchString, List<GraphicalArea> results, CanvasViewSearchScopeOptions scope)
	{
		return new SearchResult()
		{
			SearchTerm = searchString,
			Results = results.ToDictionary(graphArea => graphArea as object, graphArea => GetPathNameGivenScopeLevel(graphArea, scope))
		};
	}

	  /// <summary>
	  /// The logic to figure out if a given area would be searchable by a search string
	  /// </summary>
	  /// <param name="searchString"> The search string</param>
	  /// <param name="areaName"> the name of the area to search for</param>
	  /// <returns></returns>
	private bool AreaNameMatchesQuery(string searchString, string areaName)
	{
		// A null or empty query matches nothing, so the list stays empty until text is typed.
		if (string.IsNullOrEmpty(searchString))
		{
			return false;
		}
		// Removed characters divided by the query length gives the number of case-insensitive
		// occurrences. For example, area "Kitchen Kit" with query "kit" leaves "chen " (5 chars),
		// so 11 - 5 = 6 and 6 / 3 = 2, which matches.
		return (areaName.Length - areaName.ToLower().Replace(searchString.ToLower(), string.Empty).Length) / searchString.Length > 0;
	}
}
