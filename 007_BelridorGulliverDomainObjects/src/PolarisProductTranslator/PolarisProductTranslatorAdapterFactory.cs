/*
 * Chooses the property adapter for a domain object and resolves it from the Autofac context. Smart
 * lamps and switch-leg fixture assignments get the lamp adapter and everything else gets the
 * common one, while a null object throws ArgumentNullException. This type test has to match the
 * one in LampPolarisProductTranslatorAdapter, which returns empty results for any other type.
 */
using Autofac;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator
{
    public class PolarisProductTranslatorAdapterFactory : IPolarisProductTranslatorAdapterFactory
    {
        private readonly IComponentContext context;

        public PolarisProductTranslatorAdapterFactory(IComponentContext componentContext)
        {
            this.context = componentContext;
        }

        public IPolarisProductTranslatorAdapter GetAdapter(DomainObjectBase domainObject)
        {
            ArgumentNullException.ThrowIfNull(domainObject);

            if (domainObject is SmartLamp || domainObject is SwitchLegFixtureAssignment)
            {
                return context.Resolve<LampPolarisProductTranslatorAdapter>();
            }
            else
            {
                return context.Resolve<CommonPolarisProductTranslatorAdapter>();
            }
        }
    }
}
