/*
 * Handles preset assignment of daylighting groups, which take the place of leaf areas with dimming
 * daylighting. Selecting a leaf area swaps it for its DaylightingGroupModelView, and level updates
 * and leaf-area listings pass through that group only when the area's DaylightingType is Dimming.
 * Active counts are kept on every area associated with a group: selecting a preset raises each by
 * one and copies the stored level and delay onto them, and a changed assignment count is spread to
 * all associated areas. Level choices prefer the collection held by the group's existing preset
 * assignment.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;
using System.Linq;
namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// The assignableObjectTypeHandler for daylighting target selection point groups. 
    /// </summary>
     public class DaylightingTSPAssignableObjectHandler : AssignableObjectTypeHandlerBase
     {
         /// <summary>
         /// Initializes a new instance of the DaylightingTSPAssignableObjectHandler class.
         /// </summary>
         public DaylightingTSPAssignableObjectHandler() : base(AssignObjectType.DaylightingTSP) { }
 
         /// <summary>
         /// This will provide the AssignableObject for selected node. 
         /// </summary>
         /// <param name="selectedNode"></param>
         /// <returns></returns>
         protected override AssignableObjectModelViewBase GetAssignableObjectForSelectedNodeInternal(object selectedNode)
         {
             // The base lookup runs first, and only a leaf area result is replaced, so non-leaf
             // areas and other objects pass through unchanged.
             AssignableObjectModelViewBase assignableObject = base.GetAssignableObjectForSelectedNodeInternal(selectedNode);
 
             if (assignableObject is AreaModelView area && area.IsLeaf)
             {
                 // For a leaf area, the daylighting group, not the area itself, becomes the object
                 // that carries the assignment.
                 assignableObject = area.DaylightingGroupModelView;
             }
             return assignableObject;
         }
 
         /// <summary>
         /// This will provide the selected level value when Daylightung TSP is leaf and having common parameter
         /// for multiple selection of daylighting target selection points. 
         /// </summary>
         /// <param name="assignableObjectModelView"></param>
         /// <returns></returns>
         protected override ParameterValueDisplayObject GetSelectedLevelValueForAreaInternal(AreaModelView assignableObjectModelView)
         {
             // A non-leaf area answers directly only when it has active dimming daylighting
             // descendants and a common level; leaf areas and varying selections fall through to
             // GetSelectedLevelValueInternal.
             if (!assignableObjectModelView.IsLeaf && assignableObjectModelView.DescendantActiveDimmingDaylightingAreasCount != 0 && !assignableObjectModelView.IsVaryingLevelValue)
             {
                 return assignableObjectModelView.LevelValue;
             }
             return GetSelectedLevelValueInternal(assignableObjectModelView);
         }
 
         /// <summary>
         /// This will update the level value for daylighting when Daylighting tsp is leaf. 
         /// </summary>
         /// <param name="areaModelView"></param>
         /// <param name="value"></param>
         /// <param name="assignmentCommandParameterType"></param>
         protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value, AssignmentCommandParameterType assignmentCommandParameterType)
         {
             // Areas whose DaylightingType is anything other than Dimming leave the value
             // unapplied.
             if (areaModelView.DaylightingType == DaylightingType.Dimming)
             {
                 UpdateParameterValueOfAssignableObject(areaModelView.DaylightingGroupModelView, value, assignmentCommandParameterType);
             }
         }
 
         /// <summary>
         /// This will provide the leveling values for daylightTSP using switched control type 
         /// </summary>
         /// <param name="areaModelView"></param>
         /// <returns></returns>
         protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
         {
             // Every area gets the same default DaylightingTSP list, whatever the area contains.
             return AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.DaylightingGroup, false);
         }
 
         /// <summary>
         /// This will provide the leveling values for daylighting tsp 
         /// </summary>
         /// <param name="assignableObjectModelView"></param>
         /// <returns></returns>
         protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
             List<ParameterValueDisplayObject> levelParameterCollection = new List<ParameterValueDisplayObject>();
             // An existing assignment's LevelParameterCollection is reused so the choices shown
             // match the ones that assignment already holds; in that case the empty list created
             // above is discarded.
             if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
             {
                 levelParameterCollection = assignableObjectModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection;
             }
             else
             {
                 // Without an assignment, the choices come from a fresh list of the assignable
                 // object's display values.
                 levelParameterCollection = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
             }
             return levelParameterCollection;
         }
 
         /// <summary>
         /// Associate the preset assignment with assignable object.
         /// </summary>
         /// <param name="assignableObject"></param>
         /// <param name="presetAssignment"></param>
         protected override void AssociatePresetAssignmentWithAssignableObjectInternal(AssignableObjectModelViewBase assignableObject,
             PresetAssignmentModelView presetAssignment)
         {
             (assignableObject as DaylightingGroupModelView).AssociatedPresetAssignmentModelView = presetAssignment;
         }
 
 
         /// <summary>
         /// Get list of assignable object in leaf area.
         /// </summary>
         /// <param name="assignableObjectModelViewBase"></param>
         /// <param name="listOfAssignableObject"></param>
        protected override void GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase,
            ICollection<AssignableObjectModelViewBase> listOfAssignableObject)
        {
            if (listOfAssignableObject == null)
            {
                listOfAssignableObject = new List<AssignableObjectModelViewBase>();
            }
            // Only dimming daylighting areas contribute, each adding its single daylighting group
            // to the list.
            if (assignableObjectModelViewBase is AreaModelView areaModelView && areaModelView.DaylightingType == DaylightingType.Dimming)
            {
                listOfAssignableObject.Add(areaModelView.DaylightingGroupModelView);
            }
        }
 
        /// <summary>
        /// Update the active count for tsp.
        /// </summary>
        /// <param name="preset"></param>
        /// <param name="assignableObject"></param>
        /// <param name="commandGroup"></param>
        /// <param name="count"></param>
         protected override void UpdateTheActiveAssignableObjectCountInternal(PresetModelView preset, AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup, int count)
        {
            (assignableObject as DaylightingGroupModelView).AssociatedAreas.ToList().ForEach(p => p.UpdateTheActiveAssignableObjectCount(count, CurrentAssignObjectType));
        }
 
        /// <summary>
        /// Make tso to associate with preset.
        /// </summary>
        /// <param name="presetModelView"></param>
         protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            // Preset assignments for objects other than daylighting groups are skipped.
            foreach (var presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
            {
                if (presetAssignment.AssignableObjectModelView is DaylightingGroupModelView daylightingGroup)
                {
                    // The group is linked first because the level lookup below reads Level back
                    // through that link.
                    daylightingGroup.AssociatedPresetAssignmentModelView = presetAssignment;
 
                    // First throws InvalidOperationException if no parameter has a DisplayValue
                    // equal to the stored Level, so the assignment's Level must appear in its own
                    // LevelParameterCollection.
                    var parameterObject = presetAssignment.LevelParameterCollection.First(parameter => parameter.DisplayValue == daylightingGroup.AssociatedPresetAssignmentModelView.Level);
                    // Each associated area gets one added to its count and then receives the
                    // matched level and the assignment's Delay; with two associated areas, both
                    // counts rise by 1.
                    daylightingGroup.AssociatedAreas.ToList().ForEach(p => p.UpdateTheActiveAssignableObjectCount(1, AssignObjectType.DaylightingTSP));
                    daylightingGroup.AssociatedAreas.ToList().ForEach(p => p.UpdateLevelValue(parameterObject));
                    daylightingGroup.AssociatedAreas.ToList().ForEach(p => p.UpdateDelayValue(presetAssignment.Delay));
                }
            }
        }

         /// <summary>
         /// Removes preset assignment for leaf area.
         /// </summary>
         /// <param name="assignableObjectModelViewBase"></param>
         /// <param name="presetModelView"></param>
        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
            {
                // Nothing happens unless the area's daylighting group currently has an associated
                // preset assignment.
                if (assignableObjectModelViewBase is AreaModelView areaModel && areaModel.DaylightingGroupModelView.AssociatedPresetAssignmentModelView != null)
                {
                    // Only this area's count is lowered, by one, and the assignment is then
                    // removed under the DaylightingTSP command group.
                    areaModel.UpdateTheActiveAssignableObjectCount(-1, CurrentAssignObjectType);
                    presetModelView.RemovePresetAssignment(areaModel.DaylightingGroupModelView, AssignmentCommandGroup.DaylightingTSP);
                }
            }
     }
}
