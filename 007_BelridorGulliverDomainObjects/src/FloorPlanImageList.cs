/*
 * Keeps the FloorPlanImage objects of one GraphicalSheet and names new ones after a localized base
 * name. Fetch loads the sheet's image rows through one stored procedure, reusing cached instances,
 * and then makes sure the list's owner is the sheet returned by GraphicalSheet.Fetch. The AddNew
 * overloads create an image under the owning sheet with the next generated name and add it to the
 * list.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
///     Represents a collection of <see cref="FloorPlanImage" />.
/// </summary>
internal class FloorPlanImageList : DomainObjectListBase<FloorPlanImage, GraphicalSheet>
{
    /// <summary>
    /// Floor plan image list.
    /// </summary>
    public FloorPlanImageList(GraphicalSheet parent, string listName)
        : base(parent, listName)
    {
        // Base name that GetNextObjectName uses when it generates names for new images.
        this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeys.LightingImage);
    }

    /// <summary>
    /// Loades the from database.
    /// </summary>
    public override void Fetch()
    {
        // Following variable are used to revert back the changes made during FetchAllObjectsByParent(parentGraphicalSheetId) call, in which the OwnerOfTheList can get overriden and changed to a different instance
        uint parentGraphicalSheetId = this.OwnerOfTheList.Id;
        // Fetched before loading so the owner can be restored to this instance after the load.
        GraphicalSheet parentGraphicalSheet = GraphicalSheet.Fetch(parentGraphicalSheetId);

        // A sheet that has not been saved yet has no stored rows, so the query is skipped.
        if (!this.OwnerOfTheList.IsNew)
        {
            this.FetchFloorPlanImageList(parentGraphicalSheetId);
        }

        this.OwnerOfTheList = parentGraphicalSheet; // Revert back to original value in case it is overridden within the FetchAllObjectsByParent in sub checks.
    }

    private void FetchFloorPlanImageList(uint parentGraphicalSheetId)
    {
        using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_FloorPlanImageInParent"))
        {
            dbProvider.Add("@InpParentID", (uint?)parentGraphicalSheetId);
            IBelridorDataReader reader = dbProvider.ExecuteReader();

            // Reset to the fetched sheet before loading, so later steps use that instance.
            this.OwnerOfTheList = GraphicalSheet.Fetch(parentGraphicalSheetId);

            // Suppressing List Changed event because the Python Import check removes all the FloorPlanImageObjects
            // of the affected FloorPlan which results in a ListChanged eevnt which in turn results in a cache.clear()
            // because of which the GraphicalSheet object present in this FloorPlanImageList is removed from the cache
            // causing intermittent issues in the application. TFS Bug #113563
            this.OwnerOfTheList.SuppressListChangedEvent = true;
            // Cached images are reused rather than read again from the row.
            while (reader.Read())
            {
                FloorPlanImage floorPlanImage = FloorPlanImage.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                // Adding each item would otherwise raise list change events on the sheet, which
                // are suppressed above.
                this.Add(floorPlanImage);
            }

            // Reset the SuppressListChangedEvent to flase so that the ListChanged event argument is propogated back to UI
            this.OwnerOfTheList.SuppressListChangedEvent = false;
        }
    }

    /// <summary>
    /// Adds a new FloorPlanImageObject without the path.
    /// </summary>
    /// <returns>The newly added object.</returns>
    public FloorPlanImage AddNew(double pixelPerInch)
    {
        // The owner becomes the parent; the image has no path until one is set later.
        FloorPlanImage newFloorPlanImage = FloorPlanImage.Create(this.GetNextObjectName(), this.OwnerOfTheList, pixelPerInch);

        this.Add(newFloorPlanImage);
        return newFloorPlanImage;
    }

    /// <summary>
    /// Adds a new FloorPlanImageObject with the specified path.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>The newly added object.</returns>
    public FloorPlanImage AddNew(string path, double pixelPerInch)
    {
        // Same as the overload above, but the image starts with the given path.
        FloorPlanImage newFloorPlanImage = FloorPlanImage.Create(this.GetNextObjectName(), this.OwnerOfTheList, path, pixelPerInch);

        this.Add(newFloorPlanImage);
        return newFloorPlanImage;
    }

    /// <summary>
    /// Adds a new FloorPlanImageObject with the specified path and page number.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="pageNumber">The pageNumber.</param>
    /// <returns>The newly added object.</returns>
    public FloorPlanImage AddNew(string path, int pageNumber, double pixelPerInch)
    {
        // Used when the source document has several pages and a specific one is shown.
        FloorPlanImage newFloorPlanImage = FloorPlanImage.Create(this.GetNextObjectName(), this.OwnerOfTheList, path, pageNumber, pixelPerInch);

        this.Add(newFloorPlanImage);
        return newFloorPlanImage;
    }
}
