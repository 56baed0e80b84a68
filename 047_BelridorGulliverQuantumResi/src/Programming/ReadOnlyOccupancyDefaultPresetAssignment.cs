/*
 * Describes a default occupancy preset assignment that cannot be edited. From an area, a selected
 * preset and the preset container's default name, it works out which of the area's occupancy level
 * texts names the scene. Under conditional programming, the level comes from the preset's
 * unoccupied assignment. Otherwise the container name is matched against localized default names.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ReadOnlyOccupancyDefaultPresetAssignment : NotifiableDependencyObjectBase
    {
        public static AssignObjectType AssignableObjectType
        {
            get
            {
                return AssignObjectType.MV_TYPE_PRESET_VOLATILE_STATE;
            }
        }
        public AreaModelView SelectedArea
        {
            get; set;
        }
        public PresetModelView? SelectedPresetModelViewForpreset
        {
            get; set;
        }
        public string PresetContainerDefaultName
        {
            get; set;
        }
        /// <summary>
        /// Returns null when no area is set. Example: a container whose name equals the localized
        /// occupied-scene default name yields the area's occupied level string. A name matching
        /// neither default falls through to the unoccupied level string.
        /// </summary>
        public string? SceneName
        {
            get
            {
                string? sceneName = null;
                if (SelectedArea != null)
                {
                    // Applies only when the preset has at least one assignment. The first
                    // assignment in the unoccupied command group gives a level, and the occupied
                    // level whose display value equals it supplies the name; the result is null if
                    // either is missing.
                    if (SelectedPresetModelViewForpreset?.ParentModelView is AdvancedConditionalProgrammingModelView
                    && SelectedPresetModelViewForpreset.PresetAssignmentModelViewCollection.Count != 0)
                    {
                        var occupancyPresetAssignment = SelectedPresetModelViewForpreset.PresetAssignmentModelViewCollection
                                                         .FirstOrDefault(x => x.AssignmentCommandGroup == AssignmentCommandGroup.UnoccupiedLevel);
                        sceneName = SelectedArea.AreaOccupancySettings.OccupiedLevelCollection.FirstOrDefault(ol => ol.DisplayValue == occupancyPresetAssignment?.Level)?.DisplayString;
                    }
                    else if (PresetContainerDefaultName == BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)ResiI18NStrings.OCCUPIED_SCENE_DEFAULT_NAME))
                    {
                        sceneName = SelectedArea.AreaOccupancySettings.OccupiedLevelString;
                    }
                    else if (PresetContainerDefaultName == BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)OccupancySensorSpecificI18NStrings.OCCUPANCY_LOW_PROFILE_OFF_SCENE_DEFAULT_NAME))
                    {
                        sceneName = SelectedArea.AreaOccupancySettings.WarningLevelString;
                    }
                    else
                    {
                        sceneName = SelectedArea.AreaOccupancySettings.UnoccupiedLevelString;
                    }
                }
                return sceneName;
            }
        }
        public static bool IsReadOnlyDefaultOccupancyPresetAssignment
        {
            get
            {
                return true;
            }
        }
    }
}
