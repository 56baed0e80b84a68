/*
 * Chooses the save strategy in a fixed priority order. Support projects always save locally, even
 * in place-first mode. Otherwise, place-first mode saves through the cloud-connected service.
 * Standalone products with cloud sync enabled use the LD+ legacy sync service. Everything else
 * saves locally.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Main
{
    internal static class ProjectSaveServiceStrategy
    {
        public static IProjectSaveService GetProjectFileSaveService(SaveProjectParameter saveParameter)
        {
            if (ProjectModelView.GetInstance.IsSupportProject)
            {
                return new CloudDisconnectedProjectSaveService(saveParameter);
            }

            if(ApplicationViewModel.Instance.IsInPlaceFirstMode)
            {
                return new CloudConnectedProjectSaveService(saveParameter);
            }

            // A null EnableCloudSync counts as disabled, so such projects fall through to the
            // local-only service.
            if ((ProjectModelView.GetInstance.EnableCloudSync ?? false) && GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
            {
                return new LDPlusCloudConnectedProjectSaveService(saveParameter);
            }

            return new CloudDisconnectedProjectSaveService(saveParameter);
        }
    }
}
