using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProcessorInformation;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServer;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.RuntimeServerProxy
{
	/// <summary>
	/// Class RuntimeServerProxy
	/// </summary>
	[BelridorLogging]
	public class RuntimeServerProxy : IDisposable
	{
		#region Fields

		/// <summary>
		/// Service locator instance
		/// </summary>
		private IServiceLocator serviceLocator;

		/// <summary>
		/// Guards the serviceLocator field across lazy creation, pinging and CleanUp.
		/// </summary>
		private object serviceLocatorLocker = new object();

		/// <summary>
		/// Monitor observer client
		/// </summary>
		private IMonitorObserver monitorClient;

		/// <summary>
		/// Dictionary of all client identifers associated with proxies
		/// </summary>
		private static Dictionary<MonitorObserverId, RuntimeServerProxy> proxies = new Dictionary<MonitorObserverId, RuntimeServerProxy>();

		/// <summary>
		/// Flag for if we are disposing
		/// </summary>
		private bool isDisposing;

		/// <summary>
		/// Flag for if we are disposed
		/// </summary>
		private bool isDisposed = false;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the RuntimeServerProxy class
		/// </summary>
		/// <param name="monitorClient">Monitor observer clients</param>
		RuntimeServerProxy(IMonitorObserver monitorClient)
		{
			// Paired with the unsubscribe in CleanUp; without it a disposed proxy would still
			// react to configuration changes.
			TorlanorConfiguration.Instance.PropertyChanged += TorlanorConfiguration_PropertyChanged;
			this.monitorClient = monitorClient;

			// An existing entry is overwritten, so the newest proxy for an identifier is the one
			// GetInstance returns.
			if (!proxies.ContainsKey(monitorClient.Identifier))
			{
				proxies.Add(monitorClient.Identifier, this);
			}
			else
			{
				proxies[monitorClient.Identifier] = this;
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the log
		/// </summary>
		private static ILogger<RuntimeServerProxy> Log => BelridorLogging<RuntimeServerProxy>.Log;

		/// <summary>
		/// Runtime server instance
		/// </summary>
		private IServiceLocator ServiceLocator
		{
			// Each read pings the server. A false result or a SocketException clears the cache and
			// throws RuntimeServerNotAvailableException, so the next read rebuilds and reconnects
			// through GetServiceLocator.
			get
			{
				lock (serviceLocatorLocker)
				{
					if (serviceLocator == null)
					{
						serviceLocator = GetServiceLocator();
					}

					try
					{
						bool isPingable = serviceLocator.Ping();
						if (!isPingable)
						{
							serviceLocator = null;
							throw new RuntimeServerNotAvailableException();
						}
					}
					catch (SocketException)
					{
						serviceLocator = null;
						throw new RuntimeServerNotAvailableException();
					}

					return serviceLocator;
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the proxy registered for the monitor client, creating one if none exists.
		/// </summary>
		/// <param name="monitorClient">Monitor observer client</param>
		/// <returns>Runtime server proxy</returns>
		public static RuntimeServerProxy GetInstance(IMonitorObserver monitorClient)
		{
			// The constructor registers the new proxy, so later calls with the same identifier get
			// this instance.
			if (!proxies.ContainsKey(monitorClient.Identifier))
			{
				return new RuntimeServerProxy(monitorClient);
			}

			return proxies[monitorClient.Identifier];
		}

		/// <summary>
		/// Gets the status of the runtime server.
		/// </summary>
		public ServerStatus ServerStatus
		{
			get
			{
				var serverStatusValue = ServerStatus.Operational;
				// When the application's mode equals the enum's default value, Operational is
				// reported without touching the server; otherwise the read goes through
				// ServiceLocator and may connect or throw.
				if (TorlanorConfiguration.Instance.CurrentApplicationId.GetRuntimeServerMode() != default(RuntimeServerMode))
				{
					serverStatusValue = ServiceLocator.ServerStatus;
				}

				return serverStatusValue;
			}
		}

		/// <summary>
		/// Gets the clients
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<MonitorObserverId> Clients
		{
			get
			{
				// Goes through the pinging property, so listing clients can throw when the server
				// is unreachable.
				return this.ServiceLocator.MonitorClients;
			}
		}

		/// <summary>
		/// Gets a monitor server
		/// </summary>
		/// <returns>Monitor server</returns>
		private IServiceLocator GetServiceLocator()
		{
			IServiceLocator newServiceLocatorRef = null;
			try
			{
				// Because of startup priority, we need to dispose of the twin object here.
				DatabaseFileServer.Dispose();
				TorlanorApplicationId applicationId = TorlanorConfiguration.Instance.CurrentApplicationId;

				// Only SameHost yields a locator (the in-process singleton); Remote and any other
				// mode leave it null, which skips the checks and connection below.
				if (applicationId.GetRuntimeServerMode() == RuntimeServerMode.Local)
				{
					newServiceLocatorRef = Belridor.Gulliver.RuntimeServer.ServiceLocator.Instance;
				}
				else if (applicationId.GetRuntimeServerMode() == RuntimeServerMode.Remote)
				{
					Log.LogInformation("Avoid invoking this block because the code written here was both unused (as RuntimeServerMode was never set to 'Remote') and incompatible with .NET 6");
				}

				if (newServiceLocatorRef != null)
				{
					Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
					// GetEntryAssembly can return null, for example when hosted from unmanaged
					// code; the version check is then skipped.
					if (entryAssembly != null)
					{
						// Check release version matching
						if (newServiceLocatorRef.VersionInfo != entryAssembly.GetName().Version)
						{
							// Any difference between the server's version and the entry assembly's
							// version makes the server count as unavailable.
							serviceLocator = null;
							throw new RuntimeServerNotAvailableException();
						}
					}

					// A server busy with a data transfer is refused with a localized
					// TransferInProgressException instead of being connected.
					if (newServiceLocatorRef.ServerStatus == ServerStatus.TransferInProgress)
					{
						newServiceLocatorRef = null;
						throw new TransferInProgressException(I18NStringKey.RuntimeServer_RuntimeDataTransferInProgress);
					}

					// we need to check if we are being disposed first, because we can potentially
					// reestablish a connection while disconnecting because this is called
					// every time subscribers are set
					if (!isDisposing && monitorClient != null)
					{
						// NotifyConnection runs only after Connect returns, so the client is told
						// of a connection that actually exists.
						Log.LogInformation("Now connecting to runtime server : {Timestamp}", DateTime.Now.ToString());
						newServiceLocatorRef.Connect(this.monitorClient);
						Log.LogInformation("Now connected to runtime server : {Timestamp}", DateTime.Now.ToString());
						monitorClient.NotifyConnection();
					}
				}
			}
			catch (SocketException ex)
			{
				// Socket and argument failures both turn into RuntimeServerNotAvailableException.
				// The missing-processor exception is rethrown marked as a Failure, and anything
				// else is logged and rethrown unchanged.
				serviceLocator = null;
				Log.LogError(ex, "Socket Exception Occurred");
				throw new RuntimeServerNotAvailableException();
			}
			catch (NoIPAddressWithProcessorsFoundException ex)
			{
				serviceLocator = null;
				Log.LogError(ex, "NoIPAddressWithProcessorsFoundException Occurred");
				ex.Severity = ExceptionSeverity.Error;
				throw ex;
			}
			catch (ArgumentException)
			{
				serviceLocator = null;
				Log.LogInformation("ArgumentException Occurred");
				throw new RuntimeServerNotAvailableException();
			}
			catch (Exception ex)
			{
				Log.LogError(ex, "Exception Occurred");
				throw;
			}

			return newServiceLocatorRef;
		}

		/// <summary>
		/// Gets a monitor server
		/// </summary>
		/// <returns>Monitor server</returns>
		public IMonitorSubject GetMonitorServer()
		{
			// A case-insensitive invariant comparison against "Offline"; in offline mode each call
			// returns a fresh MockMonitorServer and the server is never contacted.
			return string.Compare(TorlanorConfiguration.Instance.CommunicationMode, "Offline", true, I18NManager.InvariantCulture) == 0 ? (IMonitorSubject)new MockMonitorServer() : this.ServiceLocator.RuntimeMonitorServer;
		}

		/// <summary>
		/// Gets a IRuntimeServerSubscriptionProgress to RuntimeMonitorServer
		/// </summary>
		/// <returns>IRuntimeServerSubscriptionProgress</returns>
		public IRuntimeServerSubscriptionProgress GetMonitorServerWithSubscriptionProgress()
		{
			return string.Compare(TorlanorConfiguration.Instance.CommunicationMode, "Offline", true, I18NManager.InvariantCulture) == 0 ? (IRuntimeServerSubscriptionProgress)new MockMonitorServer() : this.ServiceLocator.RuntimeMonitorServerWithSubscriptionProgressNotifications;
		}

		/// <summary>
		/// Gets a runtime counter
		/// </summary>
		/// <returns>Runtime counter</returns>
		public IRuntimeCounter GetRuntimeCounter()
		{
			return ServiceLocator.CurrentRuntimeCounter;
		}

		/// <summary>
		/// Gets a activity server
		/// </summary>
		/// <returns>Activity server</returns>
		public IActivitySubject GetActivityServer()
		{
			return ServiceLocator.RuntimeActivityServer;
		}

		/// <summary>
		/// Gets the device command server
		/// </summary>
		/// <returns>Device command server</returns>
		public IDeviceCommandServer GetDeviceCommandServer()
		{
			return ServiceLocator.RuntimeDeviceCommandServer;
		}

		/// <summary>
		/// Gets the incoming command server
		/// </summary>
		/// <returns>Incoming command server</returns>
		public IIncomingCommandSubject GetIncomingCommandServer()
		{
			return ServiceLocator.RuntimeIncomingCommandServer;
		}

		/// <summary>
		/// Gets the runtime alert server
		/// </summary>
		/// <returns>Runtime alert server</returns>
		public IAlertSubject GetRuntimeAlertServer()
		{
			return ServiceLocator.RuntimeAlertServer;
		}

		/// <summary>
		/// Gets the file server
		/// </summary>
		/// <param name="fileType">The file Type</param>
		/// <returns>File server</returns>
		public IFileServer GetFileServer(FileType fileType)
		{
			IFileServer fileServer = null;
			// Only Remote mode asks the locator; in every other mode the local RuntimeFileServer
			// is used without pinging or connecting.
			if (TorlanorConfiguration.Instance.CurrentApplicationId.GetRuntimeServerMode() == RuntimeServerMode.Remote)
			{
				fileServer = this.ServiceLocator.GetRuntimeFileServer(fileType);
			}
			else
			{
				fileServer = RuntimeFileServer.GetFileServer(fileType);
			}

			return fileServer;
		}

		/// <summary>
		/// Gets the communication policy
		/// </summary>
		/// <returns>Communication policy</returns>
		public CommunicationPolicy GetCommunicationPolicy()
		{
			return ServiceLocator.CommunicationPolicy;
		}

		/// <summary>
		/// Checks if the Client application with this application Id is connected to runtime or not.
		/// </summary>
		/// <param name="clientApplicationId">Application id of the client application</param>
		/// <returns>True if a client with this application id is connected</returns>
		public bool IsClientConnectedToQRuntime(TorlanorApplicationId clientApplicationId)
		{
			bool status = false;
			// Stops at the first client whose application id matches; each call fetches Clients
			// anew, which pings the server.
			foreach (MonitorObserverId currClient in this.Clients)
			{
				if (currClient.CurrentApplication == clientApplicationId)
				{
					status = true;
					break;
				}
			}
			return status;
		}

		/// <summary>
		/// Gets the connected clients info
		/// </summary>
		/// <returns>Runtime connected clients info</returns>
		public System.Collections.ObjectModel.ReadOnlyCollection<RuntimeClientInfo> GetConnectedClientInfos()
		{
			// Goes through the pinging property, so the locator is created and connected on
			// first use.
			return ServiceLocator.GetConnectedClientInfos();
		}

		/// <summary>
		/// Cleans up managed and native objects
		/// </summary>
		/// <param name="isDisposing">True if unmanaged resources can be disposed; false otherwise.</param>
		private void Dispose(bool isDisposing)
		{
			// The isDisposed flag makes repeated Dispose calls no-ops; only the first one runs the
			// full CleanUp with a disconnect.
			if (!this.isDisposed)
			{
				if (isDisposing)
				{
					this.CleanUp(false);
				}

				this.isDisposed = true;
			}
		}

		/// <summary>
		/// Cleans up unmanaged resources
		/// </summary>
		public void Dispose()
		{
			// Dispose of unmanaged resources.
			this.Dispose(true);

			// Suppress finalization.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose view model
		/// </summary>
		/// <param name="monitorClient">Monitor observer client</param>
		public static void Dispose(IMonitorObserver monitorClient)
		{
			// Checking first keeps GetInstance from creating and registering a new proxy just to
			// dispose it.
			if (proxies.ContainsKey(monitorClient.Identifier))
			{
				GetInstance(monitorClient).Dispose();
			}
		}

		/// <summary>
		/// Cleanup all resources
		/// </summary>
		/// <param name="calledOnDisconnect">If cleanup is called on disconnecting event</param>
		private void CleanUp(bool calledOnDisconnect)
		{
			lock (this.serviceLocatorLocker)
			{
				// Stays set for good, so a later GetServiceLocator on this object never reconnects
				// the monitor client.
				isDisposing = true;
				if (serviceLocator != null)
				{
					// KillProxy passes true, so the locator is dropped without calling Disconnect
					// or Dispose on it.
					if (!calledOnDisconnect)
					{
						try
						{
							this.serviceLocator.Disconnect(this.monitorClient);
							// The locator itself is disposed only when the mode is not Remote.
							if (TorlanorConfiguration.Instance.CurrentApplicationId.GetRuntimeServerMode() != RuntimeServerMode.Remote)
							{
								this.serviceLocator.Dispose();
							}
						}
						catch (SocketException)
						{
						}
					}

					this.serviceLocator = null;
				}

				TorlanorConfiguration.Instance.PropertyChanged -= TorlanorConfiguration_PropertyChanged;
				if (this.monitorClient != null)
				{
					if (proxies.ContainsKey(this.monitorClient.Identifier))
					{
						// Removing the entry makes the next GetInstance for this identifier build
						// a fresh proxy.
						proxies.Remove(this.monitorClient.Identifier);
					}

					this.monitorClient = null;
				}
			}
		}

		public void KillProxy()
		{
			// Does not set isDisposed, so a later Dispose still runs CleanUp(false), which then
			// finds no locator and only repeats the unsubscribe.
			CleanUp(true);
		}

		/// <summary>
		/// Host event for TorlanorConfiguration  property changed event.
		/// </summary>
		/// <param name="sender">The sender object</param>
		/// <param name="e">PropertyChangedEventArgs</param>
		private void TorlanorConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Reacts only to a change of CommunicationMode to "Offline", compared without regard
			// to case.
			if (e.PropertyName.Equals("CommunicationMode") && string.Compare(TorlanorConfiguration.Instance.CommunicationMode, "Offline", StringComparison.OrdinalIgnoreCase) == 0)
			{
				this.DisposeRuntimeServer();
			}
		}

		/// <summary>
		/// Forces the runtime server to disconnect all clients, if running locally.
		/// </summary>
		public void DisposeRuntimeServer()
		{
			// The client is captured before Dispose nulls the field. The new proxy registers
			// itself under the same identifier and subscribes to configuration again, and its
			// locator is built on first use.
			IMonitorObserver tempMonitorClient = this.monitorClient;
			this.Dispose();
			new RuntimeServerProxy(tempMonitorClient);
		}

		/// <summary>
		/// Pings the server with a timeout after sending.
		/// </summary>
		/// <returns>True if successful (no timeout).  False if timeout. </returns>
		public bool PingRuntimeServer()
		{
			// The property pings first and throws RuntimeServerNotAvailableException on failure,
			// so this returns the result of a second ping made after the first succeeded.
			return this.ServiceLocator.Ping();
		}

		/// <summary>
		/// Get the Device IP Server Object
		/// </summary>
		/// <returns>IDeviceIPServer</returns>
		public IDeviceIPServer GetDeviceIPServer()
		{
			// The same singleton is returned for every proxy and in every mode, offline included.
			return DeviceIPServer.Instance;
		}

		/// <summary>
		/// Get the TCP Communication Server Object
		/// </summary>
		/// <returns>ITcpCommunicationServer</returns>
		public ITcpCommunicationServer GetTCPCommunicationServer()
		{
			// Offline mode gets a new OfflineTcpCommunicationServer on each call; otherwise the
			// server comes from the pinged locator.
			return string.Compare(TorlanorConfiguration.Instance.CommunicationMode, "Offline", true, I18NManager.InvariantCulture) == 0 ? (ITcpCommunicationServer)new OfflineTcpCommunicationServer() : this.ServiceLocator.RuntimeTcpCommunicationServer;
		}
		#endregion
	}
}
