/*
 * Classifies a LoadTypePropertiesType as lighting: Lighting and OblaniaLighting return true, and
 * every other value returns false.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class LoadTypePropertiesTypeExtension
    {
        public static bool IsLighting(this LoadTypePropertiesType propertiesType)
        {
            if (propertiesType == LoadTypePropertiesType.Lighting || propertiesType == LoadTypePropertiesType.OblaniaLighting)
            {
                return true;
            }

            return false;
        }
    }
}
