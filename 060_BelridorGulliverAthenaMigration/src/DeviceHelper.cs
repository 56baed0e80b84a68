/*
 * Removes a device during migration together with the things assigned to it. Its switch legs go
 * first, then the sensors that belong only to it, then the device itself, with each drop logged.
 * For enclosures and control stations, legs and sensors are gathered from their child devices.
 * Cancellation is checked before each phase, so a cancelled run can leave legs removed while the
 * device remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.AthenaMigration
{
	internal static class DeviceHelper
	{
		internal static void Delete(ProjectDomainObjectBase device, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes = ToolboxPlatformTypes.None)
		{
			if (!cancellationToken.IsCancellationRequested)
			{
				// The filter is materialised before any leg is deleted, so deletions cannot change
				// the sequence being walked.
				GetAssignedSwitchLegs(device).Where((SwitchLeg swl) => !swl.IsDeleted).ToList().ForEach(delegate(SwitchLeg swl)
				{
					SwitchlegHelper.Delete(swl, ExceptionHandler, MessageLogger, cancellationToken, reasonType, toolboxPlatformTypes);
				});
			}
			if (!cancellationToken.IsCancellationRequested)
			{
				// Sensors for which HasMultipleAssigment is true for this device are kept.
				GetAssignedSensors(device).Where((SensorBase sensor) => !sensor.IsDeleted && !SensorHelper.HasMultipleAssigment(sensor, device)).ToList().ForEach(delegate(SensorBase sensor)
				{
					SensorHelper.Delete(sensor, ExceptionHandler, MessageLogger, cancellationToken, reasonType, toolboxPlatformTypes);
				});
			}
			if (!cancellationToken.IsCancellationRequested)
			{
				DeleteDevice(device, ExceptionHandler, MessageLogger, cancellationToken, reasonType, toolboxPlatformTypes);
			}
		}

		/// <summary>
		/// Returns true only for a non-null enclosure whose model has enclosure info of type
		/// Athena. A null enclosure or missing info gives false.
		/// </summary>
		internal static bool IsAthenaN3Device(Enclosure enclosure)
		{
			if (enclosure != null && enclosure.ModelInfo.EnclosureInfo != null)
			{
				return enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Athena;
			}
			return false;
		}

		/// <summary>
		/// Matches the device against four types in order, starting with Enclosure. Any other
		/// device type yields an empty list.
		/// </summary>
		internal static IEnumerable<SwitchLeg> GetAssignedSwitchLegs(ProjectDomainObjectBase device)
		{
			List<SwitchLeg> list = new List<SwitchLeg>();
			Enclosure enclosure = device as Enclosure;
			EnclosureDevice enclosureDevice = device as EnclosureDevice;
			ControlStation controlStation = device as ControlStation;
			ControlStationDevice controlStationDevice = device as ControlStationDevice;
			if (enclosure != null)
			{
				list.AddRange(from ed in enclosure.GetEnclosureDevices()
					from swl in ed.GetAssignedSwitchLegs()
					select swl);
			}
			else if (enclosureDevice != null)
			{
				list.AddRange(enclosureDevice.GetAssignedSwitchLegs());
			}
			else if (controlStation != null)
			{
				list.AddRange(from csd in controlStation.GetControlStationDevices()
					from swl in csd.GetAssignedSwitchLegs()
					select swl);
			}
			else if (controlStationDevice != null)
			{
				list.AddRange(controlStationDevice.GetAssignedSwitchLegs());
			}
			return list;
		}

		private static IEnumerable<SensorBase> GetAssignedSensors(ProjectDomainObjectBase device)
		{
			List<SensorBase> list = new List<SensorBase>();
			Enclosure enclosure = device as Enclosure;
			EnclosureDevice enclosureDevice = device as EnclosureDevice;
			ControlStation controlStation = device as ControlStation;
			ControlStationDevice controlStationDevice = device as ControlStationDevice;
			if (enclosure != null)
			{
				list.AddRange(from ed in enclosure.GetEnclosureDevices()
					from sensor in ed.GetAssignedSensors()
					select sensor);
			}
			else if (enclosureDevice != null)
			{
				list.AddRange(enclosureDevice.GetAssignedSensors());
			}
			else if (controlStation != null)
			{
				list.AddRange(from csd in controlStation.GetControlStationDevices()
					from sensor in csd.GetAssignedSensors()
					select sensor);
			}
			else if (controlStationDevice != null)
			{
				list.AddRange(controlStationDevice.GetAssignedSensors());
			}
			return list;
		}

		private static void DeleteDevice(ProjectDomainObjectBase device, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes)
		{
			if (cancellationToken.IsCancellationRequested || device.IsDeleted)
			{
				return;
			}
			try
			{
				AthenaMigrationLogItem athenaMigrationLogItem = null;
				// The item is built before the delete and sent only after the delete returns, so a
				// failed delete logs nothing.
				athenaMigrationLogItem = new AthenaMigrationLogItem(GetDeviceObjectTypeForLog(device), device.Path.FullPathWithoutRootArea, ActionType.Drop, reasonType, toolboxPlatformTypes);
				Enclosure enclosure = device.BelridorParent as Enclosure;
				// When the parent enclosure has exactly one child processor, the whole enclosure
				// is deleted instead of the device. The log item still carries the device's type
				// and path.
				if (enclosure != null && enclosure.GetChildProcessors().Count == 1)
				{
					enclosure.Delete();
				}
				else
				{
					device.Delete();
				}
				if (MessageLogger != null && athenaMigrationLogItem != null)
				{
					MessageLogger(athenaMigrationLogItem);
				}
			}
			catch (Exception obj)
			{
				// With a handler the exception is consumed and reported. Without one it is
				// rethrown with its original stack.
				if (ExceptionHandler != null)
				{
					ExceptionHandler(obj);
					return;
				}
				throw;
			}
		}

		/// <summary>
		/// An enclosure flagged as a processor, or any Processor, is logged as Processor. Every
		/// other device keeps its own object type.
		/// </summary>
		private static ObjectType GetDeviceObjectTypeForLog(ProjectDomainObjectBase device)
		{
			ObjectType result = device.ObjectType;
			Enclosure enclosure = device as Enclosure;
			if ((enclosure != null && enclosure.IsProcessor) || device is Processor)
			{
				result = ObjectType.Processor;
			}
			return result;
		}
	}
}
