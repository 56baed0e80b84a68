/*
 * Selectable intermediate point of a connector, sorted by SortOrder and placed by its centroid.
 */
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

public interface ISplitter
{
    bool IsSelected { get; set; }

    int SortOrder { get; set; }

    void UpdateCentroid(Point newCentroid);

    Point GetCentroid();
}
