/*
 * Sorts the occupancy preset assignment grid by column. It treats read-only default occupancy rows
 * apart from ordinary preset assignment rows. For the level and description columns, each row is
 * turned into a string by a function suited to its kind, and the strings are compared. All other
 * columns use the base sort.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using System;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class OccupancyPresetAssignmentGridSort : PresetAssignmentGridSort
    {
        #region constructor
        public OccupancyPresetAssignmentGridSort(DataGridCustomSortCellArgs args, PresetAssignmentGridViewModelBase presetAssignmentViewModel) : base(args, presetAssignmentViewModel)
        {
        }
        #endregion constructor

        /// <summary>
        /// In the Level column, read-only rows use this class's GetSettingString, while ordinary
        /// rows use the base overload of the same name that takes a PresetAssignmentModelView. The
        /// description column pairs GetNameString with the base GetDescriptionString.
        /// </summary>
        protected override int CompareInternal(object object1, object object2)
        {
            switch (SortMemberPath)
            {
                case LevelPropertyName: return CompareInternal(object1, object2, GetSettingString, GetSettingString);
                case ItemDescriptionPropertyName: return CompareInternal(object1, object2, GetNameString, GetDescriptionString);
                default: return base.CompareInternal(object1, object2);
            }
        }

        /// <summary>
        /// Covers the four pairings of row kinds: both rows read-only, only the first, only the
        /// second, or neither. Each side is turned into a string with the function for its own kind
        /// before CompareStrings runs, so mixed rows compare by the same text.
        /// </summary>
        private int CompareInternal(object object1, object object2,
            Func<ReadOnlyOccupancyDefaultPresetAssignment, string> readonlyPresetAssignmentMethod,
            Func<PresetAssignmentModelView, string> presetAssignmentMethod)
        {
            var presetAssignmentReadOnly1 = object1 as ReadOnlyOccupancyDefaultPresetAssignment;
            var presetAssignmentReadOnly2 = object2 as ReadOnlyOccupancyDefaultPresetAssignment;

            if (presetAssignmentReadOnly1 != null && presetAssignmentReadOnly2 != null)
            {
                return CompareStrings(
                    readonlyPresetAssignmentMethod(presetAssignmentReadOnly1),
                    readonlyPresetAssignmentMethod(presetAssignmentReadOnly2));
            }
            if (presetAssignmentReadOnly1 != null)
            {
                return CompareStrings(
                    readonlyPresetAssignmentMethod(presetAssignmentReadOnly1),
                    presetAssignmentMethod(object2 as PresetAssignmentModelView));
            }
            if (presetAssignmentReadOnly2 != null)
            {
                return CompareStrings(
                    presetAssignmentMethod(object1 as PresetAssignmentModelView),
                    readonlyPresetAssignmentMethod(presetAssignmentReadOnly2));
            }
            return CompareStrings(
                presetAssignmentMethod(object1 as PresetAssignmentModelView),
                presetAssignmentMethod(object2 as PresetAssignmentModelView));
        }

        /// <summary>
        /// While the type's static flag is off, the result is an empty string, so such rows compare
        /// equal to each other.
        /// </summary>
        private string GetNameString(ReadOnlyOccupancyDefaultPresetAssignment presetAssignment)
        {
            return ReadOnlyOccupancyDefaultPresetAssignment.IsReadOnlyDefaultOccupancyPresetAssignment
                ? presetAssignment.SelectedArea.GetFullPathWithoutRootArea()
                : string.Empty;
        }

        /// <summary>
        /// For example, a default name of "Default" and a scene named "Scene 1" give "Default
        /// (Scene 1)". The result is empty when the static flag is off.
        /// </summary>
        private string GetSettingString(ReadOnlyOccupancyDefaultPresetAssignment presetAssignment)
        {
            return ReadOnlyOccupancyDefaultPresetAssignment.IsReadOnlyDefaultOccupancyPresetAssignment
                ? presetAssignment.PresetContainerDefaultName + " (" + presetAssignment.SceneName + ")"
                : string.Empty;
        }
    }
}
