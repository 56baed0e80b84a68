/*
 * Builds the Autofac container for product-translator services. It registers the adapter manager
 * and factory, the request, response and updater factories, the concrete adapters, the
 * designer-configure request pipeline and the cloud environment provider. Interface registrations
 * let callers ask for abstractions, while adapters and pipeline types are registered as themselves
 * so factories can resolve them by concrete type. Apart from the debouncer monitor, every
 * registration uses Autofac's default lifetime, so each resolve builds a new instance.
 */
using Autofac;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Factory;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Filters;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Requests;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.Infrastructure.Debouncer;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator
{
	public class PolarisProductTranslatorAdapterContainer : BaseSingletonContainer<PolarisProductTranslatorAdapterContainer>
	{
		protected override void RegisterServices(ContainerBuilder builder)
		{
			builder.RegisterType<PolarisProductTranslatorAdapterManager>().As<IPolarisProductTranslatorAdapterManager>();
			builder.RegisterType<PolarisProductTranslatorAdapterFactory>().As<IPolarisProductTranslatorAdapterFactory>();

			builder.RegisterType<RequestCreatorFactory>().As<IRequestCreatorFactory>();
			builder.RegisterType<ResponseProcessorFactory>().As<IResponseProcessorFactory>();
			builder.RegisterType<DomainObjectUpdaterFactory>().As<IDomainObjectUpdaterFactory>();

			// Registered as itself so PolarisProductTranslatorAdapterFactory can resolve it by
			// concrete type.
			builder.RegisterType<CommonPolarisProductTranslatorAdapter>();
			RegisterAdapterWithFilter<LampPolarisProductTranslatorAdapter, LampPolarisProductPropertyFilter>(builder);

			builder.RegisterType<DesignerConfigureRequestCreator>();
			builder.RegisterType<DesignerConfigureRequestExecutor>();			

			// Single instance, so every caller of GetDebouncerServiceMonitor with this request and
			// response pair shares one monitor.
			builder.RegisterType<Infrastructure.Debouncer.DebouncerServiceMonitor<DesignerConfigureRequest, DesignerConfigureResponse>>()
				.As<IDebouncerServiceMonitor<DesignerConfigureRequest, DesignerConfigureResponse>>().SingleInstance();
			
			builder.RegisterType<DesignerConfigureResponseProcessor>();
			builder.RegisterType<ProductConfigurationInformationDomainObjectUpdater>();
			builder.RegisterType<CloudEnvironmentProvider>();
			
		}       

		/// <summary>
		/// Only the DesignerConfigureRequest and DesignerConfigureResponse pair is registered here;
		/// other type arguments make Autofac throw on resolve.
		/// </summary>
		public IDebouncerServiceMonitor<TRequest, TResponse> GetDebouncerServiceMonitor<TRequest, TResponse>()
			where TRequest : IRequest
			where TResponse : IResponse
		{
			return container.Resolve<IDebouncerServiceMonitor<TRequest, TResponse>>();
		}

		public IPolarisProductTranslatorAdapterManager GetAdapterManager()
		{
			return container.Resolve<IPolarisProductTranslatorAdapterManager>();
		}

		public IPolarisProductTranslatorAdapterFactory GetAdapterFactory()
		{
			return container.Resolve<IPolarisProductTranslatorAdapterFactory>();
		}
		/// <summary>
		/// Registers the filter under its own type name and wires the adapter's
		/// IPolarisProductTranslatorPropertyFilter constructor parameter to that name. Each adapter
		/// therefore gets its matching filter even when several filters implement the same
		/// interface. Example: the lamp adapter receives LampPolarisProductPropertyFilter, resolved
		/// by the name "LampPolarisProductPropertyFilter".
		/// </summary>
		private void RegisterAdapterWithFilter<TAdapter, TFilter>(ContainerBuilder builder)
            where TAdapter : IPolarisProductTranslatorAdapter
            where TFilter : IPolarisProductTranslatorPropertyFilter
        {
            builder.RegisterType<TFilter>()
                   .Named<IPolarisProductTranslatorPropertyFilter>(typeof(TFilter).Name);

            builder.RegisterType<TAdapter>()
                   .WithParameter(
                       (pi, ctx) => pi.ParameterType == typeof(IPolarisProductTranslatorPropertyFilter),
                       (pi, ctx) => ctx.ResolveNamed<IPolarisProductTranslatorPropertyFilter>(typeof(TFilter).Name)
                   );
        }   

	}
}
