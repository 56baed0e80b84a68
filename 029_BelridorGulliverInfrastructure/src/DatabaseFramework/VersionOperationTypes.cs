/*
 * Bit flags recording the operations a project has gone through, so several can be stored in one
 * int. For example, Conversion|Save gives 0x0081, which is 129. Each member carries a
 * System.ComponentModel Description for display text, and that text does not always match the
 * member name.
 */
using System;
using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{

/// <summary>
/// Defines the application manipulated operation types that are of interest in maintaining the saved list of versions a project has existed with.
/// </summary>
[Flags]
public enum VersionOperationTypes
{
    None = 0x0000,

    [Description("Conversion")]
    Conversion = 0x0001,

    [Description("Recovery")]
    Recovery = 0x0002,

    [Description("Extraction")]
    Extraction = 0x0004,

    [Description ("Homeowner Tweaks")]  // Replaces Adjusters
    HomeownerTweaks = 0x0008,

    [Description("Repair")]
    Repair = 0x0010,

    [Description("Activated")]
    Activated = 0x0020,

    [Description("Transferred")]
    Transferred = 0x0040,

    [Description("Save")]
    Save = 0x0080,

    /// <summary>
    /// Its description is "MoveSystem", not the member name, so a lookup by text must use the
    /// attribute value.
    /// </summary>
    [Description("MoveSystem")]
    MoveSystemCluster = 0x0100,

    [Description("Migrated")]
    MigratedToAthena = 0x0200,

    [Description("ImportLocal")]
    ImportLocalFile = 0x0400,

    [Description("ProjNameChanged")]
    RenamedProject = 0x0800,

    [Description("PlaceNameConflictMoved")]
    PlaceNameConflictMoved = 0x1000,

    [Description("ExportLocal")]
    ExportToFile = 0x2000,

    [Description("SystemUpdatedWithTemplate")]
    SystemUpdatedWithTemplate = 0x4000,

    /// <summary>
    /// Shares the description "Save" with Save (0x0080), so only the numeric bit tells the two
    /// apart.
    /// </summary>
    [Description("Save")]
    SaveWithNotes = 0x8000,

    [Description("MigrateToServerMode")]
    MigrateToServerMode = 0x10000,

    [Description("MigrateToBelridorConnect")]
    MigrateToBelridorConnect = 0x20000,

    [Description("SavePlaceXid")]
    SavePlaceXid = 0x40000,
    // members named by 066, written here; numbers not in the first commit
    Downgrade = 0x200000,
    AutoSaved = 0x400000,
    CreatedPrinceProVersion = 0x1000000,
    ProPrototypeFileUpdated = 0x2000000,
    // members named by 030's TemplatedSystemUIService, written here; numbers not in the first commit
    CloudLinkTemplateUI = 0x4000000,
    CloudLinkUpdateTemplate = 0x8000000,
    // members named by 047 (the shell's saves and the cloud save), written here; numbers not in the first commit
    Ra3ServerTemplateSaved = 0x10000000,
    SILENT_EDIT = 0x20000000,
    // no operation: the cloud save takes it for "not given"
    Invalid = -1,
    // members named by 047, written here; numbers not in the first commit: saved in a project's history, they carry only
    // bits no first-commit operation has (bit 20, the sign bit; Upgrade shares both)
    CreateControlSystem = 0x100000,
    Unspecified = int.MinValue,
    Upgrade = int.MinValue | 0x100000,
}
}
