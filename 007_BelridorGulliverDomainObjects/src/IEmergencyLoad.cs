/*
 * Exposes a load's emergency mode type and its ELCDModelInfo model.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IEmergencyLoad
    {
        EmergencyModeType EmergencyModeType { get; }
        ModelInfo ELCDModelInfo { get; }
    }
}
