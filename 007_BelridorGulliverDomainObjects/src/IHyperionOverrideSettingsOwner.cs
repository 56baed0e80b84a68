/*
 * Base contract for any owner of override settings: its container, a settable nullable enable
 * status that may be unset, and the calculated parent owner matching ChildOwners.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IHyperionOverrideSettingsOwner<HOS>
        where HOS : HyperionOverrideSettings
    {
        IHyperionOverrideSettingsContainer<HOS> HyperionOverrideSettingsContainer { get; }

        HyperionSensorOverrideStatus? IsHyperionSensorOverrideEnabled { get; set; }

        /// <summary>
        /// Owner of the group/DomainObject which inherit ChildOwner
        /// </summary>
        IHyperionOverrideSettingsCalculatedOwner<HOS> ParentOwner { get; }
    }
}
