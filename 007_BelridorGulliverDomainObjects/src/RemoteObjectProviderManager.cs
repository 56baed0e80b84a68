/*
 * Keeps one domain object provider per project file, created on the first request and closed on
 * demand, behind a process-wide singleton. Upper-cased paths are the dictionary keys, and
 * dictionary changes and singleton creation share one static lock. A strategy class builds either
 * an in-process provider or a proxy to a provider hosted by a separate server executable, and
 * RemoteProviderInfo records it with its communication manager. While a provider loads or reloads,
 * its progress events are forwarded to this manager's own event.
 */
using InterProcessCommunicationClient;
using InterProcessCommunicationUtility;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Handles the request for opening project and provide instance of opened project -
    /// can provide either a remote instance (client side proxy) or a local instance (in current process)
    /// </summary>
    public class RemoteObjectsProviderManager
    {
        /// <summary>
        /// Provides functionality for the singleton instance of the class
        /// </summary>
        private readonly static object lockObject = new object();

        /// <summary>
        /// Holds all the data providers.
        /// </summary>
        private readonly Dictionary<string, RemoteProviderInfo> dataProviders;

        /// <summary>
        /// Instance of this manager.
        /// </summary>
        private static RemoteObjectsProviderManager instance;

        /// <summary>
        /// Handles the on project loading progress event.
        /// </summary>
        /// <param name="progressUpdateEventArgs">The <see cref="Belridor.Gulliver.Infrastructure.ProgressNotifier.LoadingProgressEventArgs" /> instance containing the event data.</param>
        public delegate void ProjectLoadingProgressEventHandler(LoadingProgressEventArgs progressUpdateEventArgs);

        /// <summary>
        /// Occurs when project loading progress changed and sends out an event, to notify listeners of
        /// the project loading progress changed.
        /// </summary>
        public event ProjectLoadingProgressEventHandler OnProjectLoadingProgressChanged;


        /// <summary>
        /// Prevents a default instance of the <see cref="RemoteObjectsProviderManager" /> class from being created.
        /// </summary>
        private RemoteObjectsProviderManager()
        {
            // Keyed by upper-cased project path. Each value pairs the provider with its
            // communication manager, if it has one.
            this.dataProviders = new Dictionary<string, RemoteProviderInfo>();
        }

        /// <summary>
        /// Gets the remote objects provider.
        /// </summary>
        /// <param name="projectFilePath">The project file path.</param>
        /// <param name="projectLoaderType">Type of the project loader.</param>
        /// <returns>
        /// Instance of IDomainObjectProvider.
        /// </returns>
        public IDomainObjectProvider GetRemoteObjectsProvider(string projectFilePath, ProjectLoaderType projectLoaderType)
        {
            // Upper-casing lets 'c:\p\a' and 'C:\P\A' share one provider. Other spellings of the
            // same file, such as a relative path, still get separate entries.
            string filePath = projectFilePath.ToUpper();

            //If Data provider is not already initialized then create a new Data provider instance with the file.
            if (!this.dataProviders.ContainsKey(filePath))
            {
                // This check runs without the lock. CreateAsBuiltRemoteDataProvider repeats it
                // under the lock, so only one caller adds and loads the entry.
                this.CreateAsBuiltRemoteDataProvider(filePath, projectLoaderType);
            }

            // Returns the stored provider, whichever call created it.
            return this.dataProviders[filePath].RemoteObjectsProvider;
        }

        /// <summary>
        /// Closes the data provider.
        /// </summary>
        /// <param name="projectFilePath">The project file path.</param>
        public void CloseDataProvider(string projectFilePath)
        {
            // Builds the key the same way as GetRemoteObjectsProvider.
            string filePath = projectFilePath.ToUpper();
            RemoteProviderInfo remoteProviderInfo = null;

            // Only the lookup and removal hold the lock. Closing happens outside it after the
            // entry is gone, so a new request for the same path creates a fresh provider.
            lock (lockObject)
            {
                //If Data provider is registered for the file then remove it.
                if (this.dataProviders.ContainsKey(filePath))
                {
                    remoteProviderInfo = this.dataProviders[filePath];
                    this.dataProviders.Remove(filePath);
                }
            }

            // Unknown paths do nothing. For a removed entry, the provider's Guid-keyed cache is
            // dropped, the provider closes its project, and a cross-process service is ended last.
            if (remoteProviderInfo != null)
            {
                // Remove GUID based cache from dictionary on closing particular instance.
                Singleton<AsBuiltCacheManager>.Instance.RemoveCache(remoteProviderInfo.RemoteObjectsProvider.Guid);
                // Close the project file.
                remoteProviderInfo.RemoteObjectsProvider.CloseDataProvider();

                // Stop the service if we are running as cross-process communication
                if (remoteProviderInfo.ProxyRemoteCommunicationManager != null)
                {
                    // Only proxy providers have a communication manager; in-process providers skip
                    // this step.
                    remoteProviderInfo.ProxyRemoteCommunicationManager.EndService();
                }
            }
        }

        /// <summary>
        /// Reloads the data provider.
        /// </summary>
        /// <param name="remoteObjectsProvider">The remote objects provider.</param>
        public void ReloadDataProvider(IDomainObjectProvider remoteObjectsProvider)
        {
            try
            {
                // Reload progress is forwarded to this manager's event only while
                // ReloadDataProvider runs, and the finally block detaches it even if the reload
                // throws. Removing a new delegate instance works because delegates with the same
                // target and method compare equal.
                remoteObjectsProvider.OnProjectLoadingProgressChanged += new Belridor.Gulliver.DomainObjects.ProjectLoadingProgressEventHandler(OnLoadingProgressUpdated);
                remoteObjectsProvider.ReloadDataProvider();
            }
            finally
            {
                remoteObjectsProvider.OnProjectLoadingProgressChanged -= new Belridor.Gulliver.DomainObjects.ProjectLoadingProgressEventHandler(OnLoadingProgressUpdated);
            }
        }

        /// <summary>
        /// Cleanups this instance.
        /// </summary>
        public static void Cleanup()
        {
            if (instance != null)
            {
                // ToList takes a snapshot because CloseDataProvider removes entries during the
                // loop. Keys are already upper-case, so upper-casing them again still finds them.
                foreach (var remoteProviderInfo in instance.dataProviders.ToList())
                {
                    instance.CloseDataProvider(remoteProviderInfo.Key);
                }
                // Clear Quantum Cache on cleanup.
                Singleton<AsBuiltCacheManager>.Cleanup();
                // Clearing the field makes the next Instance access build a new, empty manager.
                // Handlers attached to the old instance's event do not carry over.
                instance = null;
            }
        }

        /// <summary>
        /// Creates the  data provider with the specified file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="projectLoaderType">Type of the project loader.</param>
        private void CreateAsBuiltRemoteDataProvider(string filePath, ProjectLoaderType projectLoaderType)
        {
            IDomainObjectProvider dataProvider = null;

            // Double-checked under the lock. A caller that finds the entry already added leaves
            // dataProvider null and skips loading.
            lock (lockObject)
            {
                //If Data provider is not already initialized then create a new Data provider instance with the file.
                if (!this.dataProviders.ContainsKey(filePath))
                {
                    RemoteObjectsProviderStrategy remoteObjectsProviderStrategy = new RemoteObjectsProviderStrategy();
                    // If the strategy throws, nothing is added, so a later request tries again.
                    this.dataProviders.Add(filePath, remoteObjectsProviderStrategy.GetRemoteObjectProvider(projectLoaderType));
                    dataProvider = this.dataProviders[filePath].RemoteObjectsProvider;
                }
            }

            // Loading runs outside the lock, after the entry is already in the dictionary.
            if (dataProvider != null)
            {
                try
                {
                    // Reports the first stage as 0 of 1 before the provider's own events are
                    // attached.
                    this.OnLoadingProgressUpdated(new LoadingProgressEventArgs(ProgressStage.LoadingAssemblies, filePath,
                                                                               0, 1));
                    dataProvider.OnProjectLoadingProgressChanged += new Belridor.Gulliver.DomainObjects.ProjectLoadingProgressEventHandler(OnLoadingProgressUpdated);
                    // Both loader types load the file. They differ only in the product type
                    // passed: Invalid for the in-process loader and AsBuilt for the cross-process
                    // one.
                    switch (projectLoaderType)
                    {
                        case ProjectLoaderType.DefaultDomainLoader:
                            // Initialize Quantum project file.
                            dataProvider.InitializeProjectFile(filePath, ProductType.Invalid);
                            break;
                        case ProjectLoaderType.AcrossProcessLoader:
                            //For AsBuilt Launch scenarios, we will load the project with ND configuration.
                            //Project file will be loaded for AsBuilt Batch process
                            //and in the end of IAuto or dll run, project will be saved back with proper extension
                            dataProvider.InitializeProjectFile(filePath, ProductType.AsBuilt);
                            break;
                        // Other loader types never reach this point, because the strategy throws
                        // before an entry is added.
                        default:
                            break;
                    }
                }
                finally
                {
                    // Detached even if loading throws. The dictionary entry stays in that case, so
                    // a later request returns this provider without loading it again.
                    dataProvider.OnProjectLoadingProgressChanged -= new Belridor.Gulliver.DomainObjects.ProjectLoadingProgressEventHandler(OnLoadingProgressUpdated);
                }
            }
        }

        /// <summary>
        /// Raising ProjectLoadingProgressChanged Event
        /// </summary>
        /// <param name="progressUpdateEventArgs">loading progress stage info.</param>
        public void OnLoadingProgressUpdated(LoadingProgressEventArgs progressUpdateEventArgs)
        {
            // Raised synchronously on the calling thread. With no subscribers, the progress update
            // is dropped.
            if (OnProjectLoadingProgressChanged != null)
            {
                OnProjectLoadingProgressChanged(progressUpdateEventArgs);
            }
        }

        /// <summary>
        /// Gets the instance of this manager.
        /// </summary>
        public static RemoteObjectsProviderManager Instance
        {
            get
            {
                // Double-checked creation on the same static lock the dictionary uses.
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new RemoteObjectsProviderManager();
                        }
                    }
                }

                return instance;
            }
        }
    }

    /// <summary>
    /// The remote objects provider strategy.
    /// </summary>
    internal class RemoteObjectsProviderStrategy
    {
        /// <summary>
        /// The interprocess communication server executable name.
        /// </summary>
        private const string interProcessCommunicationServerExeName = "InterProcessCommunicationServerApp.exe";

        /// <summary>
        /// Gets the remote object provider.
        /// </summary>
        /// <param name="projectLoaderType">Type of the project loader.</param>
        /// <returns>
        /// Remote Object Provider instance.
        /// </returns>
        internal RemoteProviderInfo GetRemoteObjectProvider(ProjectLoaderType projectLoaderType)
        {
            RemoteProviderInfo dataProvider = null;
            // Chooses in-process or cross-process creation. Any other loader type throws.
            switch (projectLoaderType)
            {
                case ProjectLoaderType.DefaultDomainLoader:
                    dataProvider = this.GetDefaultDomainObjectProvider();
                    break;

                case ProjectLoaderType.AcrossProcessLoader:
                    //For AsBuilt Launch scenarios, we will load the project with ND configuration.
                    //Project file will be loaded for AsBuilt Batch process
                    //and in the end of IAuto or dll run, project will be saved back with proper extension
                    dataProvider = this.GetAcrossProcessObjectProvider();
                    break;

                default:
                    throw new Exception("Loader type not supported");
            }

            return dataProvider;
        }

        /// <summary>
        /// Gets the default domain object provider.
        /// </summary>
        /// <returns>Remote Object Provider instance.</returns>
        private RemoteProviderInfo GetDefaultDomainObjectProvider()
        {
            // In-process case: a new QuantumDomainObjectProvider with no communication manager.
            return new RemoteProviderInfo(new QuantumDomainObjectProvider(), null);
        }

        /// <summary>
        /// Gets the across process object provider.
        /// </summary>
        /// <returns>Remote Object Provider instance</returns>
        /// <exception cref="RemoteException">Constructor must not be null.</exception>
        private RemoteProviderInfo GetAcrossProcessObjectProvider()
        {
            //Setting the path of the interprocess communication server executable
            string interProcessCommunicationServerExePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                                    RemoteObjectsProviderStrategy.interProcessCommunicationServerExeName);

            //Forward the bound type
            // - so the interprocess communication server can create the processor from its collections
            // - so the ND (caller) does not require direct object reference for AsBuiltServices
            var typeCollection = new Dictionary<Type, Type>();
            // The server executable is expected in the same directory as this assembly. The map
            // tells the server to build the real LDPlusDomainObjectProvider and gives the caller
            // the proxy type in its place.
            typeCollection.Add(typeof(LDPlusDomainObjectProvider), typeof(ProxyLDPlusDomainObjectProvider));
            var remoteManager = new ProxyRemoteCommunicationManager(typeCollection, interProcessCommunicationServerExePath);

            // Starting the Service.
            if (!remoteManager.StartService())
            {
                // A failed start throws before any instance is requested, so no entry is
                // registered.
                throw new InvalidOperationException("Server failed to start.");
            }

            // Uses the first public constructor of LDPlusDomainObjectProvider. If none is found,
            // RemoteException is thrown.
            var constructor = typeof(LDPlusDomainObjectProvider).GetConstructors().FirstOrDefault() ??
                              throw new RemoteException("Constructor must not be null.", string.Empty);

            // The created instance is cast to ILDPlusDomainObjectProvider and stored with the
            // manager, which CloseDataProvider later uses to end the service.
            return new RemoteProviderInfo(
                (ILDPlusDomainObjectProvider)remoteManager.CreateInstance(constructor),
                remoteManager);
        }
    }

    /// <summary>
    /// Container of remote object provider and its proxy remote communication manager
    /// for cross-process communication modes
    /// </summary>
    internal class RemoteProviderInfo
    {
        /// <summary>
        /// The provider handed out by GetRemoteObjectsProvider, set only by the constructor.
        /// </summary>
        internal IDomainObjectProvider RemoteObjectsProvider { get; private set; }
        /// <summary>
        /// Null for in-process providers. CloseDataProvider ends a service only when this is set.
        /// </summary>
        internal ProxyRemoteCommunicationManager ProxyRemoteCommunicationManager { get; private set; }

        internal RemoteProviderInfo(IDomainObjectProvider remoteProvider, ProxyRemoteCommunicationManager proxyRemoteCommunicationManager)
        {
            RemoteObjectsProvider = remoteProvider;
            ProxyRemoteCommunicationManager = proxyRemoteCommunicationManager;
        }
    }
}
