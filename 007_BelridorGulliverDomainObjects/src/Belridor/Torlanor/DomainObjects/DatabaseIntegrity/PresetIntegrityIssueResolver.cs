/*
 * Checks a single preset for three kinds of database integrity problem and collects one issue
 * detail for each problem found. A preset with no parent is deleted. Shared single-action models
 * that reject the control type of any of the preset's assignments have their container preset
 * detached. Duplicate assignments under a keypad button or timeclock event are only reported, with
 * a recommended fix. The checks run in sequence on the same list, so an orphan still goes through
 * the later two checks after its delete call.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity.Interface;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity
{
    [BelridorLogging]
    internal class PresetIntegrityIssueResolver : IDomainObjectintegrityResolver
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        /// <summary>
        /// Shared by all instances and resolved once, when the type is first used. It only builds
        /// the localized messages for duplicate assignments.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance UILanguageReader = GetManager().GetI18NManager();

        public IEnumerable<DatabaseIntegrityIssueDetail> GetIntegrityIssue(IDomainObject domainObject)
        {
            // Returns null for anything other than a Preset, so null means the object is not a
            // preset, while an empty list means a preset with no issues.
            if (domainObject is not Preset preset)
            {
                return null;
            }

            List<DatabaseIntegrityIssueDetail> issueDetails = new List<DatabaseIntegrityIssueDetail>();
            if (preset.BelridorParent == null)
            {
                GetIntegrityForOrphanPreset(preset, issueDetails);
            }

            GetIntegrityForInvalidShadePresetPreset(preset, issueDetails);
            GetIntegrityForDuplicatePresetAssignment(preset, issueDetails);

            return issueDetails;
        }

        private void GetIntegrityForOrphanPreset(Preset preset, List<DatabaseIntegrityIssueDetail> issueDetails)
        {
            Log.LogInformation("Database Integrity | BelridorParentMissing | Preset: {PresetId}, ObjectType: {ObjectType}", preset.Id, preset.ObjectType);

            // Starts as Fixed and is replaced by NotFixed only if Delete throws. Either way,
            // exactly one detail is added.
            DatabaseIntegrityIssueDetail issueDetail = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.BelridorParentMissing, DatabaseIntegrityIssueFixStatus.Fixed);
            try
            {
                preset.Delete();
            }
            catch (System.Exception ex)
            {
                issueDetail = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.BelridorParentMissing, DatabaseIntegrityIssueFixStatus.NotFixed);
                Log.LogError(ex);
            }

            issueDetails.Add(issueDetail);
        }

        private void GetIntegrityForInvalidShadePresetPreset(Preset preset, List<DatabaseIntegrityIssueDetail> issueDetails)
        {
            // A shared single-action model counts as incompatible when any one of this preset's
            // assignments has a control type the model rejects.
            IEnumerable<SingleActionProgrammingModel> incompatiblePresetProgrammingModels = preset.GetSharedPresetProgrammingModelReferences().OfType<SingleActionProgrammingModel>()
                .Where(pm => preset.ObservablePresetAssignments.Any(pa => !pm.IsControlTypeCompatibleWithProgrammingModel(pa.AssignableObject.ControlType)));

            // The query is deferred, so Any, the foreach and the Select below each evaluate it
            // again.
            if (incompatiblePresetProgrammingModels.Any())
            {
                StringBuilder stringBuilder = new StringBuilder();
                foreach (var programmingModel in incompatiblePresetProgrammingModels)
                {
                    // The property pattern skips models with no container or no container preset,
                    // so those add no id to the list.
                    if (programmingModel is { PresetContainer.Preset: not null })
                    {
                        stringBuilder.Append(programmingModel.PresetContainer.Preset.Id).Append(',');
                        programmingModel.PresetContainer.Preset = null;
                        programmingModel.Preset.RemoveAllPresetAssignments();
                    }
                }

                string programmingModelIds = string.Join(',', incompatiblePresetProgrammingModels.Select(a => a.Id));
                // Drops the trailing comma, so presets 7 and 9 build "7,9," and become "7,9". An
                // empty builder yields an empty string.
                string presetIds = stringBuilder.Length > 0 ? stringBuilder.ToString(0, stringBuilder.Length - 1) : string.Empty;

                Log.LogInformation("Database Integrity | Removed incompatible shared presets: {PresetIds} from OSCS programming models: {ProgrammingModelIds}", presetIds, programmingModelIds);
                // One detail is added per preset, however many models were changed.
                issueDetails.Add(new DatabaseIntegrityIssueDetail(preset, DatabaseIntegrityIssueType.ShadeToggleProgrammingContainsInvalidSharedPreset, DatabaseIntegrityIssueFixStatus.Fixed));
            }
        }

        private void GetIntegrityForDuplicatePresetAssignment(Preset preset, List<DatabaseIntegrityIssueDetail> issueDetails)
        {
            DatabaseIntegrityIssueDetail issueDetail = null;
            // Groups the child assignments by assignable object and command type. For example, two
            // assignments of the same object with the same command type other than
            // ProgrammingModel form a group of two and count as duplicates. Groups with the
            // ProgrammingModel command type are never flagged.
            if (preset.GetChildPresetAssignments().GroupBy(ps => new
            {
                ps.AssignableObject,
                ps.AssignmentCommandType
            }).Any(g => g.Count() > 1 && g.Key.AssignmentCommandType != AssignmentCommandType.ProgrammingModel))
            {
                // Nothing is changed here. A detail is created only when the preset's parent is a
                // programming model whose own parent is a keypad button or a timeclock event;
                // otherwise the duplicates go unreported.
                if (preset.BelridorParent is ProgrammingModel programmingModel)
                {
                    issueDetail = programmingModel.BelridorParent switch
                    {
                        KeypadButton kp => new DatabaseIntegrityIssueDetail(preset, DatabaseIntegrityIssueType.DuplicateButtonPresetAssignments, DatabaseIntegrityIssueFixStatus.FixRecommended, UILanguageReader.GetString(I18NStringKey.BUTTON_0_CONTAINS_DUPLICATE_ASSIGNMENTS, kp.Path.FullPathWithoutRootAreaAndProcessorSystemName)),
                        TimeClockEvent tc => new DatabaseIntegrityIssueDetail(preset, DatabaseIntegrityIssueType.DuplicateTimeclockPresetAssignments, DatabaseIntegrityIssueFixStatus.FixRecommended, UILanguageReader.GetString(I18NStringKey.TIMECLOCK_EVENT_0_CONTAINS_DUPLICATE_ASSIGNMENTS, tc.Path.FullPathWithoutRootAreaAndProcessorSystemName)),
                        _ => null
                    };
                }
            }

            if (issueDetail != null)
            {
                issueDetails.Add(issueDetail);
            }
        }
    }
}
