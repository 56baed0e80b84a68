using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A preset assignment and a scene template save their command, a sequence step its LED state, as a byte
/// (each WriteProperties casts it); the loader hands each row to the class's CreateNew...IfNotInCache..., whose
/// InitializeFromDatabase reads it back with GetByte. The preset assignment's own load reaches WindowsBase, which
/// does not run here, so its command goes through the scene template's column, read the same way.
/// </summary>
[Collection("Configured")]
public class CommandByteColumnTests
{
    // Set by jobs: 007 Zone.DerivedState.cs (security mode), PresetAssignment (security level, shade toggle), InfraredSensorConnection,
    // TimeClock, Preset, the shade toggle sequence, Sequence's step list, 016 ProjectSyncManager, 033 PresetModelView,
    // 047 ZoneAssignObjectTypeHandler, the occupancy grid, scenes.
    private static readonly AssignmentCommandType[] SetByJobs =
    [
        AssignmentCommandType.Off, AssignmentCommandType.SceneOff, AssignmentCommandType.SetSecurityLevel,
        AssignmentCommandType.StopShadeForShadeTogglePreset, AssignmentCommandType.Raise, AssignmentCommandType.SetTo,
        AssignmentCommandType.On, AssignmentCommandType.SetVariableState, AssignmentCommandType.TriggerPresetWithFade,
        AssignmentCommandType.ZeroCrossingDelay, AssignmentCommandType.CCOFadeGo, AssignmentCommandType.OccupyWithEvaluate,
        AssignmentCommandType.UnoccupyWithoutEvaluate, AssignmentCommandType.FadeFromUnaffected, AssignmentCommandType.Event,
        AssignmentCommandType.SceneAsLevel, AssignmentCommandType.LoadShed, AssignmentCommandType.Restore,
        AssignmentCommandType.RunSequenceToAssignments, AssignmentCommandType.LightingLevel, AssignmentCommandType.RecallSequenceStep,
    ];

    private static MockBelridorDataReader Row(params (string Name, object? Value)[] fields)
    {
        var reader = new MockBelridorDataReader([new MockDBTableRow(fields.Select(f => (IMockDBTableField)new MockDBTableField(f.Name, f.Value)))]);
        reader.Read();
        return reader;
    }

    [Fact]
    public void A_saved_command_and_LED_state_reload_as_themselves()
    {
        uint id = 89_000;
        foreach (AssignmentCommandType command in SetByJobs)
        {
            id++;
            var reader = Row(("SceneID", id), ("WhereUsedId", 0u), ("TemplateID", null), ("TemplateUsedID", null), ("TemplateReferenceID", null),
                ("TemplateInstanceNumber", null), ("Name", "Scene"), ("DatabaseRevision", (ushort)1), ("SortOrder", 0), ("Number", 1u),
                ("IsDaylightingScene", false), ("Icon", null), ("IsHyperionScene", (byte)0), ("ParentSceneControllerID", 1u),
                ("NeedsTransfer", false), ("AssignmentCommandParameter", null), ("Xid", "x" + id), ("AssignmentCommandType", (byte)command));

            Assert.Equal(command, SceneTemplate.CreateNewSceneTemplateIfNotInCacheElseReturnCachedVersion(reader).AssignmentCommandType);
        }

        foreach (LedState state in new[] { LedState.StepActive, LedState.StaticDim, LedState.Pulsing })
        {
            id++;
            var reader = Row((DatabaseColumns.SequenceStepID, id), (DatabaseColumns.WhereUsedId, 0u), (DatabaseColumns.Name, "Step"),
                (DatabaseColumns.DatabaseRevision, (ushort)1), (DatabaseColumns.SortOrder, 0), (DatabaseColumns.NextStepTime, 0u),
                (DatabaseColumns.LedState, (byte)state), (DatabaseColumns.NextStepActionType, (byte)0), (DatabaseColumns.TemplateID, null),
                (DatabaseColumns.TemplateUsedID, null), (DatabaseColumns.TemplateReferenceID, null), (DatabaseColumns.TemplateInstanceNumber, null),
                (DatabaseColumns.ParentSequenceID, 1u), (DatabaseColumns.ParentSequenceType, (byte)ObjectType.Sequence), (DatabaseColumns.StepPresetID, null));

            Assert.Equal(state, SequenceStep.CreateNewIfNotInCacheElseReturnCachedVersion(reader).LedState);
        }
    }

    [Fact]
    public void Every_command_fits_its_byte_column_and_keeps_a_number_of_its_own()
    {
        var values = Enum.GetValues<AssignmentCommandType>();
        Assert.Equal(values.Length, values.Select(value => (int)value).Distinct().Count());
        Assert.All(SetByJobs, command => Assert.InRange((int)command, 0, 254));
        Assert.All(Enum.GetValues<LedState>(), state => Assert.InRange((int)state, 0, 255));
    }
}
