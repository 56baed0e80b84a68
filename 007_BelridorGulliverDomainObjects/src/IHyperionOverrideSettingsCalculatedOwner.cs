/*
 * An override settings owner that also exposes its child owners, read-only, and a Recalculate call
 * taking one bool.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IHyperionOverrideSettingsCalculatedOwner<HOS> : IHyperionOverrideSettingsOwner<HOS>
        where HOS : HyperionOverrideSettings
    {
        /// <summary>
        /// Child owners of the owner
        /// </summary>
        ReadOnlyCollection<IHyperionOverrideSettingsOwner<HOS>> ChildOwners { get; }

	    void Recalculate(bool p);
    }
}
