// Stand-in for the CAD library's entities, hatch patterns and transform settings (WW.Cad.Model.Entities,
// WW.Cad.Drawing; no registry serves the library): own code written from the project's callers, with
// only the members they need.
using System;
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Drawing;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.Drawing
{
    public class TransformConfig
    {
    }
}

namespace WW.Cad.Model.Entities
{
    public enum TextVerticalAlignment { Baseline }

    public enum TextHorizontalAlignment { Left }

    /// <summary>
    /// The DXF boundary path flags: None is a path of edges, Polyline one of polyline vertices.
    /// </summary>
    public enum BoundaryPathType { None = 0, Polyline = 2 }

    public abstract class DxfEntity
    {
        public EntityColor Color = EntityColor.ByLayer;
        public DxfLayer Layer;
        public DxfLineType LineType;
        public DxfExtendedDataCollection ExtendedDataCollection = new DxfExtendedDataCollection();

        /// <summary>
        /// Places the entity's own coordinates in the drawing; an identity for all but inserts.
        /// </summary>
        public virtual Matrix4D Transform
        {
            get { return Matrix4D.Identity; }
        }

        /// <summary>
        /// An independent copy; the extended data is copied as a new list of the same values.
        /// </summary>
        public virtual DxfEntity Clone(CloneContext context)
        {
            var copy = (DxfEntity)MemberwiseClone();
            copy.ExtendedDataCollection = new DxfExtendedDataCollection();
            copy.ExtendedDataCollection.AddRange(ExtendedDataCollection);
            return copy;
        }

        public abstract void TransformMe(TransformConfig config, Matrix4D matrix);
    }

    public class DxfLine : DxfEntity
    {
        public Point3D Start;
        public Point3D End;

        public DxfLine()
        {
        }

        public DxfLine(Point2D start, Point2D end)
        {
            Start = new Point3D(start.X, start.Y, 0);
            End = new Point3D(end.X, end.Y, 0);
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            Start = matrix.Transform(Start);
            End = matrix.Transform(End);
        }
    }

    public class DxfLwPolyline : DxfEntity
    {
        public List<Point2D> Vertices = new List<Point2D>();
        public bool Closed;

        public override DxfEntity Clone(CloneContext context)
        {
            var copy = (DxfLwPolyline)base.Clone(context);
            copy.Vertices = new List<Point2D>(Vertices);
            return copy;
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            Vertices = Vertices.Select(matrix.Transform).ToList();
        }
    }

