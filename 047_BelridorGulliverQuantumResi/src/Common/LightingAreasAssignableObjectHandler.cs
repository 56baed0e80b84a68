/*
 * Links room areas to scene presets for lighting levels, with one preset assignment per leaf area
 * kept in AssociatedPresetAssignmentModelView. An area's level list is built by dropping the
 * dimming-rate step commands and repositioning the zero-level SetLevel entry. When a preset is
 * selected, each non-shade assignment is bound to its area. A stored level that matches no listed
 * entry is reset to the unaffected level, and then the area's level value is refreshed.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Belridor.Gulliver.ModelViews;
	using Belridor.Gulliver.InfoObjects.ReferenceInfo;
	using Belridor.Gulliver.CommonServices;
	using Belridor.Gulliver.PlaceFirst;
	using Belridor.Gulliver.InfoObjects;
	using Belridor.Gulliver.QuantumResi;
	using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
	using Belridor.Gulliver.DomainObjects;

    public class LightingAreasAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        /// <summary>
        /// Un affected quantum lighting area level
        /// </summary>
        private const int UnaffectedLevel = -1;

        public LightingAreasAssignableObjectHandler()
                : base(AssignObjectType.LightingAreas)
        {
        }

        /// <summary>
        /// Only areas are listed by this handler, and their values come from GetLevelValueCollectionForAreasInternal;
        /// any other object has no values.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            return new List<ParameterValueDisplayObject>();
        }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionForAreasInternal(AreaModelView areaModelView)
        {
            List<ParameterValueDisplayObject> currentLevelValueCollection = null;
            currentLevelValueCollection = new List<ParameterValueDisplayObject>(areaModelView.AssignableObject.GetListOfDisplayParameterValues());

            int index = 0;

            // The index advances only when nothing was removed, so the entry that shifts into the
            // freed slot is still checked.
            while (index < currentLevelValueCollection.Count)
            {
                ParameterValueDisplayObject parameterValue = currentLevelValueCollection[index];

                if (parameterValue.DisplayObjectCommand == AssignmentCommandType.QuantumLightingAreaDimmingRateIncrement ||
                    parameterValue.DisplayObjectCommand == AssignmentCommandType.QuantumLightingAreaDimmingRateDecrement)
                {
                    currentLevelValueCollection.RemoveAt(index);
                }
                else
                {
                    index++;
                }
            }

            // Single requires exactly one zero-level SetLevel entry in the filtered list and
            // throws if there are none or several.
            var unaffectedObject = currentLevelValueCollection.Single(p => p.DisplayValue == 0 && p.DisplayObjectCommand == AssignmentCommandType.SetLevel);
            ParameterValueDisplayObject currentLoadObject = currentLevelValueCollection.FirstOrDefault(p => p.DisplayValue == (int)LoadTypeUnaffectedOptions.CurrentLoadType && p.DisplayObjectCommand == AssignmentCommandType.SetLevel);

            // The index is read after the removal because positions shift. For example, [0, A, B,
            // Current, C] becomes [A, B, Current, C], Current sits at 2, and inserting there gives
            // [A, B, 0, Current, C]. Without a current-load entry the zero entry moves to the end.
            if (currentLoadObject != null)
            {
                currentLevelValueCollection.Remove(unaffectedObject);
                int currentLoadObjectIndex = currentLevelValueCollection.IndexOf(currentLoadObject);
                currentLevelValueCollection.Insert(currentLoadObjectIndex, unaffectedObject);
            }
            else
            {
                currentLevelValueCollection.Remove(unaffectedObject);
                currentLevelValueCollection.Add(unaffectedObject);
            }
            return currentLevelValueCollection;
        }

        protected override ParameterValueDisplayObject GetSelectedLevelValueForAreaInternal(AreaModelView assignableObjectModelView)
        {
            // A parent with active descendants that all share one level returns that aggregate;
            // leaves and mixed parents fall through to the base lookup.
            if (!assignableObjectModelView.IsLeaf && assignableObjectModelView.DescendantActiveLeafAreaCount != 0 && !assignableObjectModelView.IsVaryingLevelValue)
            {
                return assignableObjectModelView.LevelValue;
            }

            return this.GetSelectedLevelValueInternal(assignableObjectModelView);
        }

        /// <summary>
        /// Lighting areas expose no delay setting.
        /// </summary>
        public override bool IsDelayEnabledForAssignableObjectType
        {
            get
            {
                return false;
            }
        }

        protected override void UpdateParameterValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, object value, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            this.UpdateParameterValueOfAssignableObject(areaModelView, value, assignmentCommandParameterType);
        }

        protected override void GetListOfAllAssignableObjectInLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, ICollection<AssignableObjectModelViewBase> listOfAssignableObject)
        {
            AreaModelView areaModelView = assignableObjectModelViewBase as AreaModelView;
            if (areaModelView != null)
            {
                // Each leaf area is itself the assignable object.
                listOfAssignableObject.Add(areaModelView);
            }
        }

        protected override void RemovePresetAssignmentForLeafAreaInternal(AssignableObjectModelViewBase assignableObjectModelViewBase, PresetModelView presetModelView)
        {
            AreaModelView area = assignableObjectModelViewBase as AreaModelView;
            // Removal is requested only when the area has an associated assignment.
            if (area != null && area.AssociatedPresetAssignmentModelView != null)
            {
                presetModelView.RemovePresetAssignment(area, AssignmentCommandGroup.AreaScene);
            }
        }

        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (PresetAssignmentModelView presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
            {
                AreaModelView area = presetAssignment.AssignableObjectModelView as AreaModelView;
                // Shade assignments are skipped here, so only lighting-level assignments are bound
                // to their areas.
                if (area != null && !presetAssignment.IsPresetAssignmentProgrammedForHyperion)
                {
                    area.AssociatedPresetAssignmentModelView = presetAssignment;

                    ParameterValueDisplayObject selectedParameterValue = presetAssignment.LevelParameterCollection.FirstOrDefault(
                parameter => parameter.DisplayValue == area.AssociatedPresetAssignmentModelView.Level);
                    // When the stored level has no matching entry, for example a level of 37 that
                    // is not listed, the assignment's command and level are rewritten from the
                    // entry whose value is UnaffectedLevel.
                    if (selectedParameterValue == null)
                    {
                        selectedParameterValue = presetAssignment.LevelParameterCollection.FirstOrDefault(
            parameter => parameter.DisplayValue == UnaffectedLevel);
                        presetAssignment.AssignmentCommandType = selectedParameterValue.DisplayObjectCommand;
                        presetAssignment.Level = selectedParameterValue.DisplayValue;
                    }

                    area.UpdateLevelValue(selectedParameterValue);
                }
            }
        }
    }
}
