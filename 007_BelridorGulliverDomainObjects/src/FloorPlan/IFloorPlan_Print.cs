/*
 * Floor plan printing contract and the print route it uses.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    /// <summary>
    /// This interface provides the all informations needed for printing the FloorPlan
    /// </summary>
    public interface IFloorPlanPrintProvider
    {
        /// <summary>
        /// Prints the floorplan to the selected printer
        /// </summary>
        /// <remarks>NOTE: All exceptions due to invalid printer name will have to be handled by the command framework.</remarks>
        void Print();
    }

    /// <summary>
    /// None is 0 and is the default; the only other route is AdobeReader.
    /// </summary>
    public enum FloorPlanPrintType
    {
        None,
        AdobeReader
    }
}
