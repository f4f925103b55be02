// Stand-in for the CAD library's file writers (WW.Cad.IO; no registry serves the library): own code
// written from the project's callers. DxfWriter writes ASCII DXF. DWG's binary encoding is not
// rebuilt here: DwgWriter writes that same DXF text to the .dwg path, which CadReader reads back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;

namespace WW.Cad.IO
{
    public static class DwgWriter
    {
        public static void Write(string path, DxfModel model)
        {
            DxfWriter.Write(path, model);
        }
    }

    public class DxfWriter
    {
        internal static readonly Dictionary<DxfVersion, string> AcadVer = new Dictionary<DxfVersion, string>
        {
            { DxfVersion.Dxf12, "AC1009" }, { DxfVersion.Dxf13, "AC1012" }, { DxfVersion.Dxf14, "AC1014" },
            { DxfVersion.Dxf15, "AC1015" }, { DxfVersion.Dxf18, "AC1018" }, { DxfVersion.Dxf21, "AC1021" },
            { DxfVersion.Dxf24, "AC1024" }, { DxfVersion.Dxf27, "AC1027" }, { DxfVersion.Dxf32, "AC1032" },
        };

        private readonly TextWriter w;
        private readonly Dictionary<DxfEntity, int> handles = new Dictionary<DxfEntity, int>();
        // Before R2007 a DXF's strings are in the drawing's code page; a character outside ASCII
        // is written as \U+XXXX.
        private readonly bool escape;

        private DxfWriter(TextWriter writer, DxfModel model)
        {
            w = writer;
            escape = model.Header.AcadVersion < DxfVersion.Dxf21;
        }

        public static void Write(string path, DxfModel model)
        {
            using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
                new DxfWriter(writer, model).WriteModel(model);
        }

