/*
 * Stand-in for CadLib's WW.Math (not served), written from 058's callers: 2D and 3D points and
 * vectors, a 4x4 transformation matrix acting on column vectors, the usual transformations and
 * axis-aligned bounds that grow as points are added.
 */
namespace WW.Math
{
    public struct Point2D
    {
        public double X;
        public double Y;

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static Point2D operator +(Point2D p, Vector2D v) => new(p.X + v.X, p.Y + v.Y);

        public static Vector2D operator -(Point2D a, Point2D b) => new(a.X - b.X, a.Y - b.Y);

        public override string ToString() => $"({X}, {Y})";
    }

    public struct Vector2D
    {
        public double X;
        public double Y;

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double GetLength() => System.Math.Sqrt(X * X + Y * Y);

        public static Vector2D operator *(Vector2D v, double f) => new(v.X * f, v.Y * f);
    }

    public struct Point3D
    {
        public double X;
        public double Y;
        public double Z;

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3D(Vector3D v) : this(v.X, v.Y, v.Z)
        {
        }

        public static readonly Point3D Zero = new(0, 0, 0);

        public static explicit operator Vector3D(Point3D p) => new(p.X, p.Y, p.Z);

        public static Point3D operator +(Point3D p, Vector3D v) => new(p.X + v.X, p.Y + v.Y, p.Z + v.Z);

        public static Point3D operator -(Point3D p, Vector3D v) => new(p.X - v.X, p.Y - v.Y, p.Z - v.Z);

        public static Vector3D operator -(Point3D a, Point3D b) => new(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public override string ToString() => $"({X}, {Y}, {Z})";
    }

    public struct Vector3D
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static readonly Vector3D ZAxis = new(0, 0, 1);

        public static implicit operator Point3D(Vector3D v) => new(v.X, v.Y, v.Z);

        public static Vector3D operator -(Vector3D v) => new(-v.X, -v.Y, -v.Z);

        public static Vector3D operator *(Vector3D v, double f) => new(v.X * f, v.Y * f, v.Z * f);

        public static Vector3D operator +(Vector3D a, Vector3D b) => new(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }

    public struct Size2D
    {
        public double X;
        public double Y;

        public Size2D(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>A 4x4 matrix; points are column vectors, so (a * b).Transform(p) is a.Transform(b.Transform(p)).</summary>
    public class Matrix4D
    {
        private readonly double[,] m = new double[4, 4];

        public Matrix4D(double[,] values)
        {
            Array.Copy(values, m, 16);
        }

        public static Matrix4D Identity => new(new double[,] { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } });

        public double this[int row, int column] => m[row, column];

        public Point3D Transform(Point3D p) => new(
            m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3],
            m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3],
            m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]);

        public Vector3D Transform(Vector3D v) => new(
            m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
            m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
            m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);

        public static Matrix4D operator *(Matrix4D a, Matrix4D b)
        {
            double[,] r = new double[4, 4];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        r[i, j] += a.m[i, k] * b.m[k, j];
                    }
                }
            }
            return new Matrix4D(r);
        }
    }

    public static class Transformation4D
    {
        public static Matrix4D Translation(double x, double y, double z) =>
            new(new double[,] { { 1, 0, 0, x }, { 0, 1, 0, y }, { 0, 0, 1, z }, { 0, 0, 0, 1 } });

        public static Matrix4D Translation(Vector3D v) => Translation(v.X, v.Y, v.Z);

        public static Matrix4D Scaling(double x, double y, double z) =>
            new(new double[,] { { x, 0, 0, 0 }, { 0, y, 0, 0 }, { 0, 0, z, 0 }, { 0, 0, 0, 1 } });

        /// <summary>Rotation about the Z axis by an angle in radians.</summary>
        public static Matrix4D RotateZ(double angle)
        {
            double c = System.Math.Cos(angle), s = System.Math.Sin(angle);
            return new(new double[,] { { c, -s, 0, 0 }, { s, c, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } });
        }
    }

    /// <summary>Axis-aligned bounds; not Initialized until a point has been added.</summary>
    public class Bounds3D
    {
        public bool Initialized { get; private set; }

        public Point3D Min { get; private set; }

        public Point3D Max { get; private set; }

        public Point3D Corner1 => Min;

        public Point3D Corner2 => Max;

        public Point3D Center => new((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);

        public Vector3D Delta => Max - Min;

        public void Update(Point3D p)
        {
            if (!Initialized)
            {
                Min = p;
                Max = p;
                Initialized = true;
                return;
            }
            Min = new Point3D(System.Math.Min(Min.X, p.X), System.Math.Min(Min.Y, p.Y), System.Math.Min(Min.Z, p.Z));
            Max = new Point3D(System.Math.Max(Max.X, p.X), System.Math.Max(Max.Y, p.Y), System.Math.Max(Max.Z, p.Z));
        }

        public void Update(Bounds3D other)
        {
            if (other != null && other.Initialized)
            {
                Update(other.Min);
                Update(other.Max);
            }
        }
    }
}
