/*
 * Device groups that can be picked for identification, each carrying an I18NInformation
 * display-string id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum IdentifyDeviceGroup
    {
        [I18NInformation(18462)]
        Shades,

        [I18NInformation(18463)]
        WallControls,

        [I18NInformation(18464)]
        Equipment
    }
}
