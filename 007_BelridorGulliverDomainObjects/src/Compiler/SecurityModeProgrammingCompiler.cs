/*
 * Before compile, copies the programming of the security mode sequence step into every preset that
 * holds a GotoSequenceStep assignment, and removes those copies after compile. OnBeforeCompile
 * first trims each such preset down to that one assignment and collapses duplicate security mode
 * sequences. Then, for each matching assignment, it copies the first step's preset assignments
 * into the owning preset, passing that assignment's delay value. The ids of the copies are kept in
 * the singleton's list, which OnAfterCompile uses to fetch, delete and mark them as not needing
 * transfer before clearing it, so OnAfterCompile undoes only what the preceding OnBeforeCompile on
 * the same instance recorded.
 */
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects.Compiler
{
	[BelridorLogging]
	public class SecurityModeProgrammingCompiler : CompilerProcessorBase
	{
		private static readonly SecurityModeProgrammingCompiler instance = new SecurityModeProgrammingCompiler();

		private SecurityModeProgrammingCompiler()
		{
			createdPresetAssugnmentids = new List<uint>();
		}

		private static ILogger<SecurityModeProgrammingCompiler> Log => BelridorLogging<SecurityModeProgrammingCompiler>.Log;
		public static SecurityModeProgrammingCompiler Instance => instance;
		/// <summary>
		/// Ids of assignments created by OnBeforeCompile; filled there and emptied by
		/// OnAfterCompile.
		/// </summary>
		List<uint> createdPresetAssugnmentids;

		/// <summary>
		/// Overrides compile method.
		/// </summary>
		public override void OnBeforeCompile()
		{
            // The copying runs only where IsSecurityModeSequenceUsed holds for the product type.
            if (GulliverConfiguration.Instance.ProductType.IsSecurityModeSequenceUsed())
			{
				// Runs before copying, so leftover assignments in each preset are removed before
				// new copies are added.
				DeleteAssignmentsFromPresetControllingSecurityModeProgramming();
				// Only the first domain of the project is used.
				var domain = (Domain)Project.Fetch().GetDomains()[0];
				var securityModeSequences = domain.GetChildSequences().OfType<SecurityModeSequence>().ToList();
				if (securityModeSequences.Count() > 1)
				{
					// Collapse duplicate security mode sequences before compile; the surviving sequence
					// drives security mode programming.
					int removedCount = DomainObjectAssociationIntegrityIssueResolver.RemoveDuplicateSecurityModeSequences(securityModeSequences);
					Log.LogInformation("SecurityMode compiler | removed {Count} duplicate SecurityModeSequence(s) before compile", removedCount);
				}
				// Read after the duplicate removal so it returns the surviving sequence.
				var securityModeSequence = domain.GetSecurityModeSequence();
				// Only the first step is used; the as-cast yields null for another step type,
				// which the loop checks and logs.
				var securityModeSequenceStep = securityModeSequence.ChildSequenceSteps[0] as SecurityModeSequenceStep;
				// Loads all preset assignments into the cache before the cache is queried.
				CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.PresetAssignment);
				foreach (var domainObject in Cache.GetCache().GetAll(ObjectType.PresetAssignment)
					.Where(presetAssignment => ((PresetAssignment)presetAssignment).AssignableObjectType == AssignObjectType.PresetAssignableObject &&
					((PresetAssignment)presetAssignment).AssignmentCommandType == AssignmentCommandType.GotoSequenceStepCommand))
				{
					var goToSequenceStepPresetAssignment = domainObject as PresetAssignment;

					// Assignments whose parent is not a Preset are skipped without logging.
					if (goToSequenceStepPresetAssignment?.BelridorParent is not Preset preset)
					{
						continue;
					}

					AssignmentCommandParameter? delayParameter = goToSequenceStepPresetAssignment?.GetAssignmentCommandParameter(AssignmentCommandParameterType.DELAY_TIME);
					if (securityModeSequenceStep is null || delayParameter is null)
					{
						Log.LogWarning("SecurityMode compiler | skipped copying a GoToSequenceStep preset assignment because a required value was null (sequenceStep null: {SequenceStepNull}, delayParameter null: {DelayParameterNull}).",
							securityModeSequenceStep is null, delayParameter is null);
						continue;
					}

					try
					{
						// Change notifications of the target preset are held off while the
						// assignments are added; the finally block turns them back on even if the
						// copy throws.
						preset.SuppressListChangedEvent = true;
						// The returned ids are recorded so that OnAfterCompile can delete exactly
						// these assignments.
						createdPresetAssugnmentids.AddRange(securityModeSequenceStep.StepPreset.CopySecurityModePresetAssignmentsTo(preset, delayParameter.ParameterValue));
					}
					finally
					{
						preset.SuppressListChangedEvent = false;
					}
				}
			}
		}

		/// <summary>
		/// Removes preset assignments that are controlling security mode programming on the preset from 
		/// the preset prior to compile. I.e. remove added preset assignments during compile.
		/// </summary>
		public static void DeleteAssignmentsFromPresetControllingSecurityModeProgramming()
		{
			//To avoid duplicate programming, remove preset assignment controlling security mode
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.PresetAssignment);
				foreach (var domainObject in Cache.GetCache().GetAll(ObjectType.PresetAssignment)
					.Where(presetAssignment => ((PresetAssignment)presetAssignment).AssignableObjectType == AssignObjectType.PresetAssignableObject &&
					((PresetAssignment)presetAssignment).AssignmentCommandType == AssignmentCommandType.GotoSequenceStepCommand))
				{
					if (domainObject is not PresetAssignment preseAssignment || preseAssignment.BelridorParent is not Preset preset)
					{
						continue;
					}

					//For a preset there could be only two preset assignment programmed for security of type GotoSequenceStepCommand
					//When the model is opened & compiled the second GotoSequenceStepCommand should be deleted. 
					//Find the index of current GotoSequenceStepCommand preset assignment in the preset assignments defined on the preset, 
					//Delete the preset assignments at all other indices
					int currentPresetAssignmentIndex = 0;
					// Example: for assignments [A, X, B] where X is the current one, A is deleted
					// at index 0, X is then found at index 0 so the index moves to 1, B is deleted
					// at index 1, and the loop stops with [X]. Termination depends on Delete
					// removing the entry from ObservablePresetAssignments.
					while (preset?.ObservablePresetAssignments.Count > 1)
					{
						PresetAssignment tobeDeletedPresetAssignment = preset.ObservablePresetAssignments[currentPresetAssignmentIndex];
						if (!ReferenceEquals(tobeDeletedPresetAssignment, preseAssignment))
						{
							tobeDeletedPresetAssignment.Delete();
						}
						else
						{
							currentPresetAssignmentIndex = 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Deletes each recorded assignment that can still be fetched and passes over ids that no
		/// longer resolve; the list is then cleared so a later compile starts empty.
		/// </summary>
		public override void OnAfterCompile()
		{
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.PresetAssignment);
				createdPresetAssugnmentids.ForEach(id =>
				{
					var presetAssignment = PresetAssignment.Fetch(id);
					if (presetAssignment != null)
					{
						presetAssignment.Delete();
						presetAssignment.NeedsTransfer = false;
					}
				});
				createdPresetAssugnmentids.Clear();
			}
		}
	}
}
