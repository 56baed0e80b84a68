/*
 * Saving the open project, as ProjectSaveServiceStrategy hands out the service that fits the
 * project (local, cloud-connected or the LD+ sync; written from its callers, the first commit lacks
 * it). Both return whether the project was saved.
 */
namespace Belridor.Gulliver.QuantumResi.Main
{
    public interface IProjectSaveService
    {
        bool SaveNewProject();

        bool SaveExistingProject();
    }
}
