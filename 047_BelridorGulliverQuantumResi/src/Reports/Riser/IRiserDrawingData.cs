/*
 * Mutable layout for one riser element: its bounds, margin and connection points, plus anchor
 * points for the element, its annotation and its text.
 */
using System.Collections.Generic;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public interface IRiserDrawingData
    {
        Rect Bounds { get; set; }
        Point InsertionPoint { get; set; }
        List<ConnectionPoint> ConnectionPoints { get; set; }
        Thickness Margin { get; set; }
        Point AnnotationInsertionPoint { get; set; }
        Point TextInsertionPoint { get; set; }
        
    }
}
