/*
 * Provides the drawing-sheet actions of GraphicalSheet: assigning or unassigning an area, moving a
 * graphical item, and pasting copied objects, each public action wrapped in a command object that
 * runs at once. The paste path goes from PasteAllObjects or PasteAllAreaObjects through their
 * commands into PasteAllObjectsInternal or PasteAreaInternal. These clone each copied domain
 * object once, place its graphics, and collect source links, graphical data and input/output
 * owners as they go. Only after every group is pasted are links, graphical data and input/output
 * associations cloned, so both ends of each connection exist by then. Shared state lives in
 * ClipboardContext.Instance: its Cache of clones, its Options such as auto-zoning, and its
 * CopyPasteExceptions collection, where validation failures are gathered instead of stopping the
 * paste.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using InterProcessCommunicationClient;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Gulliver Graphical Sheet object
    /// </summary>
    public partial class GraphicalSheet : GraphicalDomainObject<Area, IImageData>, IObjectActivationState
    {
        #region Event handlers

        /// <summary>
        /// handler for propertychanged event of associated domain object
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args</param>
        protected override void AssociatedDomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base handling runs first. The sheet then raises the RFI area association change
            // again under its own name, so bindings on the sheet see it; other property names are
            // left to the base class.
            base.AssociatedDomainObject_PropertyChanged(sender, e);
            if (e.PropertyName == "ObservableAssignedRFIAreaAssociations")
            {
                OnPropertyChanged("ObservableAssignedRFIAreaAssociations");
            }
        }

        #endregion Event handlers

        #region Other Methods
        /// <summary>
        /// Assigns the Warehouse to the Graphical Sheet.
        /// </summary>
        /// <param name="area">Warehouse object.</param>
        public void AssignWarehouse(Area area)
        {
            // The command is executed straight away and not kept by the sheet.
            AssignItemCommand command = new Belridor.Gulliver.DomainObjects.Commands.AssignItemCommand(this, area);
            command.Execute();
        }

        /// <summary>
        /// Unassigns the Warehouse from the Graphical Sheet.
        /// </summary>
        /// <param name="area">Warehouse object</param>
        public void UnassignWarehouse(Area area)
        {
            // Mirrors AssignWarehouse: the area goes to an unassign command that runs at once.
            UnassignItemCommand unAssignItemCommand = new Belridor.Gulliver.DomainObjects.Commands.UnassignItemCommand(this, area);
            unAssignItemCommand.Execute();
        }

        /// <summary>
        /// Move the Graphical item within the Grapical Sheet
        /// </summary>
        /// <param name="graphicalDomainObjectBase">GraphicalDomainObjectBase</param>
        internal void MoveGraphicalitem(GraphicalDomainObjectBase graphicalDomainObjectBase)
        {
            MoveChildCommand command;
            command = new Belridor.Gulliver.DomainObjects.Commands.MoveChildCommand(this, graphicalDomainObjectBase);
            command.Execute();
        }
        /// <summary>
        /// PasteAllObjects
        /// </summary>
        /// <param name="pasteCommandParamerters">pasteCommandParamerters</param>
        public IList<ProjectDomainObjectBase> PasteAllObjects(IList<PasteActionCommandParameter> pasteCommandParamerters, bool isZoneAutoAssigned)
        {
            // The command's PastedObjects are copied into a fresh list, so the caller gets its own
            // list rather than the command's collection.
            List<ProjectDomainObjectBase> pastedObjects = new List<ProjectDomainObjectBase>();
            // isZoneAutoAssigned is handed to the command unchanged; the paste work itself happens
            // inside Execute.
            PasteAllCommand command = new Belridor.Gulliver.DomainObjects.Commands.PasteAllCommand(this, pasteCommandParamerters, isZoneAutoAssigned);
            command.Execute();
            command.PastedObjects.ForEach(obj => pastedObjects.Add(obj));

            return pastedObjects;
        }

        /// <summary>
        /// PasteAllAreaObjects
        /// </summary>
        /// <param name="pasteCommandParamerters">pasteCommandParamerters</param>
        public IList<ProjectDomainObjectBase> PasteAllAreaObjects(PasteAreaActionCommandParameter pasteCommandParamerter)
        {
            List<ProjectDomainObjectBase> pastedObjects = new List<ProjectDomainObjectBase>();
            // Same pattern as PasteAllObjects, but for an area paste carried out by the area
            // command from one parameter object.
            PasteAreaCommand command = new Belridor.Gulliver.DomainObjects.Commands.PasteAreaCommand(this, pasteCommandParamerter);
            command.Execute();
            command.PastedObjects.ForEach(obj => pastedObjects.Add(obj));

            return pastedObjects;
        }

        /// <summary>
        /// PasteAreaInternal
        /// </summary>
        /// <param name="pasteParameter">pasteParameters</param>
        internal IList<ProjectDomainObjectBase> PasteAreaInternal(PasteActionCommandParameter pasteParameter)
        {
            List<ProjectDomainObjectBase> pastedObjects = new List<ProjectDomainObjectBase>();
            DomainObjectBase targetParent = pasteParameter.TargetArea;
            GraphicalArea pastedGraphicalArea = null;
            // The first item whose graphic is an Area is pasted first, with the flag set to true,
            // under TargetArea. The parameter must hold such an item: FirstOrDefault yields null
            // otherwise, and reading GraphicalObjectToPaste then throws.
            PasteGraphicalObjectParameter obj = pasteParameter.ObjectsToPaste.FirstOrDefault(item => { return item.GraphicalObjectToPaste.GraphicalItemType == GraphicalItemType.Area; });
            GraphicalObjectBase graphicalObjectToPaste = obj.GraphicalObjectToPaste;
            IShapeData targetShapeData = obj.TargetShapeData;
            pastedGraphicalArea = graphicalObjectToPaste.PasteIn(this, true, targetShapeData, targetParent) as GraphicalArea;
            // Every graphic belonging to the new area's domain object is reported as pasted, not
            // just the single graphic returned.
            GetAssociatedGraphicalObjects(pastedGraphicalArea).ForEach(item => pastedObjects.Add(item));
            // The remaining non-area items are kept only if they are graphical domain objects, so
            // plain graphics are dropped here. They go through PasteAllObjectsInternal with the
            // new area's domain object as target, so their links, graphical data and input/output
            // associations are cloned like any other paste.
            List<PasteGraphicalObjectParameter> allOtherObjects = pasteParameter.ObjectsToPaste.Where(item => { return item.GraphicalObjectToPaste.GraphicalItemType != GraphicalItemType.Area && item.GraphicalObjectToPaste is IGraphicalDomainObject; }).ToList();
            pastedObjects.AddRange(PasteAllObjectsInternal(new List<PasteActionCommandParameter>() { new PasteActionCommandParameter(allOtherObjects, pastedGraphicalArea.AssociatedDomainObject) }));

            return pastedObjects;
        }

        /// <summary>
        /// PasteAllObjectsInternal
        /// </summary>
        /// <param name="pasteParameters">pasteParameters</param>
        internal IList<ProjectDomainObjectBase> PasteAllObjectsInternal(IList<PasteActionCommandParameter> pasteParameters)
        {
            List<ProjectDomainObjectBase> pastedObjects = new List<ProjectDomainObjectBase>();
            // sourceDomainLinks, graphicalDataList and sourceDOToClonedGDOMapping collect work
            // that must wait until every object is pasted; they are used together after the loops.
            List<Link> sourceDomainLinks = new List<Link>();
            Dictionary<DomainObjectBase, GraphicalObjectBase> sourceDOToClonedGDOMapping = new Dictionary<DomainObjectBase, GraphicalObjectBase>();
            // Flattened list of every graphic being pasted across all parameters, used to tell
            // whether a controlling device is part of the same paste.
            List<GraphicalObjectBase> sourceGraphicalObjects = pasteParameters.SelectMany(pp => pp.ObjectsToPaste.Select(obj => obj.GraphicalObjectToPaste)).ToList();
            List<IGraphicalData> graphicalDataList = new List<IGraphicalData>();

            // Maps a source fixture parent to the parent of its first clone, so later fixture
            // assignments from the same source parent are pasted under that clone instead of the
            // target area. Example: fixture assignments A and B share parent P; A is pasted and
            // its clone sits under P2, so P maps to P2 and B is pasted with P2 as its parent.
            Dictionary<DomainObjectBase, DomainObjectBase> sourceBelridorParentToClonedParentMapping = new Dictionary<DomainObjectBase, DomainObjectBase>();
            ProjectDomainObjectBase sourceDomainObject = null;

            foreach (PasteActionCommandParameter pasteParam in pasteParameters)
            {
                DomainObjectBase targetArea = pasteParam.TargetArea;

                // Items are grouped by their domain object, or by the graphic itself when it has
                // none, so several graphics of one object become one clone. Groups are ordered by
                // GetCopyPasteOrder, which puts processor enclosures (order 0) before everything
                // else (order 1); OrderBy is stable, so the others keep their grouping order.
                foreach (IGrouping<ProjectDomainObjectBase, PasteGraphicalObjectParameter> objectGroupToPaste in pasteParam.ObjectsToPaste.GroupBy(item => item.GraphicalObjectToPaste is IGraphicalDomainObject ? ((IGraphicalDomainObject)item.GraphicalObjectToPaste).GetAssociatedDomainObject() : item.GraphicalObjectToPaste).OrderBy(item => GetCopyPasteOrder(item.Key)))
                {
                    GraphicalObjectBase clonedGraphicalItem;
                    DomainObjectBase sourceBelridorParent = targetArea;

                    // Auto-zoning is switched back on for every group because the previous group
                    // may have turned it off at the restriction check below.
                    ClipboardContext.Instance.Options[PasteSpecialStampOptionType.AutoZoneFixtures] = true;
                    sourceDomainObject = objectGroupToPaste.Key;
                    // A source already in the clipboard cache has been cloned before, so its
                    // existing clone is reconfigured instead of being pasted a second time. A null
                    // key is never looked up.
                    bool sourceDomainObjectAlreadyCloned = sourceDomainObject != null && ClipboardContext.Instance.Cache.ContainsKey(sourceDomainObject);

                    try
                    {
                        clonedGraphicalItem = null;

                        if (sourceDomainObjectAlreadyCloned)
                        {
                            ProjectDomainObjectBase clonedDomainObject = (ProjectDomainObjectBase)ClipboardContext.Instance.Cache[sourceDomainObject];
                            // Only the first existing graphic of the clone becomes the result; for
                            // multi-graphic groups the others are still placed by
                            // ConfigureAlreadyClonedDomainObject.
                            clonedGraphicalItem = clonedDomainObject.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault();

                            if (objectGroupToPaste.Count() > 1)
                            {
                                ConfigureAlreadyClonedDomainObject(clonedDomainObject, objectGroupToPaste.ToList());
                            }
                            else
                            {
                                clonedGraphicalItem.ConfigureGraphicalObjectOnPaste(objectGroupToPaste.First().TargetShapeData);
                            }
                        }
                        else
                        {
                            if (sourceDomainObject != null)
                            {
                                // A continue inside the try skips the whole group: no clone, no
                                // link collection, no mapping entry.
                                if (!CanPasteFixturesInCircut(pasteParameters, sourceDomainObject, pasteParam))
                                {
                                    continue;
                                }

                                if (sourceDomainObject.ObjectType == ObjectType.ControlStation)
                                {
                                    // A control station is skipped when any fixture assignment
                                    // tied to its receptacle devices fails the same circuit check.
                                    if (((ControlStation)sourceDomainObject).ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>().Select(device => device.AssociatedFixtureAssignment).Any(fA => !CanPasteFixturesInCircut(pasteParameters, fA, pasteParam)))
                                    {
                                        continue;
                                    }
                                }

                                // When the fixture's controlling device is pasted as well,
                                // auto-zoning is turned off for this group only.
                                if (ShouldRestrictAutoZoningOfFixture(sourceDomainObject, sourceGraphicalObjects))
                                {
                                    ClipboardContext.Instance.Options[PasteSpecialStampOptionType.AutoZoneFixtures] = false;
                                }

                                if (sourceBelridorParentToClonedParentMapping.ContainsKey(sourceDomainObject.BelridorParent))
                                {
                                    sourceBelridorParent = sourceBelridorParentToClonedParentMapping[sourceDomainObject.BelridorParent];
                                }
                            }
                            // Each graphic in the group is pasted with its own target shape;
                            // clonedGraphicalItem ends up holding the result of the last one.
                            objectGroupToPaste.ForEach(pasteObject => clonedGraphicalItem = pasteObject.GraphicalObjectToPaste.PasteIn(this, false, pasteObject.TargetShapeData, sourceBelridorParent) as GraphicalObjectBase);
                        }

                        if (clonedGraphicalItem != null)
                        {
                            // All graphics of the cloned object are added to the result, so a
                            // multi-graphic object reports each of them.
                            pastedObjects.AddRange(GetAssociatedGraphicalObjects(clonedGraphicalItem));
                            IGraphicalDomainObject pasteObj = clonedGraphicalItem as IGraphicalDomainObject;

                            if (sourceDomainObject != null && pasteObj != null)
                            {
                                DomainObjectBase clonedDomainObject = pasteObj.GetAssociatedDomainObject();

                                // Already-cloned sources stay out of the mapping, so their
                                // input/output associations are not cloned again.
                                if (!sourceDomainObjectAlreadyCloned)
                                {
                                    sourceDOToClonedGDOMapping[sourceDomainObject] = clonedGraphicalItem;
                                }

                                IConnectableOwner pasteConnectable = sourceDomainObject as IConnectableOwner;

                                if (pasteConnectable != null)
                                {
                                    // Links reached through the source object's connectables are
                                    // gathered once each; they are cloned after the loops, when
                                    // the objects at both ends have clones.
                                    foreach (Link link in pasteConnectable.GetConnectables().SelectMany(conn => conn.ConnectedTo()).OfType<Link>())
                                    {
                                        if (!sourceDomainLinks.Contains(link))
                                        {
                                            sourceDomainLinks.Add(link);
                                        }
                                    }
                                }

                                FixtureAssignment fixtureAssignment = clonedDomainObject as FixtureAssignment;

                                // Only the first fixture assignment from a given source parent
                                // records the mapping; later ones reuse it at the parent lookup
                                // above.
                                if (fixtureAssignment != null && !sourceBelridorParentToClonedParentMapping.ContainsKey(sourceDomainObject.BelridorParent))
                                {
                                    sourceBelridorParentToClonedParentMapping.Add(sourceDomainObject.BelridorParent, fixtureAssignment.BelridorParent);
                                }

                                // Graphical data is looked up from the source object and
                                // deduplicated, so CloneInternal runs once per instance.
                                IGraphicalData graphicalData = GraphicalDataFactory.GetGraphicalData(sourceDomainObject);

                                if (graphicalData != null && !graphicalDataList.Contains(graphicalData))
                                {
                                    graphicalDataList.Add(graphicalData);
                                }
                            }
                        }
                    }
                    catch (PreValidationException e)
                    {
                        // A validation failure in one group is recorded in the clipboard
                        // exceptions, and the loop moves on to the next group.
                        HandleCopyPasteExceptions(e);
                    }
                }
            }

            // The deferred steps run in this order: links across the first project domain, then
            // the collected graphical data, then the input/output associations of newly cloned
            // objects.
            Project.Fetch().GetDomains()[0].CloneLinkConnections(sourceDomainLinks);
            graphicalDataList.ForEach(g => g.CloneInternal());
            CloneInputOutputConnections(sourceDOToClonedGDOMapping);

            return pastedObjects;
        }

        /// <summary>
        /// Returns 0 for a processor enclosure, whether given directly or as its graphical
        /// enclosure, and 1 for anything else, null included. Example: a processor enclosure and a
        /// fixture group sort as 0 then 1, so the processor is pasted first.
        /// </summary>
        private uint GetCopyPasteOrder(ProjectDomainObjectBase projectDomainObjectBase)
        {
            uint order = 1;
            Enclosure enclosure = null;

            GraphicalEnclosure graphicalEnclosure = projectDomainObjectBase as GraphicalEnclosure;

            if (graphicalEnclosure != null)
            {
                enclosure = graphicalEnclosure.AssociatedDomainObject;
            }
            else
            {
                enclosure = projectDomainObjectBase as Enclosure;
            }

            if (enclosure != null && enclosure.IsProcessor)
            {
                order = 0;
            }

            return order;
        }

        /// <summary>
        /// Pairs an existing clone's graphics with the pasted items one to one, by index. When the
        /// counts differ, the difference is passed on: 3 items and 1 graphic give 2, and 2 items
        /// and 4 graphics give -2. Then graphic i gets item i's target shape, and the cache maps
        /// each source graphic to the graphic now standing for it. The loop needs the graphic count
        /// not to exceed the item count.
        /// </summary>
        private void ConfigureAlreadyClonedDomainObject(ProjectDomainObjectBase clonedDomainObject, List<PasteGraphicalObjectParameter> pasteParameters)
        {
            if (pasteParameters.Count > 1 &&
                clonedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Count != pasteParameters.Count)
            {
                CreateOrDeleteGraphicalObjectsIfRequired(pasteParameters.Count - clonedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Count, clonedDomainObject, this);
            }

            int gdoIndexToConfigure = 0;

            foreach (var gdo in clonedDomainObject.AssignedGraphicalObjectReadOnlyCollection)
            {
                var pasteParam = pasteParameters[gdoIndexToConfigure];
                gdo.ConfigureGraphicalObjectOnPaste(pasteParam.TargetShapeData);
                gdoIndexToConfigure++;

                // Only the first mapping for a source graphic is kept; later ones are ignored
                // rather than throwing on a duplicate key.
                if (!ClipboardContext.Instance.Cache.ContainsKey(pasteParam.GraphicalObjectToPaste))
                {
                    ClipboardContext.Instance.Cache.Add(pasteParam.GraphicalObjectToPaste, gdo);
                }
            }
        }

        /// <summary>
        /// Decides whether a fixture assignment or switch-leg group may be pasted into this
        /// parameter's target area; every other object type passes.
        /// </summary>
        private bool CanPasteFixturesInCircut(IList<PasteActionCommandParameter> pasteParameters, ProjectDomainObjectBase sourceDomainObject, PasteActionCommandParameter pasteParam)
        {
            bool canPaste = true;

            switch (sourceDomainObject.ObjectType)
            {
                case ObjectType.FixtureAssignment:
                    IEnumerable<GraphicalDomainObjectBase> allGDO = ((FixtureAssignment)sourceDomainObject).GetGraphicalObjectsOfParent();

                    // When any graphic of the fixture's parent is pasted into a different target
                    // area than this one, the merged-assignments error is recorded and the fixture
                    // is refused.
                    if (pasteParameters.Any(item => item.ObjectsToPaste.Any(pa => allGDO.Contains(pa.GraphicalObjectToPaste) && item.TargetArea != pasteParam.TargetArea)))
                    {
                        HandleCopyPasteExceptions(new Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException(I18NStringKey.Paste_SomePastedItemsPartOfMergedAssignments, BusinessRulesErrorCodeEnum.PreValidationException_PastingFixtureGraphicalObjects));
                        canPaste = false;
                    }

                    // Old-style assignments sharing the parent form one compound set, which is
                    // pasted only through its first member. Example: for the set [F1, F2, F3],
                    // source F2 gives index 1 and is skipped; F1 gives 0 and passes, and a fixture
                    // outside the set gives -1 and passes.
                    List<FixtureAssignment> compoundFixtures = allGDO.OfType<GraphicalFixtureAssignment>().Where(gFA => !gFA.IsNewStyleAssignment).Select(gFA => gFA.AssociatedDomainObject).Distinct().ToList();
                    int indexOfFixtureAssignment = compoundFixtures.IndexOf((FixtureAssignment)sourceDomainObject);

                    if (compoundFixtures.Count > 1 && indexOfFixtureAssignment > 0)
                    {
                        canPaste = false;
                    }

                    break;
                case ObjectType.SwitchLegGroup:
                    SwitchLegGroup switchLegGroup = (SwitchLegGroup)sourceDomainObject;
                    List<GraphicalDomainObjectBase> allSameCircuitGDO = switchLegGroup.GetAssociatedSwitchLegGroups().Select(s => s.GetAssignedGraphicalObject()).ToList();

                    // The same area check covers every switch-leg group on the circuit; here the
                    // error is recorded but canPaste keeps its value, so the group is still
                    // pasted.
                    if (pasteParameters.Any(item => item.ObjectsToPaste.Any(pa => allSameCircuitGDO.Contains(pa.GraphicalObjectToPaste) && item.TargetArea != pasteParam.TargetArea)))
                    {
                        HandleCopyPasteExceptions(new Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException(I18NStringKey.Paste_SomePastedItemsPartOfMergedAssignments, BusinessRulesErrorCodeEnum.PreValidationException_PastingFixtureGraphicalObjects));
                    }

                    break;
            }

            return canPaste;
        }

        /// <summary>
        /// Returns true when a zone of the source is controlled and the device driving it is among
        /// the pasted graphics. A fixture assignment adds its parent's zone only when that parent
        /// can auto-zone. A switch-leg group adds all its zones unless its fixture group is a
        /// multi-fixture-quantity group. Other types add no zones and give false.
        /// </summary>
        private bool ShouldRestrictAutoZoningOfFixture(ProjectDomainObjectBase sourceDomainObject, List<GraphicalObjectBase> allObjectsToPaste)
        {
            bool connectedDeviceIsPasted = false;
            List<Zone> zonesToCheck = new List<Zone>();

            if (sourceDomainObject is FixtureAssignment)
            {
                // The parent is cast, not tested, so a parent that is not IZonable throws here.
                IZonable zonable = (IZonable)((FixtureAssignment)sourceDomainObject).BelridorParent;

                if (zonable.CanAutoZone())
                {
                    zonesToCheck.Add(zonable.AssociatedZone);
                }
            }
            else if (sourceDomainObject is SwitchLegGroup)
            {
                SwitchLegGroup switchLegGroup = (SwitchLegGroup)sourceDomainObject;

                if (switchLegGroup.AssociatedFixtureGroup.FixtureGroupType != FixtureGroupType.IsMultiFixtureQtyFixture)
                {
                    zonesToCheck.AddRange(switchLegGroup.GetAssociatedZones());
                }
            }

            foreach (var zone in zonesToCheck)
            {
                // A zone counts as controlled when it has a locally assigned zone control UI or an
                // address on a link; only its first assigned switch leg is followed to the
                // communications master device.
                if (zone.LocallyAssignedZoneControlUI != null || zone.AddressOnLink != null)
                {
                    SwitchLeg connectedSwitchLeg = zone.GetAssignedSwitchLegs().FirstOrDefault();

                    if (connectedSwitchLeg != null)
                    {
                        DomainDeviceBase connectedDevice = connectedSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice;
                        // The device counts as pasted when its parent's default graphic is in the
                        // list of pasted graphics.
                        connectedDeviceIsPasted = allObjectsToPaste.Contains(((ProjectDomainObjectBase)connectedDevice.BelridorParent).DefaultAssignedGraphicalObject);
                    }
                }

                // The first zone whose device is pasted ends the search with true.
                if (connectedDeviceIsPasted)
                {
                    break;
                }
            }

            return connectedDeviceIsPasted;
        }

        private void CloneInputOutputConnections(Dictionary<DomainObjectBase, GraphicalObjectBase> sourceDOToClonedGDOMapping)
        {
            // Runs only when the input/output option is present and set; a missing key counts as
            // off. CloneAssociations is called on each source object, not on its clone.
            if (ClipboardContext.Instance.Options.ContainsKey(PasteSpecialStampOptionType.InputOutputAssigned) && (bool)ClipboardContext.Instance.Options[PasteSpecialStampOptionType.InputOutputAssigned])
            {
                foreach (KeyValuePair<DomainObjectBase, GraphicalObjectBase> item in sourceDOToClonedGDOMapping)
                {
                    item.Key.CloneAssociations();
                }
            }
        }

        private IEnumerable<GraphicalObjectBase> GetAssociatedGraphicalObjects(GraphicalObjectBase graphicalObject)
        {
            // Expands one pasted graphic into every graphic it stands for. A new-style fixture
            // assignment yields all graphics of its assignment. An old-style one yields the
            // graphics of every old-style assignment under the same parent, the compound set
            // checked in CanPasteFixturesInCircut. Other graphical domain objects yield all
            // graphics of their domain object, and a plain graphic yields only itself.
            List<GraphicalObjectBase> toReturn = new List<GraphicalObjectBase>();

            if (graphicalObject is IGraphicalDomainObject)
            {
                GraphicalFixtureAssignment gFA = graphicalObject as GraphicalFixtureAssignment;
                if (gFA != null)
                {
                    if (gFA.IsNewStyleAssignment)
                    {
                        toReturn.AddRange(gFA.AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection);
                    }
                    else
                    {
                        IEnumerable<FixtureAssignment> otherStyleFAs = gFA.AssociatedDomainObject.GetGraphicalObjectsOfParent().OfType<GraphicalFixtureAssignment>().Where(gFA => !gFA.IsNewStyleAssignment).Select(gFA => gFA.AssociatedDomainObject);
                        toReturn.AddRange(otherStyleFAs.SelectMany(fa => fa.AssignedGraphicalObjectReadOnlyCollection));
                    }
                }
                else
                {
                    ProjectDomainObjectBase projectDomainObject = ((IGraphicalDomainObject)graphicalObject).GetAssociatedDomainObject();
                    toReturn.AddRange(projectDomainObject.AssignedGraphicalObjectReadOnlyCollection);
                }
            }
            else
            {
                toReturn.Add(graphicalObject);
            }

            return toReturn;
        }

        private void HandleCopyPasteExceptions(PreValidationException ex, ProjectDomainObjectBase projectDomainObject = null)
        {
            // With an object given, every exception is added against that object. Without one,
            // only the first exception per error code is kept, so repeated failures of the same
            // kind leave one entry.
            if (projectDomainObject != null)
            {
                ClipboardContext.Instance.CopyPasteExceptions.Add(ex.BusinessRulesErrorCodeEnum, ex, projectDomainObject);
            }
            else if (!ClipboardContext.Instance.CopyPasteExceptions.ContainsKey(ex.BusinessRulesErrorCodeEnum))
            {
                ClipboardContext.Instance.CopyPasteExceptions.Add(ex.BusinessRulesErrorCodeEnum, ex);
            }
        }
        #endregion Other Methods 
    }
}
