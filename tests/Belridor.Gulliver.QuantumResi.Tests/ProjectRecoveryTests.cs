using System.Runtime.CompilerServices;
using System.Reflection;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.QuantumResi.Transfer;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>The recovery of a project left open by a crash (the reasons a failed remote transfer lists: RemoteTransferStepFailureTests).</summary>
public class ProjectRecoveryTests
{
    [Fact]
    public void AProjectLeftWithUnsavedChangesIsKeptForRecoveryNotDropped()
    {
        // The state 029's status flags store for a project changed since its save (MarkDirty; read back at the next launch).
        var flags = (ProjectStatusFlags)RuntimeHelpers.GetUninitializedObject(typeof(ProjectStatusFlags));
        flags.MarkDirty();
        var stored = (ProjectRecoveryState)typeof(ProjectStatusFlags).GetField("needsSaveDB", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(flags)!;

        // The shell's decision (QueueForRecoveryOrDiscard) reads the stored state back from SQL Server: followed in the
        // built code, the one state it queues for recovery rather than dropping its database is that state.
        var shell = new ProductInUseTests.SwitchFollower(typeof(RemoteTransferViaBackgroundService).Assembly.Location, "ShellViewModel", "QueueForRecoveryOrDiscard");
        Assert.Equal([(int)stored], shell.ConstantsComparedWithCallTo("GetValueOrDefault"));
        Assert.Equal(ProjectRecoveryState.RecoveryNeeded, stored);
    }
}
