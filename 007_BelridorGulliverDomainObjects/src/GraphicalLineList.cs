/*
 * Holds the lines that belong to one graphical sheet. Fetch loads them from the database only for
 * a sheet that has already been saved, keeps only lines whose parent id matches the owner, and
 * suppresses the owner's list-changed events while rows are added. The AddNew and InsertNew
 * overloads create a line through GraphicalLine.Create and either append it or place it at an
 * index, generating a name when none is given.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalLineList : DomainObjectListBase<GraphicalLine, GraphicalSheet>
    {
        public GraphicalLineList(GraphicalSheet parent, string listName)
            : base(parent, listName)
        {
            // Base name for the names GetNextObjectName generates for new lines.
            this.DefaultItemBaseName = "Line";
        }

        #region fetch

        public override void Fetch()
        {
            // A list without an owner throws; for a new, unsaved owner nothing is read, because it
            // has no stored lines.
            if (this.OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.DomainObjects_GraphicalLineList_Must_Have_An_Owner);
            }
            if (this.OwnerOfTheList.IsNew == false)
            {
                UInt32 parentId = this.OwnerOfTheList.Id;
                // The sheet is fetched by id and set as owner once loading is done, so the list
                // ends up holding the fetched sheet instance.
                GraphicalSheet parent = GraphicalSheet.Fetch(parentId);

                FetchGraphicalLineList(parentId);

                this.OwnerOfTheList = parent;
            }
        }

        private void FetchGraphicalLineList(UInt32 parentId)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalLineInParent"))
            {
                provider.Add("@InpParentID", parentId);

                IBelridorDataReader reader = provider.ExecuteReader();

                // Suppression brackets the loop so adding each row raises no list-changed event on
                // the owner.
                this.OwnerOfTheList.SuppressListChangedEvent = true;

                while (reader.Read())
                {
                    GraphicalLine graphicalLineObject = GraphicalLine.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    // Skips null results, which FetchInternal returns for lines held by the delete
                    // manager, and cached lines whose parent is not this owner.
                    if (graphicalLineObject != null && graphicalLineObject.BelridorParent.Id == this.OwnerOfTheList.Id)
                    {
                        this.Add(graphicalLineObject);
                    }
                }
                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        #endregion    //fetch

        #region AddNew
        public GraphicalLine AddNew(IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalLine newGraphicalLine = GraphicalLine.Create(GetNextObjectName(3), shapeData, annotationTemplate, this.OwnerOfTheList);
            this.Add(newGraphicalLine);
            return newGraphicalLine;
        }

        /// <summary>
        /// This method is to be used only be DomainObjectClone and GraphicalSheet.AllowRecreationBasedOnObjectReconciliation() method cloning logic
        /// GraphicalLines are used as their own Drawingdata. so there is no valid version of retention of shapedata. Always new shapedata must be 
        /// acquired
        /// </summary>
        public GraphicalLine InsertNew(int index, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            // Takes shape data from the caller for every new line; the line's points come only
            // from this argument.
            GraphicalLine newGraphicalLine = GraphicalLine.Create(GetNextObjectName(3), shapeData, annotationTemplate, this.OwnerOfTheList);
            this.Insert(index, newGraphicalLine);
            return newGraphicalLine;
        }
        public GraphicalLine AddNew(string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalLine newGraphicalLine = GraphicalLine.Create(name, shapeData, annotationTemplate, this.OwnerOfTheList);
            this.Add(newGraphicalLine);
            return newGraphicalLine;
        }


        public GraphicalLine InsertNew(int index, string name, IShapeData shapeData, AnnotationTemplate annotationTemplate)
        {
            GraphicalLine newGraphicalLine = GraphicalLine.Create(name, shapeData, annotationTemplate, this.OwnerOfTheList);
            this.Insert(index, newGraphicalLine);
            return newGraphicalLine;
        }
        #endregion
    }
}
