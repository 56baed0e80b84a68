/*
 * Written here (not in the first commit): the small enums of the floor-plan view models, with the
 * members their callers name. PowerAssignmentContextMenuOptions is combined with | by
 * FloorPlanViewModel, so its members are flags.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>How the RFI popup container shows its RFIs.</summary>
    public enum ViewMode
    {
        View = 0,
        Add = 1,
        Edit = 2,
    }

    /// <summary>The power entries a device's context menu offers.</summary>
    [Flags]
    public enum PowerAssignmentContextMenuOptions
    {
        None = 0,
        Power = 1,
        Unpower = 2,
        AssignPowerDevice = 4,
    }

    /// <summary>The groups of devices a cross-floor reference text lists.</summary>
    public enum CrossFloorConnectionType
    {
        TTapConnection = 0,
        Other = 1,
    }

    /// <summary>What the replace popup replaces.</summary>
    public enum ReplaceItemType
    {
        Device = 0,
        Fixture = 1,
    }

    /// <summary>The annotation the annotations panel draws.</summary>
    public enum AnnotationMode
    {
        Line = 0,
        Note = 1,
        Perimeter = 2,
        Cloud = 3,
    }

    /// <summary>Whether the floor-plan left view edits a floor or a sheet.</summary>
    public enum EditingMode
    {
        Floor = 0,
        Sheet = 1,
    }
}
