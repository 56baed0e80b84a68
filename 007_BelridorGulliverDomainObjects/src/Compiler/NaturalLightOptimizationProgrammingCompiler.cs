/*
 * Around a compile, moves natural-light-optimizer shade programming onto facades that carry the
 * shade group's direct-sun adjustments. Only shade groups whose show has non-default adjustments
 * are affected. Before compiling, each such preset assignment moves into the area's fade-fighter
 * programming for a facade with the same angle and the show's start and end adjustments. That
 * facade is created if missing, and the group's shade switch legs are reassigned to it. After
 * compiling, the same walk targets the facade of that angle with on-time adjustments. Every facade
 * without default adjustments is then deleted and the project saved.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;
using CES = Belridor.Gulliver.CoreInfrastructure.CollectionExtensions;

namespace Belridor.Gulliver.DomainObjects.Compiler
{
	public class NaturalLightOptimizationProgrammingCompiler : CompilerProcessorBase
	{
		private static readonly NaturalLightOptimizationProgrammingCompiler instance = new NaturalLightOptimizationProgrammingCompiler();
		public static NaturalLightOptimizationProgrammingCompiler Instance => instance;

		private NaturalLightOptimizationProgrammingCompiler() { }

		public override void OnBeforeCompile() => MoveNLOPresetAssignments(true);

		public override void OnAfterCompile()
		{
			MoveNLOPresetAssignments(false);
			CleanUpUnusedFacades();
			Project.SaveProject(false, true);
		}

		/// <summary>
		/// Pairs each stage of every optimizer in the first domain with its preset assignments
		/// whose target is a shade group that has a show with non-default adjustments. A group with
		/// no show does not match the pattern.
		/// </summary>
		private static List<(NaturalLightOptimizerStage, List<PresetAssignment>)> GetNLOStagePresetAssignments()
			=> Project.Instance.GetDomains()[0].ObservableNaturalLightOptimizers
				.SelectMany(nlo => nlo.ChildNaturalLightOptimizerStage)
				.Select(stage => (stage, stage.ProgrammingModel.ObservablePresets
					.SelectMany(preset => preset.GetChildPresetAssignments().Where(pa => pa.AssignableObject is ShadeGroup {
						NaturalLightOptimizerShow: { HasDefaultDirectSunAdjustments: false }
					})).ToList()))
				.ToList();

		private void MoveNLOPresetAssignments(bool moveProgrammingToFacadeWithOffset) => GetNLOStagePresetAssignments()
			.ForEach(nloStageToPresetAssignment => nloStageToPresetAssignment.Item2.ForEach(presetAssignment => {
				// Assignments whose shade group is not parented by an area are skipped.
				if (presetAssignment.AssignableObject is ShadeGroup programmedShadeGroup
					&& programmedShadeGroup.BelridorParent is Area area)
				{
					// The current facade is read from the first switch leg of the group's first
					// zone. Indexing an empty zone list, or First on an empty leg list, throws.
					var shadeFacade = programmedShadeGroup.GetAssignedZones()[0].GetAssignedShadeSwitchLegs().First().FacadeAssignedTo;
					var facadeDesiredForShade = GetFacadeDesiredForShade(programmedShadeGroup, moveProgrammingToFacadeWithOffset);
					// Reuses the area's programming for the desired facade, or adds a new one when
					// none exists.
					var nloFadeFighterProgramming = area.NaturalLightOptimizer.ChildNaturalLightOptimizerFadeFighterProgramming
						.FirstOrDefault(programming => programming.AssociatedFacade == facadeDesiredForShade)
						?? area.NaturalLightOptimizer.AddNewNaturalLightOptimizerFadeFighterProgrammingInternal(facadeDesiredForShade);
					
					// The assignment moves into the first preset of the matching stage. Any other
					// stage type leaves it where it is.
					switch(nloStageToPresetAssignment.Item1.NaturalLightOptimizerStageType)
					{
						case NaturalLightOptimizerStageType.View:
							nloFadeFighterProgramming.ViewStage.ProgrammingModel.ObservablePresets[0].MovePresetAssignment(presetAssignment);
							break;
						case NaturalLightOptimizerStageType.Privacy:
							nloFadeFighterProgramming.PrivacyStage.ProgrammingModel.ObservablePresets[0].MovePresetAssignment(presetAssignment);
							break;
						case NaturalLightOptimizerStageType.FadeFighter:
							nloFadeFighterProgramming.FadeFighterStage.ProgrammingModel.ObservablePresets[0].MovePresetAssignment(presetAssignment);
							break;
					}
					// All of the zone's switch legs are reassigned, so the shade moves to the
					// facade its programming now belongs to.
					if (shadeFacade != facadeDesiredForShade)
					{
						CES.ForEach(
							programmedShadeGroup.GetAssignedZones()[0].GetAssignedShadeSwitchLegs(),
							swl => facadeDesiredForShade.AssignShadeSwitchLeg(swl));
					}
				}
			}));

		private Facade GetFacadeDesiredForShade(ShadeGroup programmedShadeGroup, bool moveProgrammingToFacadeWithOffset)
		{
			Facade facadeDesired = null;
			var shadeFacade = programmedShadeGroup.GetAssignedZones()[0].GetAssignedShadeSwitchLegs().First().FacadeAssignedTo;
			var project = Project.Instance.GetDomains()[0];

			// The offset case reuses a facade with the same angle and the show's adjustments. If
			// none exists, it adds a facade of the same type with those adjustments.
			if (moveProgrammingToFacadeWithOffset)
			{
				var nloShow = programmedShadeGroup.NaturalLightOptimizerShow;
				facadeDesired = project.ChildFacades.FirstOrDefault(facade => facade.AngleInDegrees == shadeFacade.AngleInDegrees
					&& facade.DirectSunStartAdjustment == nloShow.DirectSunStartAdjustment
					&& facade.DirectSunEndAdjustment == nloShow.DirectSunEndAdjustment);
				
				if (facadeDesired == null)
				{
					facadeDesired = project.AddNewFacadeInternal(shadeFacade.FacadeType);
					facadeDesired.DirectSunStartAdjustment = nloShow.DirectSunStartAdjustment;
					facadeDesired.DirectSunEndAdjustment = nloShow.DirectSunEndAdjustment;
				}
			}
			else
			{
				// First throws when no facade of that angle has on-time start and end adjustments.
				facadeDesired = project.ChildFacades.First(facade => facade.AngleInDegrees == shadeFacade.AngleInDegrees
					&& facade.DirectSunStartAdjustment == NaturalLightOptimizerStartWedgeOffset.OnTime
					&& facade.DirectSunEndAdjustment == NaturalLightOptimizerEndWedgeOffset.OnTime);
			}

			return facadeDesired;
		}

		private void CleanUpUnusedFacades()
		{
			// This deletes every facade with non-default adjustments, including ones that existed
			// before the compile. It runs only after the assignments have been moved off them.
			Project.Instance.GetDomains()[0].ChildFacades.Where(facade => !facade.HasDefaultDirectSunAdjustments).ToList().ForEach(facade => facade.Delete());
		}
	}
}
