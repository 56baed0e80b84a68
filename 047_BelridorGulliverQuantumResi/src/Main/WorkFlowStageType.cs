/*
 * The screen WorkFlowController sends the user to next (written from its callers; the first
 * commit lacks it): the workflow choice, the product choice, the project options (new, open) or
 * the place-first screen.
 */
namespace Belridor.Gulliver.QuantumResi.Main
{
    public enum WorkFlowStageType
    {
        WorkFlowGroupSelection = 0,
        ProductSelection = 1,
        ProjectOptions = 2,
        PlaceFirst = 3,
    }
}
