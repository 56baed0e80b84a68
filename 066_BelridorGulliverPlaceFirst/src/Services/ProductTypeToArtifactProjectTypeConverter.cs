/*
 * Written for this build: DataPreparationServiceForPlaces names it and it is declared nowhere. The system type a
 * place or artifact carries in the cloud: "myRoomXC" for a template product (the type that PlaceFirstUtilities
 * and the bulk transfer read back from a place), else the product's name on the feature-flag server (as 001's
 * on-premises exports write it).
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.PlaceFirst.Services
{
    public static class ProductTypeToArtifactProjectTypeConverter
    {
        public const string TemplatedSystemType = "myRoomXC";

        public static string GetCurrentSystemType(ProductType productType, bool isTemplateProduct)
        {
            return isTemplateProduct ? TemplatedSystemType : productType.GetNameDefinedOnFeatureFlagServer();
        }
    }
}
