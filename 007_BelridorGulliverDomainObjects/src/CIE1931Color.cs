/*
 * Holds one colour choice as CIE 1931 x and y, a colour temperature or a warm-dim flag, with
 * int.MinValue marking the unused numbers. Every constructor passes through the x, y one, which
 * sets CCTColor to int.MinValue and IsWarmDim to false; the other constructors then overwrite the
 * value they carry. Equality compares all four values exactly.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public struct CIE1931Color
    {
        /// <summary>
        /// X of a CIE1931 Color
        /// </summary>
        public double XValue
        {
            get;
            private set;
        }

        public double YValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Instead of x,y value if user *doesn't support color* they can select WARMDIM option.
        /// </summary>
        public bool IsWarmDim
        {
            get;
            private set;
        }

        /// <summary>
        /// Instead of (x,y) value if user *doesn't support color* they can select color temperature.
        /// </summary>
        public int CCTColor
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor of CIE1931Color which accepts x,y value
        /// </summary>        
        /// <param name="xvalue">X value</param>
        /// <param name="yvalue">Y value</param>
        public CIE1931Color(double xvalue, double yvalue)
        {
            // Starting from the default struct gives every property a value before the individual
            // setters run.
            this = new CIE1931Color();            
            this.XValue = xvalue;
            this.YValue = yvalue;
            this.IsWarmDim = false;
            this.CCTColor = int.MinValue;
        }

        /// <summary>
        /// Chains with int.MinValue for x and y, so a warm-dim colour has no coordinates and no
        /// CCT.
        /// </summary>
        public CIE1931Color(bool isWarmDim) : this(int.MinValue, int.MinValue)
        {
            this.IsWarmDim = isWarmDim;
        }

        /// <summary>
        /// For example, new CIE1931Color(3000) gives CCTColor 3000, x and y both int.MinValue, and
        /// IsWarmDim false.
        /// </summary>
        public CIE1931Color(int cctColor) : this(int.MinValue, int.MinValue)
        {
            this.CCTColor = cctColor;
        }

        /// <summary>
        /// Keeps both forms at once: the given coordinates and the given CCT.
        /// </summary>
        public CIE1931Color(int cctColor, double xvalue, double yvalue) : this(xvalue, yvalue)
        {
            this.IsWarmDim = false;
            this.CCTColor = cctColor;
        }
        public override bool Equals(object obj)
        {
            // If parameter is null or not of type CIE1931Color, return false.
            if (!(obj is CIE1931Color objColor))
            {
                return false;
            }

            // Return true if the fields match:
            return (CCTColor == objColor.CCTColor) && (IsWarmDim == objColor.IsWarmDim) && (XValue == objColor.XValue) && (YValue == objColor.YValue);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
