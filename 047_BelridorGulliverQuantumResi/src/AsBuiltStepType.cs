/*
 * Four steps numbered 1 to 4; no member has value 0.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public enum AsBuiltStepType
    {
        LoadQFile = 1,
        LoadLDFile = 2,
        MapFloors = 3,
        MergeFile = 4
    }
}
