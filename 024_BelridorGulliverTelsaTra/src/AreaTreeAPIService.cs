/*
 * Creates and reads the area tree of a place through PlaceApiBaseUrl, with the token refresher
 * wrapping each call. Both methods use the same "/place/{0}/areatree" path, with a POST to create
 * and a GET to read.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using static Belridor.Gulliver.CommonServices.ApiConstants;

namespace Belridor.Gulliver.TelsaTra
{
    public class AreaTreeAPIService : APIServiceBase, IAreaTreeAPIService
    {
        internal const string RelativePathForCreatingAreaTree = "/place/{0}/areatree";

        internal AreaTreeAPIService(IRestClientProvider restClient, ITokenRefresher tokenRefresher) : base(restClient, tokenRefresher)
        {
        }

        public async Task<AreaTreeDTO> CreateNewAreaTree(Guid placeId, CancellationToken cancellationToken)
        {
            // The body carries only the place id, which is also put into the path.
            AreaTreeDTO areaTreeToCreate = new() { PlaceId = placeId };

            var areaTreeResponse = await this.tokenRefresher.RefreshTokenHelperAsync<AreaTreeDTO>(
                    () => this.restClient.PostAsync<AreaTreeDTO, AreaTreeDTO>(
                        PlaceApiBaseUrl + UtilityFuntions.Format(RelativePathForCreatingAreaTree, placeId),
                        areaTreeToCreate,
                        this.GetRequestHeaders(),
                        cancellationToken));

            return areaTreeResponse;
        }

        public async Task<AreaTreeDTO> GetAreaTree(Guid placeId, CancellationToken cancellationToken)
        {
            var areaTreeResponse = await this.tokenRefresher.RefreshTokenHelperAsync<List<AreaTreeDTO>>(
                    () => this.restClient.GetAsync<List<AreaTreeDTO>>(
                        PlaceApiBaseUrl + UtilityFuntions.Format(RelativePathForCreatingAreaTree, placeId),
                        this.GetRequestHeaders(),
                        cancellationToken));

            // The GET returns a list, and only its first tree is passed on. An empty list gives
            // null, even though the declared type is non-nullable.
            return areaTreeResponse.FirstOrDefault();
        }
    }
}
