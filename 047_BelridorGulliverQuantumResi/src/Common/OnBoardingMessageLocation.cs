/*
 * FloorPlanImported is fixed at 7, which leaves values 3 to 6 unnamed.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum OnBoardingMessageLocation
    {
        None,
        ImportFloorPlan,
        ScaleFloorPlan,
        FloorPlanImported=7
    }
}
