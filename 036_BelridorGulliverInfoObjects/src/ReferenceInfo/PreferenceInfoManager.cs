/*
 * Gives every caller one point to obtain the preference manager. GetManager asks whichever
 * resolver is currently set, so swapping the resolver changes what later calls return.
 */
#region Using directives

using Belridor.Gulliver.Infrastructure.I18N;

#endregion

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;

/// <summary>
///     Manager Class for PreferenceInfoImplementation
/// </summary>
public static class PreferenceInfoManager
{
    /// <summary>
    /// Gets or sets the preference info manager resolver that resolves the IPreferenceInfoManager. 
    /// </summary>
    public static IPreferenceInfoManagerResolver PreferenceInfoManagerResolver { get; set; } = new SingletonPreferenceInfoManagerResolver();

    /// <summary>
    /// Gets the IPreferenceInfoManager.
    /// </summary>
    public static IPreferenceInfoManager GetManager()
    {
        // The manager is resolved on every call, not cached here.
        return PreferenceInfoManagerResolver.ResolvePreferenceInfoManager();
    }
}
