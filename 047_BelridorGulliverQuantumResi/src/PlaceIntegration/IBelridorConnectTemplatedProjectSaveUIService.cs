/*
 * Saving a templated project to the cloud and the live-edit save around it, as its callers reach
 * it through BelridorConnectTemplatedProjectSaveUIService.Instance (written from those callers; the
 * first commit lacks it).
 */
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.PlaceIntegration
{
    public interface IBelridorConnectTemplatedProjectSaveUIService
    {
        Task<bool> SaveTemplateProjectOnCloud(bool uploadLiveEditChangesToTemplate = false);

        bool BeforeLiveEditSave();

        void AfterLiveEditSave();

        Task SyncTemplatedProjectLocalNameWithCloudName();
    }
}
