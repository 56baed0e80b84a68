/*
 * Global access point for the control image provider manager: GetManager asks whichever resolver
 * is currently assigned, which is the singleton resolver by default and can be replaced.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class ControlImageProviderManager
    {
        public static IControlImageProviderManager GetManager()
        {
            return ControlImageProviderManagerResolver.ResolveControlImageProviderManager();
        }

        public static IControlImageProviderManagerResolver ControlImageProviderManagerResolver { get; set; } = new SingletonControlImageProviderManagerResolver();
    }
}
