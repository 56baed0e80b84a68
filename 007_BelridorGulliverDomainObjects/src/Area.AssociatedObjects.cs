// System using Statements
// Client Using Statements
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    using InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure.Utilities;

    /// <summary>
    /// Area is a class used to hold information on an area of the project (loft, conference room, ect.) and what is in it.
    /// </summary>
    public partial class Area : AssignableObjectBase, ISelfRecursive, 
                         IAssociationObject<Area, OccupancyGroup>,
                         IAssociationObject<Area, DaylightingGroup>,
                         IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>,
                         IAssociationObject<Area, AreaTemplate>, IComponent,
                         IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner,
                        IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
                        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
                        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
                        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject,
                        ISpaceType, IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
    {
        #region Methods

        /// <summary>
        /// This method is to get the Area Group assigned to this area. 
        /// First we check whether this is a root area. We will not create an Area Group for a root area.
        /// Then we see whether this area has any Area Group assigned to it.
        /// If this area does not have any Area Group assigned, we check its child areas on the same floor.
        /// The first parent area group found among these is the group for this area.
        /// </summary>
        /// <returns></returns>
        public AreaGroup GetAreaGroupAssignedTo()
        {
            // Stays null and is returned as is when this area is the root, when
            // ShouldUpdateAreaGroup returns false, or when no association of the ParentArea group
            // type is found on this area or on a same-floor child.
            AreaGroup areagroup = null;
            AreaGroupAreaAssociation Association = null;
            Area GroupAssociatedArea = null;
            // The root area is skipped on purpose: it is never given an area group, so it reports
            // none.
            if (!IsRoot && ShouldUpdateAreaGroup())
            {
                // An area that holds any association of its own is used directly, whatever the
                // group type of that association, and the child search below is then skipped.
                if(ObservableAssignedAreaGroupAreaAssociations.Any())
                {
                    GroupAssociatedArea = this;
                }
                else
                {
                    // Otherwise the first child from GetAllChildAreas(false) is taken if its
                    // DefaultParentFloor equals this area's and it holds any association. For
                    // example, a room with no group of its own whose children sit on the same
                    // floor reports the group of the first such child.
                    GroupAssociatedArea = GetAllChildAreas(false).Where(a => a.DefaultParentFloor == this.DefaultParentFloor && a.ObservableAssignedAreaGroupAreaAssociations.Any()).FirstOrDefault();
                }

                if(GroupAssociatedArea != null)
                {
                    // Only associations whose parent AreaGroup has GroupType ParentArea count
                    // here. The cast assumes that the parent of every association is an AreaGroup.
                    Association = GroupAssociatedArea.ObservableAssignedAreaGroupAreaAssociations.FirstOrDefault(association => ((AreaGroup)association.BelridorParent).GroupType == AreaGroupType.ParentArea);
                }

                if(Association != null)
                {
                    areagroup = Association.BelridorParent as AreaGroup;
                }
            }

            return areagroup;
        }

        /// <summary>
        /// Updates the area group area association table on adding a new child area.
        /// this will also update the new association between areagroups since new area got added.
        /// </summary>
        /// <param name="newArea"></param>
        /// <param name="leafAreasToExclude">
        /// When sheet area got copy pasted, this method is being called in Cut command with deletion of old area and again when addition of new area gets executed. To avoid the inadvertent group association while cut command is in progress, we specify the leaf areas which are being copied. 
        /// </param>
        private void UpdateAreaGroupAreaAssociationOnNewChildAreaAdd(Area newArea, IEnumerable<Area> leafAreasToExclude = null)
        {
            // This area is the parent that is gaining a child, so its own ShouldUpdateAreaGroup
            // decides whether any regrouping happens at all.
            if (this.ShouldUpdateAreaGroup())
            {
                // A null exclusion list becomes an empty one, so Except below always gets a
                // sequence to subtract.
                leafAreasToExclude = leafAreasToExclude ?? new List<Area>();
                // The leaf set is built once into a list, so the loop and the Any check further
                // down see the same leaves. Leaves of the new area that the caller lists as
                // excluded are left alone.
                List<Area> allLeafAreas = newArea.GetAllLeafAreas(true).Except(leafAreasToExclude).ToList();

                foreach (Area leafArea in allLeafAreas)
                {
                    // Each leaf joins the group of its own floor. Without a floor it joins the
                    // default-named group, which GetAreaGroupToAssociateWith creates when it is
                    // missing.
                    AreaGroup assignedGroup = this.GetAreaGroupToAssociateWith(leafArea);
                    assignedGroup.AddNewAreaGroupAreaAssociation(leafArea);
                }

                // Once this area has a child it is no longer a leaf, so its own associations move
                // down to the new leaves. A sheet keeps its own associations unless at least one
                // leaf was actually added, for example when every leaf was excluded during a cut.
                if(!this.IsLeaf && (!this.IsSheet() || allLeafAreas.Any()))
                {
                    // A ToList snapshot is passed, so the deletions walk a separate list rather
                    // than the observable collection they change.
                    this.DeleteCurrentAreaGroupAssociations(ObservableAssignedAreaGroupAreaAssociations.ToList());
                }
            }
        }

        /// <summary>
        /// When this method is called:
        /// 1) The last child area under this area got moved to another area
        /// 2) one of the child area is moved to different location and still have child areas under it.
        /// </summary>
        /// <param name="oldParentArea"></param>
        private void UpdateAreaGroupAreaAssociationOnChildAreaMove(Area oldParentArea, Area areaMoved)
        {
            // This method runs on the new parent of the moved area, and that parent's
            // ShouldUpdateAreaGroup gates all the work.
            if(this.ShouldUpdateAreaGroup())
            {
                Project.Fetch();
                // A move that ends under the same parent changes no grouping, so nothing is done.
                if(oldParentArea!= this)
                {
                    AreaGroup areaGroup;
                    // A moved sheet keeps its own group, but that group's default parent floor is
                    // refreshed to match the sheet's new place in the tree.
                    if(areaMoved.IsSheet())
                    {
                        areaGroup = areaMoved.GetAreaGroupAssignedTo() as AreaGroup;
                        if(areaGroup != null)
                        {
                            areaGroup.UpdateDefaultParentFloor();
                        }
                    }
                    // Leaves that belong to graphical sheets nested inside the moved area keep
                    // their sheet groups. They are left out both of the deletion below and of the
                    // new association step.
                    List<Area> movedChildLeafAreas = areaMoved.GetAllChildGraphicalSheets(true).SelectMany<GraphicalSheet, Area>(sheet => sheet.AssociatedDomainObject.GetAllLeafAreas(true)).ToList();
                    List<AreaGroupAreaAssociation> parentFloorAreaGroupAssociations = new List<AreaGroupAreaAssociation>();
                    // This collects the ParentArea associations of the other moved leaves. These
                    // still point at the old location's group and are replaced below.
                    foreach (Area leafArea in areaMoved.GetAllLeafAreas(true).Except(movedChildLeafAreas))
                    {
                        parentFloorAreaGroupAssociations.AddRange(leafArea.ObservableAssignedAreaGroupAreaAssociations.Where(association => ((AreaGroup)association.BelridorParent).GroupType == AreaGroupType.ParentArea));
                    }

                    // An old parent that still exists but has no children left has become a leaf,
                    // so it needs a group of its own.
                    if(!oldParentArea.IsDeleted && oldParentArea.IsLeaf)
                    {
                        // It first takes over the group that the moved leaves had. If there is
                        // none, it joins its floor group or the default group. A sheet left empty
                        // gets no fallback group.
                        if(parentFloorAreaGroupAssociations.Any())
                        {
                            ((AreaGroup)parentFloorAreaGroupAssociations.First().BelridorParent).AddNewAreaGroupAreaAssociation(oldParentArea);
                        }
                        else if(!oldParentArea.IsSheet())
                        {
                            AreaGroup assignedGroup = this.GetAreaGroupToAssociateWith(oldParentArea);
                            assignedGroup.AddNewAreaGroupAreaAssociation(oldParentArea);
                        }
                    }

                    // Old ParentArea associations are deleted first. Then every moved leaf is
                    // associated again from this new parent, with the leaves of nested sheets
                    // passed as exclusions.
                    DeleteCurrentAreaGroupAssociations(parentFloorAreaGroupAssociations);
                    UpdateAreaGroupAreaAssociationOnNewChildAreaAdd(areaMoved, movedChildLeafAreas);
                }
            }
        }

        /// <summary>
        /// Updates the area group area associations before this area gets deleted.
        /// If this area is the last child of its parent area, the parent area takes over the area group.
        /// The parent area group associations of all leaf areas under this area are deleted.
        /// </summary>
        private void UpdateAreaGroupAreaAssociationBeforeDeletion()
        {
            // Runs before this area is removed, so that its parent and its leaves can still be
            // reached through the tree.
            if (this.ShouldUpdateAreaGroup())
            {
                Project.Fetch();
                // This is the group found through this area or one of its same-floor children. It
                // is null for the root or when no ParentArea association exists.
                AreaGroup areaGroup = GetAreaGroupAssignedTo();
                if (areaGroup != null)
                {
                    Area parentArea = (Area)BelridorParent;
                    // A root parent is never given a group, which matches the rule in
                    // GetAreaGroupAssignedTo.
                    if (!parentArea.IsRoot)
                    {
                        // Under a sheet parent, only other children on the parent's floor count.
                        // For any other parent, GetAreas (child areas plus processor-system root
                        // areas) must hold exactly one entry, this area. For example, a sheet
                        // parent whose only other child is on another floor counts this area as
                        // its last child.
                        bool isLastChildArea = parentArea.IsSheet()
                            ? !parentArea.GetAreas().Where(a => a.DefaultParentFloor == parentArea.DefaultParentFloor && !a.Equals(this)).Any()
                            : parentArea.GetAreas().Count == 1;
                        if (isLastChildArea)
                        {
                            // After this deletion the parent becomes a leaf, so it takes over the
                            // group this area belonged to.
                            areaGroup.AddNewAreaGroupAreaAssociation(parentArea);
                        }
                    }
                }

                List<AreaGroupAreaAssociation> parentAreaGroupAssociations = new List<AreaGroupAreaAssociation>();
                // The ParentArea associations of every leaf under this area are collected and then
                // deleted, so no group keeps areas that are going away.
                foreach (Area leafArea in GetAllLeafAreas(true))
                {
                    parentAreaGroupAssociations.AddRange(leafArea.ObservableAssignedAreaGroupAreaAssociations.Where(association => ((AreaGroup)association.BelridorParent).GroupType == AreaGroupType.ParentArea));
                }

                DeleteCurrentAreaGroupAssociations(parentAreaGroupAssociations);
            }
        }

        /// <summary>
        /// Updates the area group area associations when a graphical sheet gets assigned to or unassigned from this area.
        /// </summary>
        /// <param name="isGDOAssigned">true if the graphical sheet got assigned.</param>
        private void UpdateAreaGroupAreaAssociationForGraphicalSheet(bool isGDOAssigned)
        {
            // Only an area whose default assigned graphical object is a GraphicalSheet is
            // regrouped here, and only if ShouldUpdateAreaGroup allows it.
            if (DefaultAssignedGraphicalObject is GraphicalSheet && this.ShouldUpdateAreaGroup())
            {
                // When a sheet is assigned, the leaves' ParentArea associations are removed only
                // if a group was already found for this area.
                if (isGDOAssigned)
                {
                    AreaGroup areaGroup = GetAreaGroupAssignedTo();
                    if (areaGroup != null)
                    {
                        List<AreaGroupAreaAssociation> parentAreaGroupAssociations = new List<AreaGroupAreaAssociation>();
                        foreach (Area leafArea in GetAllLeafAreas(true))
                        {
                            parentAreaGroupAssociations.AddRange(leafArea.ObservableAssignedAreaGroupAreaAssociations.Where(association => ((AreaGroup)association.BelridorParent).GroupType == AreaGroupType.ParentArea));
                        }

                        DeleteCurrentAreaGroupAssociations(parentAreaGroupAssociations);
                    }

                    // A new ParentArea group named after this area is then always added, and every
                    // leaf under the area is assigned to it.
                    areaGroup = Project.Fetch().AddNewAreaGroup(Name, AreaGroupType.ParentArea);
                    foreach (Area leafArea in GetAllLeafAreas(true))
                    {
                        // The Contains check stops a leaf from being assigned twice to the same
                        // new group.
                        if (!areaGroup.GetAssociatedAreas().Contains(leafArea))
                        {
                            areaGroup.AssignArea(leafArea);
                        }
                    }
                }
                else
                {
                    // When a sheet is unassigned, every association of the found group is deleted,
                    // including those of areas other than this one. A ToList snapshot is used for
                    // this.
                    AreaGroup areaGroup = GetAreaGroupAssignedTo();
                    if (areaGroup != null)
                    {
                        DeleteCurrentAreaGroupAssociations(areaGroup.ObservableAreaGroupAreaAssociations.ToList());
                    }
                }
            }
        }

        /// <summary>
        /// Gets the area group a new area should be associated with.
        /// This is the area group of the area's floor, otherwise the default area group of the project, which gets created if missing.
        /// </summary>
        /// <param name="newArea">The new area.</param>
        /// <returns>The area group to associate with.</returns>
        private AreaGroup GetAreaGroupToAssociateWith(Area newArea)
        {
            // Project.Fetch is called once here and reused both for the lookup and for the
            // creation below.
            Project project = Project.Fetch();
            AreaGroup areaGroup;
            // A leaf with a floor uses whatever group that floor's domain object reports through
            // GetAreaGroupAssignedTo.
            if (newArea.DefaultParentFloor != null)
            {
                areaGroup = newArea.DefaultParentFloor.AssociatedDomainObject.GetAreaGroupAssignedTo();
            }
            else
            {
                // Without a floor, the first project group whose Name equals the localized default
                // floor-group string is reused, whatever its GroupType is.
                areaGroup = project.ObservableAreaGroups.FirstOrDefault(group => group.Name == VisualIdManager.GetManager().GetString(I18NStringKey.StrAreaGroup__DefaultFloorAreaGroupName));
            }

            // If the floor reports no group, or no default-named group exists, a new ParentArea
            // group with the default name is added and returned. On the floor path, the
            // default-named lookup is not tried first.
            if (areaGroup == null)
            {
                areaGroup = project.AddNewAreaGroup(VisualIdManager.GetManager().GetString(I18NStringKey.StrAreaGroup__DefaultFloorAreaGroupName), AreaGroupType.ParentArea);
            }

            return areaGroup;
        }

        /// <summary>
        /// Deletes the given area group area associations.
        /// </summary>
        /// <param name="areaGroupAssociations">The associations to delete.</param>
        private void DeleteCurrentAreaGroupAssociations(List<AreaGroupAreaAssociation> areaGroupAssociations)
        {
            // Callers pass lists they built themselves with AddRange or ToList. Each association
            // is deleted in list order.
            foreach (AreaGroupAreaAssociation association in areaGroupAssociations)
            {
                association.Delete();
            }
        }

        /// <summary>
        /// Registers the get, set, unassign and load callbacks for the daylighting link. The
        /// unassign delegate is bound to the group assigned at the time of this call, and the
        /// framework's NullUnassignDelegate is used when none is assigned.
        /// </summary>
        void IAssociationObject<Area, DaylightingGroup>.SetAssociationCallback(AssociationCallbackMethods<Area, DaylightingGroup> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedDaylightingGroup,
                                               SetAssociatedDaylightingGroup,
                                               DaylightingGroupAssignedTo == null ? callbackMethods.NullUnassignDelegate :DaylightingGroupAssignedTo.UnassignArea,
                                               LoadAssociatedDaylightingGroup);
        }

        /// <summary>
        /// Registers the same four callbacks for the graphical-sheet link. Unassigning goes through
        /// the current floor plan's UnassignWarehouse, or through NullUnassignDelegate when no
        /// floor plan is set.
        /// </summary>
        void IAssociationObject<Area, GraphicalSheet>.SetAssociationCallback(AssociationCallbackMethods<Area, GraphicalSheet> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedGraphicalFloorPlanForWarehouseArea,
                                               SetAssociatedGraphicalSheetForWarehouseArea,
                                               AssociatedGraphicalFloorPlan == null ? callbackMethods.NullUnassignDelegate : AssociatedGraphicalFloorPlan.UnassignWarehouse,
                                               LoadAssociatedGraphicalSheet);
        }

        /// <summary>
        /// Gets the graphical floor plan for warehouse area.
        /// copied from graphical sheet as the old methods are confusing and dont perform the intent.
        /// </summary>
        /// <returns></returns>
        public GraphicalSheet GetAssociatedGraphicalFloorPlanForWarehouseArea()
        {
            return AssociatedGraphicalFloorPlan;
        }

        /// <summary>
        /// Sets the associated graphical floor plan for warehouse area.
        /// copied from graphical sheet as the old methods are confusing and dont perform the intent.
        /// </summary>
        /// <param name="newGraphicalSheet">The new graphical sheet.</param>
        private void SetAssociatedGraphicalSheetForWarehouseArea(GraphicalSheet newGraphicalSheet)
        {
            //If previous and new value is not same, we mark it dirty
            if (AssociatedGraphicalFloorPlan != newGraphicalSheet)
            {
                // A real change is stored and then announced, which marks the area dirty. Setting
                // the same sheet again does neither.
                AssociatedGraphicalFloorPlan = newGraphicalSheet;
                RaisePropertyChangeAndMarkDirty("AssociatedGraphicalFloorPlan");
            }
        }

        /// <summary>
        /// Loads the associated graphical sheet.
        /// </summary>
        /// <param name="newAssociatedGraphicalSheet">The new associated graphical sheet.</param>
        private void LoadAssociatedGraphicalSheet(GraphicalSheet newAssociatedGraphicalSheet)
        {
            // This is the load path: the floor plan is stored without raising a change or marking
            // the area dirty, unlike the setter above.
            if (AssociatedGraphicalFloorPlan != newAssociatedGraphicalSheet)
            {
                AssociatedGraphicalFloorPlan = newAssociatedGraphicalSheet;
            }
        }

        /// <summary>
        /// Returns a list of information on the control type given the command group.
        /// 
        /// Note:
        /// For the scene command
        ///     You can send a AssignmentCommandGroup.AreaScene Command, and the method will return a list of scenes in the area its assigned to.
        ///     You can send a AssignmentCommandGroup.All command, and it will return a list of scenes in the area assigned to and default parameter commands.
        /// </summary>
        /// <param name="assignmentCommandGroup">The assignment command group.</param>
        /// <returns></returns>
        public override ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandGroup assignmentCommandGroup)
        {
            // Starts empty, so a group that no case handles yields an empty read-only collection.
            List<ParameterValueDisplayObject> listOfParametersAndCommands = new List<ParameterValueDisplayObject>();
            switch (assignmentCommandGroup)
            {
                case AssignmentCommandGroup.AreaScene:
                    // For scene recall, each child scene of SceneController becomes one entry, in
                    // the order GetChildScenes returns them.
                    List<Scene> areaScenes = this.SceneController.GetChildScenes().ToList();

                    foreach (Scene scene in areaScenes)
                    {
                        // Each entry carries the scene's name, its number cast to int, and the
                        // RecallNumberedScene command. For example, scenes numbered 0 and 1 give
                        // two entries with parameters 0 and 1.
                        ParameterValueDisplayObject parameterValueDisplayObject = new ParameterValueDisplayObject(scene.Name,
                                                                        (int)scene.Number,
                                                                        AssignmentCommandType.RecallNumberedScene);
                        listOfParametersAndCommands.Add(parameterValueDisplayObject);
                    }

                    // The control type's default parameters for scene recall follow after the
                    // scene entries.
                    listOfParametersAndCommands.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(this.ControlType, assignmentCommandGroup));
                    break;
                // HyperionState and HyperionMode share one branch and use the same list of defaults.
                case AssignmentCommandGroup.HyperionState:
                case AssignmentCommandGroup.HyperionMode:
                    listOfParametersAndCommands.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup));
                        // If a Percent entry is present, it is moved to the end. For example,
                        // defaults [A, Percent, B] become [A, B, Percent]; without a Percent entry
                        // the order is kept.
                        ParameterValueDisplayObject raiseLowerStop =
                            listOfParametersAndCommands.Where(parameter=> parameter.DisplayObjectCommand == AssignmentCommandType.Percent).FirstOrDefault();
                        if( raiseLowerStop != null)
                        {
                            listOfParametersAndCommands.Remove(raiseLowerStop);
                            listOfParametersAndCommands.Add(raiseLowerStop);
                        }

                break;
                // The remaining groups list only the defaults for this area's ControlType, with no
                // reordering.
                case AssignmentCommandGroup.OccupancyState:
                    listOfParametersAndCommands.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup));
                break;
                case AssignmentCommandGroup.RGBVariables:
                    listOfParametersAndCommands.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup));
                break;
                case AssignmentCommandGroup.OccupiedLevel:
                case AssignmentCommandGroup.UnoccupiedLevel:
                    listOfParametersAndCommands.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup));
                break;
                case AssignmentCommandGroup.AreaLockState:
                    listOfParametersAndCommands.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup));
                break;
                // Groups not handled above return the empty list.
                default:
                break;
            }

            // The list is wrapped as read-only, so callers cannot add entries to it.
            return listOfParametersAndCommands.AsReadOnly();
        }

        /// <summary>
        /// Gets the associated daylighting group.
        /// </summary>
        /// <returns></returns>
        private DaylightingGroup GetAssociatedDaylightingGroup()
        {
            return DaylightingGroupAssignedTo;
        }

        /// <summary>
        /// Sets the associated daylighting group.
        /// </summary>
        /// <param name="newDaylightingGroup">The new daylighting group.</param>
        private void SetAssociatedDaylightingGroup(DaylightingGroup newDaylightingGroup)
        {
            // Only a different group is stored. The change event also marks the area dirty, so
            // assigning the same group again does nothing.
            if (DaylightingGroupAssignedTo != newDaylightingGroup )
            {
                DaylightingGroupAssignedTo = newDaylightingGroup;
                RaisePropertyChangeAndMarkDirty("DaylightingGroupAssignedTo");
            }
        }

        /// <summary>
        /// Loads the associated daylighting group.
        /// </summary>
        /// <param name="newDaylightingGroup">The new daylighting group.</param>
        private void LoadAssociatedDaylightingGroup(DaylightingGroup newDaylightingGroup)
        {
            // This is the load path: it stores the group without raising a change or marking the
            // area dirty.
            if (DaylightingGroupAssignedTo != newDaylightingGroup)
            {
                DaylightingGroupAssignedTo = newDaylightingGroup;
            }
        }
        
        /// <summary>
        /// Gets the associated area template.
        /// </summary>
        /// <returns></returns>
        private AreaTemplate GetAssociatedAreaTemplate()
        {
            return this.AssociatedAreaTemplate;
        }

        /// <summary>
        /// Sets the associated area template.
        /// </summary>
        /// <param name="newassociatedAreaTemplate">The newassociated area template.</param>
        private void SetAssociatedAreaTemplate(AreaTemplate newassociatedAreaTemplate)
        {
            // The comparison reads AssociatedAreaTemplate, but a change is stored in
            // LazyLoadedAssociatedAreaTemplate and announced under the name
            // AssociatedAreaTemplate.
            if (this.AssociatedAreaTemplate != newassociatedAreaTemplate)
            {
                LazyLoadedAssociatedAreaTemplate = newassociatedAreaTemplate;
                RaisePropertyChangeAndMarkDirty("AssociatedAreaTemplate");
            }
        }

        /// <summary>
        /// Loads the associated area template.
        /// </summary>
        /// <param name="newAreaTemplate">The associated area template.</param>
        private void LoadAssociatedAreaTemplate(AreaTemplate newAreaTemplate)
        {
            // This is the load path: it stores the template in LazyLoadedAssociatedAreaTemplate
            // with no change event and no dirty mark.
            if (this.AssociatedAreaTemplate != newAreaTemplate)
            {
                LazyLoadedAssociatedAreaTemplate = newAreaTemplate;
            }
        }

        /// <summary>
        /// This method is used to get the set point level of Daylighting set point definition in this area.
        /// </summary>
        /// <param name="setPointDefinition">daylighting set point definition</param>
        /// <exception cref="BelridorInvalidArgumentException">if set point definition is not available in the list</exception>
        /// <returns>set point level</returns>
        public uint GetSetPointLevel(DaylightingSetPointDefinition setPointDefinition)
        {
            // This is a linear search in which the first matching assignment wins. Assignments
            // whose SetPointDefinition is null are skipped.
            foreach (DaylightingSetPointLevelAssignment setPointLevelAssignment in this.ChildDaylightingSetPointLevelAssignments)
            {
                if (setPointLevelAssignment.SetPointDefinition != null && setPointLevelAssignment.SetPointDefinition.Equals(setPointDefinition))
                {
                    return setPointLevelAssignment.Level;
                }
            }

            // Reached when no assignment matches, including when the area has no assignments at
            // all, so callers must handle this exception.
            throw new BelridorInvalidArgumentException(I18NStringKey.StrMessage__DaylightingSetPStrDefinitionInListParaString);
        }

        /// <summary>
        /// To get the occupancy group associated with an area object.
        /// </summary>
        private OccupancyGroup GetAssociatedOccupancyGroup()
        {
            return OccupancyGroupAssignedTo;
        }

    
        /// <summary>
        /// To set an occupancy group to an area object.
        /// The previous occupancy group is notified that the area got unassociated
        /// and the new occupancy group is notified that the area got associated.
        /// </summary>
        /// <param name="newOccupancyGroup"></param>
        private void SetAssociatedOccupancyGroup(OccupancyGroup newOccupancyGroup)
        {
            // The old group is told first and the new group second, and only then is the field
            // updated. Both callbacks therefore run while this area still points at the old group.
            if(OccupancyGroupAssignedTo != newOccupancyGroup)
            {
                if(OccupancyGroupAssignedTo!= null)
                {
                    OccupancyGroupAssignedTo.OnAreaUnAssociated(this);
                }

                if(newOccupancyGroup!= null)
                {
                     newOccupancyGroup.OnAreaAssociated(this);
                }
                OccupancyGroupAssignedTo = newOccupancyGroup;
                RaisePropertyChangeAndMarkDirty("OccupancyGroupAssignedTo");
            }
        }

        /// <summary>
        /// Loads the associated occupancy group.
        /// </summary>
        /// <param name="newOccupancyGroup"></param>
        private void LoadAssociatedOccupancyGroup(OccupancyGroup newOccupancyGroup)
        {
            // This is the load path: the group is stored without notifying either group and
            // without marking the area dirty.
            if (OccupancyGroupAssignedTo != newOccupancyGroup)
            {
                OccupancyGroupAssignedTo = newOccupancyGroup;
            }
        }

        /// <summary>
        /// After the sensor is moved to a new location copies the occupancy programming of its source area and deletes the occupancy group association of source area
        /// </summary>
        /// <param name="movedSensor">Occupancy Sensor or Sensor Fixture</param>
        /// <param name="sourceArea">Source area from which sensor is moved</param>
        private void UpdateOccupancyProgrammingAfterMove(Sensor movedSensor, Area sourceArea)
        {
            // Programming is copied only when the moved sensor is an occupancy/vacancy sensor and
            // is now the only such sensor here. Both this area and the source area must have an
            // OccupancyGroupAssignedTo, since both are used without a null check.
            if(movedSensor != null && movedSensor.IsOccVacSensor && GetAllOccVaccSensors().Count == 1)
            {
                // The programming type is copied before the presets, so this area's group matches
                // the source before it receives the source's preset assignments.
                OccupancyGroupAssignedTo.OccupancyProgrammingType = sourceArea.OccupancyGroupAssignedTo.OccupancyProgrammingType;
                CopyTimeClockProgramming(sourceArea);
            }

            // A source left with no occupancy/vacancy sensors loses its occupancy programming.
            // This runs after CopyTimeClockProgramming, which has already moved the presets out of
            // the source in that case.
            if(sourceArea.GetAllOccVaccSensors().Count == 0)
            {
                sourceArea.OccupancyGroupAssignedTo.DeleteOccupancyProgramming();
            }
        }

        /// <summary>
        /// Re-assign all the presets assigned to source OccupancyGroupAssignedTo to new OccupancyGroupAssignedTo
        /// </summary>
        /// <param name="sourceArea">Source area from which the sensor is moved</param>
        private void CopyTimeClockProgramming(Area sourceArea)
        {
            // All preset assignments of the source area's occupancy group are read once. The
            // branch below then either moves them or copies them.
            List<PresetAssignment> listOfPresetAssigments = sourceArea.OccupancyGroupAssignedTo.GetAllAssociatedPresetAssignments();

            // When the source has no sensors left, each assignment is moved: it is added to this
            // area's group list and its AssignableObject is pointed at that group. For example,
            // two presets on the source both end up on this area.
            if(sourceArea.GetAllOccVaccSensors().Count == 0)
            {
                foreach (PresetAssignment presetAssignment in listOfPresetAssigments)
                {
                    OccupancyGroupAssignedTo.AddPresetAssignmentToAssociationList(presetAssignment);
                    presetAssignment.AssignableObject = OccupancyGroupAssignedTo;
                }

                listOfPresetAssigments.Clear();
            }
            else
            {
                // While the source still has sensors, it keeps its assignments. Each parent Preset
                // adds a new assignment for this area's group, and the original's settings are
                // copied onto it with CopySingleChildProperty.
                foreach (PresetAssignment presetAssignment in listOfPresetAssigments)
                {
                    PresetAssignment copiedPresetAssignment = (presetAssignment.BelridorParent as Preset).AddNewPresetAssignment(OccupancyGroupAssignedTo);
                    presetAssignment.CopySingleChildProperty(copiedPresetAssignment);
                } 
            }
        }
        
        /// <summary>
        /// To get the processor associated with an area object.
        /// </summary>
        private Processor GetAssociatedProcessor()
        {
            return ProcessorAssignedTo;
        }


        /// <summary>
        /// To set a processor to an area object.
        /// </summary>
        /// <param name="newProcessor"></param>
        private void SetAssociatedProcessor(Processor newProcessor)
        {
            // Only a different processor is stored. Storing it raises a change and marks the area
            // dirty.
            if(ProcessorAssignedTo != newProcessor)
            {
                ProcessorAssignedTo = newProcessor;
                RaisePropertyChangeAndMarkDirty("ProcessorAssignedTo");
            }
        }

        /// <summary>
        /// Loads the associated processor.
        /// </summary>
        /// <param name="newProcessor">The new processor.</param>
        private void LoadAssociatedProcessor(Processor newProcessor)
        {
            // This is the load path: it stores the processor with no change event and no dirty
            // mark.
            if (ProcessorAssignedTo != newProcessor)
            {
                ProcessorAssignedTo = newProcessor;
            }
        }

        #region SortChildAreas
        /// <summary>
        /// This method is used to sort the child areas of the area by name.
        /// </summary>
        public void SortChildAreasByName()
        {
            // Sorting runs through SortChildrenCommand over ChildAreas with an ascending name
            // comparer, and the command is executed at once.
            ICommand sortChildrenCommand = new SortChildrenCommand<Area>(this, ChildAreas, new NameSortAscending<Area>(true));
            sortChildrenCommand.Execute();
        }
        
        /// <summary>
        /// This method is used to sort the areas by sort order.
        /// </summary>
        /// <param name="areas">list of areas to sort</param>
        internal static void SortAreasBySortOrder(List<Area> areas)
        {
            // Sorts the given list in place with AreaSortOrderComparer, so the caller's list is
            // reordered.
            areas.Sort(new AreaSortOrderComparer());
        }
        #endregion

        /// <summary>
        /// This method is used to set the belridor parent
        /// </summary>
        /// <param name="newParent"></param>
        void SetBelridorParent(ProjectDomainObjectBase newParent)
        {
            #region Validate
            // Belridor parent should not be null
            if (newParent == null)
            {
                // A null parent is rejected before any state changes.
                throw new BelridorInvalidArgumentException(I18NStringKey.StrArea__BelridorParentShouldNotBeNull);
            }

            // Belridor parent should be IRootAreaParent
            if (newParent is IRootAreaParent)
            {
                // A root-area parent must equal RootAreaParent, and any other root parent throws.
                // A parent that passes this check but is not an Area is not stored below.
                if (!RootAreaParent.Equals(newParent))
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.StrArea__InvalidBelridorParent);
                }
            }

            #endregion
            // Only a different Area parent is stored. Passing the current parent again changes
            // nothing and raises nothing.
            if(newParent is Area && newParent != belridorParent.Value)
            {
                Area parentArea = newParent as Area;

                belridorParent.Value = parentArea;

                // The hierarchy level is derived from the new parent's HierarchyLevel before the
                // parent change is announced.
                SetHierarchyLevel((parentArea.HierarchyLevel));
                RaisePropertyChangeAndMarkDirty("BelridorParent");
            }
        }

        /// <summary>
        /// this method creates a child area list while executing legacy load code or incremental load code
        /// we pass the childareas collection which creates or which should be assigned to the AreaList
        /// </summary>
        /// <param name="childAreas"></param>
        /// <param name="parentHierarchyLevel"> </param>
        internal void CreateChildAreaList(List<Area> childAreas, byte parentHierarchyLevel)
        {
            #region Validate
            // Child Area List should have been already created so we return
            if (this.childAreas != null)
            {
                // The null check makes this method run once. A later call with a different child
                // list is ignored.
                return;
            }
            #endregion

            // Children sit one level below the parent, so a parent level of 2 gives a list level
            // of 3. With a parent level of 255, the unchecked byte cast wraps the level to 0.
            AreaList tempChildAreas = new AreaList(this, (byte)(parentHierarchyLevel + 1), "ChildAreas");
            
            if(childAreas.Count > 0)
            {
                // The caller's list is sorted in place by sort order, and the children are then
                // added in that order through AddInternal.
                SortAreasBySortOrder(childAreas);

                foreach (Area childArea in childAreas)
                {
                    tempChildAreas.AddInternal(childArea);
                }
            }

            // The field is set only after the list is filled, and the null check above depends on
            // it.
            this.childAreas = tempChildAreas;
        }

        /// <summary>
        /// Command to add new switchleg and assign an it to this area.
        /// </summary>
        /// <param name="zone">zone in which switchleg will be added.</param>
        /// <param name="loadType">load type to be configured for switch leg.</param>
        /// <param name="addGO">add German Operator</param>
        /// <returns>new switchleg.</returns>
        public SwitchLeg AddNewSwitchLegAndAssign(Zone zone, LoadType loadType, bool addGO = true)
        {
            // The command adds the switch leg and assigns it. The new leg is then read as the last
            // entry of ChildSwitchLegs, which relies on the command appending it at the end; addGO
            // is passed through unchanged.
            AddNewSwitchLegAndAssignToZoneCommand addSwitchLegCommand = new AddNewSwitchLegAndAssignToZoneCommand(this, zone, loadType, addGO);
            addSwitchLegCommand.Execute();

            return ChildSwitchLegs.Last();
        }

        /// <summary>
        /// Command to add new switchleg and assign an it to this area.
        /// </summary>
        /// <param name="zone">zone in which switchleg will be added.</param>
        /// <param name="loadType">Load Type.</param>
        /// <param name="voltage">Volatge Type</param>
        /// <param name="wattage">Wattage.</param>
        /// <param name="addGO">add German Operator</param>
        /// <returns>new switchleg.</returns>
        public SwitchLeg AddNewSwitchLegAndAssign(Zone zone, LoadType loadType, VoltageTypes voltage, uint wattage, bool addGO = true)
        {
            // Like the overload above, but the voltage and wattage are also given to the command,
            // and the new leg is again taken as the last child switch leg.
            AddNewSwitchLegAndAssignToZoneCommand addSwitchLegCommand = new AddNewSwitchLegAndAssignToZoneCommand(this, zone, loadType, voltage, wattage, addGO);
            addSwitchLegCommand.Execute();

            return ChildSwitchLegs.Last();
        }

        /// <summary>
        /// Command to add new switchleg and assign an it to this area.
        /// </summary>
        /// <param name="zone">zone in which switchleg will be added.</param>
        /// <returns>new switchleg.</returns>
        public SwitchLeg AddNewSwitchLegAndAssign(Zone zone, bool addGO = true)
        {
            // Like the overload above, but only the zone and addGO are given to the command. The
            // result is again the last child switch leg.
            AddNewSwitchLegAndAssignToZoneCommand addSwitchLegCommand = new AddNewSwitchLegAndAssignToZoneCommand(this, zone, addGO);
            addSwitchLegCommand.Execute();

            return ChildSwitchLegs.Last();
        }

        /// <summary>
        /// This method is used to get all the areas assigned to this area.
        /// </summary>
        /// <returns>list of Areas</returns>
        public ReadOnlyCollection<Area> GetAreas()
        {
            // A fresh list is built from the ChildAreas contents followed by the root area of each
            // child processor system. For example, two child areas and one system give three
            // entries, with the system root last.
            List<Area> areasList = new List<Area>();
            areasList.AddRange(ChildAreas.GetContents());
            foreach (ProcessorSystem system in GetChildProcessorSystems())
            {
                areasList.Add(system.RootArea);
            }
            return areasList.AsReadOnly();
        }

        /// <summary>
        /// This method is used to get the child areas of the user.
        /// </summary>
        /// <returns>list of Areas</returns>
        public ReadOnlyCollection<Area> GetAreas(User user)
        {
            // A null user means there is no access filter, so every area from GetAreas is
            // returned.
            if (user == null)
            {
                return GetAreas();
            }
            else
            {
                return GetAreas(user.AreAllAreasAccessible, user.UserAreaAssociations.UserAreaAssociationDictionary);
            }
        }

        /// <summary>
        /// This method is used to get the child areas under the user.
        /// </summary>
        /// <returns>list of Areas</returns>
        public ReadOnlyCollection<Area> GetAreas(bool AreAllAreasAvailable, Dictionary<Area, UserAreaAssociation> userAreaAssociationDictionary)
        {

            // The filtered path runs when AreAllAreasAvailable is false or when this area itself
            // is a key in the dictionary. Otherwise all areas are returned unfiltered.
            if (AreAllAreasAvailable == false || userAreaAssociationDictionary.ContainsKey(this))
            {
                // The filtered result is cached in areaAccessList on the first call. Later calls
                // return that cache whatever user flags or dictionary they pass.
                if (areaAccessList == null)
                {
                    areaAccessList = new List<Area>(GetAreas());
                    foreach (Area childArea in GetAreas())
                    {
                        bool isParentOrChildAccessible = false;
                        // A child is kept if it is a key in the dictionary, or if some accessible
                        // area is its descendant or its ancestor. For example, a floor is kept
                        // when only a room under it is accessible.
                        if (userAreaAssociationDictionary.ContainsKey(childArea) == false)
                        {
                            foreach (Area area in userAreaAssociationDictionary.Keys)
                            {
                                if (area.IsDescendantOf(childArea) || childArea.IsDescendantOf(area))
                                {
                                    isParentOrChildAccessible = true;
                                    break;
                                }
                            }
                            if (isParentOrChildAccessible == false)
                            {
                                // Children linked to no accessible area in either direction are
                                // removed from the cached list.
                                areaAccessList.Remove(childArea);
                            }

                        }
                    }

                }
                return areaAccessList.AsReadOnly();
            }
            else
            {
                return GetAreas();
            }

        }
        /// <summary>
        /// This method is used to check whether all child areas are accessible to the user.
        /// </summary>
        /// <param name="user">current user</param>
        /// <returns>true if all child areas are accessible to user</returns>
        public bool AreAllChildAreasAccessibleToUser(User user)
        {
            // A leaf has no child areas, so it counts as fully accessible.
            if (this.IsLeaf)
            {
                return true;
            }
            // Direct association grants access to every area below.
            if (user.UserAreaAssociations.UserAreaAssociationDictionary.ContainsKey(this))
            {
                return true;
            }
            // Otherwise the check moves up to the nearest ancestor Area, recursively. If no
            // ancestor Area exists, the result is false.
            Area parentarea = (Area)GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area);
            if (parentarea == null)
            {
                return false;
            }
            else
            {
                return parentarea.AreAllChildAreasAccessibleToUser(user);
            }
        }
        /// <summary>
        /// This method is used to check whether this area is accessible to the user.
        /// </summary>
        /// <param name="user">current user</param>
        /// <returns>true if this area is accessible to user</returns>
        public bool IsAccessibleForCurrentUser(User user)
        {
            // A direct association in the user's dictionary makes this area accessible, even when
            // it is the root.
            if (user.UserAreaAssociations.UserAreaAssociationDictionary.ContainsKey(this))
            {
                return true;
            }
            // A root area that is not associated is inaccessible, because there is no ancestor
            // above it to inherit access from.
            if (this.IsRoot == true)
            {
                return false;
            }
            // Otherwise access is inherited from the nearest ancestor Area, checked recursively.
            // Reaching no ancestor Area gives false.
            Area parentArea = (Area)GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area);
            if (parentArea == null)
            {
                return false;
            }
            else
            {
                return parentArea.IsAccessibleForCurrentUser(user);
            }

        }

      

        /// <summary>
        /// This method is used to get the child zones for a particular control type
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<Zone> GetFilteredLightingZones()
        {
            // Extracting only the supported control types (LinearControl & AreaControl)
            return GetFilteredZonesOfControlTypeInternal(new ControlType[] { ControlType.LinearControl, ControlType.AreaControl });
        }

        /// <summary>
        /// This method is used to get the child zones for a particular control type
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<Zone> GetLightingZones()
        {
            // Extracting only the supported control types (LinearControl & AreaControl)
            return GetZonesOfControlType(new ControlType[] { ControlType.LinearControl, ControlType.AreaControl });
        }

        #endregion Methods
    }
}
