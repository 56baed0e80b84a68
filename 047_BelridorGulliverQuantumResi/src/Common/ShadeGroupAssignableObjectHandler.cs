/*
 * Supplies the scene level choices for shade groups and applies or removes their preset
 * assignments, as the shade-group hooks of AssignableObjectTypeHandlerBase. A single shade group
 * offers its own display parameter values. For an area, the list depends on how many descendant
 * shade groups with a preset assignment are of the sawdust type, and on whether the area has
 * venetian shades. When one level is applied to a leaf area, it is translated per shade type
 * before it is written to each descendant shade group. Loading a preset re-links each shade group
 * to its assignment, adds 1 to the owning area's active count and pushes the level, fade and delay
 * into that area.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Shade-group variant of the assignable-object handler; the constructor passes
    /// AssignObjectType.ShadeGroup to the base.
    /// </summary>
    [BelridorLogging]
    public class ShadeGroupAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        public ShadeGroupAssignableObjectHandler() : base(AssignObjectType.ShadeGroup) { }

        /// <summary>
        /// Reads the shared logger on each access. In this class it is used only when a stored
        /// preset level has no matching entry in its parameter list.
        /// </summary>
        private static ILogger<ShadeGroupAssignableObjectHandler> Log
        {
            get { return BelridorLogging<ShadeGroupAssignableObjectHandler>.Log; }
        }

        /// <summary>
        /// Returns null for anything that is not a ShadeGroupModelView. Otherwise it copies the
        /// object's display parameter values into a new list, so the caller gets its own collection
        /// rather than the source sequence.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject>
            GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ICollection<ParameterValueDisplayObject> parameterValueDisplayObjectCollection = null;

            if (assignableObjectModelView is ShadeGroupModelView)
                parameterValueDisplayObjectCollection =
                    new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject
                                                              .GetListOfDisplayParameterValues());
            return parameterValueDisplayObjectCollection;
        }

        protected override ICollection<ParameterValueDisplayObject>
            GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
        {
            ICollection<ParameterValueDisplayObject> parameterValueDisplayObjectCollection = null;
            // The open and close preset numbers come from the shared defaults singleton and are
            // passed to whichever default-list builder the branches below choose.
            var openPresetNumber = (int)Singleton<DefaultAssignableObjectValues>.Instance.OpenPresetNumber;
            var closePresetNumber = (int)Singleton<DefaultAssignableObjectValues>.Instance.ClosePresetNumber;

            // Going by the lambdas, the first counter counts descendant shade groups that carry a
            // preset assignment. The second counts only those that also have
            // ShadeType.SawDust. The three branches below compare the two counts.
            var totalChildShadeGroups = 0;
            var totalChildShadeGroupsWithPresetAssignment = 0;
            foreach (var shadeGroup in areaModelView.DescendentShadeGroupCollections)
            {
                totalChildShadeGroups += shadeGroup.Count(shadeGroupModelView =>
                                                    shadeGroupModelView.AssociatedPresetAssignmentModelView != null);
                totalChildShadeGroupsWithPresetAssignment += shadeGroup.Count(shadeGroupModelView =>
                                                                                 shadeGroupModelView.AssociatedPresetAssignmentModelView !=
                                                                                 null &&
                                                                                 shadeGroupModelView.ShadeType ==
                                                                                 ShadeType.SawDust);
            }

            // Worked cases: 0 of 4 assigned groups sawdust gives the plain area defaults with the
            // sawdust flag false; 4 of 4 gives the sawdust-only defaults; 2 of 4 gives the area
            // defaults with the flag true. With no assigned groups both counters are 0, so the
            // first branch wins.
            if (totalChildShadeGroupsWithPresetAssignment == 0)
            {
                parameterValueDisplayObjectCollection =
                    GetDefaultParametersValueCollectionAtAreaLevel(areaModelView, openPresetNumber,
                                                                   closePresetNumber, false);
            }
            else if (totalChildShadeGroupsWithPresetAssignment == totalChildShadeGroups)
            {
                //All child shade groups are sawdust shades
                parameterValueDisplayObjectCollection =
                    ControlTypeCommandTypeParameterTypeReference.Instance
                                                                .GetDefaultParameterValuesForSawDustShadeGroup(openPresetNumber,
                                                                    closePresetNumber);
            }
            else
            {
                //Child shade groups are different type of shades i.e. having roller and sawdust shades
                parameterValueDisplayObjectCollection =
                    GetDefaultParametersValueCollectionAtAreaLevel(areaModelView, openPresetNumber, closePresetNumber,
                                                                   true);
            }
            return parameterValueDisplayObjectCollection;
        }

        /// <summary>
        /// Chooses the venetian or the plain shade-group default list from the area's
        /// HasVenetianShades. It forwards the open and close preset numbers and a flag telling the
        /// builder whether sawdust entries belong in the list.
        /// </summary>
        private static ICollection<ParameterValueDisplayObject>
            GetDefaultParametersValueCollectionAtAreaLevel(AreaModelView areaModelView, int openPresetNumber,
                                                           int closePresetNumber, bool isShadeGroupHasSawDustShade)
        {
            ICollection<ParameterValueDisplayObject> parameters;
            if (areaModelView.HasVenetianShades)
            {
                parameters =
                    ControlTypeCommandTypeParameterTypeReference.Instance
                                                                .GetDefaultParameterValuesForVenetianShadeGroupState(openPresetNumber,
                                                                    closePresetNumber,
                                                                    isShadeGroupHasSawDustShade);
            }
            else
            {
                parameters =
                    ControlTypeCommandTypeParameterTypeReference.Instance
                                                                .GetDefaultParameterValuesForShadeGroupState(openPresetNumber, closePresetNumber,
                                                                                                             isShadeGroupHasSawDustShade);
            }
            return parameters;
        }

        /// <summary>
        /// Shows the area's shared level only when at least one descendant shade group is active
        /// and their levels do not vary. Otherwise it returns null, so an empty or mixed area shows
        /// no single selection.
        /// </summary>
        protected override ParameterValueDisplayObject
            GetSelectedLevelValueForAreaInternal(AreaModelView areaModelView)
        {
            if (areaModelView.DescendantActiveShadeGroupCount != 0 && !areaModelView.IsVaryingLevelValue)
                return areaModelView.LevelValue;
            return null;
        }

        protected override void
            SetSelectedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView,
                                          ParameterValueDisplayObject objSelectedLevelValue)
        {
            // Both auto-position commands write the AutoPosition parameter; every other command
            // writes the Level parameter.
            switch (objSelectedLevelValue.DisplayObjectCommand)
            {
                case AssignmentCommandType.WindowShadeToAutoPosition:
                case AssignmentCommandType.WindowShadeToAutoPositionWithMode:
                    UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue,
                                                           AssignmentCommandParameterType.AutoPosition);
                    break;
                default:
                    UpdateParameterValueOfAssignableObject(assignableObjectModelView, objSelectedLevelValue,
                                                           AssignmentCommandParameterType.Level);
                    break;
            }
        }

        /// <summary>
        /// Shade groups never expose a delay setting in preset programming.
        /// </summary>
        public override bool IsDelayEnabledForAssignableObjectType
        {
            get { return false; }
        }

        /// <summary>
        /// Expands one area-level choice into a value for roller-type groups and a value for
        /// sawdust groups, then writes the right value to every descendant shade group of the leaf
        /// area.
        /// </summary>
        protected override void
            UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value,
                                                                 AssignmentCommandParameterType
                                                                     assignmentCommandParameterType)
        {
            var levelValueForShadeGroup = value as ParameterValueDisplayObject;

            ParameterValueDisplayObject modifiedLevelValueForRollerShade = null;
            ParameterValueDisplayObject modifiedLevelValueForSawDustShade = null;

            // Example: WindowShadeToAutoPosition gives roller-type groups a WindowShadeMove value
            // that carries the AutoPosition enum value, while sawdust groups get value 1 with
            // WindowShadeToAutoPosition. The ModeOn case maps to
            // WindowShadeToAutoPositionWithModeThree for roller-type groups and to value 2 for
            // sawdust groups.
            switch (levelValueForShadeGroup.DisplayObjectCommand)
            {
                case AssignmentCommandType.WindowShadeToAutoPosition:
                    modifiedLevelValueForRollerShade =
                        new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.
                                                                                      AutoPosition),
                                                        (int)LevelValuesForShadeGroupStateControlType.
                                                            AutoPosition,
                                                        AssignmentCommandType.WindowShadeMove);

                    modifiedLevelValueForSawDustShade =
                        new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.
                                                                                      AutoPosition),
                                                        1,
                                                        AssignmentCommandType.WindowShadeToAutoPosition);
                    break;
                case AssignmentCommandType.WindowShadeToAutoPositionWithMode:
                    modifiedLevelValueForRollerShade =
                        new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.
                                                                                      AutoPositionWithModeOn),
                                                        (int)LevelValuesForShadeGroupStateControlType.
                                                            AutoPositionWithModeOn,
                                                        AssignmentCommandType.WindowShadeToAutoPositionWithModeThree);

                    modifiedLevelValueForSawDustShade =
                        new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.
                                                                                      AutoPositionWithModeOn),
                                                        2,
                                                        AssignmentCommandType.WindowShadeToAutoPosition);
                    break;

                // A plain move passes unchanged to roller-type groups. Sawdust groups get the
                // auto-position value 1 instead, which is built only when the area has any sawdust
                // group.
                case AssignmentCommandType.WindowShadeMove:
                    if (areaModelView.DescendantShadeGroupsCollection.Any(
                                                                          assignableObjectModelView =>
                                                                          assignableObjectModelView.ShadeType ==
                                                                          ShadeType.SawDust))
                    {
                        modifiedLevelValueForSawDustShade =
                            new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.
                                                                                          AutoPosition),
                                                            1,
                                                            AssignmentCommandType.WindowShadeToAutoPosition);
                    }
                    modifiedLevelValueForRollerShade = levelValueForShadeGroup;
                    break;

                // Same pattern as the move case: roller-type groups keep the incoming value, and
                // sawdust groups, if any exist, get value 2 with WindowShadeToAutoPosition.
                case AssignmentCommandType.WindowShadeToAutoPositionWithModeThree:
                    if (areaModelView.DescendantShadeGroupsCollection.Any(
                                                                          assignableObjectModelView =>
                                                                          assignableObjectModelView.ShadeType ==
                                                                          ShadeType.SawDust))
                    {
                        modifiedLevelValueForSawDustShade =
                            new ParameterValueDisplayObject(BelridorEnum.GetValueString(LevelValuesForShadeGroupStateControlType.
                                                                                          AutoPositionWithModeOn),
                                                            2,
                                                            AssignmentCommandType.WindowShadeToAutoPosition);
                    }
                    modifiedLevelValueForRollerShade = levelValueForShadeGroup;
                    break;
                // Any other command goes unchanged to both roller-type and sawdust groups.
                default:
                    modifiedLevelValueForRollerShade = modifiedLevelValueForSawDustShade = levelValueForShadeGroup;
                    break;
            }

            // Venetian groups always get the raw incoming value and sawdust groups get the mapped
            // one. The sawdust value stays null only when the area has no sawdust group, so that
            // branch never receives it as null. Remaining types are skipped only when the
            // AutoPosition parameter is being written.
            foreach (var shadeGroup in areaModelView.DescendantShadeGroupsCollection)
            {
                if (shadeGroup.ShadeType == ShadeType.VenetianBlinds)
                    UpdateParameterValueOfAssignableObject(shadeGroup, value, assignmentCommandParameterType);
                else if (shadeGroup.ShadeType == ShadeType.SawDust)
                    UpdateParameterValueOfAssignableObject(shadeGroup, modifiedLevelValueForSawDustShade,
                                                           assignmentCommandParameterType);
                else if (assignmentCommandParameterType != AssignmentCommandParameterType.AutoPosition)
                    UpdateParameterValueOfAssignableObject(shadeGroup, modifiedLevelValueForRollerShade,
                                                           assignmentCommandParameterType);
            }
        }

        /// <summary>
        /// Appends every descendant shade group of an area to the caller's list, with no check for
        /// duplicates; a non-area input adds nothing.
        /// </summary>
        protected override void
            GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase,
                                                       ICollection<AssignableObjectModelViewBase>
                                                           listOfAssignableObject)
        {
            var rootNode = assignableObjectModelViewBase as AreaModelView;
            if (rootNode != null)
            {
                foreach (var childNode in rootNode.DescendantShadeGroupsCollection)
                {
                    listOfAssignableObject.Add(childNode);
                }
            }
        }

        /// <summary>
        /// First lowers the area's active shade-group count by the number of descendant groups,
        /// then removes each group's assignment from the preset and clears any group programming
        /// that needs removing.
        /// </summary>
        protected override void
            RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase,
                                                  PresetModelView presetModelView)
        {
            var areaModelView = assignableObjectModelViewBase as AreaModelView;
            if (areaModelView != null)
            {
                areaModelView.UpdateTheActiveAssignableObjectCount(-areaModelView.DescendantShadeGroupsCollection.Count,
                                                                   AssignObjectType.ShadeGroup);
                // ToList forces the lazy Select to run; without it no assignment would be removed.
                // The true values it produces are thrown away.
                areaModelView.DescendantShadeGroupsCollection.Select(assignableObjectModelView =>
                {
                    presetModelView.RemovePresetAssignment(assignableObjectModelView);
                    RemoveGroupProgrammingIfRequired(assignableObjectModelView, presetModelView);
                    return true;
                }).ToList();
            }
        }

        /// <summary>
        /// Handles only assignments whose object is a ShadeGroupModelView; all others in the preset
        /// are skipped.
        /// </summary>
        protected override void
            UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (
                var presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
            {
                var shadeGroupModelView = presetAssignment.AssignableObjectModelView as ShadeGroupModelView;
                if (shadeGroupModelView != null)
                {
                    var areaModelView = shadeGroupModelView.AreaModelView;
                    shadeGroupModelView.AssociatedPresetAssignmentModelView = presetAssignment;
                    areaModelView.UpdateTheActiveAssignableObjectCount(1, AssignObjectType.ShadeGroup);
                    // SingleOrDefault looks for the one parameter whose display value equals the
                    // stored level and whose command matches the stored command type. More than
                    // one match throws.
                    var parameter = presetAssignment.LevelParameterCollection
                                                    .SingleOrDefault(parameter =>
                                                                     parameter.DisplayValue == presetAssignment.Level &&
                                                                     parameter.DisplayObjectCommand ==
                                                                     presetAssignment.AssignmentCommandType);
                    // If nothing matches, it falls back to the first listed parameter, which is
                    // null when the list is empty, and logs the stored level and command.
                    if (parameter == null)
                    {
                        parameter = presetAssignment.LevelParameterCollection.FirstOrDefault();
                        Log.LogInformation("Preset assignment level {Level} and assignment command type {AssignmentCommandType} does not exist in the level parameter collection", presetAssignment.Level, presetAssignment.AssignmentCommandType);
                    }
                    // Each shade-group assignment pushes its level, fade and delay into the owning
                    // area in turn.
                    areaModelView.UpdateLevelValue(parameter);
                    areaModelView.UpdateFadeValue(presetAssignment.Fade);
                    areaModelView.UpdateDelayValue(presetAssignment.Delay);
                }
            }
        }
    }
}
