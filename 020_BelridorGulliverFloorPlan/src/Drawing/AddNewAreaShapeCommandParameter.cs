/*
 * Carries what a command needs to add a new area shape: the shape, its children, the canvas, an
 * optional reference point, and settings such as a name, a template and a repeat count.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing;

public class AddNewAreaShapeCommandParameter : AddNewShapeCommandParameter
{
    public AddNewAreaShapeCommandParameter(HandlerType type, IDrawableShape newShape, List<IDrawableShape> childShapes, DrawingCanvas floorPlanCanvas, Point? referencePoint) : base(type, newShape, childShapes, floorPlanCanvas)
    {
        ReferencePoint = referencePoint;
        MultiplierCount = 1;
    }
    /// <summary>
    /// Uses no child shapes and no reference point.
    /// </summary>
    public AddNewAreaShapeCommandParameter(HandlerType type, IDrawableShape newShape, DrawingCanvas floorPlanCanvas) : this(type, newShape, new List<IDrawableShape>(), floorPlanCanvas, null)
    {
    }

    /// <summary>
    /// Set only by the constructor.
    /// </summary>
    public Point? ReferencePoint { get; private set; }
    public ProjectDomainObjectBase DomainObjectToExtend { get; set; }
    public string Name { get; set; }
    public bool IsAdditionalShape { get; set; }
    public bool RenameRequired { get; set; }
    /// <summary>
    /// Starts at 1 from the constructor.
    /// </summary>
    public int MultiplierCount { get; set; }
    public Area TemplateToApply { get; set; }
}
