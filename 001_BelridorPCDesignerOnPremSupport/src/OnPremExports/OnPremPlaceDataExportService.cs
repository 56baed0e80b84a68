/*
 * Builds the place-data block of the export from the project's integration details and city
 * location: city, state and country, a Point geometry, the product type as the only intended
 * system type, and an empty tag list.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public class OnPremPlaceDataExportService
    {
        /// <summary>
        /// The geometry type is fixed, and the coordinates below are always one position.
        /// </summary>
        private const string geometryType = "Point";

        public PlaceDataOnPremDto GetExportData()
        {
            var project = Project.Fetch();
            // Coordinates are ordered latitude then longitude, and the address lines and zip code
            // stay null because they are never set.
            var placeExportDto = new PlaceDataOnPremDto
            {
                Location = new LocationOnPremDto
                {
                    Address = new AddressOnPremDto
                    {
                        City = project.PlaceIntegrationDetails.CityName,
                        State = project.PlaceIntegrationDetails.StateName,
                        Country = project.PlaceIntegrationDetails.CountryName
                    },
                    Geometry = new GeometryOnPremDto
                    {
                        Type = geometryType,
                        Coordinates = new[]
                                        {
                                            project.LocationCityInfo.Latitude,
                                            project.LocationCityInfo.Longitude
                                        }
                    }
                },
                ApplicationData = new ApplicationDataOnPremDto
                {
                    IntendedSystemType = new List<string> { GulliverConfiguration.Instance.ProductType.GetNameDefinedOnFeatureFlagServer() }
                },
                Tags = new string[] { }
            };

            return placeExportDto;
        }
    }
}
