/*
 * Copies each property of a staged control-station device onto the matching domain device, one
 * property at a time, and turns validation failures into recoverable errors in the shared
 * diagnostic collector. The static SetAll builds a one-use setter that holds the device pair, the
 * collector, the loader and the staged repository, then runs the individual setters in a fixed
 * order. Most setters keep the existing value when the staged value is absent or rejected. A
 * duplicate serial number instead goes to a serial-number auto-fix remedy, and a rejected name
 * goes to a name auto-fix remedy.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ControlStationDeviceSync
{
	[BelridorLogging]
	internal sealed class ControlStationDevicePropertySetter
	{
		private static ILogger<ControlStationDevicePropertySetter> Log => BelridorLogging<ControlStationDevicePropertySetter>.Log;

		private readonly ControlStationDevice controlStationDevice;

		private readonly StagedControlStationDevice stagedControlStationDevice;

		private readonly SystemSyncCommon.IDiagnosticCollector diagnosticCollector;

		private readonly SystemSync.OverallProcess.IStagedObjectsRepository stagedObjectsRepository;

		private readonly SystemSync.OverallProcess.IDomainObjectLoader domainObjectLoader;

		/// <summary>
		/// Private constructor, reached only through the static SetAll, so each instance serves
		/// exactly one device and staged pair.
		/// </summary>
		private ControlStationDevicePropertySetter(
			ControlStationDevice controlStationDevice,
			StagedControlStationDevice stagedControlStationDevice,
			SystemSyncCommon.IDiagnosticCollector diagnosticCollector,
			SystemSync.OverallProcess.IDomainObjectLoader domainObjectLoader,
			SystemSync.OverallProcess.IStagedObjectsRepository stagedObjectsRepository)
		{

			this.controlStationDevice = controlStationDevice;
			this.stagedControlStationDevice = stagedControlStationDevice;
			this.diagnosticCollector = diagnosticCollector;
			this.domainObjectLoader = domainObjectLoader;
			this.stagedObjectsRepository = stagedObjectsRepository;
		}

		internal static void SetAll(
			ControlStationDevice controlStationDevice,
			StagedControlStationDevice stagedControlStationDevice,
			SystemSyncCommon.IDiagnosticCollector diagnosticCollector,
			SystemSync.OverallProcess.IDomainObjectLoader domainObjectLoader,
			SystemSync.OverallProcess.IStagedObjectsRepository stagedObjectsRepository)
		{

			ControlStationDevicePropertySetter controlStationDevicePropertySetter = new ControlStationDevicePropertySetter(controlStationDevice, stagedControlStationDevice, diagnosticCollector, domainObjectLoader, stagedObjectsRepository);
			controlStationDevicePropertySetter.SetAll();
		}

		/// <summary>
		/// Exceptions that a setter does not catch (for example, from the unguarded BACnet, IsAuto,
		/// Notes or order assignments) escape to ControlStationDeviceSyncer. They are recorded
		/// there as a non-recoverable error, and every setter after the failing one is skipped.
		/// </summary>
		private void SetAll()
		{

			SetIntegrationId();
			SetName();
			SetSerialNumberAndState();
			SetHardwareRevision();
			SetManualProgrammed();
			SetBacnetId();
			SetIsAuto();
			SetNotes();
			SetOrderOnCommunicationLink();
			SetIsSceneSaveEnabled();
		}

		private void SetIntegrationId()
		{

			// A missing id or an id of 0 counts as "no id supplied", so the device keeps its
			// current IntegrationId.
			if (!stagedControlStationDevice.IntegrationId.HasValue || stagedControlStationDevice.IntegrationId.Value == 0)
			{
				return;
			}
			try
			{
				// The assignment is wrapped in an edit on the global IntegrationIdManager. If it
				// throws before EndEdit, the error handler calls CancelEdit so the manager is not
				// left mid-edit.
				IntegrationIdManager.GetManager().BeginEdit();
				controlStationDevice.IntegrationId = stagedControlStationDevice.IntegrationId;
				IntegrationIdManager.GetManager().EndEdit();
			}
			catch (PreValidationException ex)
			{
				OnErrorUpdatingIntegrationID(controlStationDevice, ex);
			}
			catch (Exception ex)
			{
				OnErrorUpdatingIntegrationID(controlStationDevice, ex);
			}
		}

		/// <summary>
		/// Shared failure path for SetIntegrationId. It logs the exception, cancels the manager
		/// edit that was begun, and records a recoverable error whose remedy leaves the old
		/// IntegrationId in place.
		/// </summary>
		private void OnErrorUpdatingIntegrationID(ControlStationDevice controlStationDevice, Exception ex)
		{

			Log.LogError(ex);
			IntegrationIdManager.GetManager().CancelEdit();
			SetPropertyError<ControlStationDevice, uint?> error = new SetPropertyError<ControlStationDevice, uint?>(controlStationDevice, "IntegrationId", stagedControlStationDevice.IntegrationId, SystemSyncCommon.UserReportOptions.ShowAsNeedsUserAction, "Unable to set new IntegrationId due to " + ex.Message);
			SystemSync.StagedObjectsHelpers.SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
		}

		private void SetSerialNumberAndState()
		{

			if (!stagedControlStationDevice.SerialNumber.HasValue)
			{
				return;
			}
			try
			{
				// With no staged state, the state defaults to Unknown. For example, serial 1234
				// with a null state is validated and stored as Unknown.
				SerialNumberState convertedSerialNumberState = SerialNumberState.Unknown;
				if (stagedControlStationDevice.SerialNumberState.HasValue)
				{
					convertedSerialNumberState = SystemSync.StagedObjectsHelpers.SyncUtilities.ConvertStagedEnumToDOEnum<SerialNumberState, StagedEnums.SerialNumberState>(stagedControlStationDevice.SerialNumberState.Value);
				}
				// A missing device class becomes DeviceClass 0 for the validity check.
				DeviceClass deviceClass = (DeviceClass)(stagedControlStationDevice.DeviceClass.HasValue ? ((int)stagedControlStationDevice.DeviceClass.Value) : 0);
				ActivationData value = new ActivationData
				{
					DeviceClass = deviceClass,
					SerialNumber = stagedControlStationDevice.SerialNumber.Value,
					SerialNumberState = convertedSerialNumberState
				};
				// The validity result decides what happens. NotSyncable records an
				// error and skips the change. SyncWithWarning records a mismatch but
				// still applies the change. Any other result applies it with no diagnostic.
				SerialNumberSyncValidity serialNumberSyncValidity = SerialNumberUtils.GetSerialNumberSyncValidity(value, controlStationDevice);
				if (serialNumberSyncValidity == SerialNumberSyncValidity.NotSyncable)
				{
					SystemSync.StagedObjectsHelpers.SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, new SetPropertyError<ControlStationDevice, uint>(controlStationDevice, "SerialNumber", stagedControlStationDevice.SerialNumber.Value, SystemSyncCommon.UserReportOptions.ShowAsNeedsUserAction, $"Unable to set new SerialNumber due to failed preconditions validations where received serial number state = {stagedControlStationDevice.SerialNumberState.GetValueOrDefault()} and device class = {stagedControlStationDevice.DeviceClass}."));
					return;
				}
				if (serialNumberSyncValidity == SerialNumberSyncValidity.SyncWithWarning)
				{
					diagnosticCollector.AddRecoverableError(new ActivatedDeviceDoesNotMatchLogicalDevice(value, controlStationDevice));
				}
				// The serial number is assigned before the state. A PreValidationException from
				// either assignment lands in the catch below.
				controlStationDevice.SerialNumber = stagedControlStationDevice.SerialNumber.Value;
				controlStationDevice.SerialNumberState = convertedSerialNumberState;
			}
			catch (PreValidationException preValidationException)
			{
				Log.LogError(preValidationException);
				SetPropertyError<ControlStationDevice, uint> controlStationDevicePropertyError = new SetPropertyError<ControlStationDevice, uint>(controlStationDevice, "SerialNumber", stagedControlStationDevice.SerialNumber.Value, SystemSyncCommon.UserReportOptions.ShowAsNeedsUserAction, "Unable to set new SerialNumber due to prevalidation exception " + preValidationException.Message);
				// Only a duplicate-serial rejection gets the auto-fix remedy. Every other
				// prevalidation failure leaves the previous serial number.
				if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SerialNumberUniqueForDeviceIdenticalPropertiesException)
				{
					diagnosticCollector.AddAndRunRemedyForRecoverableError(controlStationDevicePropertyError, new ControlStationDeviceSerialNumberRecovery.ControlStationDeviceSerialNumberAutoFix(controlStationDevicePropertyError, stagedControlStationDevice, domainObjectLoader, stagedObjectsRepository));
					return;
				}
				SystemSync.StagedObjectsHelpers.SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, controlStationDevicePropertyError);
			}
		}

		private void SetHardwareRevision()
		{

			byte? hardwareRevision = stagedControlStationDevice.HardwareRevision;
			if (!hardwareRevision.HasValue)
			{
				// A missing staged revision is reported, and the device revision stays unchanged.
				SystemSync.StagedObjectsHelpers.SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, new SetPropertyError<ControlStationDevice, byte?>(controlStationDevice, "HardwareRevision", null, SystemSyncCommon.UserReportOptions.ShowAsNeedsUserAction, "Invalid HardwareRevision"));
				return;
			}
			if (stagedControlStationDevice.DeviceClass.HasValue)
			{
				// The value stored comes from the model lookup for the staged device class, not
				// from the staged byte. With no device class, the revision is left as it was.
				controlStationDevice.HardwareRevision = ModelInfoObjectBase.GetDeviceHardwareRevision(stagedControlStationDevice.DeviceClass.Value);
			}
		}

		private void SetManualProgrammed()
		{
			// A device that cannot be manually programmed only produces an error when the staged
			// flag asks for true. A staged false is silently ignored.
			if (controlStationDevice.CanBeManuallyProgrammed)
			{
				controlStationDevice.IsManuallyProgrammed = stagedControlStationDevice.ManualProgrammed;
			}
			else if (stagedControlStationDevice.ManualProgrammed)
			{
				SystemSync.StagedObjectsHelpers.SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, new SetPropertyError<ControlStationDevice, bool>(controlStationDevice, "IsManuallyProgrammed", stagedControlStationDevice.ManualProgrammed, SystemSyncCommon.UserReportOptions.ShowAsNeedsUserAction, "CSD cannot be manually programmed"));
			}
		}

		private void SetBacnetId()
		{

			// Copied directly, with no validation or error handling here.
			controlStationDevice.BACNetId = stagedControlStationDevice.BacnetId;
		}

		private void SetIsAuto()
		{

			controlStationDevice.IsAuto = stagedControlStationDevice.IsAuto;
		}

		private void SetNotes()
		{
			// A null staged note keeps the existing notes. An empty string is copied and clears
			// them.
			if (stagedControlStationDevice.Notes != null)
			{
				controlStationDevice.Notes = stagedControlStationDevice.Notes;
			}
		}

		private void SetOrderOnCommunicationLink()
		{

			int? orderOnCommunicationLink = stagedControlStationDevice.OrderOnCommunicationLink;
			if (!orderOnCommunicationLink.HasValue)
			{
				// A missing order is reported as a recoverable error, and the current order is
				// kept.
				SystemSync.StagedObjectsHelpers.SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, new SetPropertyError<ControlStationDevice, int?>(controlStationDevice, "OrderOnCommunicationLink", null, SystemSyncCommon.UserReportOptions.ShowAsNeedsUserAction, "Invalid OrderOnCommunicationLink"));
			}
			else
			{
				controlStationDevice.OrderOnCommunicationLink = stagedControlStationDevice.OrderOnCommunicationLink.Value;
			}
		}

		private void SetIsSceneSaveEnabled()
		{

			try
			{
				controlStationDevice.IsSceneSaveEnabled = stagedControlStationDevice.IsSceneSaveEnabled;
			}
			catch (PreValidationException ex)
			{
				Log.LogError(ex);
				SetPropertyError<ControlStationDevice, bool> error = new SetPropertyError<ControlStationDevice, bool>(controlStationDevice, "IsSceneSaveEnabled", stagedControlStationDevice.IsSceneSaveEnabled, SystemSyncCommon.UserReportOptions.ShowAsNeedsUserAction, "Unable to set new IsSceneSaveEnabled due to " + ex.Message);
				SystemSync.StagedObjectsHelpers.SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy<ControlStationDevice, bool>(diagnosticCollector, error);
			}
		}

		private void SetName()
		{
			try
			{
				controlStationDevice.Name = stagedControlStationDevice.Name;
			}
			catch (PreValidationException ex)
			{
				Log.LogError(ex);
				// Unlike the other errors, this one goes to
				// DomainObjectNameAutoFix instead of the
				// leave-as-previous-value remedy.
				SetPropertyError<ControlStationDevice, string> error = new SetPropertyError<ControlStationDevice, string>(controlStationDevice, "Name", stagedControlStationDevice.Name, SystemSyncCommon.UserReportOptions.ShowAsNeedsUserAction, ex.Message);
				diagnosticCollector.AddAndRunRemedyForRecoverableError(error, new ObjectSyncCommon.Recovery.DomainObjectNameAutoFix<ControlStationDevice>(error));
			}
		}
	}
}
