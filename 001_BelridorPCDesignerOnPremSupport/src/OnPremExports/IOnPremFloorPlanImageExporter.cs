/*
 * Writes floor plan images to a folder, returning success.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public interface IOnPremFloorPlanImageExporter
    {
        bool ExportOnPremFloorPlanImage(string folderPath);
    }
}
