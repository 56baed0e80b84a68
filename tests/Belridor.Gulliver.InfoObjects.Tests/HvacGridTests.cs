using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// 047's preset grid (PresetAssignmentGridViewModelBase, WPF) fills its green-offset and schedule-state columns from
/// this table under the HVAC zone's own control type: HVACGoToSystemMode (the row holding GreenOffset; the grid and
/// the HVAC handler match an entry by the row's command) and UpdateHVACData (the schedule states, as the tree asks).
/// </summary>
[Collection("Configured")]
public class HvacGridTests
{
    [Fact]
    public void TheGridsHvacLookUpsReturnTheGreenOffsetsAndTheScheduleStates()
    {
        List<ParameterValueDisplayObject> greenOffsets = ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(
            ControlType.HeatingVentilationAirConditioning, AssignmentCommandType.HVACGoToSystemMode);
        Assert.Equal(Enumerable.Range(0, 12), greenOffsets.Select(value => value.DisplayValue));
        Assert.All(greenOffsets, value => Assert.Equal(AssignmentCommandType.HVACGoToSystemMode, value.DisplayObjectCommand));
        Assert.Contains(AssignmentCommandParameterType.GreenOffset,
            ControlTypeCommandTypeParameterTypeReference.Instance.ControlCommandParameterReferenceMap[ControlType.HeatingVentilationAirConditioning][AssignmentCommandType.HVACGoToSystemMode]);

        Assert.Equal(new[] { HvacScheduleState.Unaffected, HvacScheduleState.Hold, HvacScheduleState.Run },
            ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.HeatingVentilationAirConditioning, AssignmentCommandType.UpdateHVACData)
                .Select(value => (HvacScheduleState)value.DisplayValue));
    }
}
