/*
 * Lazily created singleton that posts the firmware URL request to the configured update server
 * through an IRestClientProvider and returns the parsed reply as a task.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.FirmwareUpgrade
{
    public class FirmwareFileServiceManager : IFirmwareFileServiceManager
    {
        #region Fields

        static object syncObject = new object();
        static IFirmwareFileServiceManager instance;
        readonly IRestClientProvider restClient;

        #endregion Fields

        #region Constructors

        private FirmwareFileServiceManager()
        {
            // The server URL is read once, at construction, so later configuration changes do not
            // reach an existing instance.
            restClient = new HttpClientProvider(new Uri(GulliverConfiguration.Instance.FirmwareUpgradeServerUrl));
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static IFirmwareFileServiceManager Instance
        {
            get
            {
                // Double-checked locking creates the default instance once. The internal setter
                // lets code in this assembly put another IFirmwareFileServiceManager in its place,
                // and it assigns without taking the lock.
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        if (instance == null)
                        {
                            instance = new FirmwareFileServiceManager();
                        }
                    }
                }
                return instance;
            }

            internal set
            {
                instance = value;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the firmware file download URL.
        /// </summary>
        /// <param name="nameValueCollection">Name value collection.</param>
        public Task<FirmwareFileServiceResponseDto> GetFirmwareFileUrl(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
        {
            // Posts the pairs to the base server address itself, since the relative path is empty,
            // and passes no cancellation.
            return restClient.PostAsync<FirmwareFileServiceResponseDto>(string.Empty, nameValueCollection, CancellationToken.None);
        }

        #endregion Methods
    }
}
