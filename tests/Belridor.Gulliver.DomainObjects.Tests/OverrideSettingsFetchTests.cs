using System;
using System.Reflection;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// An override-settings fetch looks the cache up under the types the four override classes carry.
/// </summary>
[Collection("Configured")]
public class OverrideSettingsFetchTests
{
    /// <summary>
    /// Indirect-brightness and hold-visor settings held in the cache are found there by id, not asked of the database.
    /// </summary>
    [Fact]
    public void CachedOverrideSettingsAreFetchedByTheirOwnTypes()
    {
        // The cache is internal to the infrastructure assembly; the domain objects reach it as the test does here.
        Type cacheType = typeof(IDomainObject).Assembly.GetType("Belridor.Gulliver.Infrastructure.CachingFramework.Cache", true)!;
        object cache = cacheType.GetMethod("GetCache", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null)!;
        void Call(string method, IDomainObject domainObject) =>
            cacheType.GetMethod(method, new[] { typeof(IDomainObject) })!.Invoke(cache, new object[] { domainObject });
        uint id = 72_000_001;
        foreach (Type type in new[] { typeof(HyperionIndirectBrightnessSettings), typeof(HyperionHoldVisorOverrideSettings) })
        {
            var settings = (HyperionOverrideSettings)Activator.CreateInstance(type, nonPublic: true)!;
            typeof(DomainObjectBase).GetProperty(nameof(DomainObjectBase.Id))!.SetValue(settings, id++);
            Call("Add", settings);
            try
            {
                Assert.Same(settings, HyperionOverrideSettings.Fetch(settings.Id));
            }
            finally
            {
                Call("Remove", settings);
            }
        }
    }
}
