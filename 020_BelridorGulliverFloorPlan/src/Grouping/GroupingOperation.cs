/*
 * Defines the group operations as single-bit flags, so they can be combined both in an engine's
 * mask of allowed work and in its mask of operations in progress. All is the union of every flag.
 * An extension method picks out the single flags whose running state can block a new request of
 * the same kind.
 */
using System;

namespace Belridor.Gulliver.FloorPlan.Grouping
{
    /// <summary>
    /// List of operations that could be performed by the dragging engine
    /// </summary>
    [FlagsAttribute]
    public enum GroupingOperation
    {
        /// <summary>
        /// The empty mask. PerformOperation(None) runs nothing, because (running &amp; None) !=
        /// None is always false.
        /// </summary>
        None = 0,

        /// <summary>
        /// Grouping dragging is used to draw a shape by dragging
        /// </summary>
        DrawTracker = 1,

        /// <summary>
        /// This could be used to move a item by dragging
        /// </summary>
        Move = 2,

        /// <summary>
        /// This is used to Rotate the item
        /// </summary>
        Rotation = 4,

        /// <summary>
        /// Dragging could recreate
        /// </summary>
        Recreate = 8,

        /// <summary>
        /// Used by group engine to determine the centroid of grouped shapes
        /// </summary>
        CalculateCentroid = 16,

        /// <summary>
        /// Used to refresh the drawing of grouped shapes
        /// </summary>
        RefreshDrawing = 32,  

        /// <summary>
        /// This is used to select the shape by clicking
        /// </summary>
        Selection = 64,

        /// <summary>
        /// Used by group engine to determine bounding rectangle for grouped shapes
        /// </summary>
        CalculateBounds = 128,

        /// <summary>
        /// Used for applying transformation to group shapes from outside.
        /// </summary>
        Transform = 256,

        /// <summary>
        /// Event wired to group engine from outside
        /// </summary>
        CommitShape = 512,

        /// <summary>
        /// Calculate the Grouped center
        /// </summary>
        CalculateGroupedCenter = 1024,

        /// <summary>
        /// All types of operations are allowed. 
        /// </summary>
        All = DrawTracker | Move | Rotation | Recreate | Selection | RefreshDrawing | CalculateCentroid |
        CalculateBounds | Transform | CommitShape | CalculateGroupedCenter,
    }

    public static class GroupingOperationExtensionMethods
    {
        /// <summary>
        /// Only these operation can be performed by the owner
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        public static bool CanRunningOpeationBePerformByShape(this GroupingOperation operation)
        {
            // The comparison is by equality, so only these single flags count. DrawTracker,
            // Selection, None and any combined value, such as Move | Rotation, return false, which
            // means IsGroupOperation never blocks them for being already running.
            return operation == GroupingOperation.Move || operation == GroupingOperation.Recreate ||
                operation == GroupingOperation.CalculateCentroid || operation == GroupingOperation.RefreshDrawing ||
                operation == GroupingOperation.Transform || operation == GroupingOperation.CalculateBounds ||
                operation == GroupingOperation.CommitShape || operation == GroupingOperation.Rotation ||
                operation == GroupingOperation.CalculateGroupedCenter;
        }
    }
}
