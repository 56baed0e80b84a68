/*
 * Maps the ObjectType of a Hyperion override to the runtime type of the matching settings object
 * associated with the shade group, so callers can pick per-type constants and checks.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

/// <summary>
/// HyperionOverrideSettingsExtensionMethods for Getting Type
/// </summary>
internal static class HyperionOverrideSettingsExtensionMethods
{
    /// <summary>
    /// Gets the hyperion override settings type <seealso cref="HyperionOverrideSettings"/> from ObjectType.
    /// </summary>
    /// <param name="objectType">Type of the object.</param>
    /// <param name="ownerShadeGroup"></param>
    /// <returns>The <see cref="ObjectType"/>.</returns>
    internal static Type GetType(this ObjectType objectType, ShadeGroup ownerShadeGroup)
    {
        // Any other ObjectType matches no case, and the method returns null.
        Type type = null;

        switch (objectType)
        {
            case ObjectType.HyperionBrightnessSettings:
                // GetType here gives the runtime type of the associated settings instance.
                type = ownerShadeGroup.GetAssociatedHyperionBrightnessSettings().GetType();
                break;

            case ObjectType.HyperionShadowSettings:
                type = ownerShadeGroup.GetAssociatedHyperionShadowSettings().GetType();
                break;

            case ObjectType.HyperionIndirectBrightnessSettings:
                type = ownerShadeGroup.GetAssociatedHyperionIndirectBrightnessSettings().GetType();
                break;

            case ObjectType.HyperionHoldVisorOverrideSettings:
                type = ownerShadeGroup.GetAssociatedHyperionHoldVisorOverrideSettings().GetType();
                break;

        }

        return type;
    }
}
