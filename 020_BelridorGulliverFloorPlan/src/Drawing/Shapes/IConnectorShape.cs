/*
 * Extends the drawable shape contract for connectors with two endpoints and intermediate splitter
 * points. Endpoint changes arrive through OnEndPointUpdate. Splitters are added, removed and
 * listed in typed or point form. Containment checks use a WPF geometry hit test. Two predicate
 * properties let the owner decide, per endpoint and per splitter, whether each is shown, so
 * visibility rules stay outside the shape. Implementations are also IDisposable.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

/// <summary>
/// Abstraction of a Shape, a facade to offer
/// some set of operations to be performed by a Shape
/// 
/// Commiting a shape transaction: Commit(bool=false)
/// If the commit option is false
///     Reverts last added point by removing it,
///     doesn't perform normalization of the shape,
///     performs other functional requirement like shaer point refreshing etc
///     
/// If the commit option is true
///     Doesn't revert the last point, simply performs the normalization of the shape
///     performs functional requirement like shared refreshing.
///     
/// Reverts all the points to the origin
///     Undo
/// </summary>
public interface IConnectorShape : IDrawableShape, IDisposable
{
    /// <summary>
    /// Tells the connector which shape now sits at its source or destination end, and which of that
    /// shape's points, as a ShapePointTypes value, to attach to.
    /// </summary>
    void OnEndPointUpdate(EndPointType endPointType, IDrawableShape endPointSource, ShapePointTypes shapePointType);

    /// <summary>
    /// This method adds points and returns the shape ID which will be used to identify these points
    /// </summary>
    /// <param name="slitter">points that needs to be added</param>
    /// <param name="insertLocation">location to be inserted in the collection</param>
    void AddSplitter(ISplitter slitter, int insertLocation = -1);

    /// <summary>
    /// This method removes points for the given point shape id
    /// </summary>
    /// <param name="splitter">shape id that needs to be removed</param>
    void RemoveSplitter(ISplitter splitter);

    /// <summary>
    /// This method returns the editable points
    /// </summary>
    /// <returns>IEnumerable of points that tagged as editable</returns>
    IEnumerable<Point> GetSplitterPoints();

    /// <summary>
    /// Returns a value, whether the shape is contained within the given hit test parameter's values
    /// </summary>
    /// <param name="hitTestParameters">Hittest parameter to query for containment</param>
    /// <returns>true for containment, false otherwise</returns>
    bool CheckForFullContainment(GeometryHitTestParameters hitTestParameters);

    /// <summary>
    /// Gets the readonly collection of all the editable shapes of a given type
    /// </summary>
    /// <typeparam name="T">Type of the centroid shape</typeparam>
    /// <returns>Returns all the collection of point shapes</returns>
    ReadOnlyCollection<T> GetSplitters<T>() where T : ISplitter;

    /// <summary>
    /// Predicate called with Source or Destination; the property and its delegate type share a
    /// name.
    /// </summary>
    IsEndPointVisible IsEndPointVisible { get; set; }

    /// <summary>
    /// Predicate called with each splitter to decide whether it is shown.
    /// </summary>
    IsSplitterVisible IsSplitterVisible { get; set; }
}
