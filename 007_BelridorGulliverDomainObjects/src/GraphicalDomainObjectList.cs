/*
 * Holds the drawing items that belong to one graphical sheet and loads them from the project
 * database. Fetch reads the sheet again and, for a sheet that is already stored, loads its items
 * through a stored procedure, with a factory that reuses cached instances. The AddNew overloads
 * create items through the factory, with either a generated or a given name, and tie them to a
 * project object when one is given. Every insertion goes through InsertItem, which sets up
 * cross-sheet references for new items or items arriving from another sheet.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// List of graphical domain objects
    /// </summary>
    internal class GraphicalDomainObjectList : DomainObjectListBase<GraphicalDomainObjectBase, GraphicalSheet>
    {
        #region CTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalDomainObjectList"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="listName">Name of the list.</param>
        public GraphicalDomainObjectList(GraphicalSheet parent, string listName)
            : base(parent, listName)
        {
            // The localized base name feeds GetNextObjectName, which generates the names of items
            // created without an explicit name.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Obj);
        }

        #endregion CTOR

        #region Overridden Methods

        /// <summary>
        /// Fetches this instance.
        /// </summary>
        public override void Fetch()
        {
            // The items are loaded while the current owner is still in place, so the suppress flag
            // is toggled on that instance; the freshly fetched sheet becomes the owner only
            // afterwards.
            var id = OwnerOfTheList.Id;
            var ownerOfTheList = GraphicalSheet.Fetch(id);

            // A new sheet has no stored rows, so the database query is skipped for it.
            if (OwnerOfTheList.IsNew == false)
            {
                FetchGraphicalItemList(id);
            }

            OwnerOfTheList = ownerOfTheList;
        }

        #endregion Overridden Methods

        #region Fetch methods

        /// <summary>
        /// Fetches the graphical item list.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        private void FetchGraphicalItemList(uint parentId)
        {
            // The provider is disposed when the block ends; the parent id is the sheet's Id.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_GraphicalObjectsInParent"))
            {
                dbProvider.Add("@InpParentID", parentId);
                var reader = dbProvider.ExecuteReader();

                // Suppress list changed events while fetching objects 
                OwnerOfTheList.SuppressListChangedEvent = true;

                while (reader.Read())
                {
                    // The factory returns the cached instance when the item is already loaded, so
                    // one stored row never produces two objects; rows for which it returns null
                    // are skipped.
                    var domainObject = GraphicalObjectFactory.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (domainObject != null)
                    {
                        Add(domainObject);
                    }
                }

                // Reset the suppress flag to false after fetching objects 
                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        #endregion Fetch methods

        #region AddNew Methods

        /// <summary>
        /// Adds new shapegraphiclist item.
        /// </summary>
        /// <param name="graphicalItemType"> Version of the shapegraphiclist model.</param>
        /// <param name="associatedDomainObject"> The domain object associated with the created device model.</param>
        /// <param name="shapeData">The shape data.</param>
        internal GraphicalDomainObjectBase AddNew(GraphicalItemType graphicalItemType, ProjectDomainObjectBase associatedDomainObject, IShapeData shapeData)
        {
           // The shape data is cast directly, so data that is not IDrawingData throws
           // InvalidCastException here.
           GraphicalDomainObjectBase graphicalObject = GraphicalObjectFactory.CreateNewGraphicalObject(
                         graphicalItemType,
                         GetNextObjectName(DefaultItemBaseName),
                         (IDrawingData)shapeData,
                         OwnerOfTheList);

            Add(graphicalObject);
            // The item is added to the list first and only then assigned to the project object.
            associatedDomainObject.AssignGraphicalObject(graphicalObject);

            return graphicalObject;
        }

        /// <summary>
        /// Adds new shapegraphiclist item.
        /// </summary>
        /// <param name="graphicalItemType"> Version of the shapegraphiclist model.</param>
        /// <param name="associatedDomainObject"> The domain object associated with the created device model.</param>
        internal GraphicalDomainObjectBase AddNew(GraphicalItemType graphicalItemType, ProjectDomainObjectBase associatedDomainObject)
        {
            // Here the project object goes to the factory itself instead of being assigned
            // afterwards.
            GraphicalDomainObjectBase graphicalObject = GraphicalObjectFactory.CreateNewGraphicalObject(
                         graphicalItemType,
                         GetNextObjectName(DefaultItemBaseName),
                         associatedDomainObject,
                         OwnerOfTheList);

            Add(graphicalObject);

            return graphicalObject;
        }

        /// <summary>
        /// Adds new shapegraphiclist item.
        /// </summary>
        /// <param name="graphicalItemType">Version of the shapegraphiclist model.</param>
        /// <param name="childName">The name for the create child device.</param>
        /// <param name="associatedDomainObject">The domain object associated with the created device model.</param>
        /// <param name="shapeData">The shape data.</param>
        internal GraphicalDomainObjectBase AddNew(GraphicalItemType graphicalItemType, string childName, ProjectDomainObjectBase associatedDomainObject, IShapeData shapeData)
        {
            GraphicalDomainObjectBase graphicalObject = AddNew(graphicalItemType, associatedDomainObject, shapeData);
            // The given name is applied to the project object; the graphical item keeps its
            // generated name.
            associatedDomainObject.Name = childName;
            return graphicalObject;
        }

        /// <summary>
        /// Adds new shapegraphiclist item.
        /// </summary>
        /// <param name="graphicalItemType">Version of the shapegraphiclist model.</param>
        /// <param name="childName">The name for the create child device.</param>
        /// <param name="associatedDomainObject">The domain object associated with the created device model.</param>
        internal GraphicalDomainObjectBase AddNew(GraphicalItemType graphicalItemType, string childName, ProjectDomainObjectBase associatedDomainObject)
        {
            GraphicalDomainObjectBase graphicalObject = AddNew(graphicalItemType, associatedDomainObject);
            associatedDomainObject.Name = childName;

            return graphicalObject;
        }

        /// <summary>
        /// Adds the new.
        /// </summary>
        /// <param name="graphicalItemType">Type of the graphical item.</param>
        /// <param name="shapeData">The shape data.</param>
        /// <returns></returns>
        internal GraphicalDomainObjectBase AddNew(GraphicalItemType graphicalItemType, IShapeData shapeData)
        {
            // Uses a generated name, then delegates to the named overload below.
            return AddNew(graphicalItemType, GetNextObjectName(DefaultItemBaseName), shapeData);
        }

        /// <summary>
        /// Adds the new.
        /// </summary>
        /// <param name="graphicalItemType">Type of the graphical item.</param>
        /// <param name="childName">Name of the child.</param>
        /// <param name="shapeData">The shape data.</param>
        /// <returns></returns>
        internal GraphicalDomainObjectBase AddNew(GraphicalItemType graphicalItemType, string childName, IShapeData shapeData)
        {
            // Here the shape data is converted with "as", so data that is not IDrawingData reaches
            // the factory as null instead of throwing.
            GraphicalDomainObjectBase graphicalObject = GraphicalObjectFactory.CreateNewGraphicalObject(
                         graphicalItemType,
                         childName,
                         shapeData as IDrawingData,
                         OwnerOfTheList);

            Add(graphicalObject);

            return graphicalObject;
        }

        /// <summary>
        /// Inserts an element into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The object to insert.</param>
        protected override void InsertItem(int index, GraphicalDomainObjectBase item)
        {
            // The parent is captured before the base insert so the code can later tell whether the
            // item came from another sheet.
            GraphicalSheet originalParent = (GraphicalSheet)item.BelridorParent;
            // For further details refer base class implementation
            base.InsertItem(index, item);
            // Example: an item moved from sheet A into this list for sheet B has original parent A
            // and parent B afterwards, so its references are updated; an item fetched into the
            // sheet it already belongs to is skipped.
            if (item.IsNew || !item.BelridorParent.Equals(originalParent))
            {
                // Update Cross Sheet Reference for the shape created by fetching. here we need to add the reference shapes for the newly pasted graphical objects.
                // In case of the graphical objects which are fetched, they have a entry in DB hence we can skip them.
                item.UpdateAllCrossSheetReferences();
            }
        }

        #endregion AddNew Methods
    }
}
