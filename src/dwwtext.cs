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
    /// <summary>
    /// The field order and types fix the record layout read by helper.ReadTypes. Any change shifts
    /// Marshal.SizeOf and misreads every later record.
    /// </summary>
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
        /// The 200 bytes are decoded as UTF-16, so a text holds at most 100 characters. Only spaces
        /// are trimmed from the end.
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

        public DxfEntity CreateEntity(DxfModel model, DrawingHeader data, DxfTextStyle stil,double widthfactor, DxfAppId app)
        {
            // Zero-height texts produce no entity, and null is returned.
            if (Height == 0)
            { return null; }

            // The y value is flipped against YLIM. Height is in thousandths, so 250 becomes 0.25.
            // Angle is converted from degrees to radians.
            DxfText text = new DxfText(GetString(), new WW.Math.Point3D(PosX, data.YLIM - PosY, 0), Height / 1000d); ;
            text.VerticalAlignment = TextVerticalAlignment.Baseline;
            text.HorizontalAlignment = TextHorizontalAlignment.Left;
            text.Rotation = Angle * System.Math.PI / 180;
            text.Style = stil;
            text.WidthFactor = widthfactor;
            helper.setcolor(text, AcColor);
            text.Layer = helper.getlayer(model, Layer);


            // The xdata order is MemoryType, Memno, Item, Dot, LineNo, Data1, Group, OFF. Anything
            // reading these values back depends on this order.
            DxfExtendedData data1 = new DxfExtendedData(app);
            var appdata1 = new DxfExtendedData.BinaryData(new byte[] { MemoryType });
            data1.Values.Add(appdata1);
            var appdata2 = new DxfExtendedData.Int32(Memno);
            data1.Values.Add(appdata2);
            var appdata3 = new DxfExtendedData.Int32(Item);
            data1.Values.Add(appdata3);
            var appdata4 = new DxfExtendedData.BinaryData(new byte[] { Dot });
            data1.Values.Add(appdata4);
            var appdata5 = new DxfExtendedData.Int32(LineNo);
            data1.Values.Add(appdata5);
            var appdata6 = new DxfExtendedData.Int32(Data1);
            data1.Values.Add(appdata6);
            var appdata7 = new DxfExtendedData.Int16(Group);
            data1.Values.Add(appdata7);
            var appdata8 = new DxfExtendedData.Int16(OFF);
            data1.Values.Add(appdata8);
            text.ExtendedDataCollection.Add(data1);

            model.Entities.Add(text);

            return text;
        }

        /// <summary>
        /// count is the last index, so count + 1 records are read.
        /// </summary>
        public static dwwtext[] Read(int count, BinaryReader reader)
        {
            return helper.ReadTypes<dwwtext>(count + 1, reader);
        }
    }


}
