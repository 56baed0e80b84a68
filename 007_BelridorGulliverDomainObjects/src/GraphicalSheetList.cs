/*
 * Holds the floor-plan canvases (GraphicalSheet objects) that belong to one Project. The
 * constructor picks the default base name for new sheets from the localized string table,
 * depending on the product type. Fetch reloads the owning project and then reads every sheet
 * stored under its id, reusing cached sheet instances. The two AddNew overloads create a sheet for
 * the owning project, append it and return it; one takes a given name, the other generates one.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    ///  The graphical sheet list
    /// </summary>
    internal class GraphicalSheetList : DomainObjectListBase<GraphicalSheet, Project>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">The parent Project</param>
        /// <param name="listName">The list name</param>
        public GraphicalSheetList(Project parent, string listName)
            : base(parent, listName)
        {
            // Products that support the advanced canvas features get the Canvas string and all
            // others get the CanvasCore string; AddNew() uses the chosen value as the base for
            // generated names.
            DefaultItemBaseName = GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() ? 
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Canvas) :
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CanvasCore);
        }

        /// <summary>
        /// Fetches GraphicalSheetList
        /// </summary>
        public override void Fetch()
        {
            // The id is read from the current owner before the owner is replaced, so
            // FetchGraphicalSheetList still checks IsNew and toggles events on the earlier owner
            // instance.
            uint id = OwnerOfTheList.Id;

            Project owner = Project.Fetch(id);

            FetchGraphicalSheetList(id);

            // The freshly fetched project becomes the owner only after the sheets have been added.
            OwnerOfTheList = owner;
        }

        /// <summary>
        /// Fetch graphical sheet from DB/cache
        /// </summary>
        /// <param name="parentId"></param>
        private void FetchGraphicalSheetList(uint parentId)
        {
            //Perform a fetch only if the owning project is not new
            if (!OwnerOfTheList.IsNew)
            {
                // The stored procedure returns one row per sheet whose parent is the given project
                // id.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_GraphicalFloorPlansInParent"))
                {
                    dbProvider.Add("@InpParentID", parentId);

                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // The owning project's list-changed events stay switched off while rows are
                    // added and are switched back on after the last row.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // A sheet already in the cache is returned as is, so one id always maps to
                        // a single shared instance in the list.
                        GraphicalSheet graphicalSheet = GraphicalSheet.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(graphicalSheet);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Add a new item to the list with a default name from the
        /// language file, based on the name of the object type.
        /// </summary>
        /// <returns>The new item</returns>
        public override GraphicalSheet AddNew()
        {
            // Delegates to AddNew(string) with a name that GetNextObjectName derives from
            // DefaultItemBaseName.
            return AddNew(this.GetNextObjectName(DefaultItemBaseName,1,null));
        }

        /// <summary>
        /// Adds a new object with a specific name.
        /// </summary>
        /// <param name="name">Name of the newly created object</param>
        /// <returns>The new item</returns>
        public override GraphicalSheet AddNew(string name)
        {
            // The sheet is created with the owning project and then appended, so the returned item
            // is already in this list.
            GraphicalSheet newItem = GraphicalSheet.Create(name, this.OwnerOfTheList);
            Add(newItem);
            return newItem;
        }
    }
}
