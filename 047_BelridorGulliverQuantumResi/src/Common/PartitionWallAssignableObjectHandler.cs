/*
 * Provides the partition-wall handler for the assignable-object framework. A wall's level choices
 * come from its own parameter list, and an area's choices come from the default area list for the
 * partition-wall command group. Leaf-area operations walk the area's partition-wall collection and
 * keep only walls whose control type is mapped to the partition-wall object type. When a preset is
 * selected, each wall assignment is linked to its wall and raises that wall area's active count by
 * one. The matching level and the assignment's delay are then pushed up to the area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class PartitionWallAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        public PartitionWallAssignableObjectHandler()
            : base(AssignObjectType.PartitionWall)
        { }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Builds a new list from the wall's values, so adding or removing items leaves the
            // wall's own sequence untouched.
            return new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
        }
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
        {
            return ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.PartitionWall, AssignmentCommandGroup.WallState);
        }

        protected override void GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, ICollection<AssignableObjectModelViewBase> listOfAssignableObject)
        {
            // Only walls whose control type appears in the partition-wall mapping are collected. A
            // non-area argument adds nothing.
            var controlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[this.CurrentAssignObjectType];
            var area = assignableObjectModelViewBase as AreaModelView;
            if (area != null)
            {
                foreach (AssignableObjectModelViewBase assignableObjectModelView in area.PartitionWallModelViewCollection)
                {
                    if (controlTypes.Contains(assignableObjectModelView.ControlType))
                    {
                        listOfAssignableObject.Add(assignableObjectModelView);
                    }
                }
            }
        }

        protected override ParameterValueDisplayObject GetSelectedLevelValueForAreaInternal(AreaModelView areaModelView)
        {
            // A level is returned only when at least one descendant wall is active and the walls
            // all share one level. Null means there is no single level to show.
            if (areaModelView.DescendantActivePartitionWallCount != 0 && !areaModelView.IsVaryingLevelValue)
                return areaModelView.LevelValue;

            return null;
        }

        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            var controlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[this.CurrentAssignObjectType];
            var area = assignableObjectModelViewBase as AreaModelView;
            if (area != null)
            {
                // The count drops by the whole collection size, but only walls that pass the
                // filter below lose their assignment. For example, with three walls of which two
                // match, the count falls by 3 and two assignments are removed.
                area.UpdateTheActiveAssignableObjectCount(-area.PartitionWallModelViewCollection.Count, AssignObjectType.PartitionWall);
                foreach (AssignableObjectModelViewBase assignableObjectModelView in area.PartitionWallModelViewCollection)
                {
                    if (controlTypes.Contains(assignableObjectModelView.ControlType))
                    {
                        presetModelView.RemovePresetAssignment(assignableObjectModelView);
                    }
                }
            }
        }

        protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            // Every wall in the area gets the value, with no control-type filter. The explicit
            // loop type makes a non-PartitionWallModelView item throw an InvalidCastException.
            foreach (PartitionWallModelView partitionWallModelView in areaModelView.PartitionWallModelViewCollection)
            {
                this.UpdateParameterValueOfAssignableObject(partitionWallModelView, value, assignmentCommandParameterType);
            }
        }

        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (PresetAssignmentModelView presetAssignmentModelView in presetModelView.PresetAssignmentModelViewCollection)
            {
                var partitionWallModelView = presetAssignmentModelView.AssignableObjectModelView as PartitionWallModelView;
                if (partitionWallModelView != null)
                {
                    var area = partitionWallModelView.AreaModelView;
                    // Links the wall back to the assignment that names it.
                    partitionWallModelView.AssociatedPresetAssignmentModelView = presetAssignmentModelView;
                    area.UpdateTheActiveAssignableObjectCount(1, AssignObjectType.PartitionWall);
                    // Single throws unless exactly one parameter matches both the stored level and
                    // the command type. A level that is absent from the wall's list, or listed
                    // twice, stops the loop at this point.
                    var levelValue = this.GetLevelValueCollectionInternal(partitionWallModelView).Single(parameter => parameter.DisplayValue == presetAssignmentModelView.Level && parameter.DisplayObjectCommand == presetAssignmentModelView.AssignmentCommandType);
                    PartitionWallAssignableObjectHandler.UpdateLevelValue(area, levelValue);
                    area.UpdateDelayValue(presetAssignmentModelView.Delay);
                }
            }
        }

        private static void UpdateLevelValue(AreaModelView area, ParameterValueDisplayObject levelValue)
        {
            area.UpdateLevelValue(levelValue);
            // Only direct subareas receive the level; deeper descendants are not visited here.
            foreach (AreaModelView subArea in area.AreaModelViewCollection)
            {
                subArea.UpdateLevelValue(levelValue);
            }
        }
    }
}
