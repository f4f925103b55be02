/*
 * Shared routines used by the record types and the reader. ReadTypes and WriteTypes move structs
 * to and from their raw byte form, and getlayer turns a record's layer number into a model layer.
 * changedlayer rewrites layer numbers across all record arrays, and setcolor maps a color byte. On
 * first use of the class, the static constructor adds the hatch patterns from an embedded resource
 * to the pattern store.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using Mat = WW.Math.Matrix4D;


namespace zalraria
{
    public static class helper
    {
        public static float maxfloat = 10000000000000f;
        public static float minfloat = -10000000000000f;

        /// <summary>
        /// App id name used both to write extended data and to find it again when reading texts
        /// back.
        /// </summary>
        public static string apname = "sta4cad App2";

        static helper()
        {

            DxfPatternStore.Add(PatternReader.ReadPatterns(new StringReader(Properties.Resources.acad)));

        }


        /// <summary>
        /// Moves every record on oldlayer to newlayer.
        /// </summary>
        public static void changedlayer(short oldlayer, short newlayer, Line[] lines, PolyLine[] polylines, ArcRecord[] arcs, daire[] daireler, dwwtext[] yazılar, Dim[] dims)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].LayerIndex == oldlayer)
                {
                    lines[i].LayerIndex = newlayer;
                }
            }


            for (int i = 0; i < polylines.Length; i++)
            {
                if (polylines[i].LayerIndex == oldlayer)
                {
                    polylines[i].LayerIndex = newlayer;
                }
            }

            for (int i = 0; i < arcs.Length; i++)
            {
                if (arcs[i].LayerIndex == oldlayer)
                {
                    arcs[i].LayerIndex = newlayer;
                }
            }


            for (int i = 0; i < daireler.Length; i++)
            {
                if (daireler[i].LayerIndex == oldlayer)
                {
                    daireler[i].LayerIndex = newlayer;
                }
            }

            // dwwtext and Dim are structs, so assigning through the array index changes the stored
            // element itself.
            for (int i = 0; i < yazılar.Length; i++)
            {
                if (yazılar[i].Layer == oldlayer)
                {
                    yazılar[i].Layer = newlayer;
                }
            }

            for (int i = 0; i < dims.Length; i++)
            {
                if (dims[i].Layer == oldlayer)
                {
                    dims[i].Layer = newlayer;
                }
            }

        }

        /// <summary>
        /// Negative numbers are made positive, and any number past the last model layer falls back
        /// to layer 0: with 10 layers, -3 gives layer 3 and 12 gives layer 0.
        /// </summary>
        public static DxfLayer getlayer(DxfModel model, int layerno)
        {
            if (layerno < 0)
                layerno = -layerno;
            if (layerno > model.Layers.Count - 1)
            {
                return model.Layers[0];
            }
            return model.Layers[layerno];
        }

        /// <summary>
        /// Reads count records of Marshal.SizeOf(T) bytes each, pins each buffer and marshals it
        /// into a T. The size includes any padding in T's layout, so the file must match that
        /// layout byte for byte.
        /// </summary>
        public static T[] ReadTypes<T>(int count, BinaryReader reader)
        {
            T[] objeler = new T[count];

            int rawsize = Marshal.SizeOf(typeof(T));
            for (int i = 0; i < objeler.Length; i++)
            {
                GCHandle gCHandle = GCHandle.Alloc(reader.ReadBytes(rawsize), GCHandleType.Pinned);

                var obj = Marshal.PtrToStructure(gCHandle.AddrOfPinnedObject(), typeof(T));

                // The handle is freed after marshalling so the buffer does not stay pinned.
                gCHandle.Free();

                objeler[i] = (T)obj;
            }

            return objeler;
        }

        /// <summary>
        /// Writes the same number of bytes per record that ReadTypes reads, so the two round-trip.
        /// </summary>
        public static void WriteTypes<T>(T[] objeler, BinaryWriter writer)
        {

            int rawsize = Marshal.SizeOf(typeof(T));
            for (int i = 0; i < objeler.Length; i++)
            {
                byte[] mybytes = new byte[rawsize];
                IntPtr buffer = Marshal.AllocHGlobal(rawsize);

                Marshal.StructureToPtr(objeler[i], buffer, true);

                Marshal.Copy(buffer, mybytes, 0, rawsize);
                writer.Write(mybytes);
                Marshal.FreeHGlobal(buffer);

            }


        }

        public static void setcolor(DxfEntity ent, byte accolor)
        {
            if (accolor == 0)
            {
                ent.Color = EntityColor.ByLayer;
            }
            else
            {
                ent.Color = EntityColor.CreateFromColorIndex(accolor);
            }
        }

    }



}
