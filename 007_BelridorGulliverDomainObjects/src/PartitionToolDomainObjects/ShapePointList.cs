/*
 * Holds the ordered vertices of one shape, loading them from the project database or adding
 * unsaved ones. Fetch runs a single query by the owning shape's id and feeds each row through the
 * shape-point cache. Points already in memory are therefore reused rather than duplicated. AddNew
 * creates an in-memory point owned by the same shape.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;

/// <summary>
/// This class is implementation specific for internal use only
/// </summary>
public class ShapePointList : DomainObjectListBase<ShapePoint, Shape>
{
    #region Constructor

    /// <summary>
    /// Constructor of ShapePointList
    /// </summary>
    /// <param name="parent">The parent Shape. This is the Shape where the point will be added.</param>
    /// <param name="listName">The name of the list.</param>
    public ShapePointList(Shape parent, string listName) : base(parent, listName)
    {
        DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PartitionTool_ShapePoints);
    }

    #endregion

    #region Methods

    public override void Fetch()
    {
        /* If the parent is new - return */

        if (OwnerOfTheList.IsNew)
        {
            return;
        }

        uint parentID = OwnerOfTheList.Id;


        using(IDBProvider writer =
        DataAccessManager.NewProjectProvider("sel_ShapePoints"))
        {
            /* Set up input parameters */
            writer.Add("@InpParentID", parentID);
            /* Execute provider */
            IBelridorDataReader reader = writer.ExecuteReader();
            /* Suppress events on the parent until all items are loaded into list */
            OwnerOfTheList.SuppressListChangedEvent = true;
            /* Extract data from reader */
            while (reader.Read())
            {
                // Each row goes through the cache, so a point that is already loaded keeps its
                // in-memory coordinates, including unsaved moves.
                ShapePoint obj = ShapePoint.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                Add(obj);

            }
            OwnerOfTheList.SuppressListChangedEvent = false;
        }
    }

    /// <summary>
    /// Adds a new ShapePoint (Not Persistent) to the ShapePointList.  
    /// </summary>
    /// <param name="x">X-coordinate of point</param>
    /// <param name="y">Y-coordinate of point</param>
    /// <returns>Newly added ShapePoint</returns>
    internal ShapePoint AddNew(int x, int y)
    {
        // OwnerOfTheList is set in the base constructor when the Shape constructor is executed.
        ShapePoint obj = ShapePoint.Create("ShapePoint", OwnerOfTheList, x, y);
        // Every new point gets the fixed name ShapePoint and is appended after any points already
        // in the list.
        Add(obj);
        return obj;
    }

    #endregion
}