        private void Pair(int code, object value)
        {
            w.Write(code.ToString().PadLeft(3));
            w.Write("\r\n");
            if (value is string s && escape) value = string.Concat(s.Select(c => c > 127 ? "\\U+" + ((int)c).ToString("X4") : c.ToString()));
            w.Write(value is double d ? d.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
            w.Write("\r\n");
        }

        private void Point(int code, double x, double y)
        {
            Pair(code, x);
            Pair(code + 10, y);
        }

        private void Table(string name, IEnumerable<DxfTableRecord> records, Action<DxfTableRecord> body)
        {
            Pair(0, "TABLE");
            Pair(2, name);
            foreach (var record in records)
            {
                Pair(0, name);
                Pair(2, record.Name);
                Pair(70, 0);
                body(record);
                ExtendedData(record.ExtendedDataCollection);
            }
            Pair(0, "ENDTAB");
        }

        /// <summary>
        /// Only the HEADER, TABLES, BLOCKS and ENTITIES sections are written here, without CLASSES
        /// or OBJECTS. The library also writes the objects that a drawing of R13 or later holds,
        /// such as its dictionaries and layouts.
        /// </summary>
        private void WriteModel(DxfModel model)
        {
            // This stub writes only these six header variables, where the library writes the full
            // header.
            Pair(0, "SECTION");
            Pair(2, "HEADER");
            Pair(9, "$ACADVER");
            Pair(1, AcadVer.TryGetValue(model.Header.AcadVersion, out var ver) ? ver : "AC1018");
            Pair(9, "$INSUNITS");
            Pair(70, (int)model.Header.InsUnits);
            Pair(9, "$LIMMIN");
            Point(10, model.ActiveLayout.Limits.MinX, model.ActiveLayout.Limits.MinY);
            Pair(9, "$LIMMAX");
            Point(10, model.ActiveLayout.Limits.MaxX, model.ActiveLayout.Limits.MaxY);
            Pair(9, "$MEASUREMENT");
            Pair(70, (int)model.Header.MeasurementUnits);
            Pair(9, "$AUNITS");
            Pair(70, (int)model.Header.AngularUnit);
            Pair(9, "$LWDISPLAY");
            Pair(290, model.Header.DisplayLineWeight ? 1 : 0);
            Pair(0, "ENDSEC");

            Pair(0, "SECTION");
            Pair(2, "TABLES");
            Table("LTYPE", model.LineTypes, r =>
            {
                var elements = ((DxfLineType)r).Elements;
                Pair(3, "");
                Pair(72, 65);
                Pair(73, elements.Length);
                Pair(40, elements.Sum(System.Math.Abs));
                foreach (var e in elements)
                {
                    Pair(49, e);
                    Pair(74, 0);
                }
            });
            Table("LAYER", model.Layers, r =>
            {
                var layer = (DxfLayer)r;
                Pair(62, layer.Color.ColorIndex);
                Pair(6, layer.LineType == null ? "CONTINUOUS" : layer.LineType.Name);
                Pair(370, layer.LineWeight);
            });
            Table("STYLE", model.TextStyles, r =>
            {
                Pair(40, 0.0);
                Pair(41, 1.0);
                Pair(3, ((DxfTextStyle)r).FontFilename);
            });
            Table("APPID", model.AppIds, r => { });
            Table("DIMSTYLE", model.DimensionStyles, r =>
            {
                var s = (DxfDimensionStyle)r;
                Pair(5, s.ArrowBlock.Name);
                Pair(6, s.FirstArrowBlock.Name);
                Pair(7, s.SecondArrowBlock.Name);
                Pair(40, s.ScaleFactor);
                Pair(41, s.ArrowSize);
                Pair(140, s.TextHeight);
                Pair(144, s.LinearScaleFactor);
                Pair(73, s.TextInsideHorizontal ? 1 : 0);
                Pair(173, s.SeparateArrowBlocks ? 1 : 0);
                Pair(176, s.DimensionLineColor.ColorIndex);
                Pair(178, s.TextColor.ColorIndex);
                Pair(271, s.DecimalPlaces);
            });
            Pair(0, "ENDSEC");

            Pair(0, "SECTION");
            Pair(2, "BLOCKS");
            foreach (var block in model.Blocks)
            {
                Pair(0, "BLOCK");
                Pair(100, "AcDbEntity");
                Pair(8, "0");
                Pair(100, "AcDbBlockBegin");
                Pair(2, block.Name);
                Pair(70, 0);
                Point(10, block.BasePoint.X, block.BasePoint.Y);
                Pair(30, block.BasePoint.Z);
                block.Entities.ForEach(Entity);
                Pair(0, "ENDBLK");
                Pair(100, "AcDbEntity");
                Pair(100, "AcDbBlockEnd");
            }
            Pair(0, "ENDSEC");

            Pair(0, "SECTION");
            Pair(2, "ENTITIES");
            model.Entities.ForEach(Entity);
            Pair(0, "ENDSEC");
            Pair(0, "EOF");
        }

        /// <summary>
        /// Handles are given only to entities, numbered from 0x100 in the order they are first met:
        /// the first is written as "100", the next as "101". Tables, their records and blocks get
        /// none here, while the library gives each object a handle.
        /// </summary>
        private int Handle(DxfEntity e)
        {
            if (!handles.TryGetValue(e, out int h)) handles.Add(e, h = handles.Count + 0x100);
            return h;
        }

        private void Entity(DxfEntity e)
        {
            string name = e is DxfLine ? "LINE" : e is DxfLwPolyline ? "LWPOLYLINE" : e is DxfArc ? "ARC"
                : e is DxfCircle ? "CIRCLE" : e is DxfText ? "TEXT" : e is DxfDimension ? "DIMENSION" : "HATCH";
            Pair(0, name);
            Pair(5, Handle(e).ToString("X"));
            Pair(100, "AcDbEntity");
            Pair(8, e.Layer == null ? "0" : e.Layer.Name);
            if (e.LineType != null) Pair(6, e.LineType.Name);
            Pair(62, e.Color.ColorIndex);
            switch (e)
            {
                case DxfLine line:
                    Pair(100, "AcDbLine");
                    // Only X and Y are written for a line's ends here, and likewise for circle and
                    // text points, with no groups 30 or 31. A Z is therefore lost, and CadReader
                    // reads it back as 0. The library writes Z.
                    Point(10, line.Start.X, line.Start.Y);
                    Point(11, line.End.X, line.End.Y);
                    break;
                case DxfLwPolyline poly:
                    Pair(100, "AcDbPolyline");
                    Pair(90, poly.Vertices.Count);
                    Pair(70, poly.Closed ? 1 : 0);
                    foreach (var v in poly.Vertices) Point(10, v.X, v.Y);
                    break;
                case DxfCircle circle:
                    Pair(100, "AcDbCircle");
                    Point(10, circle.Center.X, circle.Center.Y);
                    Pair(40, circle.Radius);
                    if (circle is DxfArc arc)
                    {
                        Pair(100, "AcDbArc");
                        Pair(50, arc.StartAngle * 180 / System.Math.PI);
                        Pair(51, arc.EndAngle * 180 / System.Math.PI);
                    }
                    break;
                case DxfText text:
                    Pair(100, "AcDbText");
                    Point(10, text.AlignmentPoint1.X, text.AlignmentPoint1.Y);
                    Pair(40, text.Height);
                    Pair(1, text.Text);
                    Pair(50, text.Rotation * 180 / System.Math.PI);
                    Pair(41, text.WidthFactor);
                    Pair(7, text.Style.Name);
                    Pair(72, (int)text.HorizontalAlignment);
                    Pair(100, "AcDbText");
                    Pair(73, (int)text.VerticalAlignment);
                    break;
                case DxfDimension.Aligned dim:
                    // Type 0 is a rotated (linear) dimension, 1 an aligned one.
                    Pair(100, "AcDbDimension");
                    Point(10, dim.DimensionLineLocation.X, dim.DimensionLineLocation.Y);
                    Pair(70, dim is DxfDimension.Linear ? 0 : 1);
                    Pair(3, dim.DimensionStyle.Name);
                    Pair(100, "AcDbAlignedDimension");
                    Point(13, dim.ExtensionLine1StartPoint.X, dim.ExtensionLine1StartPoint.Y);
                    Point(14, dim.ExtensionLine2StartPoint.X, dim.ExtensionLine2StartPoint.Y);
                    if (dim is DxfDimension.Linear linear)
                    {
                        Pair(50, linear.Rotation * 180 / System.Math.PI);
                        Pair(100, "AcDbRotatedDimension");
                    }
                    break;
                case DxfHatch hatch:
                    Pair(100, "AcDbHatch");
                    Hatch(hatch);
                    break;
            }
            ExtendedData(e.ExtendedDataCollection);
        }

        private void Hatch(DxfHatch hatch)
        {
            // The seed point, fill flag, associativity and pattern angle are written as fixed
            // values (0,0; 70 0; 71 1; 52 0) rather than taken from the hatch as the library does.
            Point(10, 0, 0);
            Pair(2, hatch.Pattern.Name);
            Pair(70, 0);
            Pair(71, 1);
            Pair(91, hatch.BoundaryPaths.Count);
            foreach (var path in hatch.BoundaryPaths)
            {
                Pair(92, (int)path.Type);
                if (path.Type == BoundaryPathType.Polyline)
                {
                    Pair(72, 0);
                    Pair(73, path.PolylineData.Closed ? 1 : 0);
                    Pair(93, path.PolylineData.Vertices.Count);
                    foreach (var v in path.PolylineData.Vertices) Point(10, v.Position.X, v.Position.Y);
                }
                else
                {
                    Pair(93, path.Edges.Count);
                    foreach (var edge in path.Edges)
                    {
                        Pair(72, 2);
                        Point(10, edge.Center.X, edge.Center.Y);
                        Pair(40, edge.Radius);
                        Pair(50, edge.StartAngle * 180 / System.Math.PI);
                        Pair(51, edge.EndAngle * 180 / System.Math.PI);
                        Pair(73, 1);
                    }
                }
                Pair(97, path.BoundaryObjects.Count);
                foreach (var o in path.BoundaryObjects) Pair(330, Handle(o).ToString("X"));
            }
            Pair(75, 0);
            Pair(76, 1);
            Pair(52, 0.0);
            Pair(41, hatch.Scale);
            Pair(77, 0);
            Pair(78, hatch.Pattern.Lines.Count);
            foreach (var line in hatch.Pattern.Lines)
            {
                // The offset is given along the line's own direction in a .pat file, in drawing
                // directions here; all lengths take the hatch's scale.
                double a = line[0] * System.Math.PI / 180, s = hatch.Scale;
                Pair(53, line[0]);
                Pair(43, line[1] * s);
                Pair(44, line[2] * s);
                Pair(45, (line[3] * System.Math.Cos(a) - line[4] * System.Math.Sin(a)) * s);
                Pair(46, (line[3] * System.Math.Sin(a) + line[4] * System.Math.Cos(a)) * s);
                Pair(79, line.Length - 5);
                foreach (var dash in line.Skip(5)) Pair(49, dash * s);
            }
            Pair(98, 0);
        }

        private void ExtendedData(DxfExtendedDataCollection collection)
        {
            foreach (var data in collection)
            {
                Pair(1001, data.AppId.Name);
                foreach (var value in data.Values)
                {
                    // Only binary, 32-bit, 16-bit and real values are written. This stub skips
                    // strings, points, handles and other kinds, though the library writes every
                    // kind.
                    switch (value.ValueObject)
                    {
                        case byte[] bytes: Pair(1004, string.Concat(bytes.Select(b => b.ToString("X2")))); break;
                        case int i: Pair(1071, i); break;
                        case short s: Pair(1070, s); break;
                        case double d: Pair(1040, d); break;
                    }
                }
            }
        }
    }
}
