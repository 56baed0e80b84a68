/*
 * Requests, for one processor link at a time, the devices the processor sees on that link that are
 * missing from the project database, and gathers the replies as they arrive.
 * SendDeviceNotInDatabaseCommand first makes sure the singleton is subscribed to the monitor
 * client's incoming commands. It then drops any earlier results for the same processor and link
 * and sends the request. Replies reach GetInstance_CommandReceived, possibly split over several
 * packets, and are appended into a map keyed by processor address and zero-based link number,
 * which callers read through ProcessorLinkToDevicesNotInDBMap. UnregisterForCommandReceivedEvent
 * stops collection but leaves the gathered results in place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServerProxy;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
	[BelridorLogging]
	public class DeviceNotInDatabaseCommunicator : Singleton<DeviceNotInDatabaseCommunicator>
	{
		private IBelridorI18NReaderInstance stringManager;

		/// <summary>
		/// True between a registration and the matching unregistration; it prevents subscribing
		/// twice and makes only the first send after registration clear the whole map.
		/// </summary>
		private bool isEventRegistered;

		/// <summary>
		/// Keyed by (processor address in system, zero-based link number); Tuple compares by value,
		/// so a freshly built key finds an existing entry.
		/// </summary>
		private Dictionary<Tuple<uint, uint>, List<DeviceNotInDatabase>> processorLinkToDevicesNotInDBMap;

		public Dictionary<Tuple<uint, uint>, List<DeviceNotInDatabase>> ProcessorLinkToDevicesNotInDBMap => processorLinkToDevicesNotInDBMap;

		private static ILogger<DeviceNotInDatabaseCommunicator> Log => BelridorLogging<DeviceNotInDatabaseCommunicator>.Log;

		/// <summary>
		/// Private, so outside code cannot construct instances directly.
		/// </summary>
		private DeviceNotInDatabaseCommunicator()
		{
			stringManager = BelridorI18NReader.GetReader().GetInstance();
			processorLinkToDevicesNotInDBMap = new Dictionary<Tuple<uint, uint>, List<DeviceNotInDatabase>>();
		}

		public void SendDeviceNotInDatabaseCommand(LinkNode linkNode, CancellationToken cancellationToken = default(CancellationToken))
		{
			Processor processor = (Processor)linkNode.BelridorParent;
			// Link nodes are numbered from 1 while the request takes a zero-based link, so info
			// number 1 becomes link 0; the code assumes the number is at least 1.
			uint linkNumber = linkNode.LinkNodeInfo.LinkNodeInfoNumber - 1;
			RegisterForCommandReceivedEvent();
			// Discards earlier results for this processor and link so replies to this request are
			// not appended to stale ones; other links keep their entries.
			if (ProcessorLinkToDevicesNotInDBMap.Keys.Any((Tuple<uint, uint> x) => x.Item1 == processor.AddressOfProcessorInSystemZeroBased && x.Item2 == linkNumber))
			{
				ProcessorLinkToDevicesNotInDBMap.Remove(new Tuple<uint, uint>(processor.AddressOfProcessorInSystemZeroBased, linkNumber));
			}
			MessageResult messageResult = DataTransferCommand.CreateRequestDeviceNotInDatabaseCommand(processor.AddressOfProcessorInSystemZeroBased, linkNumber, processor.ProcessorSystemAssignedTo.Id, cancellationToken).Execute();
			// A null result is treated as no error; on failure every exception message is joined
			// into one logged error, each framed by newlines.
			if (messageResult != null && messageResult.Failed)
			{
				string text = string.Empty;
				foreach (Exception messageException in messageResult.MessageExceptions)
				{
					text = $"{text}{Environment.NewLine}{messageException.Message}{Environment.NewLine}";
				}
				Log.LogError(text, Array.Empty<object>());
			}
		}

		private void RegisterForCommandReceivedEvent()
		{
			if (!isEventRegistered)
			{
				// Subscribes the monitor client to incoming commands only when it is not already
				// subscribed, so repeated registrations do not stack subscriptions.
				if (!RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetIncomingCommandServer().IsSubscribed(MonitorClient.GetInstance))
				{
					RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetIncomingCommandServer().Subscribe(MonitorClient.GetInstance);
				}
				// Removing before adding keeps exactly one handler attached; the map is cleared in
				// between, so each fresh registration starts from an empty collection.
				MonitorClient.GetInstance.CommandReceived -= new CommandReceivedEventHandler(GetInstance_CommandReceived);
				ClearDeviceNotInDataBaseCollection();
				MonitorClient.GetInstance.CommandReceived += new CommandReceivedEventHandler(GetInstance_CommandReceived);
				isEventRegistered = true;
			}
		}

		public void UnregisterForCommandReceivedEvent()
		{
			if (isEventRegistered)
			{
				// The map is left intact, so results can still be read after collection stops.
				MonitorClient.GetInstance.CommandReceived -= new CommandReceivedEventHandler(GetInstance_CommandReceived);
				if (RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetIncomingCommandServer().IsSubscribed(MonitorClient.GetInstance))
				{
					RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetIncomingCommandServer().Unsubscribe(MonitorClient.GetInstance);
				}
				isEventRegistered = false;
			}
		}

		private void GetInstance_CommandReceived(IMonitorObserver sender, IncomingCommandEventArgs args)
		{
			foreach (IncomingCommandValue value in args.Values)
			{
				// Only device-not-in-database replies are handled; other incoming commands, and
				// ones without an identifier, are skipped.
				if (value.IncomingCommandIdentifier == null || value.IncomingCommandIdentifier.IncomingCommandType != IncomingCommandType.ReportDeviceNotInDatabase)
				{
					continue;
				}
				uint processorAddress = Convert.ToUInt32(value.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ProcessorAddress));
				uint linkNumber = Convert.ToUInt32(value.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber));
				_ = Convert.ToInt32(value.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DevicesType));
				_ = Convert.ToInt32(value.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DevicesSize));
				// The packet counters feed only the log line below; one reply can be split over
				// several packets, each arriving as its own value.
				int arg = Convert.ToInt32(value.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.CurrentPacket));
				int arg2 = Convert.ToInt32(value.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.TotalPacket));
				List<DeviceNotInDatabase> list = new List<DeviceNotInDatabase>();
				foreach (Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceNotInDataBaseInfo item in (List<Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceNotInDataBaseInfo>)value.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DevicesInDataBaseInfo))
				{
					list.Add(GetDeviceDetails(item));
				}
				// Later packets for the same processor and link are appended to the existing list,
				// so after packets 1 and 2 of 2 the entry holds the devices from both.
				if (ProcessorLinkToDevicesNotInDBMap.Keys.Any((Tuple<uint, uint> x) => x.Item1 == processorAddress && x.Item2 == linkNumber))
				{
					ProcessorLinkToDevicesNotInDBMap[Tuple.Create(processorAddress, linkNumber)].AddRange(list);
				}
				else
				{
					ProcessorLinkToDevicesNotInDBMap.Add(new Tuple<uint, uint>(processorAddress, linkNumber), list);
				}
				Log.LogInformation("Diagnostics | Verify Devices | Devices Not In Database | Processor address: {ProcessorAddress} LinkNumber {LinkNumber} | Current Packet: {CurrentPacket} | Total Packet: {TotalPacket}", new object[4] { processorAddress, linkNumber, arg, arg2 });
			}
		}

		private DeviceNotInDatabase GetDeviceDetails(Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceNotInDataBaseInfo device)
		{
			// Built only from serial number and device class; the first two constructor arguments
			// stay empty and the model text is a localized not-in-database string.
			DeviceNotInDatabase result = new DeviceNotInDatabase(string.Empty, string.Empty, stringManager.GetString(I18NStringKey.ModelNoNotInDatabase))
			{
				SerialNumber = device.SerialNumber,
				DeviceClass = device.DeviceClass
			};
			Log.LogInformation("Diagnostics | Verify Devices | Devices Not In Database | SerialNumber: {SerialNumber} | DeviceClass: {DeviceClass}", new object[2] { device.SerialNumber, device.DeviceClass });
			return result;
		}

		private void ClearDeviceNotInDataBaseCollection()
		{
			ProcessorLinkToDevicesNotInDBMap.Clear();
		}
	}
}
