/*
 * Holds X, Y and Z scale factors. The shorter constructors leave Z at 1, and the parameterless one
 * gives a uniform scale of 1.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class ScaleFactor
    {
        public ScaleFactor(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
        public ScaleFactor(double x, double y) : this(x, y, 1) {}
        public ScaleFactor(double x_y) : this(x_y, x_y, 1) { }
        public ScaleFactor() : this(1, 1, 1) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
