/*
 * Holds a content template's layers. Fetch loads them from the database by the template's Id, and
 * AddNew creates one new layer per lighting layer type, both adding through the base list's Add.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Represents a list of ContentTemplateLayer objects.
    /// </summary>
    public class ContentTemplateLayerList : DomainObjectListBase<ContentTemplateLayer, ContentTemplate>
    {
        /// <summary>
        /// Initializes a new instance of the ContentTemplateLayerList class.
        /// </summary>
        /// <param name="parent">The parent of the list.</param>
        /// <param name="listName">Name of this list. Used for debugging.</param>
        public ContentTemplateLayerList(ContentTemplate parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = nameof(ContentTemplateLayer);
        }

        /// <summary>
        /// Fetches all layer templates belonging to the parent content template from the database.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Design specific to Belridor")]
        public override void Fetch()
        {
            // It is tempting to change this to an assert, but we actually have some tests that test whether or not an
            // exception will be thrown in this situation.
            if (this.OwnerOfTheList == null)
            {
                // An owner is required; a null owner throws before any query.
                throw new BelridorException(I18NStringKey.CmnAssertFailed);
            }

            // An owner still marked new skips the query and leaves the list as it is.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataBaseProvider =
                    DataAccessManager.NewProjectProvider("sel_ContentTemplateLayerInParent"))
                {
                    dataBaseProvider.Add("@InpParentID", this.OwnerOfTheList.Id);

                    IBelridorDataReader reader = dataBaseProvider.ExecuteReader();

                    // List-changed events are held on the owner while rows are added and enabled
                    // again once the loop ends.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        // Cached instances are reused, and deleted ones come back null and are
                        // left out.
                        ContentTemplateLayer belridorObject = ContentTemplateLayer.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (belridorObject != null)
                        {
                            this.Add(belridorObject);
                        }
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Add a new layer with a given layer type and intensity.
        /// The layer is added to this list's collection.
        /// </summary>
        /// <param name="zoneLayerType">Type of layer to add.</param>
        /// <param name="intensityLevel">Intensity of the new layer.</param>
        /// <returns>The new instance of the layer.</returns>
        internal ContentTemplateLayer AddNew(
            ZoneLayerType zoneLayerType,
            int intensityLevel)
        {
            // NotaLight is refused as a layer type.
            if (zoneLayerType == ZoneLayerType.NotaLight)
            {
                throw new System.ArgumentException("Content templates do not drive the NotaLight layer.", nameof(zoneLayerType));
            }

            // A type already present in the list throws. The check covers only layers in this
            // list, which ContentTemplate loads through ChildLayers before it calls here.
            if (this.Any(layer => layer.ZoneLayerType == zoneLayerType))
            {
                throw new System.InvalidOperationException($"The content template already has a {zoneLayerType} layer.");
            }

            string name = this.GetNextObjectName(3);
            ContentTemplateLayer belridorObject = ContentTemplateLayer.Create(
                name,
                zoneLayerType,
                intensityLevel,
                this.OwnerOfTheList);

            // The new layer joins the list before it is returned, so a second AddNew for the same
            // type throws.
            this.Add(belridorObject);

            return belridorObject;
        }
    }
}
