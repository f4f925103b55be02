/*
 * Dispatches file conversions by extension. A .dww file is read, written out as DWG or DXF beside
 * it under the same base name, and then deleted; errors on that path appear in a message box. A
 * .dwg or .dxf file is read by DwgReader and saved through SaveDww under its base name. Several
 * paths are handled in parallel.
 */
using System;
using System.Threading.Tasks;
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
    public static class iohelper
    {
        public static void çokluişle(string[] files)
        {
            // Each path is checked again in tekişle, so missing files among several are skipped
            // one by one.
            Parallel.ForEach(files, fl => tekişle(fl));
        }

        public static void tekişle(string filename)
        {
            if (!System.IO.File.Exists(filename))
            {
                return;
            }

            if (System.IO.Path.GetExtension(filename).ToLower() == ".dww")
            {
                try
                {
                    var obj = new DwwReader(filename);
                    var newfilename = System.IO.Path.GetFileNameWithoutExtension(filename);
                    obj.Read();
                    obj.SaveDwg(newfilename);
                    // The source is deleted only after SaveDwg returns, so a failed conversion
                    // keeps it.
                    System.IO.File.Delete(filename);
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            if (System.IO.Path.GetExtension(filename).ToLower() == ".dwg" || System.IO.Path.GetExtension(filename).ToLower() == ".dxf")
            {
                var obj = new DwgReader(filename);
                var newfilename = System.IO.Path.GetFileNameWithoutExtension(filename);
                obj.ReadDwg();
                obj.SaveDww(newfilename);
            }
        }

    }


}
