using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Issue 95: a relationship's child evaluations, read through the list the relationship owns; the ballast send-to-level
/// command's repeat count.
/// </summary>
[Collection("Configured")]
public class Issue95MendsTests_h007
{
    [Fact]
    public void ARelationshipsChildEvaluationsAreReadWithoutAThrow()
    {
        // A reopened project's condition tree: a relationship under a conditional action, a nested one under it.
        using var reader = new MockBelridorDataReader([Row(9501, ObjectType.ConditionalAction, 9500), Row(9502, ObjectType.Relationship, 9501)]);
        EvaluationBase.LoadAllObjectsFromDB(reader);
        var root = (Relationship)EvaluationBase.Fetch(9501);
        var nested = (Relationship)EvaluationBase.Fetch(9502);

        // The list re-fetches its owner under the type the relationship carries, then the nested one is added and counted.
        root.AddNewConditionInternal(nested);

        Assert.Same(nested, Assert.Single(root.GetConditions()));
    }

    [Fact]
    public void TheSendToLevelCommandGoesOutOnce()
    {
        var processor = (Processor)Activator.CreateInstance(typeof(Processor), nonPublic: true)!;
        // BallastAddressingCommunicator.SendBallastsToLevel(100, 127): component 127 in bit 9 and up, level 100 below,
        // handed to SetBallastProperty(code, commandFrequency) with the Arc set type.
        byte[] frame = DataTransferCommand.CreateSetBallastPropertyCommand(processor, 1, 2, 0x0A0B0C0D, (ushort)(127 << 9 | 100), (byte)DALISetType.Arc).DataBuffer;

        // repeat count 1, as the command map gives a command sent once, then the fixed byte and the packed command
        Assert.Equal(new byte[] { 1, 0x02, 0xFE, 0x64 }, frame[7..11]);
    }

    private static MockDBTableRow Row(uint id, ObjectType parentType, uint parentId) => new(new[]
    {
        new MockDBTableField("EvaluationID", id), new MockDBTableField("ObjectType", (byte)ObjectType.Relationship),
        new MockDBTableField("ParentType", (byte)parentType), new MockDBTableField("ParentID", parentId),
        new MockDBTableField("WhereUsedId", 2147483647u), new MockDBTableField("DatabaseRevision", 1),
        new MockDBTableField("SortOrder", 0), new MockDBTableField("EvaluationOperator", (byte)EvaluationOperator.And),
    });
}
