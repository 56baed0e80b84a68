/*
 * Icon lookup by family and icon key, with a resolver that supplies the manager and the icon group
 * kinds.
 */
using System.Collections.Generic;
using System.Drawing;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Icons
{
    /// <summary>
    /// Provides the icons available for the icon families.
    /// </summary>
    public interface IIconManager
    {
        IconInfo CheckIfIconInfoExists(string familyName, string icon);

        string GetDisplayNameForIcon(string familyName, string icon);

        Image GetIcon(IDomainObject domainObject, string familyName);

        /// <summary>
        /// ignoredIcon names one icon to leave out of the family's dictionary.
        /// </summary>
        Dictionary<string, IconInfo> GetListOfIconsForFamily(string familyName, string ignoredIcon);

        string GetPath(string iconKey, string familyName);

        void Reset();

        void UpdateXmlForTestCase(string iconHeaderXml);
    }

    /// <summary>
    /// Supplies an IIconManager to callers that do not hold one.
    /// </summary>
    public interface IIconManagerResolver
    {
        IIconManager ResolveIconManager();
    }

    /// <summary>
    /// Default is 1, so 0 is not a named group.
    /// </summary>
    public enum IconGroupType
    {
        Default = 1,
        PalladiomIcon,
        GrafikTHybrid,
        Pico4BCustom,
        SunnataIcon,
        ViertiIcon
    }
}
