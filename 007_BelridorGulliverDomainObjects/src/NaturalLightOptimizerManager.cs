/*
 * Finds or creates the natural light optimizer that controls shades, following the site-wide mode
 * held by NaturalLightOptimizerSetting. In AreaByArea mode each leaf area owns its own optimizer;
 * in any other mode a single optimizer with no assigned areas serves the first domain of the
 * project. When a shade group changes area, the manager moves its preset assignments between the
 * two optimizers through the NaturalLightOptimizerConverter singleton. Duplicate facade cleanup
 * keeps one facade per angle and moves the stage programming and shade switch legs of the others
 * onto it before deleting them. Cleaning up this singleton also cleans up the converter singleton.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class NaturalLightOptimizerManager : Singleton<NaturalLightOptimizerManager>
    {
        private NaturalLightOptimizerManager() { }

        private static ILogger<NaturalLightOptimizerManager> Log => BelridorLogging<NaturalLightOptimizerManager>.Log;

        /// <summary>
        /// In AreaByArea mode a non-leaf area always yields null, even with createIfNotExists set,
        /// because only leaf areas own an optimizer. In domain mode the area argument is ignored.
        /// </summary>
        public NaturalLightOptimizer? GetNaturalLightOptimizer(Area area, bool createIfNotExists = false)
        {
            NaturalLightOptimizer? nlo = null;
            var nloSetting = Singleton<NaturalLightOptimizerSetting>.Instance;
            if (nloSetting.NLOType == NLOTypes.AreaByArea)
            {
                if (area.IsLeaf)
                {
                    nlo = area.NaturalLightOptimizer;
                    if (nlo == null && createIfNotExists)
                    {
                        nlo = CreateAndAssignNaturalLightOptimizerForArea(area);
                    }
                }
            }
            else
            {
                // The domain-wide optimizer is recognised as the first one with zero assigned
                // areas, so optimizers bound to areas are skipped.
                nlo = Project.Fetch().GetDomains()[0].ObservableNaturalLightOptimizers.FirstOrDefault(nlo => nlo.GetAssignedAreas().Count == 0);
                if (nlo == null && createIfNotExists)
                {
                    nlo = CreateNaturalLightOptimizerForDomain();
                }
            }
            return nlo;
        }

        /// <summary>
        /// An existing optimizer on the leaf area is returned unchanged, and a non-leaf area gives
        /// null. A new optimizer is created on the first domain and then bound to the area, and
        /// that binding keeps the domain lookup from picking it.
        /// </summary>
        internal NaturalLightOptimizer? CreateAndAssignNaturalLightOptimizerForArea(Area area)
        {
            NaturalLightOptimizer? nlo = null;
            if (area.IsLeaf)
            {
                nlo = area.NaturalLightOptimizer;
                if (nlo == null)
                {
                    nlo = Project.Fetch().GetDomains()[0].CreateNLO();
                    nlo.AssignArea(area);
                    Log.LogInformation("Creating NLO for area: {AreaName}", area.Name);
                }
            }
            return nlo;
        }

        internal NaturalLightOptimizer CreateNaturalLightOptimizerForDomain()
        {
            var domain = Project.Fetch().GetDomains()[0];
            // Reusing an unassigned optimizer means repeated calls never create a second
            // domain-wide optimizer.
            var nLO = domain.ObservableNaturalLightOptimizers.FirstOrDefault(nlo => nlo.GetAssignedAreas().Count == 0);
            if(nLO == null)
            {
                nLO = domain.CreateNLO();
                Log.LogInformation("Creating NLO for Domain");
            }
            return nLO;
        }
        /// <summary>
        /// Acts only in AreaByArea mode. Any exception is logged and swallowed, so callers carry
        /// on.
        /// </summary>
        public void CheckAndUpdateNLOStatus()
        {
            try
            {
                if (Singleton<NaturalLightOptimizerSetting>.Instance.NLOType == NLOTypes.AreaByArea)
                {
                    Singleton<NaturalLightOptimizerConverter>.Instance.ChangeToNLOAreaByArea();
                    Log.LogInformation("NLO: Converted to NLO by Area as nlo type is AreaByArea");
                }
            }
            catch (Exception e)
            {
                Log.LogError(e,"NLO: Failed to convert NLO status");
            }
        }
        public void HandleNLOOnShadeGroupAreaChange(ShadeGroup shadeGroup, Area oldArea, Area newArea)
        {
            try
            {
                // Shade groups without NLO programming have nothing to move.
                if (shadeGroup.HasNLOProgramming)
                {  
                    // The old area is looked up without creation, so if it had no optimizer
                    // nothing is moved and none is created for the new area.
                    NaturalLightOptimizer? oldNLO = GetNaturalLightOptimizer(oldArea);
                    if (oldNLO != null)
                    {
                        NaturalLightOptimizer? newNLO = GetNaturalLightOptimizer(newArea, true);
                        // In domain mode both lookups return the same domain optimizer, so this
                        // test fails and nothing is moved.
                        if (!oldNLO.Equals(newNLO))
                        { 
                            Singleton<NaturalLightOptimizerConverter>.Instance.MovePresetAssignmentForShadeGroup(shadeGroup, oldNLO, newNLO!);
                        }
                    }
                }   
            }
            catch (Exception e)
            {
                Log.LogError(e, "NLO: Failed to move shade group from {OldAreaName} NLO => {NewAreaName} NLO", oldArea.Name, newArea.Name);
            }
        }

        public void DeleteDuplicateFacade()
        {
            try
            {
                // Facades are matched to a facade type by angle, so a facade whose angle fits no
                // known type is never checked for duplicates.
                var facadeTypes = FacadeType.GetAllFacadeTypes();
                var facades = Project.Fetch().GetDomains()[0].GetChildFacades().ToList();
                var domainNLO = Project.Fetch().GetDomains()[0].ObservableNaturalLightOptimizers;
                foreach (var facadeType in facadeTypes)
                {
                    var currentAngleFacades = facades.Where(f => f.AngleInDegrees == facadeType.AngleInDegrees);
                    if (currentAngleFacades.Count() > 1)
                    {
                        // The first facade at the angle is kept. With three facades at the same
                        // angle, the first stays and the other two are merged into it and deleted.
                        var originalFacade = currentAngleFacades.FirstOrDefault();
                        // ToList snapshots the duplicates before any deletion, because
                        // currentAngleFacades is a deferred query that would run again over the
                        // captured list.
                        foreach (var duplicateFacade in currentAngleFacades.Where(fac => fac != originalFacade).ToList())
                        {
                            // Programming is merged in every domain optimizer before the duplicate
                            // is deleted, so its preset assignments are carried over first.
                            foreach (var nlo in domainNLO)
                            {
                                DeleteDuplicateNLOStageProgramming(originalFacade, duplicateFacade, nlo);
                            }
                            MoveShadeGroupOnNewFacade(originalFacade, duplicateFacade);
                            duplicateFacade.Delete();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "NLO: Error occurred while deleting the duplicate facade");
            }
        }

        private static void MoveShadeGroupOnNewFacade(Facade? facade, Facade duplicateFacade)
        {
            // The loop runs over a copy, so the leg collection may change while legs are
            // reassigned. A null target facade moves nothing.
            foreach (var ssl in duplicateFacade.GetAssignedShadeSwitchLeg().ToList())
            {
                facade?.AssignShadeSwitchLeg(ssl);
            }
        }

        /// <summary>
        /// Only the first preset of each of the three stages is used. If only the kept facade has
        /// an entry, every duplicate value is null and nothing is moved or deleted. If only the
        /// duplicate has one, the original presets are null, so its stages are deleted without
        /// moving any assignments.
        /// </summary>
        private static void DeleteDuplicateNLOStageProgramming(Facade? facade, Facade duplicateFacade, NaturalLightOptimizer nlo)
        {
            var fadeStage = nlo.ChildNaturalLightOptimizerFadeFighterProgramming.FirstOrDefault(stage => stage.AssociatedFacade.Id == facade?.Id);
            var duplicateFadeStage = nlo.ChildNaturalLightOptimizerFadeFighterProgramming.FirstOrDefault(stage => stage.AssociatedFacade.Id == duplicateFacade.Id);
            if (fadeStage == null && duplicateFadeStage == null)
            {
                return;
            }

            var originalPresetFade = fadeStage?.FadeFighterStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
            var originalPresetView = fadeStage?.ViewStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
            var originalPresetPrivacy = fadeStage?.PrivacyStage.ProgrammingModel.ObservablePresets.FirstOrDefault();

            var duplicatePresetFade = duplicateFadeStage?.FadeFighterStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
            var duplicatePresetView = duplicateFadeStage?.ViewStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
            var duplicatePresetPrivacy = duplicateFadeStage?.PrivacyStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
           
            // Only shade groups assigned to this optimizer have their assignments moved.
            foreach (var shadeGroup in nlo.GetAssignedShadeGroups().ToList())
            {
                var shadeGroupPresetAssignments = shadeGroup.GetAllAssociatedPresetAssignments();
                MovePresetAssignmenForShadeGroup(originalPresetFade, duplicatePresetFade, shadeGroupPresetAssignments);
                MovePresetAssignmenForShadeGroup(originalPresetView, duplicatePresetView, shadeGroupPresetAssignments);
                MovePresetAssignmenForShadeGroup(originalPresetPrivacy, duplicatePresetPrivacy, shadeGroupPresetAssignments);
            }
            Log.LogInformation("Deleting FadeFighterStage {FadeFighterStageId}", duplicateFadeStage?.FadeFighterStage.Id);
            // The duplicate's three stages are deleted first, and then its programming entry.
            duplicateFadeStage?.FadeFighterStage.Delete();
            Log.LogInformation("Deleting PrivacyStage {PrivacyStageId}", duplicateFadeStage?.PrivacyStage.Id);
            duplicateFadeStage?.PrivacyStage.Delete();
            Log.LogInformation("Deleting ViewStage {ViewStageId}", duplicateFadeStage?.ViewStage.Id);
            duplicateFadeStage?.ViewStage.Delete();
            duplicateFadeStage?.Delete();
        }

        private static void MovePresetAssignmenForShadeGroup(Preset? originalPreset, Preset? duplicatePreset, List<PresetAssignment> allPresetAssignmentOfShadeGroup)
        {
            // An assignment moves only when both presets exist and are different objects; a shade
            // group with no assignment under the duplicate preset is left alone.
            if (originalPreset != null && duplicatePreset != null && !ReferenceEquals(duplicatePreset, originalPreset))
            {
                var duplicatePresetAssignment = allPresetAssignmentOfShadeGroup.Find(presetAss => presetAss.BelridorParent.Id == duplicatePreset.Id);
                if (duplicatePresetAssignment != null)
                {
                    originalPreset.MovePresetAssignment(duplicatePresetAssignment);
                }
            }
        }

        protected override void OnCleanUp()
        {
            base.OnCleanUp();
            // The converter is cleaned up along with this singleton, so both are recreated
            // together the next time they are used.
            Singleton<NaturalLightOptimizerConverter>.Cleanup();
        }
    }
}
