/*
 * Wraps an Area domain object for the UI, turning tree operations into domain calls followed by
 * the model-view refreshes they need. Navigation walks a parent's combined templated and
 * non-templated child list to find siblings and leaf areas in order. Moves and pastes capture the
 * old parent before calling the domain layer, so both ends of the move can refresh counts,
 * engraving, spelling and sensor state. Counters such as ordered engravable devices bubble up
 * through ParentAreaModelView to the root. Many members here are empty virtual hooks or return
 * null, leaving subclasses to supply per-area behaviour, while ModelViewCache maps domain areas
 * back to their model views.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Provides access to an Area and its associated properties.
    /// Note that this is not the root area or project, and it is only for non-grafik eye cases.
    /// </summary>
    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, ISharedSceneParentModelView
    {
        #region Moving methods

        /// <summary>
        /// Adds a new area under the assignable objects area.
        /// </summary>
        /// <param NAME="index">The index.</param>
        /// <param NAME="name">The NAME.</param>
        /// <exception cref="InvalidModelViewOperationException">
        /// If this instance is a leaf.
        /// </exception>
        /// <exception cref="NameConflictException">
        /// If new name conflicts with another child area.
        /// </exception>
        /// <exception cref="OutOfRangeException">
        /// The index is out of range.
        /// </exception>
        /// <exception cref="ObjectTypeMismatchException">
        ///  The new area doesnt match the limits of this area.
        /// </exception>
        public virtual AreaModelView AddNewArea(int index, string name)
        {
            Area myNewArea = null;
            // The name is validated before the domain layer creates the child at the given index,
            // so a conflicting or invalid name fails before anything is added. The domain call can
            // also reject a leaf parent or an out-of-range index.
            myNewArea = Area.AddNewArea(index, GetValidatedName(name));
            // The model view is looked up in this area's child collection rather than built here,
            // so the caller receives the same instance the tree shows.
            AreaModelView myNewAreaModelView = AreaModelViewCollection.GetModelView(myNewArea);
            // Add mode marks the new view as freshly created. Both link-assignment setups must run
            // before the view is returned, so that the area and its assignable objects can take
            // link assignments at once.
            myNewAreaModelView.Mode = ModelViewModes.Add;
            myNewAreaModelView.SetupAreaForLinkAssignment();
            myNewAreaModelView.SetupAreaAssignableObjectsForLinkAssignment();
            return myNewAreaModelView;
        }

        /// <summary>
        /// Adds a new area under the assignable objects area.
        /// </summary>
        /// <param name="areaName">Area name.</param>
        /// <param name="processorModelView">Processor Model View.</param>
        /// <returns>Area ModelView.</returns>
        public AreaModelView AddNewArea(String areaName, ProcessorModelView processorModelView)
        {
            // The single-argument overload creates the area, and the processor then takes the
            // assignment. processorModelView must therefore be non-null, or the area stays created
            // but unassigned when the call throws.
            AreaModelView areaModelView = AddNewArea(areaName);
            processorModelView.AssignArea(areaModelView);
            return areaModelView;
        }

        /// <summary>
        /// Gets all leaf areas.
        /// </summary>
        /// <param name="includeSelf">if set to <c>true</c> [include self].</param>
        public List<AreaModelView> GetAllLeafAreas(bool includeSelf = false)
        {
            // Builds a new list on each call from the domain's leaf walk, mapping every Area to
            // its cached model view, so the order matches the domain order. With includeSelf true,
            // a leaf area may appear in its own result.
            var leafAreas = new List<AreaModelView>();
            foreach (Area area in Area.GetAllLeafAreas(includeSelf))
            {
                leafAreas.Add(ModelViewCache.GetModelView<AreaModelView>(area));
            }
            return leafAreas;
        }

        /// <summary>
        /// Gets all non leaf areas in the Model View Collection, excludes device child
        /// </summary>
        public List<AreaModelView> AllNonLeafAreas
        {
            get
            {
                // A fresh list is built on every read, so callers that keep the result will not
                // see later changes to the tree.
                var nonLeafAreas = new List<AreaModelView>();
                foreach (Area area in Area.GetAllNonLeafAreas())
                {
                    nonLeafAreas.Add(ModelViewCache.GetModelView<AreaModelView>(area));
                }
                return nonLeafAreas;
            }
        }

        /// <summary>
        /// Gets the next leaf node for a given area.
        /// </summary>
        /// <returns>Next leaf AreaModelView with Areas templated</returns>
        public AreaModelView GetNextLeafNode()
        {
            // Passing false means the search starts after this area rather than accepting it as
            // the answer.
            return GetNextLeafNode(false);
        }
        /// <summary>
        /// Gets the previous leaf node for a given area.
        /// </summary>
        /// <returns>Previous leaf AreaModelView with templated areas</returns>
        public AreaModelView GetPreviousLeafNode()
        {
            // Passing false means the search starts before this area rather than accepting it as
            // the answer.
            return GetPreviousLeafNode(false);
        }

        /// <summary>
        /// Gets the next leaf node for a given area.
        /// </summary>
        /// <param name="isCurrentLeaf">if set to <c>true</c> [is current leaf].</param>
        /// <returns>Next leaf AreaModelView with Areas templated</returns>
        public AreaModelView GetNextLeafNode(bool isCurrentLeaf)
        {
            // All navigation works on the cached model view for this Area, so the steps below
            // follow the same instances the tree uses.
            AreaModelView myNextLeafAreaModelView = ModelViewCache.GetModelView<AreaModelView>(Area);
            // A non-leaf with children descends. With isCurrentLeaf true, the first combined child
            // is searched in the same mode, so the result is the first leaf inside this subtree.
            if (!myNextLeafAreaModelView.IsLeaf && !myNextLeafAreaModelView.AreaModelViewCollection.IsNullOrEmpty())
            {
                if (!myNextLeafAreaModelView.TemplatedAndNonTemplatedAreaCollection.IsNullOrEmpty())
                {
                    return myNextLeafAreaModelView.TemplatedAndNonTemplatedAreaCollection.First().GetNextLeafNode(true);
                }
                else
                {
                    // When the combined collection is empty but plain children exist, the search
                    // resumes from the last plain child in next-after mode, so it moves past this
                    // subtree rather than into it.
                    return myNextLeafAreaModelView.AreaModelViewCollection[myNextLeafAreaModelView.AreaModelViewCollection.Count - 1].GetNextLeafNode();
                }
            }
            else
            {
                // A leaf, or a non-leaf with no children, is returned as-is only when the caller
                // asked whether the current node itself qualifies.
                if (isCurrentLeaf)
                {
                    return myNextLeafAreaModelView;
                }

                // Looks for the next sibling. When there is none, the loop climbs one parent at a
                // time and retries, and stops at the root. For example, with Root holding A (a1,
                // a2) and B (b1), starting from a2 finds no sibling, climbs to A, finds B, and B
                // then descends to b1.
                AreaModelView myNextNodeAreaModelView = myNextLeafAreaModelView.GetNextOrPreviousNode(true);
                while (null == myNextNodeAreaModelView)
                {
                    if (myNextLeafAreaModelView.IsRoot)
                    {
                        break;
                    }
                    myNextLeafAreaModelView = myNextLeafAreaModelView.ParentAreaModelView;
                    myNextNodeAreaModelView = myNextLeafAreaModelView.GetNextOrPreviousNode(true);
                }
                myNextLeafAreaModelView = myNextNodeAreaModelView;
                // Null means the walk reached the root with no later sibling, so there is no next
                // leaf. Otherwise the found node is searched in current-node mode for its first
                // leaf.
                return null == myNextLeafAreaModelView ? null : myNextLeafAreaModelView.GetNextLeafNode(true);
            }
        }

        /// <summary>
        /// Gets the previous leaf node for a given area.
        /// </summary>
        /// <param name="isCurrentLeaf">if set to <c>true</c> [is current leaf].</param>
        /// <returns>Previous leaf AreaModelView with templated areas</returns>
        public AreaModelView GetPreviousLeafNode(bool isCurrentLeaf)
        {
            AreaModelView myPrevLeafNodeModelView = ModelViewCache.GetModelView<AreaModelView>(Area);
            if (isCurrentLeaf)
            {
                // In current-node mode a leaf answers itself, and a non-leaf hands off to its last
                // combined child so that the deepest last leaf is found.
                if (myPrevLeafNodeModelView.IsLeaf)
                {
                    return myPrevLeafNodeModelView;
                }
                else
                {
                    if ((!myPrevLeafNodeModelView.TemplatedAndNonTemplatedAreaCollection.IsNullOrEmpty()))
                    {
                        return myPrevLeafNodeModelView.TemplatedAndNonTemplatedAreaCollection.Last().GetPreviousLeafNode(true);
                    }
                    else
                    {
                        // A non-leaf with no combined children holds no leaf, so the search
                        // continues backwards from it in before-this mode.
                        return myPrevLeafNodeModelView.GetPreviousLeafNode();
                    }
                }
            }
            else
            {
                // Mirrors the next-leaf climb: it takes the previous sibling, and when there is
                // none it climbs through parents until one has a previous sibling or the root is
                // reached. With Root holding A (a1, a2) and B (b1), starting from b1 climbs to B
                // and finds A, and A then descends to a2.
                AreaModelView myPrevNodeAreaModelView = myPrevLeafNodeModelView.GetNextOrPreviousNode(false);
                while (null == myPrevNodeAreaModelView)
                {
                    if (myPrevLeafNodeModelView.IsRoot)
                    {
                        break;
                    }
                    myPrevLeafNodeModelView = myPrevLeafNodeModelView.ParentAreaModelView;
                    myPrevNodeAreaModelView = myPrevLeafNodeModelView.GetNextOrPreviousNode(false);
                }
                myPrevLeafNodeModelView = myPrevNodeAreaModelView;
                // Null means nothing precedes this area in the tree. Otherwise the found node is
                // searched in current-node mode for its last leaf.
                return null == myPrevLeafNodeModelView ? null : myPrevLeafNodeModelView.GetPreviousLeafNode(true);
            }
        }

        /// <summary>
        /// Gets the Next/Previous Node After/Before the given node
        /// </summary>
        /// <param NAME="getNext">Represents true for next node and false for previous node</param>
        /// <returns>AreaModelView of sibling in the given direction if it exists.</returns>
        public AreaModelView GetNextOrPreviousNode(bool getNext)
        {
            // The root has no siblings and always yields null. A non-root area also yields null
            // when its parent or the parent's combined child collection is null.
            AreaModelView myNextNodeAreaModelView = ModelViewCache.GetModelView<AreaModelView>(Area);
            if (!myNextNodeAreaModelView.IsRoot)
            {
                AreaModelView myParentAreaModelView = myNextNodeAreaModelView.ParentAreaModelView;
                if ((null != myParentAreaModelView) && (null != myParentAreaModelView.TemplatedAndNonTemplatedAreaCollection))
                {
                    // Next mode advances the enumerator until it rests on this area, then moves
                    // once more. The element after this area is returned, or null when this area
                    // is last.
                    if (getNext)
                    {
                        IEnumerator<AreaModelView> iterator =
                        myParentAreaModelView.TemplatedAndNonTemplatedAreaCollection.GetEnumerator();
                        while (null != iterator)
                        {
                            if (myNextNodeAreaModelView.Equals(iterator.Current) || (!iterator.MoveNext()))
                            {
                                break;
                            }
                        }
                        return iterator.MoveNext() ? iterator.Current : null;
                    }
                    else
                    {
                        // Previous mode remembers the last element seen before reaching this area,
                        // so the first child yields null and any later child yields its immediate
                        // predecessor.
                        AreaModelView myPrevSibilingAreamodelView = null;
                        IEnumerator<AreaModelView> iterator =
                        myParentAreaModelView.TemplatedAndNonTemplatedAreaCollection.GetEnumerator();
                        while (null != iterator)
                        {
                            if (myNextNodeAreaModelView.Equals(iterator.Current))
                            {
                                break;
                            }
                            myPrevSibilingAreamodelView = iterator.Current;
                            if (!iterator.MoveNext())
                            {
                                break;
                            }
                        }
                        return myPrevSibilingAreamodelView;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the area.
        /// </summary>
        public AreaModelView MoveArea(AreaModelView childToMove, AreaModelView sibling, bool moveBefore)
        {
            // The old parent must be read before the domain move, because afterwards
            // ParentAreaModelView reflects the new parent and the source side could no longer be
            // refreshed.
            AreaModelView previousParentArea = childToMove.ParentAreaModelView;
            // Because this area is the receiving parent, the sibling is expected under this area.
            // moveBefore chooses whether the child goes before or after it.
            Area.MoveArea(childToMove.Area, sibling.Area, moveBefore);
            UpdatePropertiesWhileMovingArea(childToMove, previousParentArea);
            // The moved child's view is found in this area's child collection, so the caller gets
            // the instance that now sits under the new parent.
            return AreaModelViewCollection.FindModelView(childToMove);
        }

        /// <summary>
        /// Moves the area.
        /// </summary>
        /// <param NAME="index">The index.</param>
        /// <param NAME="child">The child.</param>
        /// <exception cref="InvalidModelViewOperationException">
        /// If this instance is a leaf.
        /// </exception>
        /// <exception cref="NameConflictException">
        /// If the child area's name conflicts with an existing child area.
        /// </exception>
        /// <exception cref="OutOfRangeException">
        /// The index is out of range.
        /// </exception>
        public AreaModelView MoveArea(int index, AreaModelView child)
        {
            // As in the other moves, the old parent is captured first so it can be refreshed after
            // the domain layer rehomes the child.
            AreaModelView previousParentArea = child.ParentAreaModelView;
            Area.MoveArea(index, child.Area);
            // Only descendant counts are refreshed here, and a former parent that now reports
            // IsLeaf gets its own descendant properties rebuilt. Engraving setup then runs for the
            // moved child.
            this.UpdateDescendantCountOnCollectionChange();
            if (previousParentArea.IsLeaf)
            {
                previousParentArea.UpdateDescendantsPropertiesForAreas();
            }

            child.SetupAreaForEngraving();
            return AreaModelViewCollection.FindModelView(child);
        }

        /// <summary>
        /// Moves the area.
        /// </summary>
        /// <param NAME="childToMove">The child to move.</param>
        public AreaModelView MoveArea(AreaModelView childToMove)
        {
            // This overload lets the domain layer choose the position, then applies the same
            // follow-up refreshes as the sibling-relative move.
            AreaModelView previousParentArea = childToMove.ParentAreaModelView;
            Area.MoveArea(childToMove.Area);
            UpdatePropertiesWhileMovingArea(childToMove, previousParentArea);
            return AreaModelViewCollection.FindModelView(childToMove);
        }

        /// <summary>
        /// Updates the properties while moving area.
        /// </summary>
        /// <param name="childToMove">The child to move.</param>
        /// <param name="childParentModelView">The child parent model view.</param>
        public void UpdatePropertiesWhileMovingArea(AreaModelView childToMove, AreaModelView childParentModelView)
        {
            // This area is the destination parent, so its descendant counts are recounted first. A
            // source parent left reporting IsLeaf recomputes its descendant properties, since leaf
            // and non-leaf areas count differently.
            this.UpdateDescendantCountOnCollectionChange();
            if (childParentModelView.IsLeaf)
            {
                childParentModelView.UpdateDescendantsPropertiesForAreas();
            }

            // Engraving completeness, spelling and sensor-mode refreshes are skipped for the root
            // on both the destination and source side, so they apply only to real areas.
            if (!IsRoot)
            {
                UpdateIfAllDevicesAreCompletelyEngraved();
                UpdateSpellErrorsProperties();
                FireSensorModeProperties();
            }

            if (!childParentModelView.IsRoot)
            {
                childParentModelView.UpdateIfAllDevicesAreCompletelyEngraved();
                childParentModelView.UpdateSpellErrorsProperties();
                childParentModelView.FireSensorModeProperties();
            }

            // The moved child redoes its engraving setup last, after both parents have been
            // refreshed.
            childToMove.SetupAreaForEngraving();
        }

        /// <summary>
        /// Moves the AreaModelView to before the sibling specified.
        /// </summary>
        /// <param name="sibling">The sibling before which to place this AreaModelView.</param>
        /// <returns>
        /// The new AreaModelView representing the moved area.
        /// </returns>
        /// <exception cref="InvalidModelViewOperationException">
        /// If the sibling isn't a sibling of this AreaModelView
        /// </exception>
        public AreaModelView MoveAreaBefore(AreaModelView childToMove, AreaModelView sibling)
        {
            // Unlike the other moves, this path refreshes only a source parent that now reports
            // IsLeaf, plus the child's engraving setup. It does not recount this area's
            // descendants or refresh engraving, spelling or sensor state.
            AreaModelView previousParentArea = childToMove.ParentAreaModelView;
            Area.MoveAreaBefore(childToMove.Area, sibling.Area);
            if (previousParentArea.IsLeaf)
            {
                previousParentArea.UpdateDescendantsPropertiesForAreas();
            }
            childToMove.SetupAreaForEngraving();

            return AreaModelViewCollection.FindModelView(childToMove);
        }

        /// <summary>
        /// Gets the plugin power supply device ModelViewBase if it is not assigned for faceplate
        /// </summary>
        /// <remarks>This is used when processing the Oder Report not the regular AreaEngraving</remarks>
        /// <param name="areaModelView">the area view to process all devices</param>
        public static List<DeviceModelViewBase> GetUnassignedPluginPowerSupplyList(AreaModelView areaModelView)
        {
            // Looks only at devices in this area's own enclosures, not in its child areas. It
            // keeps plug-in power supplies that neither power a shade nor have any power-supply
            // link association, so a supply linked to even one device is excluded.
            return
                areaModelView
                .EnclosureModelViewCollection
                .SelectMany(p => p.DeviceModelViewCollection)
                .OfType<EnclosureDeviceModelView>()
                .Where(
                    p => p.IsPluginPowerSupply &&
                    (!p.IsPowerSupplyDeviceProvidingPowerToShade) &&
                    p.PowerSupplyLinkAssociationModelViewCollection.Count == 0)
                .OfType<DeviceModelViewBase>()
                .ToList<DeviceModelViewBase>();
        }

        /// <summary>
        /// Pastes the GlobalClipBoard
        /// </summary>
        /// <param name="source">The source.</param>
        public void PasteArea(AreaModelView source)
        {
            // The domain layer pastes the clipboard source into this area and returns the new
            // domain object, whose model view comes from the cache. The paste options are read
            // from the shared clipboard context and act as switches below.
            AreaModelView myArea = ModelViewCache.GetModelView<AreaModelView>(source.Area.PasteObjectIn(Area));
            IDictionary<Object, Object> myPasteBuffer = ClipboardContext.Instance.Options;

            //copy the occupancy settings and occupancy groups coupling settings if applicable
            if ((!myPasteBuffer.ContainsKey(PasteSpecialAreaOptionType.CreateNewArea)) || (myPasteBuffer.ContainsKey(PasteSpecialAreaOptionType.CreateNewArea) && ((PasteSpecialOption)myPasteBuffer[PasteSpecialAreaOptionType.CreateNewArea]).IsOptionSelected))
            {
                if (myArea.IsLeaf)
                {
                    myArea.AreaOccupancySettings.UpdateAreaScenesCollections();
                    myArea.AreaOccupancySettings.InitializeOccupancyGroupSettings();
                }
                else
                {
                    foreach (AreaModelView areaModelView in myArea.GetAllLeafAreas())
                    {
                        areaModelView.AreaOccupancySettings.UpdateAreaScenesCollections();
                        areaModelView.AreaOccupancySettings.InitializeOccupancyGroupSettings();
                    }
                }
            }

            // Control station indexes are fixed when the devices option is absent or selected.
            // The target is this area when the create-new-area option is present but unselected,
            // and otherwise the last entry in this area's child collection.
            if ((!myPasteBuffer.ContainsKey(PasteSpecialAreaOptionType.DevicesAndEquipments))
              || ((myPasteBuffer.ContainsKey(PasteSpecialAreaOptionType.DevicesAndEquipments))
              && ((PasteSpecialOption)myPasteBuffer[PasteSpecialAreaOptionType.DevicesAndEquipments]).IsOptionSelected))
            {
                if (myPasteBuffer.ContainsKey(PasteSpecialAreaOptionType.CreateNewArea) && !((PasteSpecialOption)myPasteBuffer[PasteSpecialAreaOptionType.CreateNewArea]).IsOptionSelected)
                {
                    myArea = this;
                }
                else
                {
                    myArea = AreaModelViewCollection.Last();
                }
                UpdateControlStationSensorModelViewCollectionIndexes(myArea, source);
                // The sort order is recomputed after the indexes are updated, so the programmable
                // device list follows the new positions.
                myArea.ProgrammableDeviceCollection.UpdateSortOrder();
            }

            // Zone link assignment is rebuilt across the whole cache, not just the pasted area.
            ModelViewCache.SetUpZonesForLinkAssignment();
            if (myPasteBuffer.ContainsKey(PasteSpecialAreaOptionType.CreateNewArea) && !((PasteSpecialOption)myPasteBuffer[PasteSpecialAreaOptionType.CreateNewArea]).IsOptionSelected && this.AssociatedAreaTemplate != null && this.AssociatedAreaTemplate.IsTemplateAutoGenerated)
            {
                this.AssociatedAreaTemplate.AutoGenerate();
                this.AssociatedAreaTemplate.OnPropertyChanged("AutoOnSummary");
                this.AssociatedAreaTemplate.OnPropertyChanged("AutoOffSummary");
                this.AssociatedAreaTemplate.OnPropertyChanged("AdditionalFunctionsSummary");
                this.AssociatedAreaTemplate.OnPropertyChanged("QuantumFunctionSummary");
            }
        }

        /// <summary>
        /// Gets the plugin power supply device ModelViewBase if it is not assigned for faceplate
        /// </summary>
        /// <remarks>This is used when processing the Oder Report not the regular AreaEngraving</remarks>
        /// <param name="parentArea">the area view to process all areas</param>
        /// <param name="childList">the list containing the result</param>
        public void GetUnassignedPluginPowerSupplyList(AreaModelView parentArea, ref List<DeviceModelViewBase> childList)
        {
            // A null list is replaced, and through ref the caller receives the list that was
            // filled.
            childList = childList ?? new List<DeviceModelViewBase>();

            // Collects from every descendant of parentArea, depth first, but not from parentArea's
            // own enclosures. Each child contributes its direct enclosure devices, and children
            // with their own children are recursed into with the same list.
            foreach (AreaModelView item in parentArea.AreaModelViewCollection)
            {
                List<DeviceModelViewBase> deviceViewBase = GetUnassignedPluginPowerSupplyList(item);
                if (deviceViewBase.Count > 0)
                {
                    childList.AddRange(deviceViewBase);
                }

                if (item.AreaModelViewCollection.Count > 0)
                {
                    this.GetUnassignedPluginPowerSupplyList(item, ref childList);
                }
            }
        }

        /// <summary>
        /// Sets the control station name.
        /// </summary>
        /// <param name="targetControlStation">The target control station.</param>
        /// <param name="newName">The new name.</param>
        public void SetControlStationName(ControlStationModelView targetControlStation, String newName)
        {
            // The rename happens only when the station belongs to this area's control stations.
            // The name actually applied is the next free name for the ControlStation type based on
            // newName, so it may differ from the one requested.
            if (Area.GetControlStations().Contains(targetControlStation.ControlStation))
            {
                targetControlStation.Name = Area.GetNextAvailableNameInList(ObjectType.ControlStation, newName);
            }
        }

        /// <summary>
        /// Updates the assigned contact closure type for all non leaf areas.
        /// </summary>
        /// <param name="areaModelView">The area model view.</param>
        private void UpdateAssignedContactClosureTypeForAllNonLeafAreas(AreaModelView areaModelView)
        {
            // Folds one child's contact-closure type into this area's aggregate. A child of RELAYS
            // or ELV sets a NOT_SET aggregate to that type, leaves an equal or mixed aggregate
            // alone, and turns any other value into CONTACT_CLOSURE_MIXED. For example, an
            // aggregate of RELAYS meeting an ELV child becomes mixed. A mixed child always forces
            // mixed, and any other child value changes nothing.
            switch (areaModelView.AssignedContactClosureType)
            {
                case AssignLoadType.RELAYS:
                    if (AssignedContactClosureType == AssignLoadType.CONTACT_CLOSURE_MIXED ||
                        AssignedContactClosureType == AssignLoadType.RELAYS)
                    {
                        break;
                    }
                    else if (AssignedContactClosureType == AssignLoadType.NOT_SET)
                    {
                        AssignedContactClosureType = AssignLoadType.RELAYS;
                    }
                    else
                    {
                        AssignedContactClosureType = AssignLoadType.CONTACT_CLOSURE_MIXED;
                    }
                    break;

                case AssignLoadType.ELV:
                    if (AssignedContactClosureType == AssignLoadType.CONTACT_CLOSURE_MIXED ||
                        AssignedContactClosureType == AssignLoadType.ELV)
                    {
                        break;
                    }
                    else if (AssignedContactClosureType == AssignLoadType.NOT_SET)
                    {
                        AssignedContactClosureType = AssignLoadType.ELV;
                    }
                    else
                    {
                        AssignedContactClosureType = AssignLoadType.CONTACT_CLOSURE_MIXED;
                    }
                    break;

                case AssignLoadType.CONTACT_CLOSURE_MIXED:
                    this.AssignedContactClosureType = AssignLoadType.CONTACT_CLOSURE_MIXED;
                    break;
            }
        }

        /// <summary>
        /// Updates the assigned fan load type for all non leaf areas.
        /// </summary>
        /// <param name="areaModelView">The area model view.</param>
        private void UpdateAssignedFanLoadTypeForAllNonLeafAreas(AreaModelView areaModelView)
        {
            // Applies the same folding rule to fan load types. FAN_SPEED and FAN_ONOFF children
            // adopt into NOT_SET and otherwise combine into FAN_MIXED, so a FAN_SPEED aggregate
            // meeting a FAN_ONOFF child becomes FAN_MIXED. A FAN_MIXED child always forces
            // FAN_MIXED, and a NOT_SET child leaves the aggregate unchanged.
            switch (areaModelView.AssignedFanLoadType)
            {
                case AssignLoadType.FAN_SPEED:
                    if (AssignedFanLoadType == AssignLoadType.FanMixed ||
                        AssignedFanLoadType == AssignLoadType.FAN_SPEED)
                    {
                        break;
                    }
                    else if (AssignedFanLoadType == AssignLoadType.NOT_SET)
                    {
                        AssignedFanLoadType = AssignLoadType.FAN_SPEED;
                    }
                    else
                    {
                        AssignedFanLoadType = AssignLoadType.FanMixed;
                    }
                    break;

                case AssignLoadType.FAN_ONOFF:
                    if (AssignedFanLoadType == AssignLoadType.FanMixed ||
                        AssignedFanLoadType == AssignLoadType.FAN_ONOFF)
                    {
                        break;
                    }
                    else if (AssignedFanLoadType == AssignLoadType.NOT_SET)
                    {
                        AssignedFanLoadType = AssignLoadType.FAN_ONOFF;
                    }
                    else
                    {
                        AssignedFanLoadType = AssignLoadType.FanMixed;
                    }
                    break;

                case AssignLoadType.FanMixed:
                    this.AssignedFanLoadType = AssignLoadType.FanMixed;
                    break;
            }
        }

        /// <summary>
        /// Updates the assigned load type for all non leaf areas.
        /// </summary>
        /// <param name="areaModelView">The area model view.</param>
        private void UpdateAssignedLoadTypeForAllNonLeafAreas(AreaModelView areaModelView)
        {
            // Any of the six concrete load types is adopted by a NOT_SET aggregate, ignored when
            // it matches or the aggregate is already MIXED, and otherwise produces MIXED. For
            // example, an LED aggregate meeting a FLUORESCENT child becomes MIXED. Unlike the
            // contact-closure and fan folds, writes go through SetAssignedLoadType rather than the
            // property setter.
            switch (areaModelView.AssignedLoadType)
            {
                case AssignLoadType.LEDDRIVER1TO10V:
                case AssignLoadType.INCANDESCENT_HALOGEN:
                case AssignLoadType.NON_DIMMING:
                case AssignLoadType.LED:
                case AssignLoadType.FLUORESCENT:
                case AssignLoadType.MAGNETIC_LOW_VOLTAGE:
                    if (AssignedLoadType == AssignLoadType.Mixed
                        || AssignedLoadType == areaModelView.AssignedLoadType)
                    {
                        break;
                    }
                    else if (AssignedLoadType == AssignLoadType.NOT_SET)
                    {
                        this.SetAssignedLoadType(areaModelView.AssignedLoadType);
                    }
                    else
                    {
                        this.SetAssignedLoadType(AssignLoadType.Mixed);
                    }
                    break;

                case AssignLoadType.Mixed:
                    this.SetAssignedLoadType(AssignLoadType.Mixed);
                    break;
            }
        }
        #endregion Moving methods

        /// <summary>
        /// Returns the min value of ColorTempHighEnd
        /// </summary>
        /// <returns>the min value of ColorTempHighEnd if min colortempHighend exist, presetsettingmin any otherwise.</returns>
        public virtual ushort MinValueOfColorTempHighEnd()
        {
            // Both colour-temperature bounds are computed entirely by the domain Area and passed
            // straight through.
            return Area.MinValueOfColorTempHighEnd();
        }

        /// <summary>
        /// Returns the max value of ColorTempLowEnd
        /// </summary>
        /// <returns>the max value of ColorTempLowEnd if max colortempHighend exist, presetsettingmax any otherwise.</returns>
        public virtual ushort MaxValueOfColorTempLowEnd()
        {
            return Area.MaxValueOfColorTempLowEnd();
        }

        /// <summary>
        /// Increments or decrements the FAs, SlgrInterfaces which have higher port order number on GrafikT physical controls.
        /// </summary>
        /// <param name="fixtureAssignmentsToUpdate">The collection of FAs to update</param>
        /// <param name="switchLegGroupsToUpdate">The collection of SlgrInterfaces to update</param>
        /// <param name="newFixtureObject">The fixture object to be assigned.  Can be zoneModelView, ControlModelView or EQOButtonModelView</param>
        public void UpdateMultipleZoneFixtureAssignment(List<FixtureAssignmentModelView> fixtureAssignmentsToUpdate, List<SwitchLegGroupModelView> switchLegGroupsToUpdate, DomainObjectModelViewBase newFixtureObject)
        {
            // Each fixture-assignment and switch-leg model view is unwrapped to its domain object
            // before the domain call. A null fixture object is passed as null, which the domain
            // layer receives as no fixture.
            Area.UpdateMultipleZoneFixtureAssignment(fixtureAssignmentsToUpdate.Select(fa => fa.FixtureAssignment).ToList(), switchLegGroupsToUpdate.Select(swlg => swlg.SwitchLegGroup).ToList(), newFixtureObject == null ? null : newFixtureObject.DomainObject);
        }

        /// <summary>
        /// Increments or decrements the FAs, SlgrInterfaces which have higher port order number on GrafikT physical controls.
        /// </summary>
        /// <param name="fixtureAssignmentsToUpdate">The collection of FAs to update</param>
        /// <param name="switchLegGroupsToUpdate">The collection of SlgrInterfaces to update</param>
        /// <param name="newFixtureObject">The fixture object to be assigned.  Can be zoneModelView, ControlModelView or EQOButtonModelView</param>
        /// <param name="controlTypeToZoneMapping">The controlType to zone mapping, to be assigned to SLs.</param>
        public void UpdateMultipleZoneFixtureAssignment(List<FixtureAssignmentModelView> fixtureAssignmentsToUpdate, List<SwitchLegGroupModelView> switchLegGroupsToUpdate, DomainObjectModelViewBase newFixtureObject, Dictionary<ControlType, ZoneModelView> controlTypeToZoneMapping)
        {
            // Works like the previous overload, except that the control-type-to-zone map is also
            // converted, keeping its keys and replacing each ZoneModelView with its domain Zone.
            Area.UpdateMultipleZoneFixtureAssignment(fixtureAssignmentsToUpdate.Select(fa => fa.FixtureAssignment).ToList(), switchLegGroupsToUpdate.Select(swlg => swlg.SwitchLegGroup).ToList(), newFixtureObject == null ? null : newFixtureObject.DomainObject, controlTypeToZoneMapping.ToDictionary(map => map.Key, map => map.Value.Zone));
        }

        /// <summary>
        /// To update all supported control stations for engraving's Is real CS in interactive mode property
        /// </summary>
        public void UpdateSupportedControlStationsInAreaForEngravingInteractiveView()
        {
            // Each station's visibility in the interactive engraving view is reset to whether that
            // station supports the engraving view.
            foreach (ControlStationModelView controlStationModelView in ControlStationModelViewCollection)
            {
                //set the value in ControlStationModelView itself to avoid any errors
                controlStationModelView.IsControlStationShownInEngravingView = controlStationModelView.IsSupportedForEngravingView;
            }
        }

        /// <summary>
        /// This method will reset the values for Area, Non-Leaf Areas as well as Leaf Areas.
        /// Note: do not overwrite this method wrt description above. SubArea implements different behaviour.
        /// Update the count properties for area/leaf Area's. As Leaf Areas and Non Leaf Area have different way of calculating.
        /// </summary>
        public virtual void UpdateSelectedRowIndexForAllAreas()
        {
            //update for leaf areas and area as leaf area's selected index is always zero
            ResetSelectedRowIndex();
            // The order matters: this area's index is reset, then the per-area hook runs, then the
            // ancestor chain is walked.
            UpdateSelectedRowIndexForArea();

            // Update for Non Leaf Areas
            UpdateSelectedRowIndexForAllNonLeafArea();
        }

        /// <summary>
        /// Hook for per-area row-index updates. The base does nothing, and
        /// UpdateSelectedRowIndexForAllNonLeafArea calls it on every ancestor below the root.
        /// </summary>
        public virtual void UpdateSelectedRowIndexForArea()
        {
            //do nothing, parent area is a Non leaf area.
            //so update the AreaModelView UpdateSelectedRowIndex, if necessary, method
        }

        /// <summary>
        /// This method will reset the values all Non-Leaf Areas.
        /// </summary>
        /// <remarks>
        /// Called for an area or subarea
        /// </remarks>
        public void UpdateSelectedRowIndexForAllNonLeafArea()
        {
            //we dont have to check for the Area or SubArea type, as SubArea's parent is parent can only be area
            AreaModelView myParentAreaModelView = ParentAreaModelView;
            // The direct parent is reset first. The loop then calls the per-area hook on each
            // ancestor up to, but not including, the root, so the root's hook never runs from
            // here. A parent is required, since ParentAreaModelView is dereferenced at once.
            myParentAreaModelView.ResetSelectedRowIndex();

            while (!myParentAreaModelView.IsRoot)
            {
                myParentAreaModelView.UpdateSelectedRowIndexForArea();
                myParentAreaModelView = myParentAreaModelView.ParentAreaModelView;
            }
        }

        #region for Engraving

        /// <summary>
        /// set to true when all devices for a (sub) area except for Plugin with no device model is engraved.
        /// </summary>
        public virtual void UpdateIfAllDevicesAreCompletelyEngraved()
        {
            // do nothing; area boundary covers subarea
        }

        /// <summary>
        /// set to true when all buttonkits and faceplates for a (sub) area except for Plugin
        /// with no device model is engraved.
        /// </summary>
        /// <remarks>
        /// This property isnt used in the new order completely Ect.
        /// </remarks>
        public virtual void UpdateIfAllDevicesAreCompletelyFaceplateEngraved()
        {
            // do nothing; area boundary covers subarea
        }

        /// <summary>
        /// Updates the state of the button kits ordered.
        /// </summary>
        internal virtual void UpdateButtonKitsOrdered()
        {
            // Done for subarea
        }

        /// <summary>
        /// Updates the state of the faceplate ordered.
        /// </summary>
        internal virtual void UpdateFaceplateOrdered()
        {
            // Done for subarea
        }

        /// <summary>
        /// Engraving-view refresh hook, empty in the base.
        /// </summary>
        public virtual void UpdateEngravingView()
        {
            // do nothing
        }

        /// <summary>
        /// Hook for recomputing whether every device is ordered for engraving. The base does
        /// nothing.
        /// </summary>
        public virtual void RecalculateAreAllDevicesOrderedForEngraving()
        {
            // do nothing
        }
        /// <summary>
        /// Updates the spell errors properties.
        /// </summary>
        public virtual void UpdateSpellErrorsProperties()
        {
            // do nothing
        }
        #endregion for Engraving

        /// <summary>
        /// Hook invoked on both ends of a move to raise sensor-mode property changes. The base
        /// raises nothing, so those notifications depend on an override.
        /// </summary>
        public virtual void FireSensorModeProperties()
        {
            //do nothing
        }

        /// <summary>
        /// Updates the third party device count.
        /// </summary>
        public virtual void UpdateThirdPartyDeviceCount(int updateCount)
        {
            //do noting
        }

        /// <summary>
        /// Resets the programmable devices except all unprogrammed dimmers
        /// </summary>
        public virtual void ResetProgrammableDevicesExceptUnprogrammedDimmers()
        {
            //do nothing
        }

        /// <summary>
        /// Adds and removes propertychange handler on all assignable objects based on updatecount.
        /// This is used in default area z2m grouping
        /// </summary>
        public virtual void AddRemovePropertyChangeAndUpdateAssignableObjectCount(DeviceModelViewBase device, int countToUpdate)
        {
            //do nothing
        }

        /// <summary>
        /// Follows the device's changes and counts it as link-assignable.
        /// </summary>
        protected void AddPropertyChangeAndUpdateAssignableObjectCount(DeviceModelViewBase device)
        {
            AddRemovePropertyChangeAndUpdateAssignableObjectCount(device, 1);
        }

        /// <summary>
        /// Stops following the device's changes and takes it out of the link-assignable count.
        /// </summary>
        protected void RemovePropertyChangeAndUpdateAssignableObjectCount(DeviceModelViewBase device)
        {
            AddRemovePropertyChangeAndUpdateAssignableObjectCount(device, -1);
        }

        /// <summary>
        /// Disposes the filtered collections.
        /// </summary>
        public virtual void DisposeFilteredCollections()
        {
            // do nothing
        }


        /// <summary>
        /// Is Daylighting Area or it contains Daylighting Area
        /// </summary>
        public virtual bool IsDaylightingAreaOrContainsDaylightingArea()
        {
            //do nothing
            return false;
        }

        /// <summary>
        /// Gets the swlginterface list.
        /// </summary>
        /// <returns>The list of swlginterfaces</returns>
        public virtual List<SwitchLegModelView> AllSwitchLegsModelViewList
        {
            get
            {
                //do nothing
                return null;
            }
        }

        /// <summary>
        /// Gets the all zone model view list.
        /// </summary>
        public virtual List<ZoneModelView> AllZoneModelViewList
        {
            get
            {
                //do nothing
                return null;
            }
        }

        /// <summary>
        /// Device list hook. The base returns null rather than a list, so callers must null-check.
        /// </summary>
        public virtual List<DeviceModelViewBase> AllDevices
        {
            get
            {
                //do nothing
                return null;
            }
        }

        /// <summary>
        /// Hook for devices assignable on a communication link. The base returns null, so callers
        /// must check for null.
        /// </summary>
        public virtual List<DeviceModelViewBase> AllAssignableOnCommunicationLink
        {
            get
            {
                //do nothing
                return null;
            }
        }

        /// <summary>
        /// Updates the descendant ordered engravable device count.
        /// </summary>
        /// <remarks>
        /// covers devices in the engraving pages controls(y1-5) for buttons and y6 for DMNL1(included NLO), FA
        /// also covers DALI Module and ZS Device in pages eaving the controls y1-6.
        /// </remarks>
        /// <param name="updateCount">The update count.</param>
        /// <param name="id">The device id.</param>
        public void UpdateDescendantOrderedEngravableDeviceCount(int updateCount, uint id)
        {
            // The set of counted device ids is created on first use, so the first update works
            // even when no dictionary exists yet.
            if(DescendantOrderedEngravableDevices == null)
            {
                DescendantOrderedEngravableDevices = new Dictionary<uint, bool>();
            }
            // Each id is counted at most once. A positive update counts only an unseen id, and a
            // negative update counts only an id already present. For example, device 7 ordered for
            // buttons adds 1. Ordering its faceplate as well changes nothing, because 7 is already
            // present. The first negative update then removes 7 and subtracts 1.
            if (updateCount != 0)
            {
                //This will handle devices with both button and faceplate ordered states
                if (DescendantOrderedEngravableDevices.ContainsKey(id) && updateCount < 0)
                {
                    DescendantOrderedEngravableDevices.Remove(id);
                    DescendantOrderedEngravableDeviceCount = DescendantOrderedEngravableDeviceCount + updateCount;
                }
                //This will handle devices with either button or faceplate ordered states.
                else if (!DescendantOrderedEngravableDevices.ContainsKey(id) && updateCount > 0)
                {
                    DescendantOrderedEngravableDevices.Add(id, true);
                    DescendantOrderedEngravableDeviceCount = DescendantOrderedEngravableDeviceCount + updateCount;
                }

                // The same update is passed up to every ancestor regardless of whether this level
                // changed. Each ancestor applies the per-id check against its own dictionary, so
                // totals stay consistent up to the root.
                if (!IsRoot)
                {
                    ParentAreaModelView.UpdateDescendantOrderedEngravableDeviceCount(updateCount, id);
                }
            }
        }

        #region for occupancy or sensor area properties

        internal void UpdateSensorSettingsOnAssign(SensorModelView sensorMV)
        {
            // Change notifications are raised first, whatever the sensor type, so bindings see the
            // new sensor counts.
            this.OnSensorAssignmentChange();

            if (sensorMV is OccupancySensorModelView occupancySensorModelView)
            {
                // If any occupancy sensor already takes part in area occupancy, the existing
                // settings stay as they are. Only when the count is zero are defaults taken from
                // this sensor.
                if (OccupancySensorParticipatingInAreaOccupancyCount > 0) return;

                AreaOccupancySettings.UpdateSettingsWithDefaultValues(occupancySensorModelView);
                if (GulliverConfiguration.Instance.ProductType.IsRollbackFeatureSupported())
                {
                    try
                    {
                        // ToList takes a snapshot before deleting, so the deletes do not modify
                        // the collection being iterated. This cleanup runs only where the product
                        // type supports the rollback feature.
                        this.OccupancyGroupModelView.AssociatedPresetAssignments.ToList()
                            .ForEach(pa => pa.Delete());

                        Log.LogInformation("No occupancy sensor participating in area occupancy so deleted occupancy programming of Area: {AreaFullPath}", this.OccupancyGroupModelView.GetAssociatedArea()?.FullPathWithoutRootArea);
                    }
                    catch (Exception ex)
                    {
                       // Failures while deleting occupancy programming are logged and not
                       // rethrown, so the sensor assignment itself still completes.
                       Log.LogError(ex);
                    }
                }
            }
        }

        internal void UpdateSensorSettingsOnUnAssign(SensorModelView sensorMV)
        {
            // Notifications come first, as on assign. Defaults are reapplied from the removed
            // sensor only while some occupancy sensor still takes part in area occupancy.
            this.OnSensorAssignmentChange();

            if (sensorMV is OccupancySensorModelView)
            {
                if (OccupancySensorParticipatingInAreaOccupancyCount > 0)
                {

                    AreaOccupancySettings.UpdateSettingsWithDefaultValues(sensorMV as OccupancySensorModelView);
                }
            }
        }

        /// <summary>
        /// Called when a sensor in participating in area occupancy is assigned/unassigned to an area
        /// </summary>
        private void OnSensorAssignmentChange()
        {
            // These names must match the bound property names exactly. The sensor-report
            // collection refreshes its own properties before its change is raised, so listeners
            // read updated values.
            RaisePropertyChangedEvent("OccupancySensorParticipatingInAreaOccupancyCount");
            RaisePropertyChangedEvent("DoesAreaHaveOccupancyVacancySensor");
            RaisePropertyChangedEvent("DescendantAreasWithSensorAreasCount");
            DescendantSensorsForSensorReport.UpdateProperties();
            RaisePropertyChangedEvent("DescendantSensorsForSensorReport");
            RaisePropertyChangedEvent("SensorsAndCSDSensorsModelViewCollection");
        }

        #endregion

        #region shared scene addition and removal
        /// <summary>
        /// Add the shared scenes
        /// </summary>
        /// <param name="numberOfScenesToBeAdded">No of scenes to be added.</param>
        public void AddSharedScenes(int numberOfScenesToBeAdded)
        {
            // The int count is cast to uint for the domain call, so callers must pass a
            // non-negative number.
            Area.AddSharedScenes((uint)numberOfScenesToBeAdded);
        }

        /// <summary>
        /// remove the shared scenes.
        /// </summary>
        /// <param name="numberOfScenesToBeRemoved">No of scenes to be removed.</param>
        public void RemoveSharedScenes(int numberOfScenesToBeRemoved)
        {
            // Scenes are removed from the end of the domain list. The count is cast to uint the
            // same way, so it must be non-negative.
            Area.RemoveSharedScenesFromEndOfList((uint)numberOfScenesToBeRemoved);
        }
        #endregion shared scene addition and removal

        /// <summary>
        /// Disposes the descendent count properties for (sub)area.
        /// </summary>
        public virtual void DisposeDescendentCountProperties()
        {
            // do nothing; area boundary have its own descendant count properties
        }

        /// <summary>
        /// Disposes the descendant device properties.
        /// </summary>
        public virtual void DisposeDescendantDeviceProperties()
        {
            // do nothing; area boundary have its own descendant device properties
        }

        /// <summary>
        /// Resets the descendant device properties.
        /// </summary>
        public virtual void ResetDescendantDeviceProperties()
        {
            // do nothing; area boundary have its own descendant device properties
        }

        /// <summary>
        /// Updates the descendants properties for areas.
        /// </summary>
        public virtual void UpdateDescendantsPropertiesForAreas()
        {
            // do nothing; area boundary covers subarea
        }

        /// <summary>
        /// Updates the occupancy state values for all areas.
        /// </summary>
        public virtual void UpdateOccupancyStateValueForAllAreas()
        {
            // do nothing
        }

        /// <summary>
        /// Updates the ZS nightlight state values for all areas.
        /// </summary>
        public virtual void UpdateNLOStateValueForAllAreas()
        {
            // do nothing
        }

        /// <summary>
        /// Updates the occupied value for all areas.
        /// </summary>
        public virtual void UpdateOccupiedLevelValueForAllAreas()
        {
            // do nothing
        }

        /// <summary>
        /// Updates the unoccupied values for all areas.
        /// </summary>
        public virtual void UpdateUnoccupiedLevelValuesForAllAreas()
        {
            // do nothing
        }
    }
}
