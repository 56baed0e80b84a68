/*
 * Reads and saves the on-premises connection settings through BelridorServiceConnectionUrlProvider,
 * and returns an empty string instead of failing when a key is missing or has no value.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem;

public class OnPremConfigurationService : IOnPremConfigurationService
{
    public string GetConfigurationValue(string key)
    {
        try
        {
            return BelridorServiceConnectionUrlProvider.GetConnectionString(key) ?? string.Empty;
        }
        catch (KeyNotFoundException)
        {
            return string.Empty;
        }
    }

    public bool SaveConfiguration(Dictionary<string, string> keyValueDictionary)
    {
        return BelridorServiceConnectionUrlProvider.SaveConfiguration(keyValueDictionary);
    }
}
