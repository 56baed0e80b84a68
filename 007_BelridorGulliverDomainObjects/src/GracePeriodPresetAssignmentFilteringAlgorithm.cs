/*
 * Builds and removes grace period preset assignments for the occupancy groups of the first
 * observable domain. FilterPresetAssignments first destroys any existing ones, then gives each
 * dual-action model that has release assignments a grace period preset copied from its press
 * preset, or from its release preset when there is no press preset.
 * DestroyGracePeriodPresetAssignments clears those presets and marks them and their assignments as
 * not needing transfer. Both methods do nothing when the product type does not support grace
 * periods.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.Configuration;

    /// <summary>
    /// Algorithm for filtering preset assignments for grace period.
    /// </summary>
    public static class GracePeriodPresetAssignmentFilteringAlgorithm
    {
        /// <summary>
        /// Filters the preset assignments from the release preset and distributes them to the grace period preset. If the grace period preset doesn't contain any child preset assignments, a new child preset assignment will be created.
        /// </summary>
        public static void FilterPresetAssignments()
        {
            // Clearing first means every run rebuilds the grace period presets from scratch
            // instead of adding to old ones.
            DestroyGracePeriodPresetAssignments();

            if (!GulliverConfiguration.Instance.ProductType.IsGracePeriodSupported())
            {
                return;
            }

            // Groups come from every leaf area, keeping only those that ShouldCompile. The list is
            // not de-duplicated, so a group assigned to several areas is visited once per area.
            var occpancyGroups = Project.Fetch().ObservableDomains[0].RootArea.GetAllLeafAreas().ToList().AsReadOnly().Select(area => area.OccupancyGroupAssignedTo).ToList().Where(occupancyGroup => occupancyGroup.ShouldCompile()).ToList().AsReadOnly();
            foreach (OccupancyGroup occupancyGroup in occpancyGroups)
            {
                if (occupancyGroup.GracePeriod)
                {
                    // Either the group's own dual-action model or the dual-action models inside
                    // its conditional states.
                    var dualActionProgrammingModels = GetAllDualActionProgrammingModels(occupancyGroup);
                    foreach (DualActionProgrammingModel dualActionProgrammingModel in dualActionProgrammingModels)
                    {
                        // A model with no release assignments gets no grace period preset.
                        if (dualActionProgrammingModel.ReleasePreset.ObservablePresetAssignments.Count > 0)
                        {
                            if (dualActionProgrammingModel.GracePeriodPreset == null)
                            {
                                // A missing grace period preset is created as a local preset
                                // before it is filled.
                                dualActionProgrammingModel.GracePeriodPresetContainer.CreateNewLocalPreset();
                            }

                            // Existing assignments are removed so the copy below replaces them
                            // rather than adding to them.
                            dualActionProgrammingModel.GracePeriodPreset.RemoveAllPresetAssignments();
                            // The press preset is the source when it exists; the release preset is
                            // used only when it does not.
                            if (dualActionProgrammingModel.PressPreset != null)
                            {
                                dualActionProgrammingModel.PressPreset.CopyPresetAssignmentsForGracePeriod(dualActionProgrammingModel.GracePeriodPreset);
                            }
                            else
                            {
                                dualActionProgrammingModel.ReleasePreset.CopyPresetAssignmentsForGracePeriod(dualActionProgrammingModel.GracePeriodPreset);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Destroys the grace period preset assignments.
        /// </summary>
        public static void DestroyGracePeriodPresetAssignments()
        {
            if (!GulliverConfiguration.Instance.ProductType.IsGracePeriodSupported())
            {
                return;
            }

            // Unlike the filter step, ShouldCompile is not applied here, so grace period presets
            // are cleared on every grace-period group.
            var occpancyGroups = Project.Fetch().ObservableDomains[0].RootArea.GetAllLeafAreas().ToList().AsReadOnly().Select(area => area.OccupancyGroupAssignedTo).ToList().AsReadOnly();
            foreach (OccupancyGroup occupancyGroup in occpancyGroups)
            {
                if (occupancyGroup.GracePeriod)
                {
                    var dualActionProgrammingModels = GetAllDualActionProgrammingModels(occupancyGroup);
                    foreach (DualActionProgrammingModel dualActionProgrammingModel in dualActionProgrammingModels)
                    {
                        if (dualActionProgrammingModel.GracePeriodPreset != null)
                        {
                            // The preset and a copy of its assignments are captured before the
                            // container is cleared, so they can still be marked as not needing
                            // transfer afterwards.
                            Preset preset = dualActionProgrammingModel.GracePeriodPreset;
                            List<PresetAssignment> presetAssignments = new List<PresetAssignment>(dualActionProgrammingModel.GracePeriodPreset.GetChildPresetAssignments().ToList());
                            dualActionProgrammingModel.GracePeriodPresetContainer.Clear();
                            preset.NeedsTransfer = false;
                            presetAssignments.ForEach(pa => pa.NeedsTransfer = false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A dual-action model is returned alone. For a simple conditional model, only the states
        /// whose model is dual-action are included. Any other model type gives an empty list.
        /// </summary>
        private static List<DualActionProgrammingModel> GetAllDualActionProgrammingModels(OccupancyGroup occupancyGroup)
        {
            List<DualActionProgrammingModel> dualActionProgrammingModels = new List<DualActionProgrammingModel>();
            DualActionProgrammingModel dualActionProgrammingModel = occupancyGroup.ProgrammingModel as DualActionProgrammingModel;
            if (dualActionProgrammingModel != null)
            {
                dualActionProgrammingModels.Add(dualActionProgrammingModel);
            }
            else
            {
                SimpleConditionalProgrammingModel simpleConditionalProgrammingModel = occupancyGroup.ProgrammingModel as SimpleConditionalProgrammingModel;
                if (simpleConditionalProgrammingModel != null)
                {
                    dualActionProgrammingModels.AddRange(simpleConditionalProgrammingModel.ObservableConditionalStates.Where(state => state.ProgrammingModel is DualActionProgrammingModel).Select(state => state.ProgrammingModel as DualActionProgrammingModel));
                }
            }

            return dualActionProgrammingModels;
        }
    }
}
