/*
 * Writes or clears the cloud URL on activated processors and returns a success flag. When no
 * application mode is passed, both calls use the enum's zero value.
 */
using Belridor.Gulliver.PlaceFirst;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface IProcessorCloudConfigurationManager
    {
        bool UpdateCloudURLForActivatedProcs(ApplicationModeType applicationMode = default);

        bool ClearCloudURLForActivatedProcs(ApplicationModeType applicationMode = default);
    }
}
