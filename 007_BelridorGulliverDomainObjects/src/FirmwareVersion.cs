/*
 * Written here from its one caller, Processor.IsProcessorTypeCompatible, which compares a
 * ProcessorFirmwareInfo.Version (029's CommunicationManager.VersionNumber) with it; inferred: firmware info that
 * a processor reports carries a version above the file-path default Version1, so Version2 is the first checked.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public static class FirmwareVersion
    {
        public const CommunicationManager.VersionNumber ProcessorSystem = CommunicationManager.VersionNumber.Version2;
    }
}
