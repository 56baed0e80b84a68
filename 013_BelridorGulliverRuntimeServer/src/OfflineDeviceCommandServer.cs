/*
 * Serves device commands without talking to hardware and reports success for every supported
 * command. Construction requires the database file behind DatabaseFileServer to exist and throws
 * otherwise. The transfer methods only move ServiceLocator's shared ServerStatus between
 * DataTransfer, LimitedOperation and AcceptDeviceCommands, and BeginTransfer also disconnects
 * every other monitor client. All Execute overloads for device commands go through
 * ExecuteDeviceCommand, which accepts set and get commands and rejects any other type. Discovery
 * returns no devices, and device updates report success.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.DeviceIP;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Threading;

namespace Belridor.Gulliver.RuntimeServer
{
    public class OfflineDeviceCommandServer : MarshalByRefObject, IDeviceCommandServer 
	{
		/// <summary>
		/// The constructor for OfflineDeviceCommandServer.
		/// </summary>
		public OfflineDeviceCommandServer()
		{
            // Checked before anything else, so no instance can exist without the database file.
            if (!DatabaseFileServer.Instance.DatabaseExist())
		    {
               throw new BelridorException(I18NStringKey.Exception_OfflineMode_Database_Not_InOfflineMode);
            }     
        }

        /// <summary>
        /// Represents the communication layer that the device command server uses to send
        /// the command and receive the acknowledgment.
        /// </summary>
        internal ICommunicator Communicator
        {
            get; set;
        }

        /// <summary>
        /// Sets the server status to DataTransfer and invokes the start of the data transfer for specific monitor client.
        /// </summary>
        /// <param name="client">The IMonitorObserver that indicates the monitor client.</param>
        public void BeginTransfer(IMonitorObserver client)
		{
            // The status is set before clients are disconnected, so anything that checks
            // ServerStatus during the disconnects already sees DataTransfer.
            ServiceLocator.Instance.ServerStatus = ServerStatus.TransferInProgress;
            // The disconnected clients receive the localized configuration-updated text. The
            // client passed in stays connected.
            ServiceLocator.Instance.DisconnectAllMonitorClientsExceptTheSpecifiedClient(client, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TextCommon_ConfigurationUpdated, null));
        }

        /// <summary>
        /// Changes server status from DataTransfer to AcceptDeviceCommands or LimitedOperation when the action is completed
        /// </summary>
        public void AfterTransfer()
        {
            // Only LimitedOperation is ever set here, regardless of which clients are present.
            ServiceLocator.Instance.ServerStatus = ServerStatus.LimitedOperation;
        }

        /// <summary>
        /// Changes server status from DataTransfer to AcceptDeviceCommands for the clients with MAC address not belonging to our system or for the
        /// all the MonitorClients when all tools disconnect.
        /// </summary>
        public void CancelTransfer()
        {
            //If the MonitorClients are present, change the server status to LimitedOperation.

            if (ServiceLocator.Instance.MonitorClients.Count > 0)
            {
                // Any remaining monitor client keeps the server in LimitedOperation. Only when
                // none is left does it accept device commands.
                ServiceLocator.Instance.ServerStatus = ServerStatus.LimitedOperation;
            }
            else
            {
                //This else part is normally supposed to execute for the device client.

                ServiceLocator.Instance.ServerStatus = ServerStatus.AcceptDeviceCommands;
            }
        }

		/// <summary> Invokes device command. This function is a MethodCall which 
		/// do not return until the transmission is dumped to the physical layer.</summary>
		public MessageResult Execute(IDeviceCommand deviceCommand,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The cancellation token is not consulted, and sendToAllSystems is passed as false.
            return ExecuteDeviceCommand(deviceCommand, false);
        }

		/// <summary> Invokes device command. This function is a MethodCall which 
		/// do not return until the transmission is dumped to the physical layer.</summary>
		public MessageResult Execute(IDeviceCommand deviceCommand, bool sendToAllSystems, CancellationToken cancellationToken)
        {
            // The flag is passed on, but the result depends only on the command type.
            return ExecuteDeviceCommand(deviceCommand, sendToAllSystems);
        }


		/// <summary>
		/// sendToAllSystems does not change the outcome; only DeviceCommandType decides it.
		/// </summary>
		private static MessageResult ExecuteDeviceCommand(IDeviceCommand deviceCommand, bool sendToAllSystems)
		{
			// Check the Device Command Type
			MessageResult result = new MessageResult();
			// Example: a SetCommand or GetCommand returns a MessageResult with Failed false. Any
			// other type throws BelridorInvalidArgumentException, carrying the type's name.
			switch (deviceCommand.DeviceCommandType)
			{
				case DeviceCommandType.SetRuntimeProperty:
				{
						result.Failed = false;
				}
				break;
				case DeviceCommandType.GetRuntimeProperty:
				{
						result.Failed = false;
				}
				break;
				default:
				{
					// The type's name is the argument shown in the localized invalid-argument
					// message.
					throw new BelridorInvalidArgumentException(
                        I18NStringKey.BelridorException_I18N_InvalidArgument, deviceCommand.DeviceCommandType.ToString());
				}
			}

			// Only Failed is set. Other MessageResult members keep the values from its
			// parameterless constructor.
			return result;
		}

        /// <summary> Executes a data transfer command; offline it always succeeds. </summary>
        public MessageResult Execute(IDataTransferCommand dataTransferCommand,
            CancellationToken cancellationToken)
        {
            // Every data transfer command reports success without being inspected.
            return new MessageResult()
                       {
                           Failed = false
                       };
        }

        /// <summary>
        /// Returns an empty list, as no devices are discovered offline.
        /// </summary>
        /// <param name="systemId"></param>
        /// <returns>An empty list of devices.</returns>
        public IList<DiscoveredDevice> SendDiscovery(byte systemId)
        {      
            // A new empty list is returned on every call, so a caller adding to it does not affect
            // later calls.
            return new List<DiscoveredDevice>();
        }

        public string UpdateDevice(DiscoveredDevice discoveredDevice, byte systemId)
        {
            // The same fixed text is returned for any device and systemId.
            return "Success";
        }

        public void Dispose()
        {
            // Calls the empty worker, then tells the garbage collector that no finalizer needs to
            // run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
        }

        /// <summary>
        /// systemIDs and the token are ignored. The command is treated as sent to all systems and
        /// gets the same outcome as the other overloads.
        /// </summary>
        public MessageResult Execute(IDeviceCommand deviceCommand, List<ushort> systemIDs, CancellationToken cancellationToken)
        {
            return ExecuteDeviceCommand(deviceCommand, true);
        }

        public void BeginOperation(ServerStatus serverStatus)
        {
            ServiceLocator.Instance.ServerStatus = serverStatus;
        }

        /// <summary>
        /// Offline there is no communication layer to reset.
        /// </summary>
        public bool ResetCommunication(string macAddress, bool validateIPForProcCommunication)
        {
            return false;
        }

        public void ResetCommunication()
        {
        }
    }
}
