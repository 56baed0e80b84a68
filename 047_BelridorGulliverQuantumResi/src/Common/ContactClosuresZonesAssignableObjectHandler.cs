/*
 * Supplies contact closure output level choices and selected levels for zones and areas in a
 * preset. It also lowers an area's active contact closure count before base removal of a leaf
 * area's assignments. Level lists come from the defaults for the maintained or pulsed CCO control
 * type, and for areas the pulsed list wins whenever any pulsed output is present. Selected values
 * are returned only when the area has active contact closure zones and the level is common across
 * the selection; otherwise null signals a mixed or empty state.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// The assignableObjectTypeHandler for contact closure area. 
    /// </summary>
    public class ContactClosuresZonesAssignableObjectHandler : ZoneAssignObjectTypeHandler
    {
        /// <summary>
        /// Initializes a new instance of the ContactClosuresZonesAssignableObjectHandler class.
        /// </summary>
        public ContactClosuresZonesAssignableObjectHandler() : base(AssignObjectType.ContactClosuresZones) { }
        /// <summary>
        /// This will provide the leveling values for contact closure area.
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <returns></returns>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ICollection<ParameterValueDisplayObject> listOfLevelParameter = null;
            // An Unknown control type is an error. Any control type other than ContactClosureMaintained or
            // ContactClosurePulsed matches no case, so the method returns null.
            switch (assignableObjectModelView.ControlType)
            {
                case ControlType.Unknown:
                    throw new BelridorException(I18NStringKey.CurrentControlTypeIsNone);
                case ControlType.ContactClosureMaintained:
                    listOfLevelParameter = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.ContactClosureMaintained);
                    break;
                case ControlType.ContactClosurePulsed:
                    listOfLevelParameter = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.ContactClosurePulsed);
                    break;
            }
            return listOfLevelParameter;
        }
        /// <summary>
        /// This will provide the leveling values for contact closure area. 
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <returns></returns>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
        {
            ICollection<ParameterValueDisplayObject> parameters = null;
            // A mixed area, for example one with both pulsed and maintained outputs, gets the
            // pulsed list; only areas with no pulsed output at all get the maintained list.
            if (GetControlTypesAvailableInArea(areaModelView).Contains(ControlType.ContactClosurePulsed))
            {
                parameters = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.ContactClosurePulsed);
            }
            else
            {
                parameters = AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.ContactClosureMaintained);
            }
            return parameters;
        }
        /// <summary>
        /// This will provide the selected level value when contact closure area is leaf in case of 
        /// multiple selection, with available common level value
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <returns></returns>
        protected override ParameterValueDisplayObject GetSelectedLevelValueForAreaInternal(AreaModelView areaModelView)
        {
            // When no contact closure zones under the area are active, there is no selection to
            // report, so null is returned.
            if (areaModelView.DescendantActiveContactClosuresZoneObjectCount != 0)
            {
                var controlType = GetControlTypesAvailableInArea(areaModelView);
                // Pulsed-only areas report just the primary level and never consult the switched
                // level, so a varying primary level yields null.
                if (controlType.Contains(ControlType.ContactClosurePulsed) && !controlType.Contains(ControlType.ContactClosureMaintained))
                {
                    if (!areaModelView.IsVaryingLevelValue)
                    {
                        return areaModelView.LevelValue;
                    }
                }
                else
                {
                    // Maintained or mixed areas try the primary level first and fall back to the
                    // switched level, returning null only when both vary across the selection.
                    if (!areaModelView.IsVaryingLevelValue)
                    {
                        return areaModelView.LevelValue;
                    }
                    if (!areaModelView.IsVaryingSwitchedLevelValue)
                    {
                        return areaModelView.SwitchedLevelValue;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// this will provide the selected switchLEvel value when any area is selected in case of multiple selection
        /// with common primary level value.
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <returns></returns>
        protected override ParameterValueDisplayObject GetSelectedSwitchedLevelValueForAreaInternal(AreaModelView areaModelView)
        {
            // Null tells the caller that the switched level differs across the selected areas.
            if (!areaModelView.IsVaryingSwitchedLevelValue)
            {
                return areaModelView.SwitchedLevelValue;
            }
            return null;
        }
        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            if (assignableObjectModelViewBase is AreaModelView areaModel)
            {
                // The count drops by every descendant contact closure zone before base processing
                // of the leaf area runs; for example, 4 zones lower it by 4.
                areaModel.UpdateTheActiveAssignableObjectCount(-areaModel.DescendantContactClosuresZones.Count, AssignObjectType.ContactClosuresZones);
                base.RemovePresetAssignmentForLeafAreaInternal(areaModel, presetModelView);
            }
        }
    }
}
