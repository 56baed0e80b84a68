/*
 * Provides the occupancy-specific behaviour behind the shared assignable-object handler base. Each
 * override maps a selected node or area onto its occupancy group model view, then reads, sets or
 * clears one of three preset-assignment slots on that group. The command group chooses the slot:
 * OccupiedLevel and UnoccupiedLevel have their own slots, and the general occupancy slot serves
 * every other group. Leaf areas stand in for their occupancy group, while non-leaf areas are
 * handled by recursing into child areas or by reading descendant counters and aggregated values
 * kept on the area model view. Level changes go through SetPresetAssignmentParameter, which
 * restores the previous command type and level when validation throws.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using AssignObjectType = Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignObjectType;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Declares no fields of its own; every method reads and writes state only on the area,
    /// occupancy group and preset model views it is given, or through base helpers.
    /// </summary>
    public class OccupancyAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        /// <summary>
        /// The base receives the Occupancy object type and the OccupancyState command group; the
        /// constructor adds nothing else.
        /// </summary>
        public OccupancyAssignableObjectHandler() : base(AssignObjectType.Occupancy , AssignmentCommandGroup.OccupancyState)
        {
            
        }

        protected override AssignableObjectModelViewBase GetAssignableObjectForSelectedNodeInternal(object selectedNode)
        {
            //In case we are on a leaf area node return the occupancy group associated with leaf node. And use the type casting here so that we do not need to change it in the calling method
            AssignableObjectModelViewBase assignableObjectModelView = base.GetAssignableObjectForSelectedNodeInternal(selectedNode);
            // Non-leaf areas and any other node come back exactly as the base resolved them; a
            // leaf whose occupancy group is null yields null.
            if (assignableObjectModelView is AreaModelView { IsLeaf: true } areaModelView)
            {
                assignableObjectModelView = areaModelView.OccupancyGroupModelView;
            }
            return assignableObjectModelView;
        }

        /// <summary>
        /// Prefers the level list of the general occupancy assignment, so the choices match what
        /// that assignment currently holds. Without one, it builds a new list from the domain
        /// object's display values, called with no command group argument.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            List<ParameterValueDisplayObject> listOfLevelValues = new List<ParameterValueDisplayObject>();
            
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                listOfLevelValues = assignableObjectModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection;
            }
            else
            {
                listOfLevelValues = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
            }
            return listOfLevelValues;
        }

        /// <summary>
        /// Acts only when the object is an area with an occupancy group. Unknown clears
        /// all three slots through the two-argument overload, and any other command group removes
        /// just that one assignment from the preset.
        /// </summary>
        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase,
            PresetModelView presetModelView, AssignmentCommandGroup commandGroup)
        {
            if (assignableObjectModelViewBase is AreaModelView areaModelView)
            {
                OccupancyGroupModelView occ = areaModelView.OccupancyGroupModelView;
                if (occ != null)
                {
                    if (commandGroup == AssignmentCommandGroup.Unknown)
                    {
                        RemovePresetAssignmentForLeafAreaInternal(areaModelView, presetModelView);
                    }
                    else
                    {
                        presetModelView.RemovePresetAssignment(occ, commandGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Each of the three occupancy assignments is removed only when the group currently holds
        /// it, so the preset is asked to remove only assignments that exist.
        /// </summary>
        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase,
            PresetModelView presetModelView)
        {
            if (assignableObjectModelViewBase is AreaModelView areaModelView)
            {
                OccupancyGroupModelView occ = areaModelView.OccupancyGroupModelView;
                if (occ != null)
                {
                    if (occ.OccupiedLevelAssociatedPresetAssignment != null)
                    {
                        presetModelView.RemovePresetAssignment(occ, AssignmentCommandGroup.OccupiedLevel);
                    }
                    if (occ.UnoccupiedLevelAssociatedPresetAssignment != null)
                    {
                        presetModelView.RemovePresetAssignment(occ, AssignmentCommandGroup.UnoccupiedLevel);
                    }
                    if (occ.AssociatedPresetAssignmentModelView != null)
                    {
                        presetModelView.RemovePresetAssignment(occ, AssignmentCommandGroup.OccupancyState);
                    }
                }
            }
        }

        protected override void GetListOfAllAssignableObjectInLeafAreaInternal(
            AssignableObjectModelViewBase assignableObjectModelViewBase, ICollection<AssignableObjectModelViewBase> listOfAssignableObject)
        {
            listOfAssignableObject ??= new List<AssignableObjectModelViewBase>();

            // The leaf area's occupancy group is added, not the area itself; areas failing the
            // support check contribute nothing.
            if (assignableObjectModelViewBase is AreaModelView areaModelView && IsAreaSupportedForOccupancyProgramming(areaModelView))
            {
                listOfAssignableObject.Add(areaModelView.OccupancyGroupModelView);
            }
        }

        /// <summary>
        /// Non-leaf areas never hold assignments directly, so they return null. Precondition: the
        /// object is an occupancy group or a leaf area with a group, as the explicit cast and the
        /// property reads require.
        /// </summary>
        protected override PresetAssignmentModelView GetAssociatedPresetAssignmentInternal(
            AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            if (assignableObject is AreaModelView { IsLeaf: false })
                return null;

            // Any command group other than OccupiedLevel or UnoccupiedLevel, including
            // AssignableObject, reads the general occupancy slot.
            OccupancyGroupModelView occ = assignableObject as OccupancyGroupModelView ??
                                          ((AreaModelView)assignableObject).OccupancyGroupModelView;

            // ReSharper disable once IdentifierTypo
            PresetAssignmentModelView presetAssignmentModelView = commandGroup switch
            {
                AssignmentCommandGroup.OccupiedLevel => occ.OccupiedLevelAssociatedPresetAssignment,
                AssignmentCommandGroup.UnoccupiedLevel => occ.UnoccupiedLevelAssociatedPresetAssignment,
                _ => occ.AssociatedPresetAssignmentModelView
            };

            return presetAssignmentModelView;
        }

        /// <summary>
        /// Checks whether the assignment's level is among the display values allowed for its
        /// command group, and if not picks a replacement. Unaffected becomes On. On becomes Off
        /// when the object is an OccupancyGroup whose
        /// EnableOccupancyVacancyPresetNotAvailableForOccGroup returns true. Every other
        /// incompatible level becomes Unaffected. For example, an assignment at On, with On not
        /// allowed and that check false, ends at Unaffected. The replacement is not rechecked
        /// against the allowed list.
        /// </summary>
        static private void UpdateInCompatibleLevelValuesForOccupancy(PresetAssignmentModelView newPresetAssignmentModelView)
        {
            bool isCurrentLevelValueCompatible = newPresetAssignmentModelView.AssignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues(
                newPresetAssignmentModelView.AssignmentCommandGroup).Any(parameter=>parameter.DisplayValue==newPresetAssignmentModelView.Level);

            if (!isCurrentLevelValueCompatible)
            {
                if (newPresetAssignmentModelView.Level == (int)LevelParameterSpecialValue.Unaffected)
                {
                    newPresetAssignmentModelView.Level = (int)LevelParameterSpecialValue.On;
                }
                else if (newPresetAssignmentModelView.AssignableObjectModelView.AssignableObject is OccupancyGroup occupancyGroup && 
                         newPresetAssignmentModelView.Level == (int)LevelParameterSpecialValue.On &&
                         occupancyGroup.EnableOccupancyVacancyPresetNotAvailableForOccGroup())
                {
                    newPresetAssignmentModelView.Level = (int)LevelParameterSpecialValue.Off;
                }
                else
                {
                    newPresetAssignmentModelView.Level = (int)LevelParameterSpecialValue.Unaffected;
                }
            }
        }

        /// <summary>
        /// Both branches run the same parameter update on the leaf's group, which must exist. When
        /// a general occupancy assignment is present, its level is then checked so that a value no
        /// longer allowed is replaced.
        /// </summary>
        protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value,
            AssignmentCommandParameterType assignmentCommandParameterType)
        {
            if (areaModelView.OccupancyGroupModelView.AssociatedPresetAssignmentModelView != null)
            {
                UpdateParameterValueOfAssignableObject(areaModelView.OccupancyGroupModelView, value, assignmentCommandParameterType);
                // Only the general occupancy assignment is checked; occupied and unoccupied level
                // assignments keep whatever the update set.
                UpdateInCompatibleLevelValuesForOccupancy(areaModelView.OccupancyGroupModelView.AssociatedPresetAssignmentModelView);
            }
            else
            {
                OccupancyGroupModelView occ = areaModelView.OccupancyGroupModelView;
                UpdateParameterValueOfAssignableObject(occ, value, assignmentCommandParameterType);
            }
        }

        /// <summary>
        /// Only areas can report true; any other object, or a command group not listed in the
        /// switch, gives false.
        /// </summary>
        internal override bool AreAllObjectAssigned(
            AssignableObjectModelViewBase assignableObjectModelViewBase, bool isSingleSceneProgrammingModelTypeSelected,
            AssignmentCommandGroup commandGroupOfAssociatedAssignment)
        {
            bool isAllObjectsAssigned = false;

            if (assignableObjectModelViewBase is AreaModelView areaModelView)
            {
                switch (commandGroupOfAssociatedAssignment)
                {
                    case AssignmentCommandGroup.Unknown:

                        // For a non-leaf area, the result is true unless some non-instance leaf
                        // that passes the support check has none of its three slots filled.
                        // Because Any on an empty sequence is false, an area with no qualifying
                        // leaves counts as fully assigned.
                        if (!areaModelView.IsLeaf)
                        {
                            isAllObjectsAssigned =
                                !areaModelView.GetAllLeafAreas().Where(area => area.IsInstanceArea == false && IsAreaSupportedForOccupancyProgramming(area)).Any(
                                    leafArea => leafArea.OccupancyGroupModelView.AssociatedPresetAssignmentModelView == null &&
                                                leafArea.OccupancyGroupModelView.OccupiedLevelAssociatedPresetAssignment == null &&
                                                leafArea.OccupancyGroupModelView.UnoccupiedLevelAssociatedPresetAssignment == null);
                        }
                        else
                        {
                            // A leaf counts as assigned when any one of its three slots is set;
                            // the support check is not applied on this path.
                            isAllObjectsAssigned = areaModelView.OccupancyGroupModelView.AssociatedPresetAssignmentModelView != null ||
                                                   areaModelView.OccupancyGroupModelView.OccupiedLevelAssociatedPresetAssignment != null ||
                                                   areaModelView.OccupancyGroupModelView.UnoccupiedLevelAssociatedPresetAssignment != null;
                        }
                        break;
                    // The remaining groups compare a descendant counter on the area with its leaf
                    // count. For example, 2 active groups against 3 leaves gives false, and only 3
                    // of 3 gives true. Unlike the Unknown case, no instance or support
                    // filtering is done here.
                    case AssignmentCommandGroup.OccupancyState:
                        isAllObjectsAssigned = areaModelView.DescendantActiveOccGroupCount == areaModelView.DescendantLeafAreaCount;
                        break;
                    case AssignmentCommandGroup.OccupiedLevel:
                        isAllObjectsAssigned = areaModelView.DescendantActiveOccGroupWithOccupiedLevelAssignments == areaModelView.DescendantLeafAreaCount;
                        break;
                    case AssignmentCommandGroup.UnoccupiedLevel:
                        isAllObjectsAssigned = areaModelView.DescendantActiveOccGroupWithUnoccupiedLevelAssignments == areaModelView.DescendantLeafAreaCount;
                        break;
                }
            }
            return isAllObjectsAssigned;
        }

        /// <summary>
        /// Precondition: the object is an OccupancyGroupModelView, otherwise the as-cast yields
        /// null. The value comes from the general occupancy assignment through the base helper.
        /// </summary>
        protected override ParameterValueDisplayObject GetSelectedOccupancyStateInternal(AssignableObjectModelViewBase assignableObject)
        {
            OccupancyGroupModelView occ = assignableObject as OccupancyGroupModelView;
            return GetSelectedLevelValueFromPresetAssignment(occ.AssociatedPresetAssignmentModelView);
        }

        /// <summary>
        /// Returns the area's aggregated occupancy state only when at least one descendant group is
        /// active and the descendants agree. Null therefore means either that nothing is assigned
        /// or that the states are mixed.
        /// </summary>
        protected override ParameterValueDisplayObject GetSelectedOccupancyStateForAreaInternal(AreaModelView area)
        {
            ParameterValueDisplayObject selectedValue = null;
            if (area.DescendantActiveOccGroupCount != 0 && !area.IsVaryingOccupancyState)
            {
                selectedValue = area.OccupancyState;
            }
            return selectedValue;
        }

        /// <summary>
        /// Uses the same slot choice as GetAssociatedPresetAssignmentInternal, so a later lookup
        /// with the same command group finds this assignment. The object must be an occupancy
        /// group.
        /// </summary>
        protected override void AssociatePresetAssignmentWithAssignableObjectInternal(AssignableObjectModelViewBase assignableObject, PresetAssignmentModelView presetAssignment)
        {
            var occ = assignableObject as OccupancyGroupModelView;
            switch (presetAssignment.AssignmentCommandGroup)
            {
                case AssignmentCommandGroup.OccupiedLevel:
                    occ.OccupiedLevelAssociatedPresetAssignment = presetAssignment;
                    break;
                
                case AssignmentCommandGroup.UnoccupiedLevel:
                    occ.UnoccupiedLevelAssociatedPresetAssignment = presetAssignment;
                    break;
                
                default:
                    occ.AssociatedPresetAssignmentModelView = presetAssignment;
                    break;
            }
        }

        /// <summary>
        /// Passes the command group and count straight to the group's own method that updates
        /// preset counts on its associated areas.
        /// </summary>
        static private void UpdateActiveAssignableItemCountForAllAssociatedAreas(
            OccupancyGroupModelView occGroup, AssignmentCommandGroup commandGroup, int count)
        {
            occGroup.UpdateAssociatedPresetCountForAssociatedAreas(commandGroup, count);
        }

        /// <summary>
        /// Refreshes occupancy level values on every area linked to the group, so area aggregates
        /// follow the group's current assignments.
        /// </summary>
        static private void UpdateOccupancyStateForAllAssociatedAreas(OccupancyGroupModelView occGroup)
        {
            foreach (AreaModelView occArea in occGroup.AssociatedArea)
            {
                occArea.UpdateLevelValueForAllAreas(AssignObjectType.Occupancy);
            }
        }

        /// <summary>
        /// Walks every assignment of the preset and writes each one belonging to an occupancy group
        /// into the matching slot. Assignments for other object types, and command groups outside
        /// the three listed, set nothing. The loop only sets slots and never clears one.
        /// </summary>
        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            var occGroupsWithAssignments = presetModelView.PresetAssignmentModelViewCollection;
            foreach (var presetAssignment in occGroupsWithAssignments)
            {
                if (presetAssignment.AssignableObjectModelView is OccupancyGroupModelView occGroup)
                {
                    switch (presetAssignment.AssignmentCommandGroup)
                    {
                        case AssignmentCommandGroup.OccupiedLevel:
                            occGroup.OccupiedLevelAssociatedPresetAssignment = presetAssignment;
                            break;
                        case AssignmentCommandGroup.UnoccupiedLevel:
                            occGroup.UnoccupiedLevelAssociatedPresetAssignment = presetAssignment;
                            break;
                        case AssignmentCommandGroup.OccupancyState:
                            occGroup.AssociatedPresetAssignmentModelView = presetAssignment;
                            break;
                    }

                    // Area states are refreshed only when the assignment's level matches one of
                    // its listed level parameters. This happens for all three command groups, and
                    // a level absent from the list skips the refresh for that assignment.
                    ParameterValueDisplayObject occStateDisplayObject =
                        presetAssignment.LevelParameterCollection.FirstOrDefault(parameter =>
                            parameter.DisplayValue == presetAssignment.Level);
                    if (occStateDisplayObject != null)
                    {
                        UpdateOccupancyStateForAllAssociatedAreas(occGroup);
                    }
                }
            }
        }

        /// <summary>
        /// A leaf delegates to its group's level list, while a non-leaf merges the lists of all its
        /// leaves.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(
            AreaModelView assignableObjectModelView)
        {
            List<ParameterValueDisplayObject> listOfLevelValues = new List<ParameterValueDisplayObject>();
            
            if (assignableObjectModelView.IsLeaf)
            {
                listOfLevelValues = GetLevelValueCollectionInternal(assignableObjectModelView.OccupancyGroupModelView).ToList();
            }
            else  // non-leaf
            {
                // union the level values of all leaf areas.
                foreach (var subChild in assignableObjectModelView.GetAllLeafAreas())
                {
                    // Each leaf goes through the leaf branch, so the recursion is one level deep.
                    // Union removes entries that the default equality of
                    // ParameterValueDisplayObject treats as equal, keeping first occurrences in
                    // leaf order.
                    listOfLevelValues = listOfLevelValues.Union(GetLevelValueCollectionForAreasInternal(subChild)).ToList();
                }
                
                // Applies only when exactly three merged entries share the AsCaptured display
                // value. In that case, entries labelled with the localized As Captured or None
                // strings are dropped and any with another label stay. For example, three entries
                // labelled As Captured, None and a third label reduce to the third; with two or
                // four such entries nothing is removed.
                if (listOfLevelValues.Count(levelParameter => levelParameter.DisplayValue == (int)LevelParameterSpecialValue.AsCaptured) == 3)
                {
                    IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
                    listOfLevelValues.RemoveAll(levelValue => levelValue.DisplayValue == (int)LevelParameterSpecialValue.AsCaptured 
                                                              && (levelValue.DisplayString == languageManager.GetString(I18NStringKey.AS_CAPTURED)
                                                                  || levelValue.DisplayString == languageManager.GetString(I18NStringKey.NONE)));
                }

            }
            return listOfLevelValues;
        }

        /// <summary>
        /// Non-area nodes get a new empty list, and areas return their occupancy settings' occupied
        /// level collection.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetOccupiedLevelValuesInternal(
            object selectedNode)
        {
            IList<ParameterValueDisplayObject> occupiedLevelCollection = new List<ParameterValueDisplayObject>();
            
            if (selectedNode is AreaModelView areaModelView)
            {
                occupiedLevelCollection = areaModelView.AreaOccupancySettings.OccupiedLevelCollection;
            }

            return occupiedLevelCollection;

        }
        
        /// <summary>
        /// Walks child areas depth-first and applies the value to the occupancy group of every leaf
        /// below the given area.
        /// </summary>
        private void SetSelectedUnoccupiedLevelForNonLeafArea(AreaModelView nonLeaf, ParameterValueDisplayObject valueToSet)
        {
            foreach (AreaModelView area in nonLeaf.AreaModelViewCollection)
            {
                if (area.IsLeaf)
                {
                    // The leaf's group is passed back to SetSelectedUnoccupiedLevelInternal, which
                    // changes it only if it already holds an unoccupied level assignment.
                    SetSelectedUnoccupiedLevelInternal(area.OccupancyGroupModelView, valueToSet);
                }
                else if (!area.IsLeaf)
                {
                    SetSelectedUnoccupiedLevelForNonLeafArea(area, valueToSet);
                }
            }

        }

        /// <summary>
        /// Any area, leaf or not, goes through the child walk. A group changes only when it already
        /// has an unoccupied level assignment, and other objects or null are ignored.
        /// </summary>
        protected override void SetSelectedUnoccupiedLevelInternal(AssignableObjectModelViewBase assignableObject,
            ParameterValueDisplayObject valueToSet)
        {
            if (assignableObject is AreaModelView area)
            {
                SetSelectedUnoccupiedLevelForNonLeafArea(area, valueToSet);
            }
            else if ((assignableObject as OccupancyGroupModelView) is var occupancyGroup && occupancyGroup?.UnoccupiedLevelAssociatedPresetAssignment != null)
            {
                SetPresetAssignmentParameter(occupancyGroup.UnoccupiedLevelAssociatedPresetAssignment, valueToSet);
            }
        }

        /// <summary>
        /// Writes the command type and level from the chosen display object, then lets the
        /// assignment adjust its command to the level options.
        /// </summary>
        private static void SetPresetAssignmentParameter(PresetAssignmentModelView presetAssignment,
            ParameterValueDisplayObject valueToSet)
        {
            int leveleValue = presetAssignment.Level;
            var commandType = presetAssignment.AssignmentCommandType;

            try
            {
                presetAssignment.AssignmentCommandType = valueToSet.DisplayObjectCommand;
                presetAssignment.Level = valueToSet.DisplayValue;
                presetAssignment.UpdateCommandAccordingToLevelOptions();
            }
            catch (PreValidationException)
            {
                presetAssignment.AssignmentCommandType = commandType;
                presetAssignment.Level = leveleValue;
            }
        }

        /// <summary>
        /// Any area is handed to the recursive child walk. A group changes only when it already has
        /// an occupied level assignment, and anything else is ignored.
        /// </summary>
        protected override void SetSelectedOccupiedLevelInternal(AssignableObjectModelViewBase assignableObject, ParameterValueDisplayObject valueToSet)
        {
            if (assignableObject is AreaModelView areaModelView)
            {
                SetSelectedOccupiedLevelForNonLeafArea(areaModelView, valueToSet);    
            }
            else if (assignableObject is OccupancyGroupModelView occupancyGroup && occupancyGroup.OccupiedLevelAssociatedPresetAssignment != null)
            {
                SetPresetAssignmentParameter(occupancyGroup.OccupiedLevelAssociatedPresetAssignment, valueToSet);
            }
        }

        private void SetSelectedOccupiedLevelForNonLeafArea(AreaModelView area, ParameterValueDisplayObject valueToSet)
        {
            foreach (AreaModelView areaModelView in area.AreaModelViewCollection)
            {
                if (areaModelView.IsLeaf)
                {
                    // The leaf's group re-enters SetSelectedOccupiedLevelInternal, which takes its
                    // group branch.
                    SetSelectedOccupiedLevelInternal(areaModelView.OccupancyGroupModelView, valueToSet);
                }
                else if (!areaModelView.IsLeaf)
                {
                    SetSelectedOccupiedLevelForNonLeafArea(areaModelView, valueToSet);
                }
            }

        }
        
        /// <summary>
        /// Non-area nodes get a new empty list, and areas return their occupancy settings'
        /// unoccupied level collection.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetUnoccupiedLevelValuesInternal(
            object selectedNode)
        {
            IList<ParameterValueDisplayObject> unoccupiedLevelCollection = new List<ParameterValueDisplayObject>();

            if (selectedNode is AreaModelView areaModelView)
            {
                unoccupiedLevelCollection =
                    areaModelView.AreaOccupancySettings.UnoccupiedLevelCollection;
            }

            return unoccupiedLevelCollection;
        }

        /// <summary>
        /// The cast is unchecked, so the object must be an occupancy group. Unknown
        /// reports true if any of the three slots is set, the other listed groups check their own
        /// slot, and unlisted groups give false.
        /// </summary>
        protected override bool IsPresetAssignmentAssociatedWithAssignableObjectInternal(
            AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            OccupancyGroupModelView occGroup = ((OccupancyGroupModelView) assignableObject);
            bool isAssociated = false;
            switch (commandGroup)
            {                    
                case AssignmentCommandGroup.Unknown:
                    isAssociated = (occGroup.AssociatedPresetAssignmentModelView != null ||
                                    occGroup.OccupiedLevelAssociatedPresetAssignment != null ||
                                    occGroup.UnoccupiedLevelAssociatedPresetAssignment != null);
                    break;
                    
                case AssignmentCommandGroup.OccupiedLevel:
                    isAssociated = occGroup.OccupiedLevelAssociatedPresetAssignment != null;
                    break;
                
                case AssignmentCommandGroup.UnoccupiedLevel:
                    isAssociated = occGroup.UnoccupiedLevelAssociatedPresetAssignment != null;
                    break;
                
                case AssignmentCommandGroup.OccupancyState:
                    isAssociated = occGroup.AssociatedPresetAssignmentModelView != null;
                    break;
            }

            return isAssociated;
        }

        /// <summary>
        /// Unknown requests removal of all three command groups in turn: unoccupied,
        /// occupied, then general. Any other group removes just that assignment, with no check of
        /// which slots are filled.
        /// </summary>
        protected override void RemovePresetAssignmentInternal(AssignableObjectModelViewBase assignableObject, PresetModelView preset, AssignmentCommandGroup commandGroup)
        {
            if (commandGroup.Equals(AssignmentCommandGroup.Unknown))
            {
                preset.RemovePresetAssignment(assignableObject, AssignmentCommandGroup.UnoccupiedLevel);
                preset.RemovePresetAssignment(assignableObject, AssignmentCommandGroup.OccupiedLevel);
                preset.RemovePresetAssignment(assignableObject, AssignmentCommandGroup.OccupancyState);
            }
            else
            {
                preset.RemovePresetAssignment(assignableObject, commandGroup);
            }
        }

        protected override void UpdateTheActiveAssignableObjectCountInternal(PresetModelView preset,
            AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup, int count)
        {
            // nothing to do for occupancy
        }

        /// <summary>
        /// The cast is unchecked, so the object must be an occupancy group. A missing occupied
        /// level assignment yields null.
        /// </summary>
        protected override ParameterValueDisplayObject GetSelectedOccupiedLevelValueInternal(AssignableObjectModelViewBase assignableObject)
        {
            OccupancyGroupModelView occ = (OccupancyGroupModelView)assignableObject;
            return CalculateSelectedLevelValue(occ.OccupiedLevelAssociatedPresetAssignment);
        }

        protected override ParameterValueDisplayObject GetSelectedUnoccupiedLevelValueInternal(AssignableObjectModelViewBase assignableObject)
        {
            OccupancyGroupModelView occ = (OccupancyGroupModelView)assignableObject;
            return CalculateSelectedLevelValue(occ.UnoccupiedLevelAssociatedPresetAssignment);
        }

        /// <summary>
        /// Only non-leaf areas with at least one descendant occupied level assignment and no
        /// disagreement among them show a shared value; leaves always get null here.
        /// </summary>
        protected override ParameterValueDisplayObject GetSelectedOccupiedLevelValueForAreaInternal(AreaModelView area)
        {
            ParameterValueDisplayObject selectedValue = null;
            if (!area.IsLeaf && area.DescendantActiveOccGroupWithOccupiedLevelAssignments != 0 && !area.IsVaryingOccupiedLevel)
            {
                selectedValue = area.OccupiedLevelValue;
            }
            return selectedValue;
        }

        /// <summary>
        /// Uses the same rule as the occupied case, applied to the unoccupied level counter,
        /// varying flag and value.
        /// </summary>
        protected override ParameterValueDisplayObject GetSelectedUnoccupiedLevelValueForAreaInternal(
            AreaModelView area)
        {
            ParameterValueDisplayObject selectedValue = null;
            if (!area.IsLeaf && area.DescendantActiveOccGroupWithUnoccupiedLevelAssignments != 0 && !area.IsVaryingUnoccupiedLevel)
            {
                selectedValue = area.UnoccupiedLevelValue;
            }
            return selectedValue;
        }

        /// <summary>
        /// Single requires exactly one level parameter whose value equals the assignment's level;
        /// zero or several matches throw InvalidOperationException. The FirstOrDefault lookup in
        /// UpdatePresetAssignmentForSelectedPresetInternal instead tolerates a missing match.
        /// </summary>
        private static ParameterValueDisplayObject CalculateSelectedLevelValue(PresetAssignmentModelView presetAssignment)
        {
            ParameterValueDisplayObject selectedValue = null;
            if (presetAssignment != null)
            {
                selectedValue = presetAssignment.LevelParameterCollection.Single(i => i.DisplayValue == presetAssignment.Level);
            }

            return selectedValue;
        }

        /// <summary>
        /// When the configured product type passes the IsQuantumResiOrRadioRa3 check, an area
        /// qualifies only if it has an occupancy/vacancy sensor; for every other product type all
        /// areas qualify.
        /// </summary>
        private bool IsAreaSupportedForOccupancyProgramming(AreaModelView areaModelView)
        {
            return !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ||
                   areaModelView.DoesAreaHaveOccupancyVacancySensor;
        }
    }
}
