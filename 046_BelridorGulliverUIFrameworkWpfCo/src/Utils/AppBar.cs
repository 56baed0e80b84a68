namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    using System.Windows;
    using Belridor.Gulliver.Infrastructure;
    using Microsoft.Practices.Composite.Events;

    /// <summary>
    /// Represents an edge of a screen
    /// </summary>
    public enum ABEdge
    {
        /// <summary>
        /// Left edge of the screen
        /// </summary>
        ABE_LEFT = 0,
    
        /// <summary>
        /// Top edge of the screen
        /// </summary>
        ABE_TOP = 1,
    
        /// <summary>
        /// Right edge of the screen
        /// </summary>
        ABE_RIGHT = 2,
    
        /// <summary>
        /// Bottom edge of the screen
        /// </summary>
        ABE_BOTTOM = 3,
    }

    /// <summary>
    /// Notification message identifiers
    /// </summary>
    public enum ABMsg
    {
        /// <summary>
        /// A new application desktop toolbar is being created
        /// </summary>
        ABM_NEW = 0,
    
        /// <summary>
        /// An existing application desktop toolbar is being destroyed
        /// </summary>
        ABM_REMOVE,
    
        /// <summary>
        /// Request new window location and size
        /// </summary>
        ABM_QUERYPOS,
    
        /// <summary>
        /// Set new window location and size
        /// </summary>
        ABM_SETPOS,
    
        /// <summary>
        /// Get state of the system autohide bar
        /// </summary>
        ABM_GETSTATE,
    
        /// <summary>
        /// Get coordinate of the system taskbar
        /// </summary>
        ABM_GETTASKBARPOS,
    
        /// <summary>
        /// Request notification when the taskbar or Start button gets focus
        /// </summary>
        ABM_ACTIVATE,
    
        /// <summary>
        /// Get autohide bar that is set on an edge
        /// </summary>
        ABM_GETAUTOHIDEBAR,
    
        /// <summary>
        /// Set autohide bar on specified edge
        /// </summary>
        ABM_SETAUTOHIDEBAR,
    
        /// <summary>
        /// To send notification to an application about its position
        /// </summary>
        ABM_WINDOWPOSCHANGED,
    
        /// <summary>
        /// To set state of the system autohide bar
        /// </summary>
        ABM_SETSTATE,
    }

    /// <summary>
    /// Adorner opacity values
    /// </summary>
    public enum AdornerOpacity
    {
        /// <summary>
        /// Transparent adorner
        /// </summary>
        Transparent = 0,

        /// <summary>
        /// Opaque adorner
        /// </summary>
        Opaque = 1,

        /// <summary>
        /// Gray adorner
        /// </summary>
        Gray = 2,
        // members named by 047, written here; numbers not in the first commit
        Base2 = 3,
        Big = 4,
        More = 5,
        Normal = 6
    }

    /// <summary>
    /// Contains a delegate that will execute after user input pauses for a given interval
    /// </summary>
    public delegate void ReportPauseCompleteEventHandler();

    /// <summary>
    /// Contains a delegate that will execute every instance when user input pauses for a given interval
    /// </summary>
    public delegate void ReportPauseTickEventHandler();

    /// <summary>
    /// Specifies the action to take when the mouse button is pressed and the cursor is over a sizing area or side of the window
    /// </summary>
    public enum SizingAction
    {
        /// <summary>
        /// When the top resizing area is clicked and hold
        /// </summary>
        North = 3,
        
        /// <summary>
        /// When the bottom resizing area is clicked and hold
        /// </summary>
        South = 6,
        
        /// <summary>
        /// When the right resizing area is clicked and hold
        /// </summary>
        East = 2,
        
        /// <summary>
        /// When the left resizing area is clicked and hold
        /// </summary>
        West = 1,
        
        /// <summary>
        /// When the top right resizing area is clicked and hold
        /// </summary>
        NorthEast = 5,
        
        /// <summary>
        /// When the top left resizing area is clicked and hold
        /// </summary>
        NorthWest = 4,
        
        /// <summary>
        /// When the nottom right resizing area is clicked and hold
        /// </summary>
        SouthEast = 8,
        
        /// <summary>
        /// When the nottom left resizing area is clicked and hold
        /// </summary>
        SouthWest = 7,
    }
}
