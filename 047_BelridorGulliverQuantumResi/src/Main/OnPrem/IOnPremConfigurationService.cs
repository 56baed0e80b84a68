/*
 * Reading and saving the on-premises connection settings (written from OnPremConfigurationService,
 * which implements it; the first commit lacks it).
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem;

public interface IOnPremConfigurationService
{
    string GetConfigurationValue(string key);

    bool SaveConfiguration(Dictionary<string, string> keyValueDictionary);
}
