using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Common;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// The programming tree's room-state lists, asked under the parameters 033's rentable space stores
/// (TurnDownSceneActivationPending, DoNotDisturbState, MakeUpRoomState). The tree itself needs WPF; its handler runs here.
/// </summary>
public class RoomStateHandlerTests
{
    [Fact]
    public void TheRoomStateHandlerOffersActiveInactiveAndVaryUnderEachParameterTheTreeAsksFor()
    {
        var handler = new RentableSpaceRoomPropertiesAssignableObjectHandler();
        foreach (var state in new[] { AssignmentCommandParameterType.TurnDownSceneActivationPending, AssignmentCommandParameterType.DoNotDisturbState, AssignmentCommandParameterType.MakeUpRoomState })
        {
            var choices = handler.GetRoomPropertyParameterLevelValues(state);
            Assert.Equal([1, 0, (int)Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums.RoomPropertyState.Vary], choices.Select(choice => choice.DisplayValue));
            Assert.All(choices, choice => Assert.Equal(state, choice.ParameterType));
        }
        // Refused: a parameter that is no room state gets no list.
        Assert.Null(handler.GetRoomPropertyParameterLevelValues(AssignmentCommandParameterType.Fade));
    }
}
