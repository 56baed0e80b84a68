/*
 * Written here from its callers, PresetAssignment.Save.cs's GetHvacHeatSetPoint/GetHvacCoolSetPoint
 * (the HvacSetpointStateEnum parameter); inferred: a set point is disabled (0) or enabled (1).
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum SetpointState
    {
        SetPointDisable = 0,
        SetPointEnable = 1
    }
}
