/*
 * Supplies fan-speed level options and selections for a single zone or a whole area, and clears
 * fan assignments from an area's zones. For one zone, the option list depends on its control type.
 * A zone marked dimmer-local gets its first option replaced by a localized dimmer-local entry with
 * value -1 and SetToLimit, and its selection reports that same entry while the assignment is set
 * to limit. For areas, the options and the selection follow from which control types the area
 * holds and whether its level values vary. Removal lowers the area's active fan count by all
 * descendant fan zones, then adds one back for each dimmer-local zone it keeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class FanSpeedAssignableObjectHandler : ZoneAssignObjectTypeHandler
    {
        /// <summary>
        /// Ties this handler to the FanSpeed assign-object type through the base constructor.
        /// </summary>
        public FanSpeedAssignableObjectHandler()
            : base(AssignObjectType.FanSpeed)
        { }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            List<ParameterValueDisplayObject> parameterValueDisplayObjects = null;

            // A control type other than FanSpeed, FanExhaust or Unknown matches no case,
            // so the method returns null.
            switch (assignableObjectModelView.ControlType)
            {
                case ControlType.FanSpeed:
                    // The defaults are copied into a new list, so the replacement below edits that
                    // copy rather than the collection GetDefaultListOfParameters returned.
                    parameterValueDisplayObjects = new List<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.FanSpeed));

                    // Defect 781.
                    if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null &&
                        assignableObjectModelView.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad)
                    {
                        // The first default option is swapped for the dimmer-local entry, so the
                        // list keeps its length; with three defaults the result is dimmer-local
                        // followed by the original second and third options.
                        parameterValueDisplayObjects.RemoveAt(0);
                        parameterValueDisplayObjects.Insert(0, new ParameterValueDisplayObject(VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)QuantumResiStrings.PresetAssignment_DimmerLocal),
                                                                    -1, AssignmentCommandType.SetToLimit));
                    }
                    break;
                case ControlType.FanExhaust:
                    parameterValueDisplayObjects = new List<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.FanExhaust));
                    break;
                case ControlType.Unknown:
                    // An undefined control type is treated as an error instead of producing an
                    // empty list.
                    throw new BelridorException((I18NStringKey)QuantumResiStrings.ControlType_NotSpecified);
            }

            return parameterValueDisplayObjects;
        }

        protected override ParameterValueDisplayObject GetSelectedLevelValueInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            var associatedPAMV = assignableObjectModelView.AssociatedPresetAssignmentModelView;
            // All three conditions must hold; a dimmer-local zone whose command is not SetToLimit
            // falls through to the base selection.
            if (associatedPAMV != null &&
                associatedPAMV.IsDimmerLocalLoad &&
                associatedPAMV.AssignmentCommandType == AssignmentCommandType.SetToLimit)
            {
                // Mirrors the entry inserted into the option list, with the same localized text,
                // value -1 and SetToLimit.
                return new ParameterValueDisplayObject(VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)QuantumResiStrings.PresetAssignment_DimmerLocal),
                                                                                                                -1, AssignmentCommandType.SetToLimit);
            }

            return base.GetSelectedLevelValueInternal(assignableObjectModelView);
        }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
        {
            ICollection<ParameterValueDisplayObject> levelValueCollectionForAreas = null;

            // An area holding any FanSpeed zone gets the FanSpeed options even if it also has non-dimming
            // zones; an area with neither type gets the FanExhaust options.
            if (this.GetControlTypesAvailableInArea(areaModelView).Contains(ControlType.FanSpeed))
            {
                levelValueCollectionForAreas = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.FanSpeed);
            }
            else
            {
                levelValueCollectionForAreas = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.FanExhaust);
            }

            return levelValueCollectionForAreas;
        }

        protected override ParameterValueDisplayObject GetSelectedLevelValueForAreaInternal(AreaModelView areaModelView)
        {
            // With no active fan zones under the area, nothing is selected.
            if (areaModelView.DescendantActiveFanLoadZoneObjectCount != 0)
            {
                ICollection<ControlType> controlTypes = this.GetControlTypesAvailableInArea(areaModelView);
                // A purely dimmable area only uses LevelValue; an area with non-dimming zones
                // falls back to SwitchedLevelValue when the dimmed levels vary.
                if (controlTypes.Contains(ControlType.FanSpeed) && !controlTypes.Contains(ControlType.FanExhaust))
                {
                    if (!areaModelView.IsVaryingLevelValue)
                    {
                        return areaModelView.LevelValue;
                    }
                }
                else
                {
                    if (!areaModelView.IsVaryingLevelValue)
                    {
                        return areaModelView.LevelValue;
                    }
                    else if (!areaModelView.IsVaryingSwitchedLevelValue)
                    {
                        return areaModelView.SwitchedLevelValue;
                    }
                }
            }
            // Reached when the area has no active fan zones or when the relevant values vary, so
            // no single level is reported.
            return null;
        }

        protected override ParameterValueDisplayObject GetSelectedSwitchedLevelValueForAreaInternal(AreaModelView areaModelView)
        {
            // Returns the switched level only when every zone shares it; otherwise the result is
            // null.
            if (!areaModelView.IsVaryingSwitchedLevelValue)
            {
                return areaModelView.SwitchedLevelValue;
            }
            return null;
        }

        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            var areaMV = assignableObjectModelViewBase as AreaModelView;
            if (areaMV != null)
            {
                // Removes the count of every descendant fan zone before the loop adds back the
                // kept ones; with 4 fan zones of which 1 is dimmer-local, the net change is -4 + 1
                // = -3.
                areaMV.UpdateTheActiveAssignableObjectCount(-areaMV.DescendantFanLoadZones.Count, AssignObjectType.FanSpeed);
                // The dictionary indexer throws KeyNotFoundException if the current assign-object
                // type has no entry.
                var controlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[this.CurrentAssignObjectType];
                foreach (var child in areaMV.ZoneModelViewCollection)
                {
                    if (controlTypes.Contains(child.ControlType))
                    {
                        // Defect 781.
                        if (child.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad)
                        {
                            // Dimmer-local zones keep their assignment, so each one is counted as
                            // active again.
                            areaMV.UpdateTheActiveAssignableObjectCount(1, AssignObjectType.FanSpeed);
                        }
                        else
                        {
                            presetModelView.RemovePresetAssignment(child);
                            this.RemoveGroupProgrammingIfRequired(child, presetModelView);
                        }
                    }
                }
            }
        }
    }
}
