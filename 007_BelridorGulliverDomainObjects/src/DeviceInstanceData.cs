/*
 * Base snapshot for devices. It adds a device-class check to the base validation and gives its own
 * message for missing devices that have a serial number. On its own it finds no live object, so
 * subclasses supply the lookup. The serial number, serial state, class and revision fields are
 * only recorded here, apart from the class and serial number used in the checks.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class DeviceInstanceData : InstanceData
    {
        private static ILogger<DeviceInstanceData> Log => BelridorLogging<DeviceInstanceData>.Log;

        #region Properties

        public uint SerialNumber { get; set; }

        public SerialNumberState SerialNumberState { get; set; }

        public DeviceClass DeviceClassType { get; set; }

        public byte HardwareRevision { get; set; }

        #endregion //Properties

        public override ProjectDomainObjectBase GetDomainObject()
        {
            // Returns null, so a plain DeviceInstanceData always validates as ObjectDoesNotExist.
            // Subclasses override this with a typed Fetch.
            return null;
        }

        public override InstanceDataValidationType Validate()
        {
            InstanceDataValidationType instanceDataValidationType = base.Validate();

            // The class check only runs once existence, XID and type have all passed, so the first
            // failure found is the one returned.
            if (instanceDataValidationType == InstanceDataValidationType.NoError)
            {
                DomainDeviceBase domainDeviceBase = GetDomainObject() as DomainDeviceBase;

                // If the live object is not a DomainDeviceBase, the class check is skipped and
                // NoError stands.
                if (domainDeviceBase != null && domainDeviceBase.DeviceClassType != DeviceClassType)
                {
                    instanceDataValidationType = InstanceDataValidationType.DeviceClassChanged;
                    Log.LogInformation("Import fails {ObjectType}:{ObjectId} as device class of InstanceData: {InstanceDataDeviceClass} and DomainObject: {DomainObjectDeviceClass} do not match", ObjectType, Id, DeviceClassType, domainDeviceBase.DeviceClassType);
                }
            }

            return instanceDataValidationType;
        }

        public override string GetInfoMessage(InstanceDataValidationType validationType)
        {
            string infoMessage = base.GetInfoMessage(validationType);

            if (validationType == InstanceDataValidationType.ObjectDoesNotExist)
            {
                // A missing device with a nonzero serial number gets the mismatched-device text.
                // With serial number 0 it keeps the base missing-object text.
                if (SerialNumber > 0)
                {
                    // A null Name is formatted as an empty string.
                    infoMessage = string.Format(Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Infrastructure.I18N.I18NStringKey.StartupWizard_ImportPreviousProjectDatabase_SpecifyMismatchedDevice), Name ?? string.Empty);
                }
            }

            return infoMessage;
        }
    }
}
