/*
 * Converts a binary drawing file into a DWG or DXF model. Read must run first: it opens the file
 * with retries, reads a fixed header into data, then each record array in a set order, and builds
 * Pollines from the line records. SaveDwg then builds a new DxfModel from those arrays. It creates
 * layers first, remapping record layer indices as it goes, then the dimension style, then the
 * entities of each kind. It writes the result next to the source file, with version, units,
 * limits, font and output format all taken from the header values in data.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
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
    public class DwwReader
    {


        /// <summary>
        /// Created in Read and disposed there before Read returns.
        /// </summary>
        BinaryReader reader;

        /// <summary>
        /// Header values filled by Read and used by SaveDwg and by each record's CreateEntity.
        /// </summary>
        public DrawingData data;
        string filename;
        /// <summary>
        /// Each record array from Read holds one more element than its header count.
        /// </summary>
        public Line[] Lines;
        public ArcRecord[] arcs;
        /// <summary>
        /// Built from Lines by Read, not read from the file.
        /// </summary>
        public PolyLine[] Pollines;
        public daire[] daireler;
        public dwwtext[] yazılar;
        public Layer[] layerlar;
        public Dim[] dims;

        public DwwReader(string file)
        {
            filename = file;
        }

        /// <summary>
        /// Sets the style's scale, text style, colors, the displayed-value factor for the drawing
        /// unit and a custom arrowhead. LinearScaleFactor multiplies the measured length before
        /// display: with APLOL 1 and unit 1, a 2.5-unit dimension shows 250 with no decimals. A
        /// unit outside 0 to 4 leaves the factor and decimal places at the style's defaults. Each
        /// call adds a block named arrowblock to the model.
        /// </summary>
        void setdimsscale(DxfModel model, DxfDimensionStyle dimstyle, int dimunit, DxfTextStyle textstyle, DxfLayer dimlayer)
        {
            dimstyle.ScaleFactor = 0.01;
            dimstyle.TextStyle = textstyle;

            // Without a DIM_LAY layer the line and text colors stay at the style defaults.
            if (!(dimlayer is null))
            {
                dimstyle.DimensionLineColor = dimlayer.Color;
                dimstyle.TextColor = dimlayer.Color;
            }

            if (dimunit == 0)
            {
                dimstyle.LinearScaleFactor = data.APLOL;
                dimstyle.DecimalPlaces = 2;
            }
            else if (dimunit == 1) //cm
            {
                dimstyle.LinearScaleFactor = 100d * data.APLOL;
                dimstyle.DecimalPlaces = 0;
            }
            else if (dimunit == 2) //metre
            {
                dimstyle.LinearScaleFactor = data.APLOL;
                dimstyle.DecimalPlaces = 3;
            }
            else if (dimunit == 3) //inç
            {
                // 39.3700787 is inches per metre, matching the metre insertion units set in
                // SaveDwg.
                dimstyle.LinearScaleFactor = 39.3700787 * data.APLOL;
                dimstyle.DecimalPlaces = 3;
            }
            else if (dimunit == 4)
            {
                dimstyle.LinearScaleFactor = 1000 * data.APLOL;
                dimstyle.DecimalPlaces = 0;
            }

            DxfBlock block = new DxfBlock("arrowblock");

            model.Blocks.Add(block);
            // The arrow is three one-unit lines meeting at the origin tip: two at plus and minus
            // 22.5 degrees (tan about 0.4142) and one along the axis, giving an open head with a
            // spine.
            double tan = System.Math.Tan(22.5 * System.Math.PI / 180);
            DxfLine line1 = new DxfLine(new Point2D(-1, -tan), new Point2D(0, 0));
            DxfLine line2 = new DxfLine(new Point2D(-1, +tan), new Point2D(0, 0));
            DxfLine line3 = new DxfLine(new Point2D(-1, +0), new Point2D(0, 0));

            line1.Layer = dimlayer;
            line2.Layer = dimlayer;
            line3.Layer = dimlayer;
            block.Entities.Add(line1);
            block.Entities.Add(line2);
            block.Entities.Add(line3);
            // The same block serves both ends; SeparateArrowBlocks makes the style use the first
            // and second arrow blocks.
            dimstyle.FirstArrowBlock = block;
            dimstyle.SecondArrowBlock = block;
            dimstyle.ArrowBlock = block;
            dimstyle.SeparateArrowBlocks = true;
        }

        /// <summary>
        /// Builds and writes the model from the arrays filled by Read, so Read must be called
        /// first. The filename argument is only a base name: output goes into the folder of the
        /// path given to the constructor, as .dwg when data.DwgDxfOps is 0 and .dxf otherwise.
        /// </summary>
        public void SaveDwg(string filename)
        {
            // Hatch patterns indexed by the fill code passed to Pollines and daireler; slot 0 is
            // null for no pattern. The ANSI entries come from the store that helper's static
            // constructor fills, which has run by now because Read calls helper first.
            DxfPattern[] patterns = new DxfPattern[] {
             null,
            DxfPatternStore.GetPatternWithName("ANSI33"),
            DxfPatternStore.GetPatternWithName("ANSI31"),
            DxfPatternStore.GetPatternWithName( "ANSI32"),
            DxfPatternStore.GetPatternWithName ("ANSI34"),
            DxfPatternStore.GetPatternWithName ("ANSI35"),
            DxfPatternStore.GetPatternWithName ("ANSI36"),
            DxfPatternStore.GetPatternWithName ("ANSI37"),
            DxfPatternStore.GetPatternWithName( "ANSI38") };

            // DwgVerOps is cast straight to the library's version enum; Unknown falls back to
            // Dxf18.
            DxfVersion vers = (DxfVersion)data.DwgVerOps;

            if (vers == DxfVersion.Unknown)
            { vers = DxfVersion.Dxf18; }

            DxfModel model = new DxfModel(vers);

            model.SummaryInfo.Author = "STA4-CAD";
            model.SummaryInfo.Comments = "STA4-CAD";
            model.Header.DisplayLineWeight = false;

            var app = new DxfAppId(helper.apname);
            model.AppIds.Add(app);


            // The drawing scale APLOL is stored as extended data on the app id, so it is written
            // into the output file.
            DxfExtendedData hederdata = new DxfExtendedData(app);
            var scalevalue = new DxfExtendedData.Double(data.APLOL);
            hederdata.Values.Add(scalevalue);
            app.ExtendedDataCollection.Add(hederdata);
            // Limits run from the origin to the header's XLIM and YLIM; entity y values are
            // flipped against YLIM.
            model.ActiveLayout.Limits = new WW.Math.Geometry.Rectangle2D(0, 0, data.XLIM, data.YLIM);

            model.Header.MeasurementUnits = MeasurementUnits.Metric;
            model.Header.AngularUnit = AngularUnit.DecimalDegrees;
            model.Header.InsUnits = DrawingUnits.Meters;

            // scale becomes the width factor of every text: FontTyp 1 picks HandySTA with 0.75,
            // any other value RomanSTA with 0.85.
            var scale = 0.85;
            var stilname = "RomanSTA";
            if (data.FontTyp == 1)
            {
                stilname = "HandySTA";
                scale = 0.75;
            }
            else
            {
                stilname = "RomanSTA";
                scale = 0.85;
            }

            DxfTextStyle stil = new DxfTextStyle("stastyle", stilname + ".ttf");

            model.TextStyles.Add(stil);

            // Dash lengths are thousandths, for example 0.002 on and 0.002 off. Both types must
            // exist before layers are made, since Layer.CreateLayer looks them up by name.
            DxfLineType hidden = new DxfLineType("HIDDEN", new[] { 2 / 1000d, -2 / 1000d, 2 / 1000d });
            DxfLineType center = new DxfLineType("CENTER", new[] { 2 / 1000d, -1 / 1000d, 0.5 / 1000d, -1 / 1000d, 2 / 1000d });

            model.LineTypes.Add(hidden);
            model.LineTypes.Add(center);

            // Slot 0 is skipped, as in every loop below except polylines. DEFPOINTS is not
            // created. When a name already exists, the records' layer indices are moved to the
            // existing layer; when a layer lands at another index than its slot, to that index.
            for (int i = 1; i < layerlar.Length; i++)
            {
                if (layerlar[i].GetString().ToUpperInvariant() != "DEFPOINTS")
                {
                    layerlar[i].CreateLayer(model, out int? layernewindex);

                    // A new layer is added last.
                    int newindex = layernewindex ?? model.Layers.Count - 1;
                    if (newindex != i)
                    {
                        helper.changedlayer((short)i, (short)newindex, Lines, Pollines, arcs, daireler, yazılar, dims);
                    }
                }

            }

            // The style is added after the layers because it takes its colors from DIM_LAY, and it
            // is made current before the dims loop because Dim.CreateEntity uses
            // model.CurrentDimensionStyle.
            DxfDimensionStyle dimstyle = new DxfDimensionStyle(model, "sta");
            dimstyle.TextInsideHorizontal = false;

            model.DimensionStyles.Add(dimstyle);


            DxfLayer dimlayer = null;

            if (model.Layers.Contains("DIM_LAY"))
            {
                dimlayer = model.Layers["DIM_LAY"];
            }

            setdimsscale(model, dimstyle, data.DwgUnit, stil, dimlayer);

            model.CurrentDimensionStyle = dimstyle;

            // Layers are created and indices remapped before any entity, because each entity finds
            // its layer by index through helper.getlayer. Lines with a nonzero VertexFlag are
            // skipped by this loop.
            for (int i = 1; i < Lines.Length; i++)
            {
                if (Lines[i].VertexFlag == 0)
                    Lines[i].CreateEntity(model, data, app);
            }
            for (int i = 0; i < Pollines.Length; i++)
            {
                Pollines[i].CreateEntity(model, data, patterns, app);
            }

            for (int i = 1; i < arcs.Length; i++)
            {
                arcs[i].CreateEntity(model, data, app);
            }

            for (int i = 1; i < daireler.Length; i++)
            {
                daireler[i].CreateEntity(model, data, patterns, app);
            }

            for (int i = 1; i < yazılar.Length; i++)
            {
                yazılar[i].CreateEntity(model, data, stil, scale, app);
            }

            for (int i = 1; i < dims.Length; i++)
            {
                dims[i].CreateEntity(model, data);
            }

            // Drops the default multileader style and any others before writing.
            model.DefaultMLeaderStyle = null;
            model.MLeaderStyles.Clear();

            // this.filename is the source path given to the constructor; filename here is the
            // parameter.
            var folderpath = Path.GetDirectoryName(this.filename);

            if (data.DwgDxfOps == 0)
                DwgWriter.Write(Path.Combine(folderpath, (filename + ".dwg")), model);
            else
                DxfWriter.Write(Path.Combine(folderpath, (filename + ".dxf")), model);
        }


        /// <summary>
        /// Opens the file named by the filename field read-only, retrying after any exception.
        /// Attempts run for i from 0 to 500 with a 500 ms pause after each failure, so it gives up
        /// after 501 tries, roughly 250 seconds, and returns null.
        /// </summary>
        FileStream openforread(string fullPath)
        {
            int i = 0;
            do
            {
                FileStream fStream1 = null;
                try
                {
                    fStream1 = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    return fStream1;

                }
                catch
                {
                    if (!(fStream1 is null))
                        fStream1.Dispose();
                }

                System.Threading.Thread.Sleep(500);
                i++;
            } while (i <= 500);

            return null;
        }


        /// <summary>
        /// Reads the whole file in one pass; the order of the reads is the file layout, so adding
        /// or moving a field shifts everything after it. The header is thirteen 4-byte values (52
        /// bytes): six record counts, the limits, font, unit, scale, output format and version.
        /// Each array then holds count + 1 fixed-size records, sized by Marshal in
        /// helper.ReadTypes.
        /// </summary>
        public void Read()
        {


            FileStream fStream = openforread(filename);


            // If openforread gave up and returned null, the BinaryReader constructor throws here,
            // before the try.
            reader = new BinaryReader(fStream, Encoding.ASCII);


            try
            {
                data.Dimsa = reader.ReadInt32();
                data.LINSA = reader.ReadInt32();
                data.TEXSA = reader.ReadInt32();
                data.DAISA = reader.ReadInt32();
                data.ARCSA = reader.ReadInt32();
                data.LAYERSA = reader.ReadInt32();
                data.XLIM = reader.ReadSingle();
                data.YLIM = reader.ReadSingle();
                data.FontTyp = reader.ReadInt32();
                data.DwgUnit = reader.ReadInt32();
                data.APLOL = reader.ReadSingle();
                data.DwgDxfOps = reader.ReadInt32();
                data.DwgVerOps = reader.ReadInt32();

                // The arrays follow the header in the order lines, yazılar, daireler, arcs,
                // layers, dims, which differs from the order of the counts above.
                Lines = helper.ReadTypes<Line>(data.LINSA + 1, reader);
                yazılar = helper.ReadTypes<dwwtext>(data.TEXSA + 1, reader);
                daireler = helper.ReadTypes<daire>(data.DAISA + 1, reader);
                arcs = helper.ReadTypes<ArcRecord>(data.ARCSA + 1, reader);
                layerlar = helper.ReadTypes<Layer>(data.LAYERSA + 1, reader);
                dims = helper.ReadTypes<Dim>(data.Dimsa + 1, reader);

                Pollines = PolyLine.CreatePolylines(Lines);
            }
            finally
            {
                // Runs even when a read fails, for example when the header reads run past the end
                // of the file.
                reader.Dispose();
                fStream.Dispose();
            }

        }

    }

}
