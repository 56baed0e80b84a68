/*
 * Holds a read-only list of grouped shapes with an owner shape, adds and removes members, and runs
 * a GroupingOperation through one untyped PerformOperation entry point, whose object result
 * callers cast.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Grouping;

public interface IGroupingEngine
{
    ReadOnlyCollection<IDrawableShape> Items { get; }

    GroupingOperation Operation { get; set; }

    IDrawableShape GroupOwnerShape { get; }

    bool IsGroupOperation(GroupingOperation operation);

    object PerformOperation(GroupingOperation operation, params object[] objectOnWhichToPerform);

    void AddShapeInGroup(IDrawableShape shapeToAddInGroup);

    void RemoveShapeFromGroup(IDrawableShape shapeToAddInGroup);
}
