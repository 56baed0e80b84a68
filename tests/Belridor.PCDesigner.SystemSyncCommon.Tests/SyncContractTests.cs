/*
 * Checks two contracts of the shared sync types. A Remedy runs at most once and reports a message
 * that depends on its outcome. CloudModification values are equal when their three fields match,
 * with the == and != operators handling null on either side.
 */
using Belridor.PCDesigner.SystemSyncCommon;
using Xunit;

namespace Belridor.PCDesigner.SystemSyncCommon.Tests;

public class SyncContractTests
{
    /// <summary>A fix that renames an area, failing when the new name is empty.</summary>
    private sealed class RenameAreaRemedy(string newName) : Remedy
    {
        /// <summary>
        /// Starts at "Area 1" so the failing case can show the name is unchanged after TryRemedy
        /// throws.
        /// </summary>
        public string AreaName { get; private set; } = "Area 1";
        public Exception Failure { get; private set; }
        public int Successes { get; private set; }
        protected override string ActionTakenMessageOnSuccess => $"Renamed the area to {AreaName}.";
        protected override string UserActionMessageOnFailure => "Rename the area by hand.";
        /// <summary>
        /// With an empty name the throw expression runs before any assignment, so AreaName keeps
        /// its old value.
        /// </summary>
        protected override void TryRemedy() => AreaName = newName.Length > 0 ? newName : throw new ArgumentException("empty name");
        protected override void OnRemedyFailure(Exception ex) => Failure = ex;
        protected override void OnRemedySuccess() => Successes++;
    }

    [Fact]
    public void RemedyRunsOnceAndReportsItsOutcome()
    {
        var remedy = new RenameAreaRemedy("Kitchen");
        // Before Run the message already reads the failure text; it switches only after a success.
        Assert.Equal("Rename the area by hand.", remedy.UserFacingActionTakenMessage);

        remedy.Run();

        Assert.Equal("Renamed the area to Kitchen.", remedy.UserFacingActionTakenMessage);
        Assert.Equal(1, remedy.Successes);
        // A second Run throws InvalidOperationException without calling OnRemedySuccess again,
        // which the unchanged count of 1 shows.
        Assert.Throws<InvalidOperationException>(remedy.Run);
        Assert.Equal(1, remedy.Successes);

        var failing = new RenameAreaRemedy("");
        // Run does not let the ArgumentException out; it reaches OnRemedyFailure instead.
        failing.Run();

        Assert.IsType<ArgumentException>(failing.Failure);
        Assert.Equal("Area 1", failing.AreaName);
        Assert.Equal("Rename the area by hand.", failing.UserFacingActionTakenMessage);
        // A failed remedy is spent as well: running it again throws.
        Assert.Throws<InvalidOperationException>(failing.Run);
    }

    [Fact]
    public void CloudModificationsWithTheSameFieldsCollapse()
    {
        var created = new CloudModification("area-7", CloudEntityType.Area, EntityModificationType.Create);
        // Seven entries give 5. The duplicate of created and the second null-ID entry collapse.
        // "AREA-7" stays apart, so IDs compare case-sensitively, and a different entity type or
        // modification type also keeps an entry apart.
        var changes = new HashSet<CloudModification>
        {
            created,
            new("area-7", CloudEntityType.Area, EntityModificationType.Create),
            new("AREA-7", CloudEntityType.Area, EntityModificationType.Create),
            new("area-7", CloudEntityType.Device, EntityModificationType.Create),
            new("area-7", CloudEntityType.Area, EntityModificationType.Delete),
            new(null, CloudEntityType.Area, EntityModificationType.Create),
            new(null, CloudEntityType.Area, EntityModificationType.Create),
        };

        Assert.Equal(5, changes.Count);
        Assert.True(created == new CloudModification("area-7", CloudEntityType.Area, EntityModificationType.Create));
        Assert.False(created == null);
        Assert.True((CloudModification)null == null);
        Assert.True(null != created);
    }
}
