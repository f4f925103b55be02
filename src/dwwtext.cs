/*
 * Holds one text record and converts it to and from a model text entity. The struct layout is the
 * record's byte layout: a 200-byte buffer for up to 100 UTF-16 characters, then position, height,
 * angle, layer, color and eight further fields. A text entity has no place for those eight fields,
 * so CreateEntity writes them as extended data under helper.apname and CreateLine reads them back,
 * keeping them across a round trip.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using Mat = WW.Math.Matrix4D;

namespace zalraria
{
    public struct dwwtext
    {
        public float PosX;
        public float PosY;
        public float Height;
        public unsafe fixed byte TextBuffer[200];
        public float Angle;
        public short Layer;

        public byte AcColor;
        public byte MemoryType;
        public int Memno;
        public int Item;
        public byte Dot;
        public int LineNo;
        public int Data1;
        public short Group;
        public short OFF;

        public void layerazalt()
        {
            Layer -= 1;
        }

        /// <summary>
        /// Decodes the whole 200-byte buffer as UTF-16 and trims the trailing spaces that
        /// CreateLine pads with.
        /// </summary>
        public unsafe string GetString()
        {
            byte[] bytes = new byte[200];

            fixed(byte* addr = TextBuffer)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = addr[i];
                }
            }
            return Encoding.Unicode.GetString(bytes).TrimEnd(' ');
            
            
        }

        /// <summary>
        /// A record with zero height produces no entity and returns null. Y is flipped against YLIM
        /// and height is stored in thousandths: with YLIM 297, PosY 20 and Height 2500, the text
        /// sits at y 277 with height 2.5. widthfactor comes from the font choice in SaveDwg.
        /// </summary>
        public DxfEntity CreateEntity(DxfModel model, DrawingData data, DxfTextStyle stil,double widthfactor, DxfAppId app)
        {
            if (Height == 0)
            { return null; }

            DxfText text = new DxfText(GetString(), new WW.Math.Point3D(PosX, data.YLIM - PosY, 0), Height / 1000d);
            text.VerticalAlignment = TextVerticalAlignment.Baseline;
            text.HorizontalAlignment = TextHorizontalAlignment.Left;
            text.Rotation = Angle * System.Math.PI / 180;
            text.Style = stil;
            text.WidthFactor = widthfactor;
            // AcColor 0 means by layer; any other value is a color index.
            helper.setcolor(text, AcColor);
            // Layer is used directly as a model index; CreateLine stores the index plus one.
            text.Layer = helper.getlayer(model, Layer);


            // Each byte field goes in as a one-byte binary value and comes back as a byte array;
            // changing the order or a type here needs the same change in CreateLine.
            DxfExtendedData ed = new DxfExtendedData(app);
            ed.Values.Add(new DxfExtendedData.BinaryData(new byte[] { MemoryType }));
            ed.Values.Add(new DxfExtendedData.Int32(Memno));
            ed.Values.Add(new DxfExtendedData.Int32(Item));
            ed.Values.Add(new DxfExtendedData.BinaryData(new byte[] { Dot }));
            ed.Values.Add(new DxfExtendedData.Int32(LineNo));
            ed.Values.Add(new DxfExtendedData.Int32(Data1));
            ed.Values.Add(new DxfExtendedData.Int16(Group));
            ed.Values.Add(new DxfExtendedData.Int16(OFF));
            text.ExtendedDataCollection.Add(ed);

            model.Entities.Add(text);

            return text;
        }

        /// <summary>
        /// The inverse of CreateEntity: Y is flipped against ylim, the height stored in thousandths
        /// and the angle in degrees. The text is stored as UTF-16 padded with spaces, cut at 100
        /// characters. The extended data is read back by position in the order CreateEntity writes it.
        /// </summary>
        public static unsafe dwwtext CreateLine(DxfModel model, DxfText text, double ylim)
        {
            dwwtext yazı = new dwwtext();
            yazı.PosX = (float)text.AlignmentPoint1.X;
            yazı.PosY = (float)(ylim - text.AlignmentPoint1.Y);
            yazı.Height = (float)(text.Height * 1000);
            yazı.Angle = (float)(text.Rotation * 180 / System.Math.PI);
            // Always exactly 200 bytes, so the loop fills the buffer without running past it.
            byte[] bytes = Encoding.Unicode.GetBytes(text.Text.PadRight(100).Substring(0, 100));
            for (int i = 0; i < bytes.Length; i++)
            {
                yazı.TextBuffer[i] = bytes[i];
            }
            yazı.Layer = (short)(model.Layers.IndexOf(text.Layer) + 1);
            yazı.AcColor = (byte)text.Color.ColorIndex;
            DxfExtendedData ed = text.ExtendedDataCollection.Get(model, helper.apname);
            // A text without this app's extended data keeps those eight fields at zero.
            if (ed != null)
            {
                yazı.MemoryType = ((byte[])ed.Values[0].ValueObject)[0];
                yazı.Memno = (int)ed.Values[1].ValueObject;
                yazı.Item = (int)ed.Values[2].ValueObject;
                yazı.Dot = ((byte[])ed.Values[3].ValueObject)[0];
                yazı.LineNo = (int)ed.Values[4].ValueObject;
                yazı.Data1 = (int)ed.Values[5].ValueObject;
                yazı.Group = (short)ed.Values[6].ValueObject;
                yazı.OFF = (short)ed.Values[7].ValueObject;
            }
            return yazı;
        }

        /// <summary>
        /// Reads count + 1 records.
        /// </summary>
        public static dwwtext[] Read(int count, BinaryReader reader)
        {
            return helper.ReadTypes<dwwtext>(count + 1, reader);
        }
    }


}
