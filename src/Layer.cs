/*
 * Maps a fixed-size layer record to and from a model layer. The struct's field order and sizes are
 * the record's byte layout, read and written through Marshal in helper. The name sits in a 21-byte
 * buffer in the system ANSI code page, Colors is a color index, and PenStyle selects the CENTER or
 * HIDDEN line type.
 */
using System;
using System.IO;
using System.Linq;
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
    public struct Layer
    {
        public unsafe fixed byte LName[21];
        public int Colors;
        public int Pen;
        public int PenStyle;
        public int LineWight;
        public int LayerOps;


        /// <summary>
        /// Copies all 21 bytes, converts them from the default code page to UTF-16 and trims the
        /// trailing NUL padding.
        /// </summary>
        public unsafe string GetString()
        {
            byte[] bytes = new byte[21];
            fixed (byte* addr = LName)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = addr[i];
                }
            }
            return Encoding.Unicode.GetString(Encoding.Convert(Encoding.Default, Encoding.Unicode, bytes)).TrimEnd('\0');
           

        }
        
        /// <summary>
        /// A name already in the model returns that existing layer and its index, discarding the
        /// new one, so records sharing a name merge into one layer; a new name is appended and
        /// newindex is null. The CENTER and HIDDEN line types must already be in the model.
        /// </summary>
        public DxfLayer CreateLayer(DxfModel model, out int? newindex)
        {
            DxfLayer layer = new DxfLayer();

            layer.Name = GetString();

            layer.Color = WW.Cad.Model.Color.CreateFromColorIndex((short)Colors);

            layer.LineWeight = (short)LineWight;

            // Any other PenStyle leaves the layer's default line type.
            if (PenStyle == 100)//100 ise CENTER;
            { layer.LineType = model.LineTypes["CENTER"]; }
            else if (PenStyle == 103)//103 ise HIDDEN;
            { layer.LineType = model.LineTypes["HIDDEN"]; }

            if (model.Layers.Contains(layer.Name))
            {
                var layer2 = model.Layers[layer.Name];
                newindex = model.Layers.IndexOf(layer2);
                return layer2;
            }

            else
            {
                newindex = null;
                model.Layers.Add(layer);
                return layer;
            }
        }

        /// <summary>
        /// The inverse of CreateLayer: the name is stored in the system ANSI code page, cut at 21
        /// bytes and padded with the NULs that GetString trims. CENTER becomes PenStyle 100 and
        /// HIDDEN 103.
        /// </summary>
        public static unsafe Layer CreateLayer(DxfModel model, DxfLayer layer)
        {
            Layer katman = new Layer();
            byte[] bytes = Encoding.Default.GetBytes(layer.Name);
            for (int i = 0; i < bytes.Length && i < 21; i++)
            {
                katman.LName[i] = bytes[i];
            }
            katman.Colors = layer.Color.ColorIndex;
            katman.LineWight = layer.LineWeight;
            if (layer.LineType != null)
                if (layer.LineType.Name == "CENTER") katman.PenStyle = 100;
                else if (layer.LineType.Name == "HIDDEN") katman.PenStyle = 103;
            return katman;
        }

        /// <summary>
        /// Reads count + 1 records, the same extra slot as the reader's arrays.
        /// </summary>
        public static Layer[] Read(int count, BinaryReader reader)
        {
            return helper.ReadTypes<Layer>(count + 1, reader);
        }
        public override string ToString()
        {
            return GetString();
        }
    }
}
