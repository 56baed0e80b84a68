/*
 * Holds the shared snapping state for the drawing canvas and the queries that feed it. From the
 * canvas's selected handler and selected shapes it picks one SnappingType and writes it to the
 * canvas, and it remembers one selected shape as the snapping source. Other helpers find the
 * nearest snappable shape by centroid, measure offsets from a shape's snapping bounds, and test
 * whether centroids line up. Because the instance is a singleton, the source persists across calls
 * until it is deselected, replaced or cleared by OnCleanUp.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.FloorPlan;

public class SnappingUtility : Singleton<SnappingUtility>
{
    #region Private Fields

    private IDrawableShape snappingSource;
    private SnappingBehaviour snappingBehaviour;

    #endregion Private Fields

    #region Constructor

    private SnappingUtility()
        : base()
    {
    }

    #endregion

    #region Internal Properties

    /// <summary>
    /// Stores the owner shape of whatever is assigned, not the part itself, so IsSelected checks
    /// act on the whole shape; null is stored as null.
    /// </summary>
    internal IDrawableShape SnappingSource
    {
        get
        {
            return snappingSource;
        }

        set
        {
            snappingSource = value != null ? value.GetOwnerShape() : value;
        }
    }

    public SnappingBehaviour SnappingBehaviour
    {
        get
        {
            return this.snappingBehaviour;
        }
        set
        {
            if (this.snappingBehaviour != value)
            {
                this.snappingBehaviour = value;
            }
        }
    }

    #endregion

    #region Utility APIs

    /// <summary>
    /// Picks the snappable shape whose centroid has the smallest squared distance to sourcePoint;
    /// squaring keeps the order of true distances. From (0,0), a centroid at (3,4) scores 25 and
    /// one at (1,1) scores 2, so the second wins. On an exact tie the later shape wins, and with no
    /// snappable shape the result is null.
    /// </summary>
    internal IDrawableShape GetNearestShape(Point sourcePoint, IEnumerable<IDrawableShape> shapes)
    {
        IDrawableShape nearestShape = null;
        var snappableShapes = shapes.Where(sp => IsValidForSnap(sp));
        if (snappableShapes.Count() > 0)
        {
            nearestShape = snappableShapes.Select(sp => new
            {
                Shape = sp,
                Distance = Math.Pow(sp.GetCentroid().X - sourcePoint.X, 2) + Math.Pow(sp.GetCentroid().Y - sourcePoint.Y, 2),
            })
            .Aggregate((p1, p2) => p1.Distance < p2.Distance ? p1 : p2).Shape;
        }

        return nearestShape;
    }

    /// <summary>
    /// Rect rejects negative sizes, so Right must not be less than Left and Bottom must not be less
    /// than Top.
    /// </summary>
    internal Rect GetShapeRect(RectangleData shapeBound)
    {
        return new Rect(shapeBound.Left, shapeBound.Top, shapeBound.Right - shapeBound.Left, shapeBound.Bottom - shapeBound.Top);
    }

    internal bool SelectedShapesAreAligned(DrawingCanvas canvas)
    {
        return ShapesAreAligned(canvas.SelectedShapes);
    }

    /// <summary>
    /// Centroids count as aligned when they all share the first one's Y, or all share its X, within
    /// the tolerance. For example, (0,5) and (3,5) are aligned, while (0,0) and (1,1) are not. With
    /// no snappable shapes the result is true.
    /// </summary>
    internal bool ShapesAreAligned(IEnumerable<IDrawableShape> shapes)
    {
        bool isAligned = true;
        var points = shapes.Where(shape => IsValidForSnap(shape)).Select(sp => sp.GetCentroid());
        double tolerance = 0.0001; // tolerance for flaoting point comparison
        var firstPoint = points.FirstOrDefault();

        if (points.Any(pt => Math.Abs(pt.Y - firstPoint.Y) > tolerance)
            && points.Any(pt => Math.Abs(pt.X - firstPoint.X) > tolerance))
        {
            isAligned = false;
        }

        return isAligned;
    }

    internal bool IsValidForSnap(IDrawableShape shape)
    {
        return (shape.SupportedFeatureType & SupportedFeatureType.MiddleCenterSnapping) == SupportedFeatureType.MiddleCenterSnapping
                    || (shape.SupportedFeatureType & SupportedFeatureType.EdgeSnapping) == SupportedFeatureType.EdgeSnapping;
    }

    internal Point GetPointOffset(IDrawableShape targetShape, Point sourcePoint)
    {
        var bounds = targetShape.GetBounds(ShapeBoundsTypes.Snapping);
        return new Point(sourcePoint.X - bounds.Left, sourcePoint.Y - bounds.Top);
    }

    /// <summary>
    /// Keeps the current source while it is still selected, so repeated calls do not change the
    /// reference shape; otherwise it takes the first selected snappable shape, or null.
    /// </summary>
    internal void SetSnappingSource(DrawingCanvas canvas)
    {
        if (SnappingSource == null || !SnappingSource.IsSelected)
        {
            SnappingSource = canvas.SelectedShapes.FirstOrDefault(shape => SnappingUtility.Instance.IsValidForSnap(shape));
        }
    }

    /// <summary>
    /// Starts from the type implied by the selected handler, and no handler means NoSnapping. If
    /// that type allows snapping and the selected shapes agree, the shapes' own feature type
    /// replaces it; otherwise the handler's type stands.
    /// </summary>
    public SnappingType GetSelectedShapesSnappingType(DrawingCanvas canvas, string parameter = null)
    {
        var snappingType = SnappingType.NoSnapping;

        if (canvas.SelectedHandler != null)
        {
            snappingType = canvas.SelectedHandler.Type.GetSnappingType();

            if (snappingType != SnappingType.NoSnapping)
            {
                var sourceShape = ShapesSupportSameSnapping(canvas, canvas.SelectedHandler.Type);
                if (sourceShape != null && sourceShape.ParentGraphicalItem != null)
                {
                    snappingType = GetSnappingType(sourceShape.SupportedFeatureType);
                }
            }
        }

        return snappingType;
    }

    /// <summary>
    /// Returns the first parented selected shape that supports snapping, or else the first parented
    /// shape. This holds only if every shape matches that shape's type or supports none. Mixed
    /// kinds, or no parented shapes, give null.
    /// </summary>
    private IDrawableShape ShapesSupportSameSnapping(DrawingCanvas canvas, HandlerType handlerType)
    {
        bool areAnyShapesWithNoSnappingSupport = false;
        var shapes = canvas.SelectedShapes.Where(shape => shape.ParentGraphicalItem != null);

        var sourceShape = shapes.FirstOrDefault(shape => GetSnappingType(shape.SupportedFeatureType) != SnappingType.NoSnapping);
        if (sourceShape == null)
        {
            sourceShape = shapes.FirstOrDefault();
        }
        else
        {
            sourceShape = shapes.FirstOrDefault(shape => GetSnappingType(shape.SupportedFeatureType) != SnappingType.NoSnapping);
        }

        if (sourceShape != null)
        {
            SnappingType firstShapeSnappingType = GetSnappingType(sourceShape.SupportedFeatureType);
            areAnyShapesWithNoSnappingSupport = shapes.All(shape => firstShapeSnappingType == GetSnappingType(shape.SupportedFeatureType)
                                                         || GetSnappingType(shape.SupportedFeatureType) == SnappingType.NoSnapping);
        }

        if (!areAnyShapesWithNoSnappingSupport)
        {
            return null;
        }

        return sourceShape;
    }

    internal SnappingType GetSnappingType(SupportedFeatureType featureType)
    {
        SnappingType returnSnappingType = SnappingType.NoSnapping;
        // MiddleCenter is tested first, so a feature set with both flags maps to
        // MiddleCenterSnapping.
        if (((int)featureType & (int)SupportedFeatureType.MiddleCenterSnapping) == (int)SupportedFeatureType.MiddleCenterSnapping)
        {
            returnSnappingType = SnappingType.MiddleCenterSnapping;
        }
        else if (((int)featureType & (int)SupportedFeatureType.EdgeSnapping) == (int)SupportedFeatureType.EdgeSnapping)
        {
            returnSnappingType = SnappingType.EdgeSnapping;
        }

        return returnSnappingType;
    }

    public void SetSnappingType(DrawingCanvas canvas)
    {
        canvas.SnappingType = GetSelectedShapesSnappingType(canvas, null);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Drops the snapping source so the singleton holds no shape reference after cleanup.
    /// </summary>
    protected override void OnCleanUp()
    {
        base.OnCleanUp();
        snappingSource = null;
    }

    #endregion
}
