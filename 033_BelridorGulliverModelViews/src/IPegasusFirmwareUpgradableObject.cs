/*
 * Adds the Pegasus link node and a settable CCX link status to firmware-upgradable devices.
 */
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews {
    /// <summary> This interface provides all the PegasusFirmwareUpgradableObject model view functionality.</summary>
    public interface IPegasusFirmwareUpgradableObject : IFirmwareUpgradableObject {
        PegasusLinkNodeModelView PegasusLinkNode { get; }

        CcxLinkStatus CcxLinkStatus { get; set; }
    }
}
