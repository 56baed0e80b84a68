using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Common;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Found with issue 89: the programming tree's room-state lists, asked under the parameters 033's rentable space stores
/// (TurnDownSceneActivationPending, DoNotDisturbState, MakeUpRoomState). The tree itself needs WPF; its handler runs here.
/// </summary>
public class Issue89NamesTests_n47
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
