/*
 * Written here from the callers (scenes, presets, preset assignments and zones): the zone control types that area
 * scenes program (the default zone control types: neither shade nor HVAC, as ControlType.IsDefaultZoneControlType
 * tells) and those that shade scenes program (the shade control types).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects;

public partial class DefaultAssignableObjectValues
{
    private static readonly ReadOnlyCollection<ControlType> zoneControlTypesForAreaScenes =
        Enum.GetValues<ControlType>().Where(controlType => controlType != ControlType.Unknown && controlType.IsDefaultZoneControlType()).ToList().AsReadOnly();

    private static readonly ReadOnlyCollection<ControlType> shadeControlTypesForAreaScenes =
        Enum.GetValues<ControlType>().Where(controlType => controlType.IsShadeControlType()).ToList().AsReadOnly();

    /// <summary>
    /// The zone control types that area scenes program.
    /// </summary>
    public ICollection<ControlType> GetZoneControlTypesForAreaScenes()
    {
        return zoneControlTypesForAreaScenes;
    }

    /// <summary>
    /// The zone control types that shade scenes program.
    /// </summary>
    public ICollection<ControlType> GetShadeControlTypesForAreaScenes()
    {
        return shadeControlTypesForAreaScenes;
    }
}
