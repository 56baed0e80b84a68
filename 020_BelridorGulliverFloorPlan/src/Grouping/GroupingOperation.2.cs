/*
 * Flags naming the operations a grouping engine can apply to grouped shapes; values combine
 * bitwise.
 */
using System;

namespace Belridor.Gulliver.FloorPlan.Grouping;

/// <summary>
/// Lists the group operations that are available for any grouped shape. If anything to be added in group then please add in following enum follow same pattern and logic.
/// </summary>
[Flags]
public enum GroupingOperation
{
    None = 0,
    Selection = 1 << 0,
    Move = 1 << 1,
    DrawTracker = 1 << 2,
    Recreate = 1 << 3,
    CalculateCentroid = 1 << 4,
    RefreshDrawing = 1 << 5,
    Transform = 1 << 6,
    CalculateBounds = 1 << 7,
    CommitShape = 1 << 8,
    Rotation = 1 << 9,
    CalculateGroupedCenter = 1 << 10,

    /// <summary>
    /// Includes every flag but DrawTracker: 2047 minus 4 gives 2043, so DrawTracker must be
    /// combined in explicitly.
    /// </summary>
    All = Selection | Move | Recreate | CalculateCentroid | RefreshDrawing | Transform | CalculateBounds | CommitShape | Rotation | CalculateGroupedCenter,
}
