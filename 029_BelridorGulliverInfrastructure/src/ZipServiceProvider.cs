/*
 * Single shared factory that picks the zip implementation from configuration.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using System;

namespace Belridor.Gulliver.Infrastructure
{
    public class ZipServiceProvider : Singleton<ZipServiceProvider>
    {
        private ZipServiceProvider() { }

        public IZipService GetZipProvider()
        {
            // Each call returns a new ZipUnzipService for the DotNetZip setting; any other setting
            // throws NotImplementedException.
            switch (GulliverConfiguration.Instance.ZipProviderType)
            {
                case ZipProviderType.DotNetZip:
                    return new ZipUnzipService();
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
