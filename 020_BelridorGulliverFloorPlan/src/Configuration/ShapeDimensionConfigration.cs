/*
 * Sizes for a drawn shape: width, height, minimum width, dash and selection dash widths, octagon
 * sizes for one- and two-letter labels on the plan and in the legend, and horizontal and vertical
 * line lengths. There is no parameterless constructor, so Json.NET builds the object through this
 * one, matching parameter names to JSON keys. Setters are internal. The dash offset is kept as
 * given, or, when given as zero, derived from the dash width.
 */
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class ShapeDimensionConfigration
    {
        /// <summary>
        /// Field initializers run before this body, so calculateDashOffset starts true and width
        /// and height start at 2, though the arguments overwrite both. A JSON key that is missing
        /// arrives as 0 for its parameter.
        /// </summary>
        public ShapeDimensionConfigration(double minimumWidth, double dashWidth, double dashOffset, double selectionDashWidth,double width,double height,double singleLetterOctagonHeight,double singleLetterOctagonWidth,double doubleLetterOctagonHeight,double doubleLetterOctagonWidth,double singleLetterLegendOctagonHeight,double singleLetterLegendOctagonWidth,double doubleLetterLegendOctagonHeight, double doubleLetterLegendOctagonWidth,int horizontalLineLength,int verticalLineLength )   
        {
            
            this.MinimumWidth = minimumWidth;
            this.DashWidth = dashWidth;
            // Goes through the setter: any nonzero offset switches calculateDashOffset off, so the
            // given value is kept.
            this.DashOffset = dashOffset;
            this.SelectionDashWidth = selectionDashWidth;
            this.Width = width;
            this.Height = height;
            this.SingleLetterOctagonHeight = singleLetterOctagonHeight;
            this.SingleLetterOctagonWidth = singleLetterOctagonWidth;
            this.DoubleLetterOctagonHeight = doubleLetterOctagonHeight;
            this.DoubleLetterOctagonWidth = doubleLetterOctagonWidth;
            this.SingleLetterLegendOctagonHeight = singleLetterLegendOctagonHeight;
            this.SingleLetterLegendOctagonWidth = singleLetterLegendOctagonWidth;
            this.DoubleLetterLegendOctagonHeight = doubleLetterLegendOctagonHeight;
            this.DoubleLetterLegendOctagonWidth = doubleLetterLegendOctagonWidth;
            this.HorizontalLineLength = horizontalLineLength;
            this.VerticalLineLength = verticalLineLength;
            // Runs only when the offset passed was zero: dashWidth 4 and dashOffset 0 give 4 +
            // 0.25 × 4 = 5, while dashWidth 0 leaves the offset at 0.
            if (calculateDashOffset)
            {
                this.DashOffset = dashWidth + 0.25 * dashWidth;
            }

        }

        /// <summary>
        /// The default of 2 matters only until the constructor body runs; every instance gets the
        /// height passed in.
        /// </summary>
        private double height = 2;
        public double Height { get { return height; } internal set { height = value; } }
        private double width = 2;
        public double Width { get { return width; } internal set { width = value; }} 
        private double minimumWidth;
        public double MinimumWidth { get { return minimumWidth; } internal set { minimumWidth = value; } }
        private double dashWidth;
        public double DashWidth { get { return dashWidth; } internal set { dashWidth = value; } }
        private double dashOffset;
        /// <summary>
        /// Starts true and can only be cleared, by a nonzero offset. It is read only in the
        /// constructor, so setting the offset to zero later stores zero rather than recomputing it.
        /// </summary>
        private bool calculateDashOffset = true;
        public double DashOffset
        {
            get
            { return dashOffset; }
            internal set
            {
                if (value != 0.0)
                {
                    calculateDashOffset = false;
                }
                dashOffset = value;
            }
        }
        private double selectionDashWidth;
        public double SelectionDashWidth { get { return selectionDashWidth; } internal set { selectionDashWidth = value; } }
        private double singleLetterOctagonHeight;
        public double SingleLetterOctagonHeight { get { return singleLetterOctagonHeight; } internal set { singleLetterOctagonHeight = value; } }
        private double singleLetterOctagonWidth;
        public double SingleLetterOctagonWidth { get { return singleLetterOctagonWidth; } internal set { singleLetterOctagonWidth = value; } }
        private double doubleLetterOctagonHeight;
        public double DoubleLetterOctagonHeight { get { return doubleLetterOctagonHeight; } internal set { doubleLetterOctagonHeight = value; } }
        private double doubleLetterOctagonWidth;
        public double DoubleLetterOctagonWidth { get { return doubleLetterOctagonWidth; } internal set { doubleLetterOctagonWidth = value; } }

        private double singleLetterLegendOctagonHeight;
        public double SingleLetterLegendOctagonHeight { get { return singleLetterLegendOctagonHeight; } internal set { singleLetterLegendOctagonHeight = value; } }
        private double singleLetterLegendOctagonWidth;
        public double SingleLetterLegendOctagonWidth { get { return singleLetterLegendOctagonWidth; } internal set { singleLetterLegendOctagonWidth = value; } }
        private double doubleLetterLegendOctagonHeight;
        public double DoubleLetterLegendOctagonHeight { get { return doubleLetterLegendOctagonHeight; } internal set { doubleLetterLegendOctagonHeight = value; } }
        private double doubleLetterLegendOctagonWidth;
        public double DoubleLetterLegendOctagonWidth { get { return doubleLetterLegendOctagonWidth; } internal set { doubleLetterLegendOctagonWidth = value; } }
        /// <summary>
        /// Stored as int, unlike the other sizes, which are doubles.
        /// </summary>
        private int horizontalLineLength;
        public int HorizontalLineLength { get { return horizontalLineLength; } internal set { horizontalLineLength = value; } }
        private int verticalLineLength;
        public int VerticalLineLength { get { return verticalLineLength; } internal set { verticalLineLength = value; } }
    }
}
