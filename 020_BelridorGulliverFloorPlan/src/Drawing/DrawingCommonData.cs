/*
 * Holds drawing state shared by every floor-plan canvas in the single instance reached through
 * Singleton<DrawingCommonData>: zoom level, open floor, rotation flag and last hovered shape. Its
 * only derived value is the selection tracker pen, whose width depends on ZoomLevel and a shape
 * configuration flag, so ZoomLevel must be current before the pen is requested.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Singleton class for managing common data used for drawing purpose
    /// </summary>
    public sealed class DrawingCommonData: Singleton<DrawingCommonData>
    {
        #region Private Members
        private Belridor.Gulliver.DomainObjects.GraphicalSheet selectedFloor;
        private IDrawableShape lastHoveredShape;
        /// <summary>
        /// Zoom is a percentage, so 100 means no scaling; the pen width formula divides by it.
        /// </summary>
        private double zoomLevel = 100;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingCommonData"/> class.
        /// </summary>
        private DrawingCommonData()
        {
        }

        #endregion

        #region Public Methods

        #region Properties
        /// <summary>
        /// Gets or sets the zoom level of the drawing canvas.
        /// </summary>
        public double ZoomLevel
        {
            get { return zoomLevel; }
            set 
            { 
                if (zoomLevel != value) 
                {
                    zoomLevel = value;
                }
            }   
        }

        /// <summary>
        /// Gets or sets the current opened floor plan.
        /// </summary>
        public Belridor.Gulliver.DomainObjects.GraphicalSheet SelectedFloor
        {
            get
            {
                return selectedFloor;
            }
            set
            {
                if (selectedFloor != value)
                {
                    selectedFloor = value;
                }
            }
        }


        /// <summary>
        /// A plain shared flag with no logic attached here.
        /// </summary>
        public bool IsRotationInProgress { get; set; }

        public Pen GetSelectionTrackerPen(double lineWidth)
        {
            double penWidth = lineWidth;
             // When the tracker is configured as constant, the width is divided by the zoom as a
             // fraction: width 2 at 200% gives 1, and at 50% gives 4; a ZoomLevel of 0 gives an
             // infinite width for a positive lineWidth.
             if (Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.IsSelectionTrackerConstant)
                penWidth = lineWidth / (ZoomLevel / 100); // Zoom Level is in percentage so divide by 100
            return new Pen(Brushes.Black, penWidth);
        }
        #region Cleanup methods
        /// <summary>Clean up the singleton instance</summary>
        public static void CleanUp()
        {
            // Clears the floor on the current instance before the Singleton cleanup runs.
            Singleton<DrawingCommonData>.Instance.SelectedFloor = null;
            Singleton<DrawingCommonData>.Cleanup();
        }
        #endregion Cleanup methods  
        #endregion

        #region Hover Highlighting
        
        /// <summary>
        /// Plain storage with no change notification; since the instance is shared, every canvas
        /// sees the same value.
        /// </summary>
        public IDrawableShape LastHoveredContainerShape
        {
            get { return lastHoveredShape; }
            set { lastHoveredShape = value; }
        }
        #endregion Hover Highlighting
        #endregion
    }    
}
