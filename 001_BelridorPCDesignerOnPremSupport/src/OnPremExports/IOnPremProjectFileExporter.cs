/*
 * Exports the project database to a folder, returning whether it succeeded.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public interface IOnPremProjectFileExporter
    {
        bool ExportProjectDB(string folderPath);
    }
}
