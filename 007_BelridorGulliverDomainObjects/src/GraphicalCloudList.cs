/*
 * Holds the revision clouds of one sheet. Fetch queries the database only when the owning sheet
 * has been saved before. Each row goes through the cloud cache, and only clouds whose parent is
 * this sheet are kept. The sheet's list-change events are suppressed during the load. The AddNew
 * and InsertNew overloads create a cloud with this list's sheet as its parent, with a given or
 * generated name, and append or insert it.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalCloudList : DomainObjectListBase<GraphicalCloud, GraphicalSheet>
    {
        #region Constructors
        public GraphicalCloudList(GraphicalSheet parent, String listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = "Cloud";
        }
        #endregion Constructors

        #region IFetchable Members

        public override void Fetch()
        {
            if (OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.GulliverObjects_OwnerOfList_nullreference_ExceptionMessage);
            }
            // A new sheet has nothing stored yet, so the query is skipped and the list is left as
            // it is.
            if (!OwnerOfTheList.IsNew)
            {
                FetchGraphicalCloudList(OwnerOfTheList.Id);
            }
        }
        private void FetchGraphicalCloudList(UInt32 parentId)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_GraphicalCloudInParent"))
            {
                dbProvider.Add("@InpParentID", parentId);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // Suppression is set on the owning sheet rather than the list, and cleared once
                // every row has been read.
                OwnerOfTheList.SuppressListChangedEvent = true;

                while (reader.Read())
                {
                    GraphicalCloud graphicalCloudToFetch = GraphicalCloud.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    // Null means the cloud is pending deletion. The parent check skips a cached
                    // instance whose parent does not match this sheet.
                    if ((graphicalCloudToFetch != null) &&
                        (graphicalCloudToFetch.BelridorParent.Id == OwnerOfTheList.Id))
                    {
                        Add(graphicalCloudToFetch);
                    }
                }

                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        #endregion IFetchable Members

        #region Public Methods
        /// <summary>
        /// The unnamed overloads differ from the named ones only in taking their name from
        /// GetNextObjectName.
        /// </summary>
        public GraphicalCloud AddNew(IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalCloud objectToReturn = GraphicalCloud.Create(GetNextObjectName(3), shapeData,
                                                                      annotationTemplate, OwnerOfTheList);
            Add(objectToReturn);
            return objectToReturn;
        }

        public GraphicalCloud InsertNew(Int32 index, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalCloud objectToReturn = GraphicalCloud.Create(GetNextObjectName(3),
                                                                      shapeData, annotationTemplate, OwnerOfTheList);
            // Insert places the new cloud at index instead of at the end.
            Insert(index, objectToReturn);

            return objectToReturn;
        }

        public GraphicalCloud AddNew(String name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalCloud objectToReturn = GraphicalCloud.Create(name, shapeData,
                                                                      annotationTemplate, OwnerOfTheList);
            Add(objectToReturn);
            return objectToReturn;
        }

        public GraphicalCloud InsertNew(Int32 index, String name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalCloud objectToReturn = GraphicalCloud.Create(name, shapeData,
                                                                      annotationTemplate, OwnerOfTheList);
            Insert(index, objectToReturn);

            return objectToReturn;
        }

        #endregion	Public Methods
    }
}
