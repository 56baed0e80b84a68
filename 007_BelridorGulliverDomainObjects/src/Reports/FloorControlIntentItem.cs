/*
 * Builds the report entry for one floor, or for the project's root area, from the leaf areas below
 * it that have devices or non-shade zones. The constructor labels the floor by its path from the
 * first domain's root area and then fills the child list. Both steps run only once, so the entry
 * is a snapshot. Child areas whose items share an ID are merged into the first one seen. A
 * dictionary keyed by that ID keeps one AreaDetailInfo per kept item, and GetSimilarAreasForId
 * hands those records out.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Text;
  using Belridor.Gulliver.DomainObjects;
  using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

  /// <summary>
  /// Class that holds the label area along with its ID and whether conflicts exist.
  /// </summary>
  public class FloorControlIntentItem : IControlIntentItem
  {
    #region Private Fields

    /// <summary>
    /// Kept child items in first-seen order; a child that merges into an earlier item adds no entry
    /// of its own.
    /// </summary>
    private List<AreaControlIntentItem> childAreas;
    /// <summary>
    /// Maps each kept child's ID to its AreaDetailInfo and must stay in step with childAreas, since
    /// a repeated ID is looked up in both.
    /// </summary>
    private Dictionary<int, AreaDetailInfo> similarAreaDictionary;

    #endregion Private Fields

    public FloorControlIntentItem(Area area)
    {
      // First() throws if the project has no domains.
      Label = GetAreaPath(Project.Fetch().GetDomains().First().RootArea, area);
      PopulateChildAreas(area);
    }

    #region Properties

    /// <summary>
    /// Gets the label for this area
    /// </summary>
    public string Label { get; private set; }

    /// <summary>
    /// Gets the child areas.
    /// </summary>
    /// <value>The child areas.</value>
    public ReadOnlyCollection<AreaControlIntentItem> ChildAreas
    {
      get
      {
        return this.childAreas.AsReadOnly();
      }
    }

    #endregion Properties

    #region Private Methods

    /// <summary>
    /// Populates the child areas.
    /// </summary>
    private void PopulateChildAreas(Area parentArea)
    {
      this.similarAreaDictionary = new Dictionary<int, AreaDetailInfo>();
      this.childAreas = new List<AreaControlIntentItem>();
      AreaControlIntentItem childItem;
      List<Area> areas = null;
      // For the root, only its direct children that are leaves qualify; for a floor, all leaf
      // areas below it whose parent floor is this area qualify.
      if (parentArea.IsRoot)
        areas = parentArea.GetAreas().Where(x => x.IsLeaf && !x.IsInstanceArea && x.HasDevicesOrNonShadeZones).ToList();
      else
        areas = parentArea.GetAllLeafAreas(false).Where(area => area.HasDevicesOrNonShadeZones && area.GetParentFloor() == parentArea).ToList();
      // Instance areas are skipped here for both branches; the root branch also filters them out
      // earlier.
      foreach (Area area in areas.Where(area => !area.IsInstanceArea))
      {
        childItem = new AreaControlIntentItem(this.GetAreaPath(parentArea, area), area);
        if (!this.similarAreaDictionary.ContainsKey(childItem.ID))
        {
          this.childAreas.Add(childItem);
          this.similarAreaDictionary.Add(childItem.ID, new AreaDetailInfo(childItem));
        }
        else
        {
          int key = childItem.ID;
          AreaControlIntentItem similarItem = this.childAreas.First(area1 => area1.ID == key);
          // When Merge succeeds, the kept item absorbs the new one and only its detail record is
          // updated. Otherwise the detail record is re-keyed under similarItem's ID as it reads
          // after Merge, and the new item is added with a fresh record. Dictionary.Add throws on a
          // duplicate key, so this branch relies on those two IDs not already being keys.
          if (similarItem.Merge(childItem))
          {
            this.similarAreaDictionary[key].UpdateAreaDetails(childItem);
          }
          else
          {
            AreaDetailInfo detailInfo = this.similarAreaDictionary[key];
            this.similarAreaDictionary.Remove(key);
            this.similarAreaDictionary.Add(similarItem.ID, detailInfo);
            this.childAreas.Add(childItem);
            this.similarAreaDictionary.Add(childItem.ID, new AreaDetailInfo(childItem));
          }
        }
      }
    }

    /// <summary>
    /// Gets the path for the given area in the tree, and areas with similarities will have the same path
    /// </summary>
    /// <param name="parentArea">The parent area.</param>
    /// <param name="area">The area.</param>
    /// <returns>Label path </returns>
    private string GetAreaPath(Area parentArea, Area area)
    {
      // Walks up the Area ancestors, prepending each name and PathProvider.Separator, and stops at
      // parentArea or at the top of the tree. Example: Office under Wing A under floor Level 2,
      // with Level 2 as parentArea, gives WING A, the separator, then OFFICE.
      var path = new StringBuilder(area.Name);
      var pathArea = (Area)area.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area);
      while (pathArea != null && parentArea != pathArea)
      {
        path.Insert(0, pathArea.Name + PathProvider.Separator);
        pathArea = (Area)pathArea.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area);
      }

      return path.ToString().ToUpperInvariant();
    }

    /// <summary>
    /// Gets the similar areas for id.
    /// </summary>
    /// <param name="idForArea">The id for area.</param>
    /// <returns>Area detail info</returns>
    public AreaDetailInfo GetSimilarAreasForId(int idForArea)
    {
      // An unknown ID gives null rather than throwing.
      if (this.similarAreaDictionary.ContainsKey(idForArea))
      {
        return this.similarAreaDictionary[idForArea];
      }

      return null;
    }

    #endregion Private Methods
  }
}
