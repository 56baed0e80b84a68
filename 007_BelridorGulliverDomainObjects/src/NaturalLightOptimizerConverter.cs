/*
 * Switches a project between one domain-wide NaturalLightOptimizer and one per area, carrying each
 * shade group's stage preset assignments across before the old optimizer is deleted. Both
 * conversion methods find the domain optimizer in the first domain as the one with no assigned
 * areas. Both then call MovePresetAssignmentForShadeGroup for every shade group of each source
 * optimizer. The move works per facade: it pairs the old and new optimizers' programming rows by
 * facade Id and shifts the assignment from the first preset of each old stage to the first preset
 * of the matching new stage. Every method logs any exception and rethrows it.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    internal class NaturalLightOptimizerConverter : Singleton<NaturalLightOptimizerConverter>
    {
        /// <summary>
        /// Private, so code outside the class cannot construct further instances.
        /// </summary>
        private NaturalLightOptimizerConverter()
        {
        }

        /// <summary>
        /// Reads the shared BelridorLogging logger for this type on every access instead of keeping
        /// its own copy.
        /// </summary>
        private static ILogger<NaturalLightOptimizerConverter> Log => BelridorLogging<NaturalLightOptimizerConverter>.Log;

        internal void ChangeToNLOAreaByArea()
        {
            // Deletion comes only after the loop. If a move throws partway, the domain optimizer
            // survives, while the area optimizers already created stay in place; the exception is
            // logged and rethrown unchanged.
            try
            {
                // Finding the NLO at DO
                NaturalLightOptimizer doNaturalLightOptimizer = Project.Instance.GetDomains()[0].ObservableNaturalLightOptimizers.FirstOrDefault(nlo => nlo.GetAssignedAreas().Count == 0);

                // A null result means there is no domain optimizer, so nothing is converted and
                // only an information line is logged.
                if (doNaturalLightOptimizer != null)
                {
                    // ToList takes a snapshot of the shade groups before their assignments are
                    // moved. One area optimizer is created for each shade group, for the area that
                    // is its parent. The cast throws if that parent is not an Area, and the catch
                    // below logs and rethrows.
                    foreach (ShadeGroup shadeGroup in doNaturalLightOptimizer.GetAssignedShadeGroups().ToList())
                    {
                        // Create NLO at the Area
                        NaturalLightOptimizer areaNaturalLightOptimizer = Singleton<NaturalLightOptimizerManager>.Instance.CreateAndAssignNaturalLightOptimizerForArea((Area)shadeGroup.BelridorParent);

                        // Move preset assignment to newly created NLO
                        MovePresetAssignmentForShadeGroup(shadeGroup, doNaturalLightOptimizer, areaNaturalLightOptimizer);
                    }

                    // Deleting the NLO which associated to Domain
                    doNaturalLightOptimizer.Delete();
                    Log.LogInformation("Delete NLO for Domain during conversion");
                }
                else
                {
                    Log.LogInformation("NLO for Domain is not exist");
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Conversion of NLO area by Area is failed");
                throw;
            }
        }

        /// <summary>
        /// Does the reverse of ChangeToNLOAreaByArea. It gathers every area optimizer's shade
        /// groups onto one domain optimizer and creates that optimizer first when none exists, so
        /// every move always has a target.
        /// </summary>
        internal void ConvertToSingleNLO()
        {
            try
            {
                // Finding the NLO which associated to Domain
                NaturalLightOptimizer? doNaturalLightOptimizer = Project.Instance.GetDomains()[0].ObservableNaturalLightOptimizers.FirstOrDefault(nlo => nlo.GetAssignedAreas().Count == 0);

                // No optimizer without assigned areas exists yet, so a fresh domain optimizer is
                // made to receive the moved assignments.
                if (doNaturalLightOptimizer == null)
                {
                    Log.LogInformation("Domain NLO will be created on conversion from NLO Area by Area to NLO DO");
                    doNaturalLightOptimizer = Singleton<NaturalLightOptimizerManager>.Instance.CreateNaturalLightOptimizerForDomain();
                }

                // Finding the NLOs which associated to Areas
                foreach (NaturalLightOptimizer areaNaturalLightOptimizer in Project.Fetch().GetRootArea().GetAllLeafAreas(false).Where(area => area.NaturalLightOptimizer != null).Select(a => a.NaturalLightOptimizer).ToList())
                {
                    // ToList snapshots the area optimizers and each one's shade groups. Each area
                    // optimizer is fully emptied and deleted before the next one is handled.
                    foreach (ShadeGroup shadeGroup in areaNaturalLightOptimizer.GetAssignedShadeGroups().ToList())
                    {
                        // Move preset assignment to Domain NLO
                        MovePresetAssignmentForShadeGroup(shadeGroup, areaNaturalLightOptimizer, doNaturalLightOptimizer);
                    }
                    
                    // The log reads the first assigned area of the optimizer, so it is written
                    // before Delete.
                    Log.LogInformation("Delete NLO {NloId} for Area {AreaName}: {AreaId} during conversion", areaNaturalLightOptimizer.Id, areaNaturalLightOptimizer.GetAssignedAreas()[0].Name, areaNaturalLightOptimizer.GetAssignedAreas()[0].Id);
                    areaNaturalLightOptimizer.Delete();
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Conversion of NLO by Domain is failed");
                throw;
            }
        }

        /// <summary>
        /// Preconditions: the shade group has at least one assigned zone, and the old optimizer has
        /// a programming row for that zone's facade; otherwise indexing or First throws and the
        /// exception is logged and rethrown. Example: a group on facade 7, where the old row for
        /// facade 7 has a fade fighter preset with Id 40, has its assignment whose parent Id is 40
        /// moved to the first fade fighter preset of the new optimizer's facade 7 row.
        /// </summary>
        internal void MovePresetAssignmentForShadeGroup(ShadeGroup shadeGroup, NaturalLightOptimizer oldNlo, NaturalLightOptimizer newNlo)
        {
            try
            {
                Log.LogInformation("After NLO conversion, moving PresetAssignment for shadeGroup {ShadeGroupId}: {ShadeGroupName} from {OldNloId} to {NewNloId}", shadeGroup.Id, shadeGroup.Name, oldNlo.Id, newNlo.Id);
                
                // The facade comes only from the first assigned zone's shade switch leg, so other
                // zones of the group do not change which facade row is used.
                Facade facade = shadeGroup.GetAssignedZones()[0].AssociatedShadeSwitchLeg.FacadeAssignedTo;

                // The same facade lookup is repeated for each stage. Each lookup takes only the
                // stage's first preset, which is null when that stage has no presets.
                Preset fadeFighterPreset = oldNlo.ChildNaturalLightOptimizerFadeFighterProgramming
                                                            .First(stage => stage.AssociatedFacade.Id == facade.Id)
                                                            .FadeFighterStage.ProgrammingModel.ObservablePresets.FirstOrDefault();

                Preset viewStagePreset = oldNlo.ChildNaturalLightOptimizerFadeFighterProgramming
                                                            .First(stage => stage.AssociatedFacade.Id == facade.Id)
                                                            .ViewStage.ProgrammingModel.ObservablePresets.FirstOrDefault();

                Preset privacyStagePreset = oldNlo.ChildNaturalLightOptimizerFadeFighterProgramming
                                                           .First(stage => stage.AssociatedFacade.Id == facade.Id)
                                                           .PrivacyStage.ProgrammingModel.ObservablePresets.FirstOrDefault();

                // The three stage blocks are independent: a missing preset or assignment skips
                // only that stage, and the others still move.
                if (fadeFighterPreset != null)
                {
                    // An assignment belongs to this preset when its parent's Id equals the preset
                    // Id. Only the first such assignment is moved.
                    PresetAssignment presetAssignment = shadeGroup.GetAllAssociatedPresetAssignments().FirstOrDefault(presetAss => presetAss.BelridorParent.Id == fadeFighterPreset.Id);
                    
                    if (presetAssignment != null)
                    {
                        // The target is the first preset of the same stage in the new optimizer's
                        // row for the same facade.
                        newNlo.ChildNaturalLightOptimizerFadeFighterProgramming
                            .FirstOrDefault(programming => programming.AssociatedFacade.Id == facade.Id)
                            .FadeFighterStage.ProgrammingModel.ObservablePresets
                            .FirstOrDefault()
                            .MovePresetAssignment(presetAssignment);
                    }
                }

                // Same matching and move as the fade fighter block, for the view stage.
                if (viewStagePreset != null)
                {
                    PresetAssignment presetAssignment = shadeGroup.GetAllAssociatedPresetAssignments().FirstOrDefault(presetAss => presetAss.BelridorParent.Id == viewStagePreset.Id);
                    
                    if (presetAssignment != null)
                    {
                        newNlo.ChildNaturalLightOptimizerFadeFighterProgramming
                            .FirstOrDefault(programming => programming.AssociatedFacade.Id == facade.Id)
                            .ViewStage.ProgrammingModel.ObservablePresets
                            .FirstOrDefault()
                            .MovePresetAssignment(presetAssignment);
                    }
                }

                // Same matching and move again, for the privacy stage.
                if (privacyStagePreset != null)
                {
                    PresetAssignment presetAssignment = shadeGroup.GetAllAssociatedPresetAssignments().FirstOrDefault(presetAss => presetAss.BelridorParent.Id == privacyStagePreset.Id);

                    if (presetAssignment != null)
                    {
                        newNlo.ChildNaturalLightOptimizerFadeFighterProgramming
                            .FirstOrDefault(programming => programming.AssociatedFacade.Id == facade.Id)
                            .PrivacyStage.ProgrammingModel.ObservablePresets
                            .FirstOrDefault()
                            .MovePresetAssignment(presetAssignment);
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Moving preset assignment from one preset to another preset in NLO failed");
                throw;
            }
        }
    }
}
