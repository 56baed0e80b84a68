/*
 * Creates one manager implementation per resolver instance and returns that same object on every
 * call, so all callers of one resolver share its provider setting.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class SingletonControlImageProviderManagerResolver : IControlImageProviderManagerResolver
    {
        private readonly ControlImageProviderManagerImplementation controlImageProviderManagerImplementation = new ControlImageProviderManagerImplementation();

        public IControlImageProviderManager ResolveControlImageProviderManager()
        {
            return controlImageProviderManagerImplementation;
        }
    }
}
