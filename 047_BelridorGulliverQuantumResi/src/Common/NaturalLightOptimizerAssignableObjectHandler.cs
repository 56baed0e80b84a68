/*
 * Handles natural light optimizer objects, at most one per leaf area, when they are assigned to
 * scene presets. A leaf area stands in for its optimizer: selecting, listing, removing, checking
 * or updating a leaf area is redirected to area.NaturalLightOptimizer. A non-leaf area fans out to
 * its child leaf areas instead. Selecting a preset links each optimizer to its assignment and
 * raises its area's active count by one, and removing a leaf's assignment lowers it by one. Every
 * change to the optimizer state or removal of an optimizer assignment is followed by
 * UpdateLevelValueForAllAreas, so the owning area's shown level values are rebuilt.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class NaturalLightOptimizerAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        public NaturalLightOptimizerAssignableObjectHandler()
            : base(AssignObjectType.NaturalLightOptimizer)
        {
        }

        /// <summary>
        /// An assigned optimizer shows its assignment's level parameters. An unassigned one falls
        /// back to the display values of the underlying assignable object, copied into a new list.
        /// The empty list created first is replaced in both branches.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            List<ParameterValueDisplayObject> levelCollection = new List<ParameterValueDisplayObject>();
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                levelCollection = assignableObjectModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection;
            else
                levelCollection = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
            return levelCollection;
        }

        protected override AssignableObjectModelViewBase GetAssignableObjectForSelectedNodeInternal(object selectedNode)
        {
            AssignableObjectModelViewBase assignableObject = base.GetAssignableObjectForSelectedNodeInternal(selectedNode);
            AreaModelView area = assignableObject as AreaModelView;

            // Only a leaf area is swapped for its optimizer. Non-leaf areas and other nodes are
            // returned exactly as the base resolved them.
            if (area != null && area.IsLeaf)
            {
                assignableObject = area.NaturalLightOptimizer;
            }
            return assignableObject;
        }

        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (var item in presetModelView.PresetAssignmentModelViewCollection)
            {
                var assignableObject = item.AssignableObjectModelView as NaturalLightOptimizerModelView;
                // Each optimizer found in the preset is linked to its assignment, and its area's
                // count rises by one. This matches the single decrement made when a leaf's
                // assignment is removed.
                if (assignableObject != null && assignableObject.ControlType == ControlType.NaturalLightOptimizerObject)
                {
                    assignableObject.AssociatedPresetAssignmentModelView = item;
                    assignableObject.AreaModelView.UpdateTheActiveAssignableObjectCount(1, AssignObjectType.NaturalLightOptimizer);
                }
            }
        }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
        {
            // Areas always get the default parameter list for the optimizer group, whatever is
            // assigned inside them.
            return ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.NaturalLightOptimizer, AssignmentCommandGroup.NaturalLightOptimizer);
        }

        public override ParameterValueDisplayObject GetSelectedNLOState(DomainObjectModelViewBase assignableObjectModelView)
        {
            // Returns the area's NLOState with no check on assignments or varying state, unlike
            // GetSelectedNLOStateForAreaInternal. Anything that is not an area yields null.
            ParameterValueDisplayObject state = null;
            var area = assignableObjectModelView as AreaModelView;
            if (area != null)
            {
                state = area.NLOState;
            }
            return state;
        }

        protected override void GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, ICollection<AssignableObjectModelViewBase> listOfAssignableObject)
        {
            AreaModelView area = assignableObjectModelViewBase as AreaModelView;
            if (area != null)
            {
                // A leaf area contributes exactly its single optimizer to the caller's list, and
                // other objects add nothing.
                listOfAssignableObject.Add(area.NaturalLightOptimizer);
            }
        }

        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            AreaModelView area = assignableObjectModelViewBase as AreaModelView;
            // Removal targets only the optimizer command group. The count then drops by exactly
            // one, undoing the +1 made when the preset was selected.
            if (area != null && area.NaturalLightOptimizer != null)
            {
                var nlo = area.NaturalLightOptimizer;
                presetModelView.RemovePresetAssignment(nlo, AssignmentCommandGroup.NaturalLightOptimizer);
                area.UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.NaturalLightOptimizer);
            }
        }

        internal override bool AreAllObjectAssigned(AssignableObjectModelViewBase assignableObjectModelViewBase, bool isSingleSceneProgrammingModelTypeSelected, AssignmentCommandGroup commandGroupOfAssociatedAssignment)
        {
            bool isAllAssigned = false;
            AreaModelView area = assignableObjectModelViewBase as AreaModelView;
            if (area != null)
            {
                // A leaf is fully assigned when its optimizer has an assignment. A parent checks
                // only child leaves that have an optimizer. Because All is true on an empty
                // sequence, a parent whose leaves have no optimizers counts as fully assigned, and
                // so does a parent with no leaves. Anything that is not an area returns false.
                if (area.IsLeaf)
                {
                    isAllAssigned = (area.NaturalLightOptimizer?.AssociatedPresetAssignmentModelView != null);
                }
                else
                {
                    isAllAssigned = area.ChildLeafAreaModelViewList.Where(area => area.NaturalLightOptimizer != null).All(area => area.NaturalLightOptimizer.AssociatedPresetAssignmentModelView != null);
                }
            }
            return isAllAssigned;
        }

        internal override void SetSelectedNLOState(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject value)
        {
            var areaViewModel = assignableObjectModelView as AreaModelView;
            if (areaViewModel != null)
            {
                // A leaf writes the state straight to its optimizer. A parent updates only child
                // leaves whose optimizer is assigned and already has a preset assignment, leaving
                // the rest untouched. In both cases the area's level values are rebuilt
                // afterwards.
                if (areaViewModel.IsLeaf)
                {
                    UpdateParameterValueForAssignableObjectUsingLeafArea(areaViewModel, value, AssignmentCommandParameterType.NaturalLightOptimizerState);
                }
                else
                {
                    foreach (var area in areaViewModel.ChildLeafAreaModelViewList.Where(area => area.HasAssignedNLO && area.NaturalLightOptimizer.AssociatedPresetAssignmentModelView != null))
                    {
                        UpdateParameterValueForAssignableObjectUsingLeafArea(area, value, AssignmentCommandParameterType.NaturalLightOptimizerState);
                    }
                }
                areaViewModel.UpdateLevelValueForAllAreas(AssignObjectType.NaturalLightOptimizer);
            }
            else
            {
                // When the optimizer itself is passed, the state is written to it, and then its
                // associated area, if there is one, is refreshed.
                var nloModelView = assignableObjectModelView as NaturalLightOptimizerModelView;
                if (nloModelView != null)
                {
                    UpdateParameterValueOfAssignableObject(nloModelView, value, AssignmentCommandParameterType.NaturalLightOptimizerState);

                    var area = nloModelView.AssociatedArea;
                    area?.UpdateLevelValueForAllAreas(AssignObjectType.NaturalLightOptimizer);
                }
            }
        }

        protected override ParameterValueDisplayObject GetSelectedNLOStateForAreaInternal(AreaModelView area)
        {
            ParameterValueDisplayObject selectedState = null;
            // A state is reported only when at least one descendant area has an active optimizer
            // and IsVaryingNLOState is false. Otherwise the result is null, so no single state is
            // shown.
            if (area.DescendantActiveNLOAreasCount != 0 && !area.IsVaryingNLOState)
            {
                selectedState = area.NLOState;

            }
            return selectedState;
        }

        protected override PresetAssignmentModelView GetAssociatedPresetAssignmentInternal(AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            PresetAssignmentModelView associatedPresetAssignment = null;
            if (assignableObject is NaturalLightOptimizerModelView)
            {
                associatedPresetAssignment = assignableObject.AssociatedPresetAssignmentModelView;
            }
            else if (assignableObject is AreaModelView)
            {
                AreaModelView area = assignableObject as AreaModelView;
                if (area != null && area.IsLeaf)
                {
                    associatedPresetAssignment = area.NaturalLightOptimizer?.AssociatedPresetAssignmentModelView;
                }
            }

            // An assignment from a different command group counts as no assignment, so the caller
            // gets null rather than a mismatched assignment.
            if (associatedPresetAssignment == null || associatedPresetAssignment.AssignmentCommandGroup != commandGroup)
            {
                associatedPresetAssignment = null;
            }

            return associatedPresetAssignment;
        }

        protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // Leaf-area updates are redirected to the area's optimizer and go through the
            // single-object update.
            UpdateParameterValueOfAssignableObject(areaModelView.NaturalLightOptimizer, value, assignmentCommandParameterType);
        }

        protected override void UpdateTheActiveAssignableObjectCountInternal(PresetModelView preset, AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup, int count)
        {
            // The count delta is passed through unchanged to the object's area, and objects
            // without an area are skipped.
            assignableObject.AreaModelView?.UpdateTheActiveAssignableObjectCount(count, AssignObjectType.NaturalLightOptimizer);
        }

        protected override void RemovePresetAssignmentInternal(AssignableObjectModelViewBase assignableObject, PresetModelView preset)
        {
            // The base removal runs first. Then, only for an optimizer, its associated area
            // rebuilds its level values so the removal is reflected.
            base.RemovePresetAssignmentInternal(assignableObject, preset);
            if (assignableObject is NaturalLightOptimizerModelView nlo)
            {
                nlo.AssociatedArea?.UpdateLevelValueForAllAreas(AssignObjectType.NaturalLightOptimizer);
            }
        }
    }
}
