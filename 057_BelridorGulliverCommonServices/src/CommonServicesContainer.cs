/*
 * Holds one static Autofac container for the library. Init builds it with the upload, download,
 * REST client and compression services, and the getters resolve from whichever container was built
 * last. RegisterInstances builds a new container holding only the given instances and replaces the
 * old one, so Init's registrations are then gone. Calling a getter before either method has run
 * dereferences a null container. TearDown disposes the shared REST client.
 */
namespace Belridor.Gulliver.CommonServices
{
    using System;
    using System.Collections.Generic;
    using Autofac;
    using Belridor.Gulliver.Infrastructure.Configuration;

    public class CommonServicesContainer
    {
        static IContainer container;

        public static IFileUploadService GetFileUploadService()
        {
            return container.Resolve<IFileUploadService>();
        }

        public static IFileDownloadService GetFileDownloadService()
        {
            return container.Resolve<IFileDownloadService>();
        }

        public static IRestClientProvider GetRestClientProvider()
        {
            return container.Resolve<IRestClientProvider>();
        }

        public static void Init()
        {
            ContainerBuilder builder = new ContainerBuilder();

            var finder = new AllConstructorFinder();

            builder.RegisterType<FileUploadService>()
                .FindConstructorsWith(finder)
                .As<IFileUploadService>();

            builder.RegisterType<FileDownloadService>()
                .FindConstructorsWith(finder)
                .As<IFileDownloadService>();

            // SingleInstance makes every resolve return the same provider, and so the same
            // HttpClient. The other services get a new instance on each resolve.
            builder.RegisterType<HttpClientProvider>()
                .FindConstructorsWith(finder)
                .As<IRestClientProvider>()
                .SingleInstance();

            builder.RegisterType<CompressionHelper>()
                .FindConstructorsWith(finder)
                .As<ICompressionHelper>();

            container = builder.Build();
        }

        /// <summary>
        /// Each key is the service type an instance is exposed as. A null dictionary yields an
        /// empty container that still replaces the current one.
        /// </summary>
        public static void RegisterInstances(Dictionary<Type, object> instanceItems)
        {
            var builder = new ContainerBuilder();
            if (instanceItems != null)
            {
                foreach (var item in instanceItems)
                {
                    builder.RegisterInstance(item.Value)
                           .As(item.Key);
                }
            }

            container = builder.Build();
        }

        /// <summary>
        /// Because the provider is a single instance, this disposes the HttpClient that every
        /// resolved consumer shares.
        /// </summary>
        public static void TearDown()
        {
            using (GetRestClientProvider())
            {
            }
        }
    }
}
