// Stand-in for the CAD library's WW.Math / WW.Math.Geometry (no registry serves the library):
// own code written from the project's callers, with only the members they need.
using System;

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
    }

    /// <summary>
    /// An affine 4 × 4 matrix for column vectors: in a * b, b is applied to a point first.
    /// </summary>
    public class Matrix4D
    {
        private readonly double[,] m = new double[4, 4];

        public static readonly Matrix4D Identity = Scaling(1, 1, 1);

        public static Matrix4D operator *(Matrix4D a, Matrix4D b)
        {
            var r = new Matrix4D();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r.m[i, j] += a.m[i, k] * b.m[k, j];
            return r;
        }

        public static Matrix4D Scaling(double x, double y, double z)
        {
            var r = new Matrix4D();
            r.m[0, 0] = x;
            r.m[1, 1] = y;
            r.m[2, 2] = z;
            r.m[3, 3] = 1;
            return r;
        }

        public static Matrix4D Translation(double x, double y, double z)
        {
            var r = Scaling(1, 1, 1);
            r.m[0, 3] = x;
            r.m[1, 3] = y;
            r.m[2, 3] = z;
            return r;
        }

        public static Matrix4D RotateZ(double angle)
        {
            var r = Scaling(1, 1, 1);
            r.m[0, 0] = r.m[1, 1] = System.Math.Cos(angle);
            r.m[1, 0] = System.Math.Sin(angle);
            r.m[0, 1] = -r.m[1, 0];
            return r;
        }

        public Point3D Transform(Point3D p)
        {
            return new Point3D(
                m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3],
                m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3],
                m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]);
        }

        public Point2D Transform(Point2D p)
        {
            var t = Transform(new Point3D(p.X, p.Y, 0));
            return new Point2D(t.X, t.Y);
        }

        /// <summary>
        /// The angle in the XY plane of the direction at angle a once transformed.
        /// </summary>
        public double TransformAngle(double a)
        {
            return System.Math.Atan2(m[1, 0] * System.Math.Cos(a) + m[1, 1] * System.Math.Sin(a), m[0, 0] * System.Math.Cos(a) + m[0, 1] * System.Math.Sin(a));
        }

        /// <summary>
        /// How much a length in the XY plane grows, taken along X.
        /// </summary>
        public double ScaleXY
        {
            get { return System.Math.Sqrt(m[0, 0] * m[0, 0] + m[1, 0] * m[1, 0]); }
        }

        /// <summary>
        /// True when the XY plane is mirrored, so that turning directions flip.
        /// </summary>
        public bool Mirrors
        {
            get { return m[0, 0] * m[1, 1] - m[0, 1] * m[1, 0] < 0; }
        }
    }
}

namespace WW.Math.Geometry
{
    public struct Rectangle2D
    {
        public double MinX, MinY, MaxX, MaxY;

        public Rectangle2D(double x1, double y1, double x2, double y2)
        {
            MinX = System.Math.Min(x1, x2);
            MinY = System.Math.Min(y1, y2);
            MaxX = System.Math.Max(x1, x2);
            MaxY = System.Math.Max(y1, y2);
        }

        public double Width { get { return MaxX - MinX; } }
        public double Height { get { return MaxY - MinY; } }
    }
}
