using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// Programming: the commands the assignment tree sets are ones the table offers their group, that come back
/// from the preset assignment's byte column as themselves, and that the processor table maps.
/// </summary>
[Collection("Configured")]
public class AssignmentCommandGroupTests
{
    private static ControlTypeCommandTypeParameterTypeReference Table => ControlTypeCommandTypeParameterTypeReference.Instance;

    [Fact]
    public void AnOccupancyGroupsAssignmentsKeepTheirGroupAndCommandThroughTheByteColumn()
    {
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        ProductType before = configuration.ProductType;
        try
        {
            configuration.SetProductType(ProductType.QuantumResi);
            (AssignmentCommandGroup Group, AssignmentCommandType Command)[] assignments =
            [
                (AssignmentCommandGroup.OccupiedLevel, AssignmentCommandType.SetOccupiedLevelAndEvaluate),
                (AssignmentCommandGroup.OccupancyState, AssignmentCommandType.SetAfterHoursState),
                (AssignmentCommandGroup.UnoccupiedLevel, AssignmentCommandType.SetUnoccupiedLevelAndEvaluate),
            ];
            foreach (var (group, command) in assignments)
            {
                Assert.Contains(command, Table.GetAssignmentCommandTypeList(ControlType.OccupancyGroup, group));
                AssignmentCommandType reloaded = (AssignmentCommandType)(byte)command;
                Assert.Equal(command, reloaded);
                Assert.Equal(group, Table.GetAssignmentCommandGroup(ControlType.OccupancyGroup, reloaded));
                Assert.Equal(command, AssignmentCommandParameterInfo.GetAssignmentCommandInfo(reloaded).AssignmentCommandTypeToReturn);
            }

            // Refused: what the byte column made of a command above it (824 as 56) has no occupancy group.
            Assert.Equal(AssignmentCommandGroup.Unknown, Table.GetAssignmentCommandGroup(ControlType.OccupancyGroup, (AssignmentCommandType)unchecked((byte)824)));

            // A lockable keypad's lock state is a level with lock options here, and a zone's locking option the same.
            Assert.Equal([AssignmentCommandType.GotoLevelWithOptions], Table.GetAssignmentCommandTypeList(ControlType.KeyPad, AssignmentCommandGroup.KeyPadLockState));
            Assert.Contains(AssignmentCommandType.GotoLevelWithOptions, Table.GetAssignmentCommandTypeList(ControlType.Dimmed, AssignmentCommandGroup.DimmedLevel));
            Assert.Contains(AssignmentCommandParameterType.BlindsTilt, AssignmentCommandParameterInfo.GetAssignmentCommandInfo(AssignmentCommandType.GoToShadeLevelWithTilt).ParameterList);
        }
        finally
        {
            configuration.SetProductType(before);
        }
    }
}
