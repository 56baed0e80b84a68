/*
 * Runs IP-device discovery and device updates through a processor's TCP connection. Each call
 * waits for any reconnection to finish and resolves the processor's endpoint from the system map.
 * It then attaches the one shared message queue as the receiver's DeviceIP handler for the length
 * of the exchange, and a disposable handle detaches and resets the queue afterwards. A socket
 * failure starts an asynchronous reconnect, whose disconnection callback raises
 * DisconnectionEvent; any other exception leaves the method's default result (empty string or
 * empty list). A single lazily created instance registers the protocol validators once.
 */
using Belridor.DeviceIP;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.NetworkFramework;
using CommunicationManager = Belridor.DeviceIP.CommunicationManager;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Belridor.Gulliver.RuntimeServerProxy
{
	public class DeviceIPServer : IDeviceIPServer
	{
		#region Fields (2)

		/// <summary>
		/// Static lock shared by both lazy properties, so creating the singleton and creating the
		/// queue are serialized with each other.
		/// </summary>
		static object lockObject = new Object();
		IDeviceIPMessageReadQueue readQueue;
		private static DeviceIPServer deviceIPServer = null;

		#endregion Fields

		#region Constructors (1)

		private DeviceIPServer()
		{
			// Runs only once per process, because Instance creates exactly one object.
			BelridorProtocolExtensions.RegisterValidator(BelridorProtocol.IPL, NetworkMessage.DoWeHaveFullIPLMessage);
			BelridorProtocolExtensions.RegisterValidator(BelridorProtocol.DeviceIP, CommunicationManager.ParseResponseMessage);
		}

		#endregion Constructors

		#region Properties (3)

		/// <summary>
		/// Every discovery and update uses this same queue; the handle disposed at the end of each
		/// call removes it from the receiver and resets it.
		/// </summary>
		IDeviceIPMessageReadQueue DeviceIpMessageReadQueue
		{
			get
			{
				lock (lockObject)
				{
					if (readQueue == null)
					{
						readQueue = new DeviceIpMessageQueue();
					}
					return readQueue;
				}
			}
		}

		public static DeviceIPServer Instance
		{
			get
			{
				lock (lockObject)
				{
					if (deviceIPServer == null)
					{
						deviceIPServer = new DeviceIPServer();
					}

					return deviceIPServer;
				}
			}
		}

		#endregion Properties

		#region Methods (4)

		// Public Methods (3) 

		public string UpdateDevice(DiscoveredDevice discoveredDevice, ushort systemId)
		{
			// Blocks until the reconnection event is signaled, so the call does not pick up a
			// connection that is being rebuilt.
			TCPClientManager.Instance.ReconnectionEvent.WaitOne();
			string response = string.Empty;
			// These lookups sit outside the try, so an unmapped system (empty nullable read
			// through Value) propagates to the caller instead of returning the empty string.
			uint processorId = ProcessorToSystemMap.Instance.GetSystemIdFromItsAddress(systemId).Value;
			IPAddress tcpAddress = ProcessorToSystemMap.Instance.GetTcpIpAddress(processorId);
			int tcpPort = ProcessorToSystemMap.Instance.GetTcpPortForSystem(processorId).Value;
			IPEndPoint remoteEndPoint = new IPEndPoint(tcpAddress, tcpPort);
			try
			{
				ITcpReceiver currReceiver = TCPClientManager.Instance.GetTCPReceiver(remoteEndPoint, systemId);
				// Disposing the handle calls ResetDeviceIpMessageQueue with this receiver, so the
				// handler is removed and the queue cleared even when the update throws.
				using (DisposableHandle receiverRegistration = DisposableHandle.Create(ResetDeviceIpMessageQueue, currReceiver))
				{

					// The handler must be in place before the request is sent, or the DeviceIP
					// response would not reach the queue the update reads from.
					currReceiver.AddHandler(BelridorProtocol.DeviceIP, DeviceIpMessageReadQueue as IByteArraySystemMessageHandler);
					response = CommunicationManager.UpdateDevice(discoveredDevice,
						TCPClientManager.Instance.GetTCPSender(remoteEndPoint, processorId),
						DeviceIpMessageReadQueue);
				}
				// Reached only when the update returned normally; discovery leaves its connection
				// open.
				TCPClientManager.Instance.CloseConnection(systemId);
			}
			catch (System.IO.IOException ex)
			{
				// Only an IOException wrapping a SocketException counts as a lost connection and
				// triggers a reconnect.
				if (ex.InnerException is SocketException == true)
				{
					TCPClientManager.Instance.ReconnectAsync(remoteEndPoint, HandleDisconnectionException, systemId);
				}
			}
			catch (System.Net.Sockets.SocketException)
			{
				TCPClientManager.Instance.ReconnectAsync(remoteEndPoint, HandleDisconnectionException, systemId);
			}
			catch (Exception)
			{
			}

			return response;
		}

		private void HandleDisconnectionException(DisconnectionException ex)
		{
			// Invoked by the reconnect started in the catch blocks; subscribers learn that the
			// processor connection dropped.
			this.DisconnectionEvent?.Invoke(this, new DisconnectionEventArgs());
		}

		public IList<DiscoveredDevice> SendDiscovery(ushort systemId)
		{
			uint processorId = ProcessorToSystemMap.Instance.GetSystemIdFromItsAddress(systemId).Value;
			IPAddress tcpAddress = ProcessorToSystemMap.Instance.GetTcpIpAddress(processorId);
			int tcpPort = ProcessorToSystemMap.Instance.GetTcpPortForSystem(processorId).Value;
			// An address of IPAddress.Any means the processor has no usable address, so an empty
			// list is returned without waiting or connecting.
			if (IPAddress.Any.Equals(tcpAddress) == false)
			{
				return SendDiscoveryInternal(systemId, tcpAddress, tcpPort);
			}
			return new List<DiscoveredDevice>();
		}

		private IList<DiscoveredDevice> SendDiscoveryInternal(ushort systemId, IPAddress tcpAddress, int tcpPort)
		{
			TCPClientManager.Instance.ReconnectionEvent.WaitOne();
			IList<DiscoveredDevice> response = new List<DiscoveredDevice>();
			IPEndPoint remoteEndPoint = new IPEndPoint(tcpAddress, tcpPort);

			try
			{
				ITcpReceiver currReceiver = TCPClientManager.Instance.GetTCPReceiver(remoteEndPoint, systemId);
				using (DisposableHandle receiverRegistration = DisposableHandle.Create(ResetDeviceIpMessageQueue, currReceiver))
				{
					currReceiver.AddHandler(BelridorProtocol.DeviceIP, DeviceIpMessageReadQueue as IByteArraySystemMessageHandler);
					response = CommunicationManager.Discover(TCPClientManager.Instance.GetTCPSender(new IPEndPoint(tcpAddress, tcpPort), (uint)systemId), DeviceIpMessageReadQueue);
				}
			}
			catch (System.IO.IOException ex)
			{
				if (ex.InnerException is SocketException == true)
				{
					TCPClientManager.Instance.ReconnectAsync(remoteEndPoint, HandleDisconnectionException, systemId);
				}
			}
			catch (System.Net.Sockets.SocketException)
			{
				TCPClientManager.Instance.ReconnectAsync(remoteEndPoint, HandleDisconnectionException, systemId);
			}
			catch (Exception)
			{
			}

			return response;
		}

		public event EventHandler<DisconnectionEventArgs> DisconnectionEvent;

		// Private Methods (1) 

		private void ResetDeviceIpMessageQueue(ITcpReceiver currReceiver)
		{
			// The handler is removed before the reset, so no message can land in the queue while
			// it is being cleared.
			currReceiver.RemoveHandler(DeviceIpMessageReadQueue as IByteArraySystemMessageHandler);
			DeviceIpMessageReadQueue.Reset();
		}

		#endregion Methods
	}
}
