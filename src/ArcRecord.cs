/*
 * Converts CAD arcs to fixed-layout arc records and back. CreateLine flips Y against the drawing
 * height and turns radian angles into degrees. CreateEntity undoes both and rebuilds the arc with
 * its line type and extended data. Read loads count plus one records, which matches files whose
 * slot 0 holds an empty record.
 */
using System;
using System.IO;
using WW.Cad.Model.Entities;
using WW.Cad.Model;
using WW.Cad.Model.Tables;

namespace zalraria
{
    public struct ArcRecord
    {
        public float CenterX;
        /// <summary>
        /// Stored Y is measured down from the drawing height, not up from the origin.
        /// </summary>
        public float CenterY;
        public float Radius;
        public float StartAngle;
        public float EndAngle;
        public short LayerIndex;
        public byte AcColor;
        public byte PenStyle;
        public byte MemoryType;
        public int Memno;
        public short KindCode;
        public short Group;
        public short OFF;

        public static ArcRecord? CreateLine(DxfModel model, DxfArc arc, double ylim)
        {
            // A center outside the helper's float range gives null, and the caller drops the arc.
            if (arc.Center.X > helper.maxfloat || arc.Center.X < helper.minfloat) return null;
            if (arc.Center.Y > helper.maxfloat || arc.Center.Y < helper.minfloat) return null;
            var arcline = new ArcRecord();
            arcline.CenterX = (float)arc.Center.X;
            // Y is flipped to run down from ylim: with ylim 297 and a center Y of 100, 197 is
            // stored.
            arcline.CenterY = (float)(ylim - arc.Center.Y);
            arcline.Radius = (float)arc.Radius;
            // Angles are kept in degrees, so a start of π/2 radians becomes 90.
            arcline.StartAngle = (float)(arc.StartAngle * 180 / Math.PI);
            arcline.EndAngle = (float)(arc.EndAngle * 180 / Math.PI);
            // The layer position is shifted up by one so index 0 stays free; SaveDww takes the
            // shift back with layerazalt when the first layer is named 0.
            arcline.LayerIndex = (short)(model.Layers.IndexOf(arc.Layer) + 1);
            if (arc.LineType != null)
            {
                // Only CENTER and HIDDEN map to a pen style; any other or missing line type leaves
                // 0.
                if (arc.LineType.Name == "CENTER")
                {
                    arcline.PenStyle = 3;
                }
                else if (arc.LineType.Name == "HIDDEN")
                {
                    arcline.PenStyle = 2;
                }
            }
            arcline.AcColor = (byte)arc.Color.ColorIndex;
            var extended = arc.ExtendedDataCollection.Get(model, helper.apname);
            if (extended != null)
            {
                // The extended data must hold at least five values in this order and type (bytes,
                // Int32, then three Int16), matching what CreateEntity writes, or the cast or
                // index throws.
                arcline.MemoryType = ((byte[])extended.Values[0].ValueObject)[0];
                arcline.Memno = (int)extended.Values[1].ValueObject;
                arcline.KindCode = (short)extended.Values[2].ValueObject;
                arcline.Group = (short)extended.Values[3].ValueObject;
                arcline.OFF = (short)extended.Values[4].ValueObject;
            }
            return arcline;
        }

        public void layerazalt()
        {
            LayerIndex--;
        }

        public DxfEntity CreateEntity(DxfModel model, DrawingData data, DxfAppId app)
        {
            var arc = new DxfArc();
            // This is the inverse of the flip in CreateLine, using the drawing's height.
            arc.Center = new WW.Math.Point3D(CenterX, data.YLIM - CenterY, 0);
            arc.Radius = Radius;
            arc.StartAngle = StartAngle * Math.PI / 180;
            arc.EndAngle = EndAngle * Math.PI / 180;
            helper.setcolor(arc, AcColor); 
            arc.Layer = helper.getlayer(model, LayerIndex);
            if (PenStyle == 3)
            {
                arc.LineType = model.LineTypes["CENTER"];
            }
            else if(PenStyle == 2)
            {
                arc.LineType = model.LineTypes["HIDDEN"];
            }
            DxfExtendedData dxfExtendedData = new DxfExtendedData(app);
            dxfExtendedData.Values.Add(new DxfExtendedData.BinaryData(new byte[] { MemoryType }));
            dxfExtendedData.Values.Add(new DxfExtendedData.Int32(Memno));
            dxfExtendedData.Values.Add(new DxfExtendedData.Int16(KindCode));
            dxfExtendedData.Values.Add(new DxfExtendedData.Int16(Group));
            dxfExtendedData.Values.Add(new DxfExtendedData.Int16(OFF));
            arc.ExtendedDataCollection.Add(dxfExtendedData);
            model.Entities.Add(arc);
            return arc;
        }

        public static ArcRecord[] Read(int count, BinaryReader reader)
        {
            return helper.ReadTypes<ArcRecord>(count + 1, reader);
        }
    }
}
