/*
 * Sends mouse clicks on the drawing canvas during polygon area drawing to the base class's
 * double-click or single-click handling.
 */
using System.Windows.Input;
using System.Windows.Controls;

namespace Belridor.Gulliver.FloorPlan.Drawing;

internal class TestAreaPolygonHandler : AreaPolygonHandler
{
    
   public  TestAreaPolygonHandler()
    {
    }

    
    public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
    {	
         // Tested first, so a double-click event never reaches the single-click branch. A press
         // with ClickCount above one that is not this event does nothing.
         if (e.RoutedEvent == Control.MouseDoubleClickEvent)
        {
            HandleMouseDoubleClick(canvas, e);
        }
        else if (e.ClickCount == 1)
        {
            HandleMouseSingleClick(canvas, e);
        }	
    }
}
