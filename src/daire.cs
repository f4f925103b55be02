/*
 * Converts CAD circles to fixed-layout circle records and back, with a flag for circles that bound
 * a hatch. CreateLine flips Y against the drawing height, maps line type, color and extended data,
 * and sets HatchTyp when the caller marks the circle as a hatch boundary. CreateEntity rebuilds
 * the circle and, for a nonzero HatchTyp, also adds a hatch around it. Read loads count plus one
 * records, the extra one being the empty slot-0 record written before the real ones.
 */
using System;
using System.IO;
using WW.Cad.Model.Entities;
using WW.Cad.Model;
using WW.Cad.Model.Tables;

namespace zalraria
{
    public struct daire
    {
        public float CenterX;
        public float CenterY;
        public float Radius;
        public short LayerIndex;
        public byte AcColor;
        public byte PenStyle;
        public byte MemoryType;
        public int Memno;
        /// <summary>
        /// Zero means no hatch. CreateLine sets only 0 or 1, but records loaded by Read can carry
        /// other values, and CreateEntity uses the value as an index into the pattern array.
        /// </summary>
        public byte HatchTyp;
        public short KindCode;
        public short Group;
        public short OFF;

        public static daire? CreateLine(DxfModel model, DxfCircle circle, double ylim, bool ishatch)
        {
            // An out-of-range center gives null, so the circle is dropped rather than written.
            if (circle.Center.X > helper.maxfloat || circle.Center.X < helper.minfloat) return null;
            if (circle.Center.Y > helper.maxfloat || circle.Center.Y < helper.minfloat) return null;
            var circleline = new daire();
            circleline.CenterX = (float)circle.Center.X;
            // With ylim 500 and a center Y of 120, 380 is stored.
            circleline.CenterY = (float)(ylim - circle.Center.Y);
            circleline.Radius = (float)circle.Radius;
            // Shifted by one to keep slot 0 free; SaveDww may undo the shift with layerazalt.
            circleline.LayerIndex = (short)(model.Layers.IndexOf(circle.Layer) + 1);
            // Only CENTER and HIDDEN map to a pen style; any other or missing line type leaves 0.
            if (circle.LineType != null)
            {
                if (circle.LineType.Name == "CENTER")
                {
                    circleline.PenStyle = 3;
                }
                else if (circle.LineType.Name == "HIDDEN")
                {
                    circleline.PenStyle = 2;
                }
            }
            circleline.AcColor = (byte)circle.Color.ColorIndex;
            if (ishatch)
            {
                circleline.HatchTyp = 1;
            }
            var extended = circle.ExtendedDataCollection.Get(model, helper.apname);
            if (extended != null)
            {
                // Requires at least five extended values in the order and types CreateEntity
                // writes them, or the cast or index throws.
                circleline.MemoryType = ((byte[])extended.Values[0].ValueObject)[0];
                circleline.Memno = (int)extended.Values[1].ValueObject;
                circleline.KindCode = (short)extended.Values[2].ValueObject;
                circleline.Group = (short)extended.Values[3].ValueObject;
                circleline.OFF = (short)extended.Values[4].ValueObject;
            }
            return circleline;
        }

        public void layerazalt()
        {
            LayerIndex--;
        }
        public DxfEntity CreateEntity(DxfModel model, DrawingData data, DxfPattern[] pattern, DxfAppId app)
        {
            var circle = new DxfCircle();
            // This reverses the Y flip from CreateLine using the drawing's height.
            circle.Center = new WW.Math.Point3D(CenterX, data.YLIM - CenterY, 0);
            circle.Radius = Radius;
            helper.setcolor(circle, AcColor);
            circle.Layer = helper.getlayer(model, LayerIndex);
            if (PenStyle == 3)
            {
                circle.LineType = model.LineTypes["CENTER"];
            }
            else if (PenStyle == 2)
            {
                circle.LineType = model.LineTypes["HIDDEN"];
            }
            DxfExtendedData dxfExtendedData = new DxfExtendedData(app);
            dxfExtendedData.Values.Add(new DxfExtendedData.BinaryData(new byte[] { MemoryType }));
            dxfExtendedData.Values.Add(new DxfExtendedData.Int32(Memno));
            dxfExtendedData.Values.Add(new DxfExtendedData.Int16(KindCode));
            dxfExtendedData.Values.Add(new DxfExtendedData.Int16(Group));
            dxfExtendedData.Values.Add(new DxfExtendedData.Int16(OFF));
            circle.ExtendedDataCollection.Add(dxfExtendedData);
            model.Entities.Add(circle);
            // The circle is added first, so it is already in the model when the hatch names it as
            // its boundary.
            if (HatchTyp > 0)
            {
                DxfHatch dxfHatch = new DxfHatch();
                // pattern needs more than HatchTyp entries. The hatch is red on the first layer at
                // scale 0.005, whatever the circle's own color and layer.
                dxfHatch.Pattern = pattern[HatchTyp];
                dxfHatch.Scale = 0.005;
                dxfHatch.Color = EntityColors.Red;
                dxfHatch.Layer = model.Layers[0];
                var bp1 = new DxfHatch.BoundaryPath();
                bp1.BoundaryObjects.Add(circle);
                bp1.Type = BoundaryPathType.None;
                dxfHatch.BoundaryPaths.Add(bp1);
                //add arc edge
                var edge1 = new DxfHatch.BoundaryPath.ArcEdge();
                // The edge repeats the circle's geometry as a full turn from 0 to 2π radians, in
                // the same flipped-back coordinates.
                edge1.Center = new WW.Math.Point2D(CenterX, data.YLIM - CenterY);
                edge1.Radius = Radius;
                edge1.StartAngle = 0;
                edge1.EndAngle = Math.PI * 2;
                bp1.Edges.Add(edge1);
                model.Entities.Add(dxfHatch);
            }
            return circle;
        }

        public static daire[] Read(int count, BinaryReader reader)
        {
            // The extra record is the empty slot-0 entry that precedes the counted circles.
            return helper.ReadTypes<daire>(count + 1, reader);
        }
    }
}
