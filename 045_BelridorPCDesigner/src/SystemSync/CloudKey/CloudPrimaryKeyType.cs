using System.Diagnostics.CodeAnalysis;

namespace Belridor.PCDesigner.SystemSync.CloudKey;

/// <summary>
/// Identifies which predefined primary key to strip in <see cref="CloudPrimaryKeyHelpers.NormalizeCloudJsonPropertyPath"/>.
/// </summary>
/// <remarks>
/// <para><strong>Workspace intent:</strong> <see cref="Workspace"/> represents the cloud <c>workspace</c> container row
/// (<c>place</c> → <c>workspace</c>), <strong>not</strong> the per-<c>designoption</c> child inside
/// <c>/designOptions/{designOption}</c>. When a specific designoption run is selected, consumers often need all three:
/// DesignOption stripped, Workspace stripped, Place retained.</para>
/// </remarks>
[SuppressMessage(
    "Design",
    "CA1027:Mark enums with FlagsAttribute",
    Justification = "Not a flag – a single value is expected")]
public enum CloudPrimaryKeyType
{
    /// <summary>Cloud <c>unknown</c> container; nothing is removed.</summary>
    Unknown = 0,

    /// <summary>
    /// Cloud <c>place</c> container; removes the leading <c>/sites/{place}</c> segment pair.
    /// </summary>
    Place,

    /// <summary>
    /// Cloud <c>workspace</c> container (<c>/sites/{place}/workspace</c>); removes the leading <c>/sites/{place}/workspace</c>.
    /// </summary>
    Workspace,

    /// <summary>
    /// Cloud <c>designoption</c> container (<c>/sites/{place}/designOptions/{designOption}</c>);
    /// removes that pair. Pair with <see cref="Workspace"/> when a workspace and designoption were both selected.
    /// </summary>
    DesignOption,

    /// <summary>Cloud <c>logicalsystem</c> container; removes <c>/logicalSystems/{logicalsystem}</c>.</summary>
    LogicalSystem,

    /// <summary>Cloud <c>area</c> container; removes <c>/areas/{area}</c>.</summary>
    Area,

    /// <summary>Cloud <c>logicaldevice</c> container; removes <c>/logicalDevices/{logicaldevice}</c>.</summary>
    LogicalDevice,
}
