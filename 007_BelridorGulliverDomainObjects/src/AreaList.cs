/*
 * Holds the child areas of one parent area and fills them from the database. Fetch runs a single
 * recursive query for every area beneath the parent, then assembles the tree in memory. Each
 * fetched area is grouped by its parent id and receives its own child list, but only the direct
 * children, sorted, go into this list. List-changed events stay off on all touched areas until the
 * tree is linked. Inserting an area notifies the owner, may delete the new parent's graphical
 * objects, and releases warehouse areas from their floor plan when they change floor.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a list of areas under a parent area.
    /// </summary>
    /// <remarks>
    /// <para>In addition to the standard features, 
    /// it ensures that the default names given to newly added areas do not conflict with names of existing areas.</para>
    /// </remarks>
    internal class AreaList : DomainObjectListBase<Area, Area>
    {
        /// <summary>
        /// The level passed in at construction or set through HierarchyLevel; it is not exposed for
        /// reading here.
        /// </summary>
        private byte hierarchyLevel;

        public AreaList(Area parent, byte hierarchyLevel, string listName)
            : base(parent, listName)
        {
            if (parent.IsRegion)
            {
                DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Model_Area);
            }
            else
            {
                DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Area_New_Area_Name);
            }
            
            this.hierarchyLevel = hierarchyLevel;
        }

        public byte HierarchyLevel
        {
            // Write-only; setting it relevels every area in the list to one below the given level,
            // and since byte arithmetic wraps, a level of 0 gives the children 255.
            set
            {
                this.hierarchyLevel = value;
                foreach (Area area in this.Items)
                {
                    area.SetHierarchyLevel((byte)(this.hierarchyLevel - 1));
                }
            }
        }

        #region Fetch

        public override void Fetch()
        {
            uint parentAreaId = OwnerOfTheList.Id;

            // The owner is fetched by its own id and becomes OwnerOfTheList once the list is
            // loaded; the list's level becomes the owner's level plus one.
            Area parentArea = Area.Fetch(parentAreaId);
            FetchAreaList(parentAreaId);
            OwnerOfTheList = parentArea;
            hierarchyLevel = (byte)(parentArea.HierarchyLevel + 1);
        }

        /// <summary>
        /// Fetches the list of Areas recursively till we hit a Lighting Area and stores the areas
        /// </summary>
        /// <param name="parentAreaId">Represents the parent area Id lwhich we are trying to fetch the areas</param>
        private void FetchAreaList(uint parentAreaId)
        {
            // A new area has no stored children, so nothing is read.
            if (!OwnerOfTheList.IsNew)
            {
                SortedList<uint, Area> allParentAreas;
                Dictionary<uint?, List<Area>> parentAreaToChildAreasGrouping;
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_AreasInAreaRecursive"))
                {
                    dataProvider.Add("@InpAreaID", parentAreaId);
                    IBelridorDataReader reader = dataProvider.ExecuteReader();

                    //The below statement for setting OwnerOfTheList should not be in Fetch or any method of the parent Areas. 
                    //Reason: usually domain objects are same between projects but they hold different ids. 
                    //Also Services performed on Domain objects hold the data regarding that domain object at that time. 
                    //Re referencing the objects to projects is important when Domain objects are released.
                    OwnerOfTheList = Area.Fetch(parentAreaId);
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    // Keyed by area id; SortedList.Add throws ArgumentException if the query
                    // returns the same id twice.
                    allParentAreas = new SortedList<uint, Area>();

                    //iterate the Area Records.
                    while (reader.Read())
                    {
                        Area childArea = Area.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (childArea != null)
                        {
                            //Add it to the dictionaries, These will used later since the sql is not guaranteed to arrange records
                            //so that the children Areas are avialable by the time we process a parent area
                            allParentAreas.Add(childArea.Id, childArea);
                            // Each fetched area's events stay suppressed until the whole tree is
                            // linked, so building the child lists raises no change events.
                            childArea.SuppressListChangedEvent = true;
                        }
                    }
                }

                //Group areas by the parents that they belong to.
                parentAreaToChildAreasGrouping = new Dictionary<uint?, List<Area>>();
                foreach (Area childArea in allParentAreas.Values)
                {
                    // Every area returned by the recursive query must have a parent; one without
                    // is treated as a broken hierarchy and aborts the fetch.
                    if (childArea.BelridorParent == null)
                    {
                        throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.CorruptedAreaHierarchyErrorMessage);
                    }

                    AddChildToParentGrouping(parentAreaToChildAreasGrouping, childArea.BelridorParent.Id, childArea);
                }

                //Create child area lists in Areas.
                foreach (Area parentArea in allParentAreas.Values)
                {
                    //Having a Child is not Mandatory
                    if (parentAreaToChildAreasGrouping.ContainsKey(parentArea.Id))
                    {
                        List<Area> childAreas = parentAreaToChildAreasGrouping[parentArea.Id];
                        // Every fetched area gets a child list, an empty one for leaves, so the
                        // whole subtree is populated from this single query.
                        parentArea.CreateChildAreaList(childAreas, parentArea.HierarchyLevel);
                    }
                    else  //Initialise with empty list.
                    {
                        parentArea.CreateChildAreaList(new List<Area>(), parentArea.HierarchyLevel);
                    }
                }

                Area currentArea = Area.Fetch(parentAreaId);

                OwnerOfTheList = currentArea;
                // Only the direct children of the requested area go into this list, in sort order;
                // deeper areas are reached through the child lists built above.
                if (parentAreaToChildAreasGrouping.ContainsKey(parentAreaId))
                {
                    List<Area>  childAreas = parentAreaToChildAreasGrouping[currentArea.Id];

                    Area.SortAreasBySortOrder(childAreas);

                    foreach (Area childArea in childAreas)
                    {
                        AddInternal(childArea);
                    }
                }

                // Events come back on for every fetched area and then for the owner, but only
                // after all lists are linked.
                foreach (Area parentArea in allParentAreas.Values)
                {
                    parentArea.SuppressListChangedEvent = false;
                }

                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        private static void AddChildToParentGrouping(Dictionary<uint?, List<Area>> parentGroupings, uint? parentId, Area areaToAdd)
        {
            // Creates the group for a parent id when its first child arrives.
            if (!parentGroupings.ContainsKey(parentId))
            {
                parentGroupings.Add(parentId, new List<Area>());
            }

            parentGroupings[parentId].Add(areaToAdd);
        }

        #endregion

        #region List Modification Methods
        internal void AddInternal(Area area)
        {
            // Sets ParentList and writes straight to Items, so none of the notifications or
            // graphics handling in InsertItem run.
            area.ParentList = this;
            this.Items.Add(area);
        }

        public override Area AddNew()
        {
            // With no name given, the base list's GetNextObjectName supplies one.
            return AddNew(GetNextObjectName(3));
        }

        public override Area AddNew(string name)
        {
            Area newArea = Area.Create(name, OwnerOfTheList);

            Add(newArea);

            return newArea;
        }

        public override Area InsertNew(int index)
        {
            return InsertNew(index, GetNextObjectName(3));
        }

        public override Area InsertNew(int index, string name)
        {
            Area newArea = Area.Create(name, OwnerOfTheList);

            // Goes through Insert, so the InsertItem handling below applies to the new area.
            Insert(index, newArea);

            return newArea;
        }

        protected override void InsertItem(int index, Area item)
        {
            if (item != null)
            {
                // These are read before the base insertion so they describe the item's placement
                // beforehand; an item already in this list is only being moved and skips the
                // handling below.
                bool isAreaBeingMoved = (item.ParentList == this);
                Area currentParentArea = item.BelridorParent as Area;
                GraphicalSheet parentFloor = item.DefaultParentFloor;

                base.InsertItem(index, item);

                if (!isAreaBeingMoved)
                {
                    //we need to raise the event only when the area is actually being added 
                    // new or from another parent
                    if (!this.OwnerOfTheList.SuppressListChangedEvent)
                    {
                        // Skipped while the owner is loading with its events suppressed.
                        OwnerOfTheList.OnChildAreaAdded(item);
                    }

                    Area newParentArea = item.BelridorParent as Area;
                    // When the new parent has a default graphical object of any type other than
                    // FancyGraphics, every graphical object assigned to it is deleted; the loop
                    // runs over a copy, so deleting does not alter the collection being
                    // enumerated.
                    if (newParentArea.DefaultAssignedGraphicalObject != null && newParentArea.DefaultAssignedGraphicalObject.GraphicalItemType != GraphicalItemType.FancyGraphics)
                    {
                        IList<GraphicalDomainObjectBase> graphicals = new List<GraphicalDomainObjectBase>(newParentArea.AssignedGraphicalObjectReadOnlyCollection);

                        foreach (GraphicalDomainObjectBase gfpObject in graphicals)
                        {
                            gfpObject.Delete();
                        }
                    }

                    if (item.IsWarehouseArea)
                    {
                        // A warehouse area that had no parent, or whose former parent sits on a
                        // different default floor, is unassigned from its floor plan, and the
                        // owner check below is skipped.
                        if (currentParentArea == null || currentParentArea.DefaultParentFloor != OwnerOfTheList.DefaultParentFloor)
                        {
                            this.UnassignFromGraphicalFloorplan(item);
                            return;
                        }
                    }

                    // Otherwise, adding any area under a warehouse area unassigns that owner from
                    // its floor plan.
                    if (OwnerOfTheList.IsWarehouseArea)
                    {
                        this.UnassignFromGraphicalFloorplan(OwnerOfTheList);
                    }
                }
            }
        }

        private void UnassignFromGraphicalFloorplan(Area area)
        {
            area.AssociatedGraphicalFloorPlan.UnassignWarehouse(area);
        }

        protected override void OnItemRemoved(Area item, bool suppressListChangedEvent)
        {
            // Removal is reported to the owner unless the caller suppresses events.
            if (!suppressListChangedEvent)
            {
                OwnerOfTheList.OnChildAreaRemoved(item);
            }
        }
        #endregion // List Modification Methods
    }
}
