/*
 * Reapplies the per-layer defaults of curated content templates to preset assignments after a zone
 * moves to another zone layer. ReapplyTemplatesForZoneLayerChange finds presets that reference a
 * template, looks up that template's setting for the zone's current layer, and writes it through
 * ApplyLayerSetting. It then refreshes the aggregates of both the old and the new zone layer
 * views. Each optional colour or show value is written only when the assignment's control type
 * supports the matching command parameter.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CuratedContentLibrary;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    public static class CuratedContentTemplateWriter
    {
        /// <summary>
        /// Intensity is always copied. Each nullable value is copied only when it is present and
        /// supported, so a missing or unsupported value leaves the assignment's previous value
        /// unchanged.
        /// </summary>
        public static void ApplyLayerSetting(PresetAssignmentModelView assignmentMV, ContentLayerSetting layerSetting)
        {
            ControlType controlType = assignmentMV.AssignmentControlType;

            assignmentMV.Level = layerSetting.IntensityLevel;

            if (layerSetting.CIE1931X.HasValue && SupportsParameter(controlType,
                AssignmentCommandType.SetCircadianTuningLevel,
                AssignmentCommandParameterType.CircadianTuningLevelCIE1931x))
            {
                assignmentMV.CIE1931X = layerSetting.CIE1931X.Value;
            }

            if (layerSetting.CIE1931Y.HasValue && SupportsParameter(controlType,
                AssignmentCommandType.SetCircadianTuningLevel,
                AssignmentCommandParameterType.CircadianTuningLevelCIE1931y))
            {
                assignmentMV.CIE1931Y = layerSetting.CIE1931Y.Value;
            }

            if (layerSetting.CCTValue.HasValue && SupportsParameter(controlType,
                AssignmentCommandType.SetCircadianTuningLevel,
                AssignmentCommandParameterType.CCTSetTemperature))
            {
                assignmentMV.CCTValue = layerSetting.CCTValue.Value;
            }

            if (layerSetting.WarmDimCurveId.HasValue && SupportsParameter(controlType,
                AssignmentCommandType.SetCircadianTuningLevel,
                AssignmentCommandParameterType.CircadianCurveID))
            {
                assignmentMV.WarmDimCurveId = layerSetting.WarmDimCurveId.Value;
            }

            // The show ID belongs to a different command type from the tuning parameters above, so
            // it is checked against SetCircadianShowObject.
            if (layerSetting.NaturalShowObjectId.HasValue && SupportsParameter(controlType,
                AssignmentCommandType.SetCircadianShowObject,
                AssignmentCommandParameterType.CircadianShowID))
            {
                assignmentMV.NaturalShowObjectId = layerSetting.NaturalShowObjectId.Value;
            }
        }

        /// <summary>
        /// Recounts active zones and recomputes chroma properties for each layer. The set ensures
        /// no layer is processed twice.
        /// </summary>
        public static void RefreshZoneLayerAggregates(HashSet<ZoneLayerModelView> affectedZoneLayers)
        {
            foreach (ZoneLayerModelView zoneLayerModelView in affectedZoneLayers)
            {
                zoneLayerModelView.DescendantActiveZoneObjectCount = zoneLayerModelView.ActiveZoneCollection.Count();
                zoneLayerModelView.UpdateAllChromaProperties();
            }
        }

        public static void ReapplyTemplatesForZoneLayerChange(ZoneModelView zone, ZoneLayerModelView previousZoneLayer)
        {
            // Nothing happens unless the curated content feature flag is on and the product type
            // passes IsQuantumOrMyRoomOrHWQS.
            if (!FeatureFlagType.Feature26232IntroduceCuratedContentLibrary.IsFeatureFlagEnabled()
                || !GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQS())
            {
                return;
            }

            bool anyAssignmentChanged = false;

            foreach (PresetAssignment presetAssignment in zone.Zone.GetAllAssociatedPresetAssignments())
            {
                // Skips any assignment whose parent is not a Preset, any preset lacking either
                // template ID, and any preset whose template area is neither the zone's own area
                // nor one of its ancestors.
                if (presetAssignment.BelridorParent is not Preset preset
                    || preset.CuratedContentTemplateId is not int templateId
                    || preset.CuratedContentTemplateAreaId is not uint templateAreaId
                    || !IsInAreaSubtree(zone.Zone, templateAreaId))
                {
                    continue;
                }

                // Templates are searched linearly by ID. A template no longer in the store, or one
                // with no default for the zone's new layer, is skipped.
                ContentTemplateInfo template = ContentTemplateStore.Instance.AllTemplates.FirstOrDefault(candidate => candidate.Id == templateId);
                if (template == null
                    || !template.LayerDefaults.TryGetValue(zone.Zone.ZoneLayer, out ContentLayerSetting layerSetting))
                {
                    continue;
                }

                PresetAssignmentModelView assignmentMV = ModelViewCache.GetModelView<PresetAssignmentModelView>(presetAssignment);

                ApplyLayerSetting(assignmentMV, layerSetting);
                // After the assignment values change, the preset's template reference is set again
                // with the same IDs.
                preset.SetCuratedContentTemplate(templateId, templateAreaId);
                anyAssignmentChanged = true;
            }

            // If no assignment changed, the layer views are left untouched.
            if (!anyAssignmentChanged)
            {
                return;
            }

            HashSet<ZoneLayerModelView> affectedZoneLayers = new HashSet<ZoneLayerModelView>();

            // The previous layer is refreshed too because the zone has left it; a null previous
            // layer is simply skipped.
            if (previousZoneLayer != null)
            {
                affectedZoneLayers.Add(previousZoneLayer);
            }

            if (zone.ZoneLayerModelView != null)
            {
                affectedZoneLayers.Add(zone.ZoneLayerModelView);
            }

            RefreshZoneLayerAggregates(affectedZoneLayers);
        }

        /// <summary>
        /// Starts at the zone's nearest Area ancestor and climbs through parent areas until a
        /// parent is not an Area. For example, a zone in area 7 nested under area 3 matches an
        /// areaId of 7 or 3.
        /// </summary>
        private static bool IsInAreaSubtree(Zone zone, uint areaId)
        {
            Area ancestorArea = zone.GetAncestorObject(ObjectType.Area) as Area;

            while (ancestorArea != null)
            {
                if (ancestorArea.Id == areaId)
                {
                    return true;
                }

                ancestorArea = ancestorArea.BelridorParent as Area;
            }

            return false;
        }

        /// <summary>
        /// All three lookups must succeed in turn: control type, then command type, then the
        /// parameter in its list. A missing key at any level gives false.
        /// </summary>
        private static bool SupportsParameter(ControlType controlType,
            AssignmentCommandType commandType,
            AssignmentCommandParameterType parameterType)
        {
            return ControlTypeCommandTypeParameterTypeReference.Instance.ControlCommandParameterReferenceMap.TryGetValue(controlType, out var commandParameterMap)
                && commandParameterMap.TryGetValue(commandType, out var parameterList)
                && parameterList.Contains(parameterType);
        }
    }
}
