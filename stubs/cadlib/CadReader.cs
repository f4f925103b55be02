// Stand-in for the CAD library's file readers (WW.Cad.IO; no registry serves the library): own code
// written from the project's callers. CadReader reads ASCII DXF: what DxfWriter writes, and the same
// entities, INSERT and DIMENSION from other ASCII DXF files. DWG's binary encoding is not rebuilt:
// a .dwg is read only in the text form that DwgWriter here writes, and a binary one raises an
// exception.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.IO
{
    public class CadReader
    {
        /// <summary>
        /// One object of the file: its type (the group 0 value) and the group code / value pairs
        /// that follow it.
        /// </summary>
        private class Record
        {
            public string Type;
            public readonly List<KeyValuePair<int, string>> Pairs = new List<KeyValuePair<int, string>>();

            public string S(int code)
            {
                return Pairs.Where(p => p.Key == code).Select(p => p.Value).FirstOrDefault();
            }

            public double D(int code, double empty = 0)
            {
                var s = S(code);
                return s == null ? empty : Number(s);
            }

            public Point3D P(int code)
            {
                return new Point3D(D(code), D(code + 10), D(code + 20));
            }
        }

        private readonly DxfModel model = new DxfModel();

        internal static double Number(string value)
        {
            return double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The record of that name, made and added first when the table lacks it.
        /// </summary>
        private static T Named<T>(WW.Cad.Base.NamedCollection<T> table, string name, Func<T> make) where T : DxfTableRecord
        {
            if (!table.Contains(name)) table.Add(make());
            return table[name];
        }
        private readonly Dictionary<string, DxfEntity> byHandle = new Dictionary<string, DxfEntity>();
        private readonly List<KeyValuePair<DxfHatch.BoundaryPath, string>> boundaries = new List<KeyValuePair<DxfHatch.BoundaryPath, string>>();
        private readonly List<KeyValuePair<DxfInsert, string>> inserts = new List<KeyValuePair<DxfInsert, string>>();

        public static DxfModel Read(string path)
        {
            string text = File.ReadAllText(path, Encoding.UTF8);
            if (text.StartsWith("AC10"))
                throw new NotSupportedException(path + " is a binary DWG file: the stand-in for the CAD library reads DXF text only.");
            var lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            var records = new List<Record>();
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                int code = int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture);
                string value = code == 1 ? lines[i + 1] : lines[i + 1].Trim();
                // Files before R2007 write a character outside their code page as \U+XXXX.
                value = Regex.Replace(value, @"\\U\+([0-9A-Fa-f]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
                if (code == 0) records.Add(new Record { Type = value });
                else if (records.Count > 0) records.Last().Pairs.Add(new KeyValuePair<int, string>(code, value));
            }
            return new CadReader().ReadModel(records);
        }

        private DxfModel ReadModel(List<Record> records)
        {
            string section = null;
            DxfBlock block = null;
            foreach (var r in records)
            {
                if (r.Type == "SECTION")
                {
                    section = r.S(2);
                    if (section == "HEADER") Header(r);
                }
                else if (r.Type == "BLOCK")
                {
                    block = new DxfBlock(r.S(2)) { BasePoint = r.P(10) };
                    model.Blocks.Add(block);
                }
                else if (r.Type == "ENDBLK") block = null;
                else if (section == "TABLES") Table(r);
                else if (section == "BLOCKS" || section == "ENTITIES")
                {
                    var e = Entity(r);
                    if (e != null) (block == null ? model.Entities : block.Entities).Add(e);
                }
            }
            foreach (var link in boundaries)
                if (byHandle.TryGetValue(link.Value, out var e)) link.Key.BoundaryObjects.Add(e);
            foreach (var link in inserts) link.Key.Block = model.Blocks[link.Value];
            return model;
        }

        /// <summary>
        /// Only $ACADVER, $LIMMIN, $LIMMAX and $UNITMODE are taken from the header in this stub,
        /// unlike the CAD library, which reads every header variable. Values that DxfWriter writes,
        /// such as $INSUNITS, $MEASUREMENT, $AUNITS and $LWDISPLAY, are not read back.
        /// </summary>
        private void Header(Record r)
        {
            var vars = new Dictionary<string, Record>();
            foreach (var p in r.Pairs)
            {
                if (p.Key == 9) vars[p.Value] = new Record { Type = p.Value };
                else if (vars.Count > 0) vars.Values.Last().Pairs.Add(p);
            }
            Record v;
            if (vars.TryGetValue("$ACADVER", out v))
                model.Header.AcadVersion = DxfWriter.AcadVer.Where(a => a.Value == v.S(1)).Select(a => a.Key).FirstOrDefault();
            if (vars.TryGetValue("$LIMMAX", out v))
            {
                var min = vars.TryGetValue("$LIMMIN", out var m) ? m.P(10) : new Point3D();
                model.ActiveLayout.Limits = new WW.Math.Geometry.Rectangle2D(min.X, min.Y, v.D(10), v.D(20));
            }
            if (vars.TryGetValue("$UNITMODE", out v)) model.Header.UnitMode = (short)v.D(70);
        }

        private void Table(Record r)
        {
            string name = r.S(2);
            DxfTableRecord record = null;
            switch (r.Type)
            {
                case "LTYPE":
                    // Each line type is made here with an empty element list, and its group 49
                    // dash lengths are ignored, so a dashed type reads back with no dashes. The
                    // library reads the dashes.
                    record = Named(model.LineTypes, name, () => new DxfLineType(name, new double[0]));
                    break;
                case "LAYER":
                    var layer = Named(model.Layers, name, () => new DxfLayer { Name = name });
                    layer.Color = Color.CreateFromColorIndex((short)r.D(62, 7));
                    layer.LineType = model.LineTypes[r.S(6) ?? ""];
                    layer.LineWeight = (short)r.D(370, -3);
                    record = layer;
                    break;
                case "STYLE":
                    // Only the font file (group 3) is read. The library also reads the style's
                    // height, width factor and other settings.
                    model.TextStyles.Add(new DxfTextStyle(name, r.S(3)));
                    record = model.TextStyles.Last();
                    break;
                case "APPID":
                    record = Named(model.AppIds, name, () => new DxfAppId(name));
                    break;
                case "DIMSTYLE":
                    // This stub reads only these five values and drops the arrow blocks, colors
                    // and text placement that DxfWriter writes (groups 5–7, 73, 173, 176 and 178).
                    // The library reads the whole style.
                    record = new DxfDimensionStyle(model, name)
                    {
                        ScaleFactor = r.D(40, 1),
                        ArrowSize = r.D(41, 0.18),
                        TextHeight = r.D(140, 0.18),
                        LinearScaleFactor = r.D(144, 1),
                        DecimalPlaces = (short)r.D(271, 4),
                    };
                    model.DimensionStyles.Add((DxfDimensionStyle)record);
                    break;
            }
            if (record != null) ExtendedData(r, record.ExtendedDataCollection);
        }

        private DxfEntity Entity(Record r)
        {
            DxfEntity e;
            switch (r.Type)
            {
                case "LINE":
                    e = new DxfLine { Start = r.P(10), End = r.P(11) };
                    break;
                case "LWPOLYLINE":
                    // Bulges (group 42), widths and elevation are ignored in this stub, so arc
                    // segments of a polyline read back as straight ones. The library keeps them.
                    var xs = r.Pairs.Where(p => p.Key == 10).Select(p => Number(p.Value));
                    var ys = r.Pairs.Where(p => p.Key == 20).Select(p => Number(p.Value));
                    e = new DxfLwPolyline { Closed = ((int)r.D(70) & 1) == 1, Vertices = xs.Zip(ys, (x, y) => new Point2D(x, y)).ToList() };
                    break;
                case "CIRCLE":
                    e = new DxfCircle { Center = r.P(10), Radius = r.D(40) };
                    break;
                case "ARC":
                    e = new DxfArc { Center = r.P(10), Radius = r.D(40), StartAngle = r.D(50) * System.Math.PI / 180, EndAngle = r.D(51) * System.Math.PI / 180 };
                    break;
                case "TEXT":
                    // The width factor (41), style (7) and alignments (72, 73) are not read here,
                    // unlike in the library. Style is left unset, and width factor and alignments
                    // keep their defaults.
                    e = new DxfText(r.S(1) ?? "", r.P(10), r.D(40)) { Rotation = r.D(50) * System.Math.PI / 180 };
                    break;
                case "INSERT":
                    var insert = new DxfInsert
                    {
                        InsertionPoint = r.P(10),
                        ScaleFactor = new Point3D(r.D(41, 1), r.D(42, 1), r.D(43, 1)),
                        Rotation = r.D(50) * System.Math.PI / 180,
                        ColumnCount = (int)r.D(70, 1),
                        RowCount = (int)r.D(71, 1),
                        ColumnSpacing = r.D(44),
                        RowSpacing = r.D(45),
                    };
                    inserts.Add(new KeyValuePair<DxfInsert, string>(insert, r.S(2)));
                    e = insert;
                    break;
                case "DIMENSION":
                    // Types 0 (rotated) and 1 (aligned) are read; angular, radial and the others are not.
                    int type = (int)r.D(70) & 7;
                    if (type > 1) return null;
                    var dim = type == 1 ? new DxfDimension.Aligned() : new DxfDimension.Linear { Rotation = r.D(50) * System.Math.PI / 180 };
                    dim.ExtensionLine1StartPoint = r.P(13);
                    dim.ExtensionLine2StartPoint = r.P(14);
                    dim.DimensionLineLocation = r.P(10);
                    string style = r.S(3) ?? "STANDARD";
                    dim.DimensionStyle = Named(model.DimensionStyles, style, () => new DxfDimensionStyle(model, style));
                    e = dim;
                    break;
                case "HATCH":
                    e = Hatch(r);
                    break;
                // Other entity types are dropped in this stub, MTEXT, POLYLINE, ELLIPSE, SPLINE
                // and POINT among them. The library reads them.
                default:
                    return null;
            }
            if (r.S(5) != null) byHandle[r.S(5)] = e;
            string layerName = r.S(8) ?? "0";
            e.Layer = Named(model.Layers, layerName, () => new DxfLayer { Name = layerName });
            if (r.S(6) != null) e.LineType = model.LineTypes[r.S(6)];
            if (r.S(62) != null) e.Color = EntityColor.CreateFromColorIndex((short)r.D(62));
            ExtendedData(r, e.ExtendedDataCollection);
            return e;
        }

        /// <summary>
        /// Reads the pattern's name and, of each boundary path, the objects (group 330 after 97)
        /// that it was made from; the outline itself is not kept.
        /// </summary>
        private DxfHatch Hatch(Record r)
        {
            var hatch = new DxfHatch { Pattern = new DxfPattern { Name = r.S(2) } };
            DxfHatch.BoundaryPath path = null;
            bool sources = false;
            foreach (var p in r.Pairs)
            {
                if (p.Key == 92)
                {
                    path = new DxfHatch.BoundaryPath();
                    hatch.BoundaryPaths.Add(path);
                    sources = false;
                }
                else if (p.Key == 97) sources = path != null;
                else if (p.Key == 75) path = null;
                else if (p.Key == 330 && sources && path != null)
                    boundaries.Add(new KeyValuePair<DxfHatch.BoundaryPath, string>(path, p.Value));
            }
            return hatch;
        }

        /// <summary>
        /// Each group 1001 starts the data of that application; binary, 32-bit, 16-bit and real
        /// values are kept in order, other kinds are left out.
        /// </summary>
        private void ExtendedData(Record r, DxfExtendedDataCollection collection)
        {
            DxfExtendedData data = null;
            foreach (var p in r.Pairs)
            {
                if (p.Key == 1001)
                {
                    data = new DxfExtendedData(Named(model.AppIds, p.Value, () => new DxfAppId(p.Value)));
                    collection.Add(data);
                }
                else if (data == null) continue;
                else if (p.Key == 1004)
                    data.Values.Add(new DxfExtendedData.BinaryData(Enumerable.Range(0, p.Value.Length / 2).Select(i => Convert.ToByte(p.Value.Substring(2 * i, 2), 16)).ToArray()));
                else if (p.Key == 1071) data.Values.Add(new DxfExtendedData.Int32((int)Number(p.Value)));
                else if (p.Key == 1070) data.Values.Add(new DxfExtendedData.Int16((short)Number(p.Value)));
                else if (p.Key == 1040) data.Values.Add(new DxfExtendedData.Double(Number(p.Value)));
            }
        }
    }

    public static class PatternReader
    {
        /// <summary>
        /// Reads .pat text: "*NAME,description" starts a pattern, and each line after it holds
        /// angle, x, y, dx, dy and its dashes, separated by commas. ';' starts a comment.
        /// </summary>
        public static List<DxfPattern> ReadPatterns(TextReader reader)
        {
            var patterns = new List<DxfPattern>();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Split(';')[0].Trim();
                if (line.StartsWith("*"))
                    patterns.Add(new DxfPattern { Name = line.Substring(1).Split(',')[0].Trim() });
                else if (line.Length > 0 && patterns.Count > 0)
                    patterns.Last().Lines.Add(line.Split(',').Select(CadReader.Number).ToArray());
            }
            return patterns;
        }
    }
}
