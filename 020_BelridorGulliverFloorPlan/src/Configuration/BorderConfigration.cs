/*
 * Describes how an outline is stroked, normally and when selected: colour, width, dash width and
 * offset, and a dash pattern. All values come from the constructor. Afterwards, code outside this
 * assembly can change them only through the two override methods. These replace the colour or dash
 * style in place, so every holder of the same instance sees the new look.
 */
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class BorderConfigration
    {
        public BorderConfigration(
            Color borderColor,
            Color selectionBorderColor,
            double borderWidth,
            double selectionBorderWidth,
            double borderDashWidth,
            double borderDashOffset,
            double[] strokeDashArray)
        {

            // Every property is assigned here, so the field initializers below are always replaced
            // during construction.
            BorderColor = borderColor;
            SelectionBorderColor = selectionBorderColor;
            BorderWidth = borderWidth;
            SelectionBorderWidth = selectionBorderWidth;
            BorderDashOffset = borderDashOffset;
            BorderDashWidth = borderDashWidth;
            // The array is stored by reference, so later changes to the caller's array show up in
            // this configuration.
            StrokeDashArray = strokeDashArray;
        }

        #region Properties
        private Color borderColor = Color.FromRgb(63, 63, 63);

        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            internal set
            {
                borderColor = value;
            }
        }

        private Color selectionBorderColor = Color.FromRgb(255, 0, 0);

        public Color SelectionBorderColor
        {
            get
            {
                return selectionBorderColor;
            }
            internal set
            {
                selectionBorderColor = value;
            }
        }

        private double borderWidth = 2;

        public double BorderWidth
        {
            get
            {
                return borderWidth;
            }
            internal set
            {
                borderWidth = value;
            }
        }

        private double selectionBorderWidth = 2;

        public double SelectionBorderWidth
        {
            get
            {
                return selectionBorderWidth;
            }
            internal set
            {
                selectionBorderWidth = value;
            }
        }


        private double borderDashWidth;

        public double BorderDashWidth
        {
            get
            {
                return borderDashWidth;
            }
            internal set
            {
                if (value != borderDashWidth)
                {
                    borderDashWidth = value;
                }
            }
        }


        private double borderDashOffset;

        public double BorderDashOffset
        {
            get
            {
                return borderDashOffset;
            }
            internal set
            {
                if (value != borderDashOffset)
                {
                    borderDashOffset = value;
                }
            }
        }

        private double[] strokeDashArray;

        public double[] StrokeDashArray
        {
            get
            {
                return strokeDashArray;
            }
            internal set
            {
                if (value != strokeDashArray)
                {
                    strokeDashArray = value;
                }

            }
        }

        /// <summary>
        /// This function overrides the border color. 
        /// Used by the templates during various event handling
        /// </summary>
        /// <param name="overriddenValue"></param>
        public void OverrideBorderColor(Color overriddenValue)
        {
            // Goes through the internal setter, giving callers outside the assembly a way to
            // change only the normal border colour; the selection colour stays as constructed.
            BorderColor = overriddenValue;
        }

        /// <summary>
        /// This function overrides the border style. 
        /// Used by the templates during various event handling
        /// </summary>
        /// <param name="dashWidth"></param>
        /// <param name="dashOffset"></param>
        public void OverrideBorderStyle(double dashWidth, double dashOffset)
        {
            // Only the dash width and offset change; the widths and StrokeDashArray keep their
            // constructed values.
            BorderDashWidth = dashWidth;
            BorderDashOffset = dashOffset;
        }
        #endregion
    }
}
