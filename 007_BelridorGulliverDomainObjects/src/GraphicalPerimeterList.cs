/*
 * Holds the perimeters of one sheet. Fetch loads them from the database for a sheet that is
 * already saved, keeping only rows whose parent is that sheet. The AddNew and InsertNew overloads
 * create a perimeter owned by the sheet and place it at the end or at a given index. When no name
 * is given, one comes from GetNextObjectName(3), with Perimeter as the base name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalPerimeterList : DomainObjectListBase<GraphicalPerimeter, GraphicalSheet>
    {
        public GraphicalPerimeterList(GraphicalSheet parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = "Perimeter";
        }

        
        public override void Fetch()
        {
            // A null owner throws; a new, unsaved owner returns without reading anything.
            if (OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.CantCreatelistWithaNullParentObject);
            }

            if (!OwnerOfTheList.IsNew)
            {
                uint parentId = OwnerOfTheList.Id;
                // The owner is fetched again by id and reassigned after the list is filled. During
                // FetchGraphicalPerimeterList the previous owner instance is still used, both for
                // the parent comparison and for event suppression.
                GraphicalSheet ownerOfGraphicalPerimeterList = GraphicalSheet.Fetch(parentId);
                FetchGraphicalPerimeterList(parentId);
                OwnerOfTheList = ownerOfGraphicalPerimeterList;
            }
        }

        private void FetchGraphicalPerimeterList(uint parentId)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_GraphicalPerimeterInParent"))
            {
                dbProvider.Add("@InpParentID", parentId);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // List-changed events on the owner are suppressed while rows are added and turned
                // back on after the loop.
                OwnerOfTheList.SuppressListChangedEvent = true;
                while (reader.Read())
                {
                    GraphicalPerimeter item = GraphicalPerimeter.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // Rows pending deletion come back as null and are skipped, as are perimeters
                    // whose parent id differs from the owner's.
                    if (item != null && item.BelridorParent.Id == OwnerOfTheList.Id)
                        Add(item);
                }
                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        /// <summary>
        /// Adds a new GraphicalPerimeter object to the list.
        /// </summary>
        /// <returns></returns>
        public GraphicalPerimeter AddNew(IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            // The template and shape data go straight to GraphicalPerimeter.Create, so shapeData
            // must be a PointData and the template must be non-null.
            GraphicalPerimeter item = GraphicalPerimeter.Create(GetNextObjectName(3), shapeData,annotationTemplate, OwnerOfTheList);
            Add(item);
            return item;
        }
        /// <summary>
        ///  Inserts a new GraphicalPerimeter object to the list.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public GraphicalPerimeter InsertNew(int index, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalPerimeter item = GraphicalPerimeter.Create(GetNextObjectName(3), shapeData, annotationTemplate, OwnerOfTheList);
            // index must be a valid position for Insert on this list.
            Insert(index, item);
            return item;
        }

        /// <summary>
        /// Adds a new GraphicalPerimeter object to the list.
        /// </summary>
        /// <returns></returns>
        public GraphicalPerimeter AddNew(string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            // The caller's name is used as given, with no generated name.
            GraphicalPerimeter item = GraphicalPerimeter.Create(name, shapeData, annotationTemplate, OwnerOfTheList);
            Add(item);
            return item;
        }
        /// <summary>
        ///  Inserts a new GraphicalPerimeter object to the list.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public GraphicalPerimeter InsertNew(int index, string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalPerimeter item = GraphicalPerimeter.Create(name, shapeData, annotationTemplate, OwnerOfTheList);
            Insert(index, item);
            return item;
        }

    }
}
