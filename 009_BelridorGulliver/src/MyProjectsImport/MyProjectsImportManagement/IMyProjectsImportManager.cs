/*
 * Public entry point that lists remote projects or gets one by its UID.
 */

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement
{
    public interface IMyProjectsImportManager
    {
        List<MyProject> GetMyProjectsList();

        MyProject GetMyProject(string projectUid);
    }
}
