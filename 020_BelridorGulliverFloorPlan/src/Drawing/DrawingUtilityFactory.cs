/*
 * Holds one lazily created drawing utility for the process, choosing the test-mode variant when
 * UtilityFunctions.IsInTestMode is set. CleanUp disposes it so the next read creates a fresh one.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.FloorPlan.Drawing;

public static class DrawingUtilityFactory
{
    private static readonly object syncLock = new object();
    private static IDrawingUtility drawingUtility;

    public static IDrawingUtility GetDrawingUtility
    {
        get
        {
            if (drawingUtility == null)
            {
                lock (syncLock)
                {
                    // Checked again under the lock so that two threads racing past the first check
                    // create only one instance.
                    if (drawingUtility == null)
                    {
                        if (UtilityFunctions.IsInTestMode)
                        {
                            drawingUtility = new MockDrawingUtility();
                        }
                        else
                        {
                            drawingUtility = new DrawingUtility();
                        }
                    }
                }
            }
            return drawingUtility;
        }
    }

    public static void CleanUp()
    {
        if (drawingUtility != null)
        {
            lock (syncLock)
            {
                if (drawingUtility != null)
                {
                    drawingUtility.Dispose();
                    // Nulling after Dispose lets the getter build a new instance, reading the
                    // test-mode flag again.
                    drawingUtility = null;
                }
            }
        }
    }
}
