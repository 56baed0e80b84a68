/*
 * Classifies product families: IsLightingFamily returns true for the downlight, lamp solution,
 * linear, D4 downlight and LS0 linear families, and false for every other value.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class ConfigurableProductFamilyExtensionMethods
    {
        static public bool IsLightingFamily(this ConfigurableProductFamily family)
        {
            switch (family)
            {
                case ConfigurableProductFamily.Downlight:
                case ConfigurableProductFamily.LampSolutions:
                case ConfigurableProductFamily.Linears:
                case ConfigurableProductFamily.D4Downlights:
                case ConfigurableProductFamily.LS0Linears:
                    return true;
            }
            return false;
        }
    }
}
