/*
 * Maps a domain Area onto the AreaDTO used for cloud upload, taking cluster, parent and plan view
 * from the caller and working out the hidden flag itself.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    internal static class AreaExtensionMethod
    {
        internal static AreaDTO GetAreaDTO(this Area area, Guid? systemClusterId, string parentArea, Guid? planViewId)
        {
            var areaDTO = new AreaDTO
            {
                XId = area.Xid,
                Parent = parentArea,
                DomainObjectId = area.Id,
                LogicalSystemId = systemClusterId,
                Name = area.Name,
                AreaPlanView = planViewId is null ? null : new PlanViewReferenceDTO() { Id = planViewId },
                Hidden = area.ShouldHideTheAreaInDashboard(),
                AreaOccupancyControlType = area.AreaOccupancyControlType.ToString()
            };

            return areaDTO;
        }

        /// <summary>
        /// Reads the global configuration on each call; all three conditions must hold, so a floor
        /// whose GetAreas returns zero or two areas stays visible.
        /// </summary>
        internal static bool ShouldHideTheAreaInDashboard(this Area area) => GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() && area.IsFloor() && area.GetAreas().Count == 1;
    }
}
