/*
 * Progress record for one device class on one link, carrying the class, the link, its name and the
 * link command status. GetProgressInfoAsString returns localized text that names only the class
 * while the status is Started, and for every other status also names the link and the command
 * status.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class DeviceTypeUpdateProgressInfo : ProgressInfo
    {
        /// <summary>
        /// Set only by the constructor and read only when building the non-Started text.
        /// </summary>
        private LinkCommandsStatus commandStatus;

        /// <summary>
        /// Gets the link
        /// </summary>
        public Link Link { get; private set; }

        /// <summary>
        /// Gets the link name
        /// </summary>
        public string LinkName { get; private set; }

        /// <summary>
        /// Gets the device class
        /// </summary>
        public DeviceClass DeviceClassType { get; private set; }

        /// <summary>
        /// Constructor for DeviceTypeUpdateProgressInfo.
        /// </summary>
        /// <param name="link"></param>
        /// <param name="linkName"></param>
        /// <param name="deviceClass"></param>
        /// <param name="operationStatus"></param>
        /// <param name="linkCommandStatus"></param>
        internal DeviceTypeUpdateProgressInfo(Link link, string linkName, DeviceClass deviceClass, FirmwareOperationStatus operationStatus, LinkCommandsStatus linkCommandStatus)
        {
            // All values are fixed at construction: the properties have private setters, and
            // FirmwareOperationStatus is set through the ProgressInfo base.
            this.Link = link;
            this.LinkName = linkName;
            this.DeviceClassType = deviceClass;
            this.FirmwareOperationStatus = operationStatus;
            this.commandStatus = linkCommandStatus;
        }

        /// <summary>
        /// Returns info about the device class being updated.
        /// </summary>
        /// <returns></returns>
        public override string GetProgressInfoAsString()
        {
            // stringManager comes from the ProgressInfo base; each enum is turned into its display
            // string through BelridorEnum.GetValueString before formatting.
            if (FirmwareOperationStatus == FirmwareOperationStatus.Started)
                return this.stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceTypeUpdateProgressInfoGetProgressInfoString5,
                                                    BelridorEnum.GetValueString(this.DeviceClassType));
            else
            {
                return this.stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceTypeUpdateProgressInfoGetProgressInfoString10,
                                                    BelridorEnum.GetValueString(this.DeviceClassType),
                                                    LinkName,
                                                    BelridorEnum.GetValueString(this.commandStatus));
            }
        }
    }
}
