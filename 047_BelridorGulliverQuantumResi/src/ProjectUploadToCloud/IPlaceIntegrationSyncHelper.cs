/*
 * The place integration sync as its callers reach it through PlaceIntegrationSyncHelper.Instance
 * (written from those callers; the first commit lacks it).
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    public interface IPlaceIntegrationSyncHelper
    {
        /// <summary>
        /// With no arguments, areas are left out of the sync, since syncAreas defaults to false.
        /// </summary>
        Task SyncPlaceIntegrationDetails(bool syncAreas = false);

        /// <summary>
        /// A caller that gives only a file path also leaves areas out.
        /// </summary>
        Task SyncPlaceIntegrationDetails(string filePath, bool syncAreas = false);

        /// <summary>
        /// This overload has no defaults. A call with a path and a single bool binds to the
        /// overload above, so syncSystemName is only set by giving all three.
        /// </summary>
        Task SyncPlaceIntegrationDetails(string filePath, bool syncAreas, bool syncSystemName);

        Task<bool> EnableDashboardForPlace();

        Task<bool> IsPlaceEnabledForDashboard();

        Task<Dictionary<uint, string>> SyncAreaTreeAndAreas(PlaceIntegrationDetails placeIntegrationDetails);

        void CancelSyncingOfPlaceIntegration();

        void ResetLocalAndCloudData(bool clearActivationData);

        Task OverwriteExistingPlace();

        /// <summary>
        /// The first item of the tuple is nullable, so check it before reading the place.
        /// </summary>
        Task<Tuple<PlaceDto?, bool>> IsPlaceAndProjectDifferent();
    }
}
