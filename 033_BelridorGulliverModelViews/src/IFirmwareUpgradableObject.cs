/*
 * Extends activatable model views with firmware upgrade state. It holds upgrade progress, response
 * and diagnostics status, and the upgrade type needed for the device and for each external
 * firmware by name. It also holds the firmware content to install and its href, plus the identity,
 * path and processor details used to target the device.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Services.Core.LAPFramework;
using System.Collections.Generic;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews {
    /// <summary> ///  This interface provides all the ActivatableObject model view functionality. </summary>
    public interface IFirmwareUpgradableObject : IActivatableObjectModelView, IContextAware, INotifyPropertyChanged {
        DeviceFirmwareStatusEnum DeviceFirmwareStatus { get; set; }

        DeviceResponseStateEnum DeviceResponseState { get; set; }

        DeviceFirmwareUpgradeType DeviceFirmwareUpgradeType { get; set; }

        /// <summary>
        /// Keyed by string with one upgrade type for each external firmware, the same shape as the
        /// dictionary that ICcxFirmwareInfoProvider returns.
        /// </summary>
        Dictionary<string, DeviceFirmwareUpgradeType> DeviceExternalFirmwareUpgradeType { get; set; }

        ObjectType ObjectType { get; }

        FirmwareContent FirmwareContent { get; set; }

        List<FirmwareContent> ExternalFirmwareContent { get; set; }

        DeviceClass DeviceClassType { get; }

        string FirmwareHref { get; set; }

        ProcessorModelView ControllingProcessor { get; }

        string FullPathWithoutRootArea { get; }

        DeviceDiagnosticsStatusEnum DeviceDiagnosticsStatus { get; set; }

        bool IsResponding { get; }

        uint Id { get; }

        DomainObjectModelViewBase GetAncestorObject(ObjectType objectType);
    }
}
