/*
 * Remedy for a duplicate serial number hit while syncing a control-station device. It re-fetches
 * the device and finds the object that already holds the new serial. It proceeds only when that
 * object is itself staged in this sync with a different serial; otherwise it throws a
 * PreValidationException. When the holder is BLEAP-activatable, the holder, the device and
 * activation data built from the staged device go to
 * SerialNumberUtils.CorrectActivationDataForDevicesWithDuplicateSerialNumber. The success and
 * failure hooks change how the original error is reported.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using static Belridor.PCDesigner.SystemSync.StagedObjectsHelpers.SyncUtilities;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ControlStationDeviceSync.ControlStationDeviceSerialNumberRecovery
{
	[BelridorLogging]
	internal class ControlStationDeviceSerialNumberAutoFix : Remedy
	{
		/// <summary>
		/// The SerialNumber error raised by the property setter. It supplies the device, the wanted
		/// serial number and the report option that the hooks adjust.
		/// </summary>
		private SetPropertyError<ControlStationDevice, uint> nonUniqueSerialNumberError;

		private StagedControlStationDevice stagedCsdToSync;

		private IDomainObjectLoader domainObjectLoader;

		private IStagedObjectsRepository stagedObjectsRepository;

		private ControlStationDevice ProblemControlStationDevice => nonUniqueSerialNumberError.ProblemDomainObject;

		private uint NewSerialNumber => nonUniqueSerialNumberError.NewPropertyValue;

		private string DevicePath => nonUniqueSerialNumberError.ProblemDomainObject.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;

		protected override string ActionTakenMessageOnSuccess => StringManagerReader.GetString(I18NStringKey.CsdSerialNumberDuplicateRemedySuccessMsg, NewSerialNumber, DevicePath);

		protected override string UserActionMessageOnFailure => StringManagerReader.GetString(I18NStringKey.CsdSerialNumberDuplicateRemedyFailMsg, NewSerialNumber, DevicePath);

		private static ILogger<ControlStationDeviceSerialNumberAutoFix> Log => BelridorLogging<ControlStationDeviceSerialNumberAutoFix>.Log;

		public ControlStationDeviceSerialNumberAutoFix(SetPropertyError<ControlStationDevice, uint> error, StagedControlStationDevice stagedCsdToSync, IDomainObjectLoader domainObjectLoader, IStagedObjectsRepository stagedObjectsRepository)
		{

			nonUniqueSerialNumberError = error;
			this.stagedCsdToSync = stagedCsdToSync;
			this.domainObjectLoader = domainObjectLoader;
			this.stagedObjectsRepository = stagedObjectsRepository;
		}

		protected override void TryRemedy()
		{

			FixDuplicateSerialNumber();
		}

		protected override void OnRemedyFailure(Exception ex)
		{

			// On failure the error drops to log-only, so the user is not shown it. The failure is
			// still logged.
			nonUniqueSerialNumberError.UserReport = UserReportOptions.DoNotShowToUser;
			Log.LogError(ex, "{ClassName} has failed to set SerialNumber of device:{DeviceId} to {NewSerialNumber}", GetType().Name, ProblemControlStationDevice.Id, NewSerialNumber);
		}

		protected override void OnRemedySuccess()
		{

			Log.LogInformation("Remedied duplicate serial Number of CSD with id = {DeviceId} and name {DevicePath}", ProblemControlStationDevice.Id, ProblemControlStationDevice.Path.FullPathWithoutRootAreaAndProcessorSystemName);
			// An error whose reporting was turned off stays off. Otherwise a ShowAsNeedsUserAction error
			// from the setter becomes ShowAsAutoFixedInAfterActionReport.
			if (nonUniqueSerialNumberError.UserReport != UserReportOptions.DoNotShowToUser)
			{
				nonUniqueSerialNumberError.UserReport = UserReportOptions.ShowAsAutoFixedInAfterActionReport;
			}
		}

		private void FixDuplicateSerialNumber()
		{
			// The device is fetched again by id. If none is found, nothing is done and no
			// exception is thrown.
			if (domainObjectLoader.Fetch(ProblemControlStationDevice.Id, ObjectType.ControlStationDevice) is ControlStationDevice csd)
			{
				ProjectDomainObjectBase item = (ProjectDomainObjectBase)SerialNumberHelper.CheckSerialNumberUniquenessAcrossSystem(csd, NewSerialNumber);
				// For example, suppose device A wants serial 500 and device B holds 500. B must
				// have a staged entry with a serial other than 500, such as 700. Without it, the
				// duplicate cannot be resolved, and the else branch throws.
				if (stagedObjectsRepository.Get(ObjectType.ControlStationDevice, (StagedControlStationDevice stagedCsd) => stagedCsd.ObjectId == item.Id && stagedCsd.SerialNumber.HasValue && stagedCsd.SerialNumber.Value != NewSerialNumber) != null)
				{
					if (item is IBleapActivatableObject bleapActivatableObject)
					{
						// The activation data mirrors what the property setter validated, but it
						// reads the staged state and device class directly, without the NonBleap
						// or 0 defaults the setter applies.
						SerialNumberState convertedSerialNumberState = ConvertStagedEnumToDOEnum<SerialNumberState, StagedEnums.SerialNumberState>(stagedCsdToSync.SerialNumberState.Value);
						ActivationData activationData = new ActivationData
						{
							SerialNumber = stagedCsdToSync.SerialNumber.Value,
							SerialNumberState = convertedSerialNumberState,
							DeviceClass = (DeviceClass)stagedCsdToSync.DeviceClass.Value
						};
						SerialNumberUtils.CorrectActivationDataForDevicesWithDuplicateSerialNumber(bleapActivatableObject, csd, activationData);
					}
				}
				else
				{
					throw new PreValidationException("ProcSync | Duplicate Serial Number cannot be auto-fixed because Swapped Object does not have any Update modification");
				}
			}
		}
	}
}
