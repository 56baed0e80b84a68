/*
 * Overrides the hit-testing queries of DrawingUtility to ignore the canvas and return shapes that
 * a test queued beforehand through the static Queue and Set methods. Each queue call records the
 * shape and switches a shared mode, and the overrides answer according to that mode: selection
 * returns the selected shape or list, connection the connection shape, and moving the ganging
 * parent or current shape. All state is static, so it is shared by every instance and lasts until
 * Clear or DeQueueSelectedShape resets it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing;

public class MockDrawingUtility : DrawingUtility
{
    #region Enums
    private enum DrawingUtilityModeType
    {
        None,
        SelectionMode,
        MovingMode,
        ConnectionMode
    }
    #endregion Enums

    #region Fields
    /// <summary>
    /// These are static, so a shape queued through the class is seen by whatever instance the
    /// factory hands out. The last Queue or Set call decides which of them the overrides read.
    /// </summary>
    private static DependencyObject selectedShape;
    private static List<DependencyObject> selectedShapeList;
    private static List<DependencyObject> overlappingShapes;
    private static DrawingUtilityModeType DrawingUtilityMode = DrawingUtilityModeType.None;
    private static DependencyObject shapeForConnection;
    private static DependencyObject currentShapeForGanging;
    private static DependencyObject parentShapeForGanging;
    #endregion Fields

    #region Overrides
    /// <summary>
    /// Every queued overlapping shape is cast to IDrawableShape in the loop. Only shapes that
    /// disallow overlapping contribute their complete geometry, and with nothing queued the list is
    /// empty.
    /// </summary>
    protected override List<Geometry> GetOverlappingGeometry(IDrawableShape visualShape, ReadOnlyCollection<DependencyObject> hitTestResult)
    {
        List<Geometry> geometryList = new List<Geometry>();

        ReadOnlyCollection<DependencyObject> queueCollection = GetQueuedOverlappingShapes();

        foreach (IDrawableShape shape in queueCollection)
        {
            if (!shape.IsOverlappingAllowed)
            {
                geometryList.Add(shape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry));
            }
        }

        return geometryList;
    }

    public override ReadOnlyCollection<DependencyObject> GetAllShapesInGeometry(Canvas canvas, Geometry referenceGeometry, SupportedFeatureType featureType, GeometryIntersectionType intersectionType)
    {
        return GetQueuedShapeCollection();
    }

    public override ReadOnlyCollection<DependencyObject> GetAllShapesOnPointOrderBy(Canvas canvas, Point referencePoint, SupportedFeatureType clickBehaviour, Func<SupportedFeatureType, uint> keySelector)
    {
        return GetQueuedShapeCollection();
    }

    public override DependencyObject GetFirstShapeInGeometry(Canvas canvas, Geometry referenceGeometry,
        SupportedFeatureType featureType, IEnumerable<IDrawableShape> shapesToExclude, GeometryIntersectionType intersectionType)
    {
        // In moving mode the parent is returned, not the current shape that GetQueuedShape would
        // give.
        if (DrawingUtilityMode == DrawingUtilityModeType.MovingMode)
        {
            return parentShapeForGanging;
        }

        return GetQueuedShape();
    }

    public override ReadOnlyCollection<DependencyObject> GetAllShapesOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType supportedFeature)
    {
        return GetQueuedShapeCollection();
    }

    public override DependencyObject GetFirstShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType)
    {
        return GetFirstShapeOnPoint(referencePoint);
    }

    public override DependencyObject GetFirstShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType, IEnumerable<IDrawableShape> shapesToExclude)
    {
        return GetFirstShapeOnPoint(referencePoint);
    }

    public override DependencyObject GetFirstChildOrAnyShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType)
    {
        return GetQueuedShape();
    }

    public override bool IsWithInCanvas(DrawingCanvas canvas, IDrawableShape visualShape)
    {
        // Reports a shape as inside the canvas only while moving or for area shapes; any other
        // shape in any other mode is reported outside.
        if (DrawingUtilityMode == DrawingUtilityModeType.MovingMode || visualShape is AreaShape)
        {
            return true;
        }
        return false;
    }
    #endregion Overrides

    #region Methods
    /// <summary>
    /// Queue the selected shape
    /// </summary>
    public static void QueueSelectedShape(IDrawableShape shape)
    {
        // A shape that is not a DependencyObject is stored as null, yet the mode still switches to
        // selection.
        selectedShape = shape as DependencyObject;
        DrawingUtilityMode = DrawingUtilityModeType.SelectionMode;
    }

    /// <summary>
    /// Remove the selected shape from queue
    /// </summary>
    public static void DeQueueSelectedShape()
    {
        selectedShape = null;
        // Resets the mode even when a shape list is queued, so afterwards the collection queries
        // return empty.
        DrawingUtilityMode = DrawingUtilityModeType.None;
    }

    /// <summary>
    /// Queue the shape used for connection
    /// </summary>
    public static void QueueShapeForConnection(IDrawableShape shape)
    {
        shapeForConnection = shape as DependencyObject;
        DrawingUtilityMode = DrawingUtilityModeType.ConnectionMode;
    }

    /// <summary>
    /// Queue the selected shape list
    /// </summary>
    public static void QueueShapes(IEnumerable<IDrawableShape> shapeList)
    {
        // Replaces the list rather than adding to it. While non-empty, it takes precedence over
        // the single selected shape.
        selectedShapeList = shapeList.Select(s => s as DependencyObject).ToList();
        DrawingUtilityMode = DrawingUtilityModeType.SelectionMode;
    }

    /// <summary>
    /// Queue the shapes which are overlapping
    /// </summary>
    public static void QueueOverlappingShapes(IEnumerable<IDrawableShape> shapes)
    {
        // Leaves the mode unchanged; overlapping shapes are read only by GetOverlappingGeometry.
        overlappingShapes = shapes.Select(s => s as DependencyObject).ToList();
    }

    /// <summary>
    /// Queue the input parameters for moving
    /// </summary>
    public static void SetMovingParameters(IDrawableShape parentShape, IDrawableShape currentShape)
    {
        parentShapeForGanging = parentShape as DependencyObject;
        currentShapeForGanging = currentShape as DependencyObject;
        DrawingUtilityMode = DrawingUtilityModeType.MovingMode;
    }

    /// <summary>
    /// Clear method
    /// </summary>
    public static void Clear()
    {
        selectedShape = null;
        shapeForConnection = null;
        parentShapeForGanging = null;
        currentShapeForGanging = null;

        // The lists are cleared in place before being dropped, so read-only views handed out
        // earlier also become empty.
        if (selectedShapeList != null)
        {
            selectedShapeList.Clear();
        }

        if (overlappingShapes != null)
        {
            overlappingShapes.Clear();
        }

        selectedShapeList = null;
        overlappingShapes = null;

        DrawingUtilityMode = DrawingUtilityModeType.None;
    }
    #endregion Methods

    #region Private Methods
    private ReadOnlyCollection<DependencyObject> GetQueuedShapeCollection()
    {
        List<DependencyObject> queueCollection = new List<DependencyObject>();

        // Outside selection mode the result is always empty. With no list queued, the single
        // selected shape is added even when null, giving a one-item collection.
        if (DrawingUtilityMode == DrawingUtilityModeType.SelectionMode)
        {
            if (selectedShapeList != null && selectedShapeList.Count > 0)
            {
                queueCollection = selectedShapeList;
            }
            else
            {
                queueCollection.Add(selectedShape);
            }
        }

        return queueCollection.AsReadOnly();
    }

    private ReadOnlyCollection<DependencyObject> GetQueuedOverlappingShapes()
    {
        List<DependencyObject> queueCollection = overlappingShapes ?? new List<DependencyObject>();

        return queueCollection.AsReadOnly();
    }

    private DependencyObject GetQueuedShape()
    {
        DependencyObject queueShape = null;
        // In None mode no case matches and null is returned.
        switch (DrawingUtilityMode)
        {
            case DrawingUtilityModeType.SelectionMode:
                queueShape = selectedShape;
                break;
            case DrawingUtilityModeType.ConnectionMode:
                queueShape = shapeForConnection;
                break;
            case DrawingUtilityModeType.MovingMode:
                queueShape = currentShapeForGanging;
                break;
        }
        return queueShape;
    }

    private DependencyObject GetFirstShapeOnPoint(Point referencePoint)
    {
        if (DrawingUtilityMode == DrawingUtilityModeType.MovingMode)
        {
            // With both coordinates negative, the parent's container shape is returned instead of
            // the parent, or null when no parent is set. For example, point (-5,-2) takes this
            // branch, while (-5,2) returns the parent.
            if (referencePoint.X < 0 && referencePoint.Y < 0)
            {
                return parentShapeForGanging != null ? (parentShapeForGanging as IDrawableShape).GetParentContainerShape() as DependencyObject : null;
            }
            return parentShapeForGanging;
        }

        return GetQueuedShape();
    }
    #endregion Private Methods
}
