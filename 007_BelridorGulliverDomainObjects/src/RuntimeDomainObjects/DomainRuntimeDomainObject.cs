/*
 * Holds project-wide live state and the operations on a domain's processors. PingWithResponseState
 * saves pending edits, pings every processor system the given processors belong to, and turns the
 * replies into a ProcessorsResponse. Along the way it updates each processor's firmware status and
 * rebuilds the list of activated, responding processor IDs, and on overall failure it resets
 * communication once and pings again. SetDateTime sends a clock command to the given systems. The
 * load-shed and response-state properties are fed by server pushes in Update and are monitored
 * through composite identifiers that combine the values of every child processor system.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServerProxy;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
	[BelridorLogging]
	public class DomainRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
	{
		/// <summary>
		/// Rebuilt on every ping; the getter replaces null with a new empty list, so callers never
		/// see null.
		/// </summary>
		private List<uint> activatedAndRespondingProcessorIDs;

		private ControllableMonitorableRuntimeProperty<LoadShedStatus> loadShedEnabled;

		private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseRecievedForAllConnectedDevices;

		private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceivedFromLCS;

		[MonitorableRuntimeProperty("ResponseRecievedForAllConnectedDevices", true, false, RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevices)]
		public DeviceResponseStateEnum ResponseRecievedForAllConnectedDevices => responseRecievedForAllConnectedDevices.PropertyValue;

		[MonitorableRuntimeProperty("ResponseReceivedFromLCS", true, false, RuntimePropertyNumberEnum.ResponseReceivedFromLCS)]
		public DeviceResponseStateEnum ResponseReceivedFromLCS => responseReceivedFromLCS.PropertyValue;

		public List<uint> ActivatedAndRespondingProcessorIDs
		{
			get
			{
				if (activatedAndRespondingProcessorIDs == null)
				{
					activatedAndRespondingProcessorIDs = new List<uint>();
				}
				return activatedAndRespondingProcessorIDs;
			}
			private set
			{
				activatedAndRespondingProcessorIDs = value;
			}
		}

		private static ILogger<DomainRuntimeDomainObject> Log => BelridorLogging<DomainRuntimeDomainObject>.Log;

		public DomainRuntimeDomainObject(Domain domainObject)
			: base(domainObject)
		{
			// Checks only for null; the parameter type already fixes the object's type.
			Trace.Assert(domainObject != null, "DomainObject should be of Type Domain");
			responseRecievedForAllConnectedDevices = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseRecievedForAllConnectedDevices", RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevices, this);
			responseReceivedFromLCS = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseReceivedFromLCS", RuntimePropertyNumberEnum.ResponseReceivedFromLCS, this);
			loadShedEnabled = new ControllableMonitorableRuntimeProperty<LoadShedStatus>(false, "LoadShedEnabled", RuntimePropertyNumberEnum.LoadShedEnabled, this, ActivityType.DomainMapping);
		}

		public ProcessorsResponse PingWithResponseState(List<Processor> processors, bool isRetry = false)
		{
			// Distinct systems, because the ping command is addressed per system rather than per
			// processor.
			List<ProcessorSystem> systemListFromProcessors = GetSystemListFromProcessors(processors);
			SaveProjectIfNeeded();
			// Replies are keyed by processor Id; a processor missing from this dictionary did not
			// answer.
			Dictionary<uint, object> responses = ((IDataTransferCommand)DataTransferCommand.CreatePingCommand(GetProcessorSystemIdList(systemListFromProcessors))).Execute().Responses;
			Dictionary<Processor, ProcessorFirmwareInfo> processorWithResponse = new Dictionary<Processor, ProcessorFirmwareInfo>();
			// Every requested processor starts with no firmware info, so processors that never
			// answer still appear in the result with null.
			processors.ForEach(delegate(Processor processor)
			{
				processorWithResponse.Add(processor, null);
			});
			// Logs every reply received, including ones from processors that were not requested.
			responses.ForEach(delegate(KeyValuePair<uint, object> response)
			{
				Log.LogInformation("Received Ping response: ProcessorId: {ProcessorId} | SerialNumber: {SerialNumber}", new object[2]
				{
					response.Key,
					DomainObjectUtilities.GetSerialNumberFromByteArray((response.Value as ProcessorFirmwareInfo).DeviceHardwareInformation.DeviceTypeSerailNumber)
				});
			});
			// Setting null makes the getter start a fresh empty list, so only processors answering
			// this ping are listed.
			ActivatedAndRespondingProcessorIDs = null;
			foreach (ProcessorSystem item in systemListFromProcessors)
			{
				foreach (Processor assignedProcessor in item.GetAssignedProcessors())
				{
					// A system can hold processors outside the request; those are left untouched.
					if (!processors.Contains(assignedProcessor))
					{
						continue;
					}
					// A reply counts only if the processor's serial number is verified, so an
					// unverified processor that answered is treated as silent. Example: A verified
					// and replying, B absent from the replies gives {A: info, B: null}, IDs
					// [A.Id], and B's firmware status updated with null.
					if (assignedProcessor.SerialNumberState == SerialNumberState.Verified && responses.ContainsKey(assignedProcessor.Id))
					{
						processorWithResponse[assignedProcessor] = responses[assignedProcessor.Id] as ProcessorFirmwareInfo;
						((ProcessorRuntimeDomainObject)assignedProcessor.RuntimeDomainObject).UpdateFirmwareRevStatus(responses[assignedProcessor.Id] as DeviceFirmwareInfo);
						ActivatedAndRespondingProcessorIDs.Add(assignedProcessor.Id);
					}
					else
					{
						((ProcessorRuntimeDomainObject)assignedProcessor.RuntimeDomainObject).UpdateFirmwareRevStatus(null);
						Log.LogInformation("No Ping response for Processor Id: {ProcessorId} | IPAddress: {IPAddress}", new object[2] { assignedProcessor.Id, assignedProcessor.IPAddress });
					}
				}
			}
			ProcessorsResponse processorsResponse = new ProcessorsResponse(processorWithResponse);
			// Because of short-circuit order the reset is tried only on the first failure, and the
			// retry passes isRetry true, so recursion goes at most one level deep; if the reset
			// returns false the failed response is returned as is.
			if (processorsResponse.ProcessorResponseStateEnum == DeviceResponseStateEnum.Failure && !isRetry && ResetCommunicationIfRequired(processors))
			{
				processorsResponse = PingWithResponseState(processors, isRetry: true);
			}
			return processorsResponse;
		}

		/// <summary>
		/// To reset communication if necessary. pending timeout packet will be sent to APM only when ping fails for the first time.
		/// </summary>
		internal bool ResetCommunicationIfRequired(List<Processor> processors)
		{
			// Only the first processor that is activated and has a MAC address is reset, and that
			// call's result is returned; a null or empty list, or no such processor, gives false.
			bool result = false;
			if (processors != null && processors.Count > 0)
			{
				foreach (Processor processor in processors)
				{
					if (processor.IsActivated && !string.IsNullOrEmpty(processor.MacAddress))
					{
						// The second argument is true when the local network interface address is
						// not chosen manually.
						result = RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().ResetCommunication(processor.MacAddress, !GulliverConfiguration.Instance.IsLocalNicIPAddressSelectionManual);
						break;
					}
				}
			}
			return result;
		}

		private List<ProcessorSystem> GetSystemListFromProcessors(List<Processor> processors)
		{
			List<ProcessorSystem> list = new List<ProcessorSystem>();
			// Keeps first-appearance order without duplicates: processors in systems S1, S1, S2
			// give [S1, S2].
			foreach (Processor processor in processors)
			{
				if (!list.Contains(processor.ProcessorSystemAssignedTo))
				{
					list.Add(processor.ProcessorSystemAssignedTo);
				}
			}
			return list;
		}

		private ReadOnlyCollection<uint> GetProcessorSystemIdList(List<ProcessorSystem> systems)
		{
			List<uint> list = new List<uint>();
			foreach (ProcessorSystem system in systems)
			{
				list.Add(system.Id);
			}
			return list.AsReadOnly();
		}

		private void SaveProjectIfNeeded()
		{
			// Saves only when working designs or users have unsaved changes, and always before the
			// ping is sent.
			if (Cache.GetCache().GetAllDirtyItems(ObjectType.WorkingDesigns).Count > 0 || Cache.GetCache().GetAllDirtyItems(ObjectType.User).Count > 0)
			{
				Project.SaveProject(false, true);
			}
		}

		public bool SetDateTime(List<uint> systemIds)
		{
			// True unless the command result reports failure.
			return !((IDataTransferCommand)DataTransferCommand.SetDateTimeCommand(systemIds.AsReadOnly())).Execute().Failed;
		}

		public override void Update(MonitorValue value)
		{
			if (value.MonitorIdentifier.IsRuntimeProperty)
			{
				switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
				{
				case RuntimePropertyNumberEnum.LoadShedEnabled:
					((RuntimeProperty<LoadShedStatus>)loadShedEnabled).UpdateValueByServer((LoadShedStatus)(object)value.ParameterValue);
					return;
				case RuntimePropertyNumberEnum.ResponseReceivedFromLCS:
					((MonitorableRuntimeProperty<DeviceResponseStateEnum>)responseReceivedFromLCS).UpdateValueByServer((DeviceResponseStateEnum)(object)value.ParameterValue);
					return;
				}
				// The all-connected-devices response is matched by number 251 after a cast to
				// byte, the same number its composite identifier uses below.
				if ((byte)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber == 251)
				{
					((MonitorableRuntimeProperty<DeviceResponseStateEnum>)responseRecievedForAllConnectedDevices).UpdateValueByServer((DeviceResponseStateEnum)(object)value.ParameterValue);
					return;
				}
				// Unmatched runtime numbers and all non-runtime identifiers throw.
				throw new InvalidOperationException();
			}
			_ = ((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber;
			throw new InvalidOperationException();
		}

		protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
		{
			// Only the all-connected-devices and load-shed properties resolve to names; every
			// other number throws.
			if (isRuntimeProperty)
			{
				switch ((RuntimePropertyNumberEnum)propertyNumber)
				{
				case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevices:
					return ((MonitorableRuntimeProperty<DeviceResponseStateEnum>)responseRecievedForAllConnectedDevices).PropertyName;
				case RuntimePropertyNumberEnum.LoadShedEnabled:
					return ((RuntimeProperty<LoadShedStatus>)loadShedEnabled).PropertyName;
				}
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Returns the CompositeMonitorIdentifier instance based on given propertyName 
		/// </summary>
		/// <param name="propertyName">Name of the property</param>
		/// <returns>CompositeMonitorIdentifier instance</returns>
		public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
		{
			Domain domain = (Domain)(object)DomainObject;
			// Names must match these strings exactly, including the spelling Recieved; any other
			// name returns null.
			switch (propertyName)
			{
			case "LoadShedEnabled":
			{
				ReadOnlyCollection<ProcessorSystem> childProcessorSystems2 = domain.GetChildProcessorSystems();
				// Load shed is combined with the LoadShedEnabled calculator over one leaf per child processor
				// system, each using number 74; with no child systems the composite has no
				// children.
				CompositeMonitorIdentifier compositeMonitorIdentifier3 = new CompositeMonitorIdentifier(ObjectId, ObjectType, 74, isRuntimeProperty: true, MonitorValueCalculatorType.LoadShedEnabled);
				if (childProcessorSystems2.Count > 0)
				{
					foreach (ProcessorSystem item2 in childProcessorSystems2)
					{
						LeafMonitorIdentifier leafMonitorIdentifier2 = new LeafMonitorIdentifier(item2.Id, item2.ObjectType, 74, isRuntimeProperty: true);
						compositeMonitorIdentifier3.AddChild(leafMonitorIdentifier2);
					}
				}
				return compositeMonitorIdentifier3;
			}
			case "ResponseRecievedForAllConnectedDevices":
			{
				// Nests each child system's own composite for the same name, combined with the
				// DeviceStateForConnectedDevices calculator, so the result is built recursively down the system tree.
				CompositeMonitorIdentifier compositeMonitorIdentifier2 = new CompositeMonitorIdentifier(ObjectId, ObjectType, 251, isRuntimeProperty: true, MonitorValueCalculatorType.DeviceStateForConnectedDevices);
				{
					foreach (ProcessorSystem childProcessorSystem in domain.GetChildProcessorSystems())
					{
						compositeMonitorIdentifier2.AddChild(((ProcessorSystemRuntimeDomainObject)childProcessorSystem.RuntimeDomainObject).GetCompositeMonitorIdentifier(propertyName));
					}
					return compositeMonitorIdentifier2;
				}
			}
			case "ResponseReceivedFromLCS":
			{
				// Same nesting as the previous case, with the DeviceState calculator and number 245.
				CompositeMonitorIdentifier compositeMonitorIdentifier = new CompositeMonitorIdentifier(ObjectId, ObjectType, 245, isRuntimeProperty: true, MonitorValueCalculatorType.DeviceState);
				{
					foreach (ProcessorSystem childProcessorSystem2 in domain.GetChildProcessorSystems())
					{
						compositeMonitorIdentifier.AddChild(((ProcessorSystemRuntimeDomainObject)childProcessorSystem2.RuntimeDomainObject).GetCompositeMonitorIdentifier(propertyName));
					}
					return compositeMonitorIdentifier;
				}
			}
			default:
				return null;
			}
		}
	}
}
