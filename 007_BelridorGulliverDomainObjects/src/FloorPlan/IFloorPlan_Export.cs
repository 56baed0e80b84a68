/*
 * Floor plan export contract and the formats it supports. One Export overload picks the location
 * itself and returns a string, while the other writes to a path the caller supplies.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    /// <summary>
    /// This interface provides the all informations needed for exporting the FloorPlan
    /// </summary>
    public interface IFloorPlanExportProvider
    {
        /// <summary>
        /// Exports the floorplan to a saving location.
        /// </summary>
        /// <remarks>NOTE: All exceptions due to invalid export path will have to be handled by the command framework.</remarks>
        string Export();

        /// <summary>
        /// Exports the floorplan to the outputpath given. 
        /// </summary>
        /// <param name="outputPath">The output path with file name</param>
        void Export(string outputPath);
    }

    /// <summary>
    /// None is 0, so an unset export type means no format is chosen.
    /// </summary>
    public enum FloorPlanExportType
    {
        None,
        PDF,
        DXF
    }
}