    public class DxfCircle : DxfEntity
    {
        public Point3D Center;
        public double Radius;

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            Center = matrix.Transform(Center);
            Radius *= matrix.ScaleXY;
        }
    }

    /// <summary>
    /// Runs counterclockwise from StartAngle to EndAngle, in radians.
    /// </summary>
    public class DxfArc : DxfCircle
    {
        public double StartAngle;
        public double EndAngle;

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            base.TransformMe(config, matrix);
            double start = matrix.TransformAngle(StartAngle);
            double end = matrix.TransformAngle(EndAngle);
            // A mirror turns the arc round, so its ends swap.
            StartAngle = matrix.Mirrors ? end : start;
            EndAngle = matrix.Mirrors ? start : end;
        }
    }

    public class DxfText : DxfEntity
    {
        public string Text;
        public Point3D AlignmentPoint1;
        public double Height;
        public double Rotation;
        public double WidthFactor = 1;
        public DxfTextStyle Style;
        public TextVerticalAlignment VerticalAlignment;
        public TextHorizontalAlignment HorizontalAlignment;

        public DxfText(string text, Point3D position, double height)
        {
            Text = text;
            AlignmentPoint1 = position;
            Height = height;
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            AlignmentPoint1 = matrix.Transform(AlignmentPoint1);
            Height *= matrix.ScaleXY;
            Rotation = matrix.TransformAngle(Rotation);
        }
    }

    public class DxfHatch : DxfEntity
    {
        public DxfPattern Pattern;
        public double Scale = 1;
        public List<BoundaryPath> BoundaryPaths = new List<BoundaryPath>();

        /// <summary>
        /// The hatch's own outline is not moved: it is kept only as written.
        /// </summary>
        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
        }

        public class BoundaryPath
        {
            public BoundaryPathType Type;
            public readonly List<DxfEntity> BoundaryObjects = new List<DxfEntity>();
            public Polyline PolylineData;
            public readonly List<ArcEdge> Edges = new List<ArcEdge>();

            public class Polyline
            {
                public readonly List<Vertex> Vertices = new List<Vertex>();
                public bool Closed;

                public class Vertex
                {
                    public Point2D Position;

                    public Vertex(double x, double y)
                    {
                        Position = new Point2D(x, y);
                    }
                }
            }

            public class ArcEdge
            {
                public Point2D Center;
                public double Radius;
                public double StartAngle;
                public double EndAngle;
            }
        }
    }

    /// <summary>
    /// A block shown at InsertionPoint, scaled, then turned by Rotation; an array insert repeats
    /// it in ColumnCount × RowCount cells, spaced in the insert's own turned directions.
    /// </summary>
    public class DxfInsert : DxfEntity
    {
        public DxfBlock Block;
        public Point3D InsertionPoint;
        public Point3D ScaleFactor = new Point3D(1, 1, 1);
        public double Rotation;
        public int RowCount = 1;
        public int ColumnCount = 1;
        public double RowSpacing;
        public double ColumnSpacing;

        public override Matrix4D Transform
        {
            get
            {
                return Matrix4D.Translation(InsertionPoint.X, InsertionPoint.Y, InsertionPoint.Z)
                    * Matrix4D.RotateZ(Rotation) * Matrix4D.Scaling(ScaleFactor.X, ScaleFactor.Y, ScaleFactor.Z);
            }
        }

        /// <summary>
        /// One matrix per row and column, moving the block to its cell before Transform scales it,
        /// so the spacing itself stays unscaled.
        /// </summary>
        public Matrix4D[,] BlockInsertionTransformations
        {
            get
            {
                var cells = new Matrix4D[RowCount, ColumnCount];
                for (int row = 0; row < RowCount; row++)
                    for (int col = 0; col < ColumnCount; col++)
                        cells[row, col] = Matrix4D.Translation(col * ColumnSpacing / ScaleFactor.X, row * RowSpacing / ScaleFactor.Y, 0);
                return cells;
            }
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            throw new NotSupportedException("An insert is exploded, not moved.");
        }
    }

    public abstract class DxfDimension : DxfEntity
    {
        public DxfDimensionStyle DimensionStyle;

        /// <summary>
        /// The style's values, as no dimension here overrides them.
        /// </summary>
        public DxfDimensionStyle DimensionStyleOverrides
        {
            get { return DimensionStyle; }
        }

        public class Aligned : DxfDimension
        {
            public Point3D ExtensionLine1StartPoint;
            public Point3D ExtensionLine2StartPoint;
            public Point3D DimensionLineLocation;

            /// <summary>
            /// The distance between the two extension line points.
            /// </summary>
            public virtual double GetMeasurement()
            {
                return Along(System.Math.Atan2(ExtensionLine2StartPoint.Y - ExtensionLine1StartPoint.Y, ExtensionLine2StartPoint.X - ExtensionLine1StartPoint.X));
            }

            protected double Along(double angle)
            {
                return System.Math.Abs((ExtensionLine2StartPoint.X - ExtensionLine1StartPoint.X) * System.Math.Cos(angle)
                    + (ExtensionLine2StartPoint.Y - ExtensionLine1StartPoint.Y) * System.Math.Sin(angle));
            }

            public override void TransformMe(TransformConfig config, Matrix4D matrix)
            {
                ExtensionLine1StartPoint = matrix.Transform(ExtensionLine1StartPoint);
                ExtensionLine2StartPoint = matrix.Transform(ExtensionLine2StartPoint);
                DimensionLineLocation = matrix.Transform(DimensionLineLocation);
            }
        }

        /// <summary>
        /// Measures along the direction Rotation (radians).
        /// </summary>
        public class Linear : Aligned
        {
            public double Rotation;

            public override double GetMeasurement()
            {
                return Along(Rotation);
            }

            public override void TransformMe(TransformConfig config, Matrix4D matrix)
            {
                base.TransformMe(config, matrix);
                Rotation = matrix.TransformAngle(Rotation);
            }
        }
    }

    /// <summary>
    /// A hatch pattern: each line is angle, x, y, dx, dy and then its dashes, as in a .pat file.
    /// </summary>
    public class DxfPattern
    {
        public string Name;
        public readonly List<double[]> Lines = new List<double[]>();
    }

    public static class DxfPatternStore
    {
        private static readonly Dictionary<string, DxfPattern> patterns = new Dictionary<string, DxfPattern>(StringComparer.OrdinalIgnoreCase);

        public static void Add(IEnumerable<DxfPattern> newPatterns)
        {
            lock (patterns)
                foreach (var pattern in newPatterns) patterns[pattern.Name] = pattern;
        }

        /// <summary>
        /// The pattern of that name (any letter case), or null.
        /// </summary>
        public static DxfPattern GetPatternWithName(string name)
        {
            lock (patterns)
                return patterns.TryGetValue(name, out var pattern) ? pattern : null;
        }
    }
}
