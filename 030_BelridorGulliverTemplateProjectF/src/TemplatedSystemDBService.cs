/*
 * Holds the templated system attached to the open project and drives two flows: turning the open
 * project into a cloud-connected system, and preparing a system database file for opening or
 * updating. The TemplatedSystem property is the shared state, and its setter keeps
 * IsTemplatedSystemDB in step, so every method that stores or clears a system goes through it.
 * CreateCloudConnectedTemplatedSystem resets the project first. It then builds a DTO from the
 * create record, stores the system, clears template details and only then sets the place ID. The
 * PrepareTemplatedSystem overloads copy their record into a DTO and hand it to PrepareInternal,
 * which converts the database file before storing anything.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    [BelridorLogging]
    public class TemplatedSystemDBService
    {
        /// <summary>
        /// Backing field for TemplatedSystem; write it through the property so IsTemplatedSystemDB
        /// stays in step.
        /// </summary>
        private TemplatedSystem templatedSystem;
        protected bool isDisposed = false;

        /// <summary>
        /// True exactly when TemplatedSystem was last set to a non-null value; being a public
        /// field, it can also be changed outside the setter.
        /// </summary>
        public bool IsTemplatedSystemDB = false;
        /// <summary>
        /// Converter that PrepareInternal calls with the system database path; it defaults to
        /// TemplatedProjectUtilities.AttachAndConvertProjectDatabase and, being readonly, is fixed
        /// once the object is constructed.
        /// </summary>
        private readonly Func<string, ProjectConversionResult> convertProjectDatabase = TemplatedProjectUtilities.AttachAndConvertProjectDatabase;

        public TemplatedSystemDBService()
        {
        }

        public TemplatedSystem TemplatedSystem
        {
            get { return this.templatedSystem; }
            set
            {
                this.templatedSystem = value;
                // There's no need to look for a CloudSyncable Guid in the database since System info can only be added
                // from the UI.
                IsTemplatedSystemDB = this.templatedSystem != null;
            }
        }

        /// <summary>
        /// Returns true whenever TemplatedSystem ends up null, so it also reports success when no
        /// system was set.
        /// </summary>
        public bool ClearTemplatedSystemDetails()
        {
            if (IsTemplatedSystemDB)
            {
                this.TemplatedSystem = null;
            }

            return this.TemplatedSystem == null;
        }

        /// <summary>
        /// The system built from the DTO is stored before the IDs are compared, so a mismatched ID
        /// still leaves the new system in place and returns false; a null result compares null with
        /// the DTO Id and also gives false.
        /// </summary>
        public virtual bool SetTemplatedSystem(TemplatedSystemDTO templatedSystemDTO)
        {
            this.TemplatedSystem = TemplatedSystem.CreateTemplateSystemFromDTO(templatedSystemDTO);
            return (this.TemplatedSystem?.SystemID == templatedSystemDTO.Id);
        }

        /// <summary>
        /// Unlike ClearTemplatedSystemDetails, this clears without checking IsTemplatedSystemDB.
        /// </summary>
        public void Cleanup()
        {
            this.TemplatedSystem = null;
        }

        /// <summary>
        /// Convert the current project into a templated system project
        /// </summary>
        /// <param name="createRecord"></param>
        /// <returns></returns>
        public bool CreateCloudConnectedTemplatedSystem(TemplatedSystemCreateRecord createRecord)
        {
            bool isSystemProjectCreationSuccessful = false;

            // Any exception from the reset or creation steps is logged in the catch and the method
            // returns false; steps that already ran are not undone.
            try
            {
                // The reset runs before creation, so project details, cloud data, installer, view
                // and network settings are already changed even if CreateTemplateSystem then
                // returns false.
                ResetProjectAndSettings();
                if (this.CreateTemplateSystem(createRecord))
                {
                    // PlaceId is written only after the system is stored and the template details
                    // are cleared.
                    Project.Fetch().PlaceIntegrationDetails.PlaceId = createRecord.PlaceId;
                    Log.LogInformation("myRoomXC | PlaceID is set to SystemPlaceID: {PlaceId} successfully",createRecord.PlaceId);
                    isSystemProjectCreationSuccessful = true;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "myRoomXC | An error occurred while making current project GUID:{TemplateId} as System project GUID: {SystemId}",createRecord.TemplateId,createRecord.SystemId);
            }

            return isSystemProjectCreationSuccessful;
        }
        private void ResetProjectAndSettings()
        {
              Project project = Project.Fetch();

            // Equivalent code to C++ from clearTheTemplateSettings and clearTheTemplateProjectInfo
            TemplatedProjectServicesContainer.GetProjectTemplateDBService().ResetProjectDetailsForTemplatedProject();

            Log.LogInformation("myRoomXC | Making Current Project As System Project: Cleaned up existing project GUID & Cloud Data.");

            // Resets the root area XID and turns on cloud sync after the template service has
            // cleared the project details.
            project.GetRootArea().ResetXid();
            project.EnableCloudSync = true;

            // During live edit sessions, it is possible that cert numbers might exist prior to this action, as a workaround, we will clear it
            ProcessorSystem processorSystem = project.AllProcessorSystems[0];
            // Only the first processor system in AllProcessorSystems is checked and has its
            // subsystem certificates reset.
            if (processorSystem.HasSubsystemCertificateV2)
            {
                processorSystem.ResetSubSystemCertificates();
                Log.LogWarning("myRoomXC | Error Case | Template has sub system cert");
            }

            TemplatedProjectUtilities.SetCurrentUserInfoInPrimaryInstaller();
            Log.LogInformation("myRoomXC | Making Current Project As system Project: Setting Primary installer information to current user.");

            // Forces the application view preference to Classic, whatever it was before.
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ApplicationView, PreferenceTypes.Project, PreferenceEnumerations.ApplicationView.ListView);
            Log.LogInformation("myRoomXC | Project Mode is set to Classic view.");

            project.ResetCCXNetworkCredentials();
            Log.LogInformation("myRoomXC | Making Current Project As System Project: Reset CCX network credentials");
        }

        /// <summary>
        /// Returns true only when the system is stored with a matching ID and the template service
        /// then clears template details; if storing fails, template details are left untouched.
        /// </summary>
        private bool CreateTemplateSystem(TemplatedSystemCreateRecord templatedSystemCreateRecord)
        {
            bool result = false;

            // The DTO's TemplateVersion is taken from TemplateArtifactLatestVersionId, and the
            // artifact reference wraps SystemArtifactId.
            TemplatedSystemDTO templateSystemDTO = new()
            {
                Id = templatedSystemCreateRecord.SystemId,
                ProjectDatabaseArtifactReference = new TemplateProjectDatabaseArtifactResponseDto() { Id = templatedSystemCreateRecord.SystemArtifactId },
                AreaId = templatedSystemCreateRecord.PlaceAreaId,
                TemplateVersion = templatedSystemCreateRecord.TemplateArtifactLatestVersionId,
                TemplateId = templatedSystemCreateRecord.TemplateId
            };

            if (this.SetTemplatedSystem(templateSystemDTO))
            {
                Log.LogInformation("myRoomXC | Making Current Project As System Project: Added System ID {SystemId} to database.", templatedSystemCreateRecord.SystemId);

                if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().ClearTemplateDetails())
                {
                    result = true;
                    Log.LogInformation("myRoomXC | Making Current Project As System Project: Cleaned up existing template details.");
                }
                else
                {
                    Log.LogWarning("myRoomXC | Making Current Project As System Project: Failed to Clean existing template details.");
                }
            }

            return result;
        }

        public bool ContainsActivatedProcessor()
        {
            // Called only for its effect; its return value is discarded before CacheManager.GetAll
            // reads the processors.
            DomainObjects.CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Processor);

            foreach (Processor processor in CacheManager.GetAll(ObjectType.Processor).OfType<Processor>())
            {
                // Returns on the first activated processor; a processor that is not a
                // DomainDeviceBase counts as not activated.
                if ((processor as DomainDeviceBase)?.SerialNumberState == SerialNumberState.Verified)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing for a null object or a null SystemID; that check also keeps the Guid cast
        /// below from failing.
        /// </summary>
        public void SetTemplatedSystem(TemplatedSystem templatedSystemObject)
        {
            if (templatedSystemObject == null || templatedSystemObject.SystemID == null)
                return;
            this.TemplatedSystem = templatedSystemObject;
            // Update cloud object details for the processor system
            Project project =Project.Fetch();
            // Treats the first processor system as the root and writes the system ID into its
            // cloud syncable object details.
            ProcessorSystem rootDeviceBase = project.AllProcessorSystems[0];
            var cloudSyncableObjectDetails = rootDeviceBase.GetCloudSyncableObjectDetails();
            cloudSyncableObjectDetails.UpdateCloudObjectDetails((Guid)templatedSystemObject.SystemID);
        }

        /// <summary>
        /// When the record has no DTO, Id becomes Guid.Empty and the channel and subnet fields stay
        /// null, so the later ID check in SetTemplatedSystem compares against Guid.Empty.
        /// </summary>
        public (bool isSuccess, string errorMessage) PrepareTemplatedSystem(TemplatedSystemOpenRecord templatedSystemOpenRecord)
        {
            TemplatedSystemDTO templateSystemDTO = new()
            {
                Id = templatedSystemOpenRecord.TemplatedSystemDTO?.Id ?? Guid.Empty,
                ProjectDatabaseArtifactReference = new TemplateProjectDatabaseArtifactResponseDto() { Id = templatedSystemOpenRecord.SystemArtifactId },
                AreaId = templatedSystemOpenRecord.PlaceAreaId,
                TemplateVersion = templatedSystemOpenRecord.TemplateArtifactLatestVersionId,
                TemplateId = templatedSystemOpenRecord.TemplateId,
                IntendedCcxChannels = templatedSystemOpenRecord.TemplatedSystemDTO?.IntendedCcxChannels ?? null,
                IntendedCcaChannels = templatedSystemOpenRecord.TemplatedSystemDTO?.IntendedCcaChannels ?? null,
                CcaSubnetAddresses = templatedSystemOpenRecord.TemplatedSystemDTO?.CcaSubnetAddresses ?? null
            };

            return PrepareInternal(templateSystemDTO, templatedSystemOpenRecord.SystemFilePath);
        }

        /// <summary>
        /// Unlike the open overload, this does not copy the channel and subnet fields, so they are
        /// left unset in the DTO.
        /// </summary>
        public (bool isSuccess, string errorMessage) PrepareTemplatedSystem(TemplatedSystemUpdateRecord templatedSystemUpdateRecord)
        {
            TemplatedSystemDTO templateSystemDTO = new()
            {
                Id = templatedSystemUpdateRecord.TemplatedSystemRecord.SystemId,
                ProjectDatabaseArtifactReference = new TemplateProjectDatabaseArtifactResponseDto() { Id = templatedSystemUpdateRecord.TemplatedSystemRecord.SystemArtifactId },
                AreaId = templatedSystemUpdateRecord.TemplatedSystemRecord.PlaceAreaId,
                TemplateVersion = templatedSystemUpdateRecord.TemplatedSystemRecord.TemplateArtifactLatestVersionId,
                TemplateId = templatedSystemUpdateRecord.TemplatedSystemRecord.TemplateId
            };

            return PrepareInternal(templateSystemDTO, templatedSystemUpdateRecord.SystemFilePath);
        }

        private (bool isSuccessReturn, string errorMessageReturn) PrepareInternal(
            TemplatedSystemDTO templatedSystemDTO, string filePath)
        {
            bool isSuccess = false;

            // Conversion runs first and the system is stored only when the status is
            // Success; the converter's error message is returned either way,
            // so a failed conversion gives (false, its message).
            var result = convertProjectDatabase(filePath);


            if (result.status == ProjectConversionStatus.Successful)
            {
                isSuccess = SetTemplatedSystem(templatedSystemDTO);
            }

            return (isSuccess, result.errorMessage);
        }

        /// <summary>
        /// Shared static logger used by every method in the class.
        /// </summary>
        private static ILogger<TemplatedSystemDBService> Log => BelridorLogging<TemplatedSystemDBService>.Log;
    }
}
