/*
 * Hands back the one manager instance it created, so all calls through the same resolver share
 * preferences.
 */
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;

/// <summary>
/// Implementation that resolves the same PreferenceInfoManagerImplementation instance always when ResolvePreferenceInfoManager is called.
/// </summary>
public class SingletonPreferenceInfoManagerResolver : IPreferenceInfoManagerResolver
{
    /// <summary>
    /// Created with the resolver and never replaced.
    /// </summary>
    private readonly PreferenceInfoManagerImplementation preferenceInfoManagerImplementation = new PreferenceInfoManagerImplementation();

    public IPreferenceInfoManager ResolvePreferenceInfoManager()
    {
        return preferenceInfoManagerImplementation;
    }
}
