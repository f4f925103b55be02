/*
 * Converts between CAD model entities and flat records that keep float coordinates with Y measured
 * down from a given ylim (stored Y = ylim - model Y), a one-based layer index, a pen style, a
 * color index and five extended-data values stored under helper.apname. Line.CreateLine and
 * PolyLine.CreatePoly read entities into records, and each CreateEntity writes a record back into
 * a DxfModel, turning Y back with data.YLIM. PolyLine.Converttolines splits a polyline into lines
 * marked by VertexFlag, and CreatePolylines joins such runs back into polylines. Program starts
 * the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WW.Cad.IO;
using WW.Cad.Drawing;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Base;
using WW.Math;
using WW.Cad.Model.Tables;

namespace zalraria
{
    public struct Line
    {
        /// <summary>
        /// Y values here are flipped: ylim minus the model Y, so with ylim 100 a model Y of 30 is
        /// stored as 70.
        /// </summary>
        public float StartX, EndX;
        public float StartY, EndY;
        /// <summary>
        /// One more than the layer's position in model.Layers; layerazalt takes the offset away.
        /// </summary>
        public short LayerIndex;
        public byte AcColor;
        public byte PenStyle;
        public byte MemberType;
        public int Memno;
        /// <summary>
        /// 1 marks the first line of a run split from a polyline, 2 a middle line, 3 the last; 0 is
        /// left on lines that belong to no run.
        /// </summary>
        public short VertexFlag;
        public byte HatchTyp;
        public short Code;
        public short Group;
        public short OFF;
        /// <summary>
        /// Returns null as soon as any endpoint coordinate lies outside
        /// helper.minfloat..helper.maxfloat, so the float casts below only see values inside that
        /// range.
        /// </summary>
        public static Line? CreateLine(DxfModel model, DxfLine line, double ylim)
        {
            if (line.Start.X > helper.maxfloat || line.Start.X < helper.minfloat) return null;
            if (line.End.X > helper.maxfloat || line.End.X < helper.minfloat) return null;
            if (line.Start.Y > helper.maxfloat || line.Start.Y < helper.minfloat) return null;
            if (line.End.Y > helper.maxfloat || line.End.Y < helper.minfloat) return null;
            Line mewline = new Line();
            mewline.StartX = (float)line.Start.X;
            mewline.EndX = (float)line.End.X;
            mewline.StartY = (float)(ylim - line.Start.Y);
            mewline.EndY = (float)(ylim - line.End.Y);
            mewline.LayerIndex = (short)(model.Layers.IndexOf(line.Layer) + 1);
            // CENTER maps to pen style 3 and HIDDEN to 2; any other or missing line type leaves
            // the default 0.
            if (line.LineType != null)
                if (line.LineType.Name == "CENTER") mewline.PenStyle = 3;
                else if (line.LineType.Name == "HIDDEN") mewline.PenStyle = 2;
            mewline.AcColor = (Byte)line.Color.ColorIndex;
            DxfExtendedData ed;
            ed = line.ExtendedDataCollection.Get(model, helper.apname);
            if (ed != null)
            {
                // The values are read by position in the order CreateEntity writes them: a binary
                // value whose first byte is MemberType, then an Int32 and three Int16 values. Data
                // in another order or with other types makes these casts throw.
                mewline.MemberType = ((byte[])ed.Values[0].ValueObject)[0];
                mewline.Memno = (int)ed.Values[1].ValueObject;
                mewline.Code = (short)ed.Values[2].ValueObject;
                mewline.Group = (short)ed.Values[3].ValueObject;
                mewline.OFF = (short)ed.Values[4].ValueObject;
            }
            return mewline;
        }
        public void layerazalt()
        {
            LayerIndex--;
        }
        /// <summary>
        /// Takes only the first two vertices of the polyline, with no range check, so the polyline
        /// needs at least two vertices.
        /// </summary>
        public static Line CreateLine(DxfModel model, DxfLwPolyline line, double ylim)
        {
            Line mewline = new Line();
            var v1 = line.Vertices[0];
            var v2 = line.Vertices[1];
            mewline.StartX = (float)v1.X;
            mewline.EndX = (float)v2.X;
            mewline.StartY = (float)(ylim - v1.Y);
            mewline.EndY = (float)(ylim - v2.Y);
            mewline.LayerIndex = (short)(model.Layers.IndexOf(line.Layer) + 1);
            if (line.LineType != null)
                if (line.LineType.Name == "CENTER") mewline.PenStyle = 3;
                else if (line.LineType.Name == "HIDDEN") mewline.PenStyle = 2;
            mewline.AcColor = (byte)line.Color.ColorIndex;
            DxfExtendedData ed;
            ed = line.ExtendedDataCollection.Get(model, helper.apname);
            if (ed != null)
            {
                mewline.MemberType = ((byte[])ed.Values[0].ValueObject)[0];
                mewline.Memno = (int)ed.Values[1].ValueObject;
                mewline.Code = (short)ed.Values[2].ValueObject;
                mewline.Group = (short)ed.Values[3].ValueObject;
                mewline.OFF = (short)ed.Values[4].ValueObject;
            }
            return mewline;
        }
        /// <summary>
        /// The reverse of CreateLine: Y is turned back with data.YLIM, so a stored 70 with YLIM 100
        /// becomes 30 again, and the extended data is written in the order the readers expect.
        /// </summary>
        public DxfEntity CreateEntity(DxfModel model, DrawingData data, DxfAppId app)
        {
            DxfLine line = new DxfLine();
            line.Start = new Point3D(StartX, data.YLIM - StartY, 0);
            line.End = new Point3D(EndX, data.YLIM - EndY, 0);
            helper.setcolor(line, AcColor);
            line.Layer = helper.getlayer(model, LayerIndex);
            if (PenStyle == 3) line.LineType = model.LineTypes["CENTER"];
            else if (PenStyle == 2) line.LineType = model.LineTypes["HIDDEN"];
            DxfExtendedData ed;
            ed = new DxfExtendedData(app);
            ed.Values.Add(new DxfExtendedData.BinaryData(new byte[] { MemberType }));
            ed.Values.Add(new DxfExtendedData.Int32(Memno));
            ed.Values.Add(new DxfExtendedData.Int16(Code));
            ed.Values.Add(new DxfExtendedData.Int16(Group));
            ed.Values.Add(new DxfExtendedData.Int16(OFF));
            line.ExtendedDataCollection.Add(ed);

            model.Entities.Add(line);
            return line;
        }
    }
    public struct PolyLine
    {
        public short LayerIndex;
        public byte AcColor;
        public byte PenStyle;
        public byte MemberType;
        public int Memno;
        public short VertexFlag;
        public byte HatchTyp;
        public short Code;
        public short Group;
        public short OFF;
        public float[] Xs;
        public float[] Ys;
        /// <summary>
        /// Builds one point more than there are lines: every line's start point, then the last
        /// line's end point. Lines (0,0)-(1,0) and (1,0)-(1,1) give Xs [0,1,1] and Ys [0,0,1]. All
        /// other fields come from the first line; the array must not be empty.
        /// </summary>
        public static PolyLine CreatePolylinessingle(Line[] lines)
        {
            PolyLine mypoly = new PolyLine();
            mypoly.Xs = new float[lines.Length + 1];
            mypoly.Ys = new float[lines.Length + 1];
            for (int i = 0; i < lines.Length; i++)
            {
                mypoly.Xs[i] = lines[i].StartX;
                mypoly.Ys[i] = lines[i].StartY;
            }
            int lastx = mypoly.Xs.Length - 1;
            int lasti = lines.Length - 1;
            mypoly.Xs[lastx] = lines[lasti].EndX;
            mypoly.Ys[lastx] = lines[lasti].EndY;
            mypoly.LayerIndex = lines[0].LayerIndex;
            mypoly.AcColor = lines[0].AcColor;
            mypoly.PenStyle = lines[0].PenStyle;
            mypoly.MemberType = lines[0].MemberType;
            mypoly.Memno = lines[0].Memno;
            mypoly.VertexFlag = lines[0].VertexFlag;
            mypoly.HatchTyp = lines[0].HatchTyp;
            mypoly.Code = lines[0].Code;
            mypoly.Group = lines[0].Group;
            mypoly.OFF = lines[0].OFF;
            return mypoly;
        }
        /// <summary>
        /// Walks the lines in order, buffering runs by VertexFlag. A flag-3 line is added and the
        /// buffer becomes one polyline. A flag-1 line turns a buffer of more than one line into a
        /// polyline; with fewer buffered lines it joins the buffer. Lines with flag 0 are skipped,
        /// and lines still buffered at the end are not returned.
        /// </summary>
        public static PolyLine[] CreatePolylines(Line[] lines)
        {
            List<PolyLine> mewdata = new List<PolyLine>();
            List<Line> temp = new List<Line>();
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].VertexFlag == 1)
                {
                    if (temp.Count > 1)
                    {
                        PolyLine mypoly = CreatePolylinessingle(temp.ToArray());
                        mewdata.Add(mypoly);
                        temp.Clear();
                    }
                    else
                         temp.Add(lines[i]);
                }
                else if (lines[i].VertexFlag == 2)
                {
                    temp.Add(lines[i]);
                }
                else if (lines[i].VertexFlag == 3)
                {
                    temp.Add(lines[i]);
                    PolyLine mypoly = CreatePolylinessingle(temp.ToArray());
                    mewdata.Add(mypoly);
                    temp.Clear();
                }
            }
            return mewdata.ToArray();
        }
        /// <summary>
        /// Returns null if any vertex lies outside helper.minfloat..helper.maxfloat. A closed
        /// polyline gets its first vertex repeated at the end, so four closed vertices give five
        /// points.
        /// </summary>
        public static PolyLine? CreatePoly(DxfModel model, DxfLwPolyline line, double ylim,bool ishatch)
        {
            foreach (var v in line.Vertices)
            {
                if (v.X > helper.maxfloat || v.X < helper.minfloat) return null;
                if (v.Y > helper.maxfloat || v.Y < helper.minfloat) return null;
            }
            PolyLine mypoly = new PolyLine();
            // HatchTyp 1 later makes CreateEntity add a hatch using pattern[1].
            if (ishatch) mypoly.HatchTyp = 1;
            if (line.Closed) mypoly.Xs = new float[line.Vertices.Count + 1];
            else mypoly.Xs = new float[line.Vertices.Count];
            mypoly.Ys = new float[mypoly.Xs.Length];
            for (int i = 0; i < line.Vertices.Count; i++)
            {
                mypoly.Xs[i] = (float)line.Vertices[i].X;
                mypoly.Ys[i] = (float)(ylim - line.Vertices[i].Y);
            }
            if (line.Closed)
            {
                mypoly.Xs[mypoly.Xs.Length - 1] = (float)line.Vertices[0].X;
                mypoly.Ys[mypoly.Ys.Length - 1] = (float)(ylim - line.Vertices[0].Y);
            }
            mypoly.LayerIndex = (short)(model.Layers.IndexOf(line.Layer) + 1);
            if (line.LineType != null)
                if (line.LineType.Name == "CENTER") mypoly.PenStyle = 3;
                else if (line.LineType.Name == "HIDDEN") mypoly.PenStyle =2 ;
            mypoly.AcColor = (byte)line.Color.ColorIndex;
            DxfExtendedData ed;
            ed = line.ExtendedDataCollection.Get(model, helper.apname);
            if (ed != null)
            {
                mypoly.MemberType = ((byte[])ed.Values[0].ValueObject)[0];
                mypoly.Memno = (int)ed.Values[1].ValueObject;
                mypoly.Code = (short)ed.Values[2].ValueObject;
                mypoly.Group = (short)ed.Values[3].ValueObject;
                mypoly.OFF = (short)ed.Values[4].ValueObject;
            }
            return mypoly;
        }
        /// <summary>
        /// Two points give a single line left with VertexFlag 0. More points give one line per pair
        /// of neighbouring points, flagged 1 for the first, 3 for the last and 2 between, so three
        /// points give lines flagged 1 and 3, which CreatePolylines can join again.
        /// </summary>
        public Line[] Converttolines()
        {
            if (Xs.Length == 2)
            {
                Line ww = new Line();
                ww.StartX = Xs[0];
                ww.StartY = Ys[0];
                ww.EndX = Xs[1];
                ww.EndY = Ys[1];
                ww.LayerIndex = LayerIndex;
                ww.AcColor = AcColor;
                ww.PenStyle = PenStyle;
                ww.MemberType = MemberType;
                ww.Memno = Memno;
                ww.HatchTyp = HatchTyp;
                ww.Code = Code;
                ww.Group = Group;
                ww.OFF = OFF;
                return new Line[] { ww };
            }
            Line[] mewline = new Line[Xs.Length - 1];
            for(int i=0;i<mewline.Length;i++)
            {
                mewline[i].VertexFlag = 2;
                mewline[i].StartX = Xs[i];
                mewline[i].StartY = Ys[i];
                mewline[i].EndX = Xs[i + 1];
                mewline[i].EndY = Ys[i + 1];
                mewline[i].LayerIndex = LayerIndex;
                mewline[i].AcColor = AcColor;
                mewline[i].PenStyle = PenStyle;
                mewline[i].MemberType = MemberType;
                mewline[i].Memno = Memno;
                mewline[i].HatchTyp = HatchTyp;
                mewline[i].Code = Code;
                mewline[i].Group = Group;
                mewline[i].OFF = OFF;
            }
            int last = mewline.Length - 1;
            mewline[0].VertexFlag = 1;
            mewline[last].VertexFlag= 3;
            mewline[last].EndX = Xs[last + 1];
            mewline[last].EndY = Ys[last + 1];
            mewline[last].HatchTyp = HatchTyp;
            return mewline;
        }
        /// <summary>
        /// If the first and last points match, the repeated point is dropped and the polyline is
        /// marked closed, undoing what CreatePoly adds for closed input.
        /// </summary>
        public DxfEntity CreateEntity(DxfModel model, DrawingData data, DxfPattern[] pattern, DxfAppId app)
        {
            DxfLwPolyline polyline = new DxfLwPolyline();
            bool issame = false;
            int max = Xs.Length;
            if (Xs[0] == Xs.Last() && Ys[0] == Ys.Last())
            {
                issame = true;
                max = Xs.Length - 1;
            }
            for (int i = 0; i < max; i++)
            {
                polyline.Vertices.Add(new Point2D(Xs[i], data.YLIM - Ys[i]));
            }
            polyline.Closed = issame;
            helper.setcolor(polyline, AcColor);
            polyline.Layer = helper.getlayer(model, LayerIndex);
            if (PenStyle == 3) polyline.LineType = model.LineTypes["CENTER"];
            else if (PenStyle == 2) polyline.LineType = model.LineTypes["HIDDEN"];
            DxfExtendedData ed;
            ed = new DxfExtendedData(app);
            ed.Values.Add(new DxfExtendedData.BinaryData(new byte[] { MemberType }));
            ed.Values.Add(new DxfExtendedData.Int32(Memno));
            ed.Values.Add(new DxfExtendedData.Int16(Code));
            ed.Values.Add(new DxfExtendedData.Int16(Group));
            ed.Values.Add(new DxfExtendedData.Int16(OFF));
            polyline.ExtendedDataCollection.Add(ed);
            model.Entities.Add(polyline);
            // A nonzero HatchTyp indexes the pattern array, so the array must reach that index.
            // The hatch is red, on the first layer, with scale 0.005, and its boundary uses the
            // same vertices as the polyline, linked to it as a boundary object.
            if (HatchTyp > 0)
            {
                DxfHatch dh = new DxfHatch();
                dh.Pattern = pattern[HatchTyp];
                dh.Scale = 0.005;
                dh.Color = EntityColors.Red;
                dh.Layer = model.Layers[0];
                DxfHatch.BoundaryPath bp = new DxfHatch.BoundaryPath();
                bp.Type = BoundaryPathType.Polyline;
                dh.BoundaryPaths.Add(bp);
                bp.PolylineData = new DxfHatch.BoundaryPath.Polyline();
                bp.BoundaryObjects.Add(polyline);
                bp.Type = BoundaryPathType.Polyline;                
                for (int i = 0; i < max; i++)
                {
                    bp.PolylineData.Vertices.Add(new DxfHatch.BoundaryPath.Polyline.Vertex(Xs[i], (data.YLIM - Ys[i])));
                }
                bp.PolylineData.Closed = true;
                model.Entities.Add(dh);
            }
            return polyline;
        }
    }
    /// <summary>
    /// The entry point is single-threaded apartment, as Windows Forms and its dialogs require, and
    /// runs Form1 until that window closes.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Uygulamanın ana girdi noktası.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
