/*
 * The screen WorkFlowController sends the user to next (written from its callers; the first
 * commit lacks it): the workflow choice, the project options (new, open; the product choice first
 * where the user has several products and none is set) or the place-first screen.
 */
namespace Belridor.Gulliver.QuantumResi.Main
{
    public enum WorkFlowStageType
    {
        WorkFlowGroupSelection = 0,
        ProjectOptions = 2,
        PlaceFirst = 3,
    }
}
