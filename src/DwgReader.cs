/*
 * Loads a CAD drawing and writes it as a binary file of fixed-layout records. ReadDwg must run
 * first, because SaveDww works on the model it loads. SaveDww flattens block inserts into plain
 * entities and marks polylines and circles that bound a hatch. It takes the drawing size from the
 * layout limits or the entity extents, converts each entity kind through its record type, adjusts
 * layer indexes, and writes a header followed by the record arrays. Every record list starts with
 * an empty record in slot 0, which the header counts leave out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace zalraria
{
    public class DwgReader
    {
        private string Filename;
        private DxfModel model;

        public DwgReader(string filename)
        {
            Filename = filename;
        }

        public void ReadDwg()
        {
            // This fills the model that SaveDww reads; calling SaveDww first fails on the null
            // model.
            model = WW.Cad.IO.CadReader.Read(Filename);
        }

        /// <summary>
        /// Gives the largest X and Y over line ends, lightweight polyline vertices and circle
        /// centers only. A circle's radius doesn't widen the bound, and with none of these entities
        /// both outputs stay at double.MinValue.
        /// </summary>
        private void findbound(DxfEntity[] ents, out double xmax, out double ymax)
        {
            double xmin = double.MaxValue;
            double ymin = double.MaxValue;

            xmax = double.MinValue;
            ymax = double.MinValue;

            foreach (var line in ents.OfType<DxfLine>().ToArray())
            {
                if (line.Start.X < xmin) xmin = line.Start.X;
                if (line.End.X < xmin) xmin = line.End.X;
                if (line.Start.X > xmax) xmax = line.Start.X;
                if (line.End.X > xmax) xmax = line.End.X;
                if (line.Start.Y < ymin) ymin = line.Start.Y;
                if (line.End.Y < ymin) ymin = line.End.Y;
                if (line.Start.Y > ymax) ymax = line.Start.Y;
                if (line.End.Y > ymax) ymax = line.End.Y;
            }
            foreach (var poly in ents.OfType<DxfLwPolyline>().ToArray())
            {
                foreach (var p in poly.Vertices)
                {
                    if (p.X < xmin) xmin = p.X;
                    if (p.X > xmax) xmax = p.X;
                    if (p.Y < ymin) ymin = p.Y;
                    if (p.Y > ymax) ymax = p.Y;
                }
            }
            foreach (var circle in ents.OfType<DxfCircle>().ToArray())
            {
                if (circle.Center.X < xmin) xmin = circle.Center.X;
                if (circle.Center.X > xmax) xmax = circle.Center.X;
                if (circle.Center.Y < ymin) ymin = circle.Center.Y;
                if (circle.Center.Y > ymax) ymax = circle.Center.Y;
            }
        }

        public void SaveDww(string dwwfilename)
        {
            // Works on a copy, so flattened block contents can be added without changing the
            // model's entity list.
            var entities = new List<DxfEntity>(model.Entities);
            var tc = new WW.Cad.Drawing.TransformConfig();
            var inserts = new List<DxfInsertTutucu>();
            foreach(var ins in entities.OfType<DxfInsert>().ToArray())
            {
                // Top-level inserts start with the identity as their outer placement.
                var newtut = new DxfInsertTutucu();
                newtut.insert = ins;
                newtut.Topmatrix = Matrix4D.Identity;
                inserts.Add(newtut);
            }

            // Nested inserts are queued with the whole placement of their parent's cell: its top
            // matrix, its insert, the cell and its block's base. Each pass runs over a snapshot,
            // so inserts queued during a pass are handled in the next one, until none remain.
            do
            {
                foreach(var insert in inserts.ToArray())
                {
                    // Inserts without a block definition are dropped from the queue.
                    if (insert.insert.Block == null)
                    {
                        inserts.Remove(insert);
                        continue;
                    }
                    foreach(var entity in insert.insert.Block.Entities)
                    {
                        var clonectx = new CloneContext(model, model, ReferenceResolutionType.IgnoreMissing); 
                        // The insert's transformations form a two-dimensional array of matrices,
                        // one per row and column cell, and the block's contents are placed once
                        // for each cell.
                        var trans = insert.insert.BlockInsertionTransformations;
                        var lastrow = trans.GetUpperBound(0);
                        var lastcol = trans.GetUpperBound(1);
                        for (int row = trans.GetLowerBound(0); row <= lastrow; row++)
                        {
                            for (int col = trans.GetLowerBound(1); col <= lastcol; col++)
                            {
                                var trmatrix = trans[row,col];
                                if (entity is DxfInsert)
                                {
                                    var tutucu = new DxfInsertTutucu();
                                    tutucu.insert = (DxfInsert)entity;
                                    tutucu.Topmatrix = insert.Topmatrix * insert.insert.Transform * trmatrix * insert.insert.Block.BaseTransformation;
                                    inserts.Add(tutucu);
                                }
                                else
                                {
                                    // Clones are made into the same model; anything that doesn't
                                    // clone to a DxfEntity is skipped.
                                    var e = entity.Clone(clonectx) as DxfEntity;
                                    if (e != null)
                                    {
                                        try
                                        {
                                            // Composes the full placement from the outermost level
                                            // inward: the queued parent placement, this insert's
                                            // transform, the cell matrix, the block base, then the
                                            // entity's own transform. If the transform throws, the
                                            // clone is left out.
                                            e.TransformMe(tc, insert.Topmatrix * insert.insert.Transform * trmatrix * insert.insert.Block.BaseTransformation * e.Transform);
                                            entities.Add(e);
                                        }
                                        catch (Exception)
                                        {

                                        }
                                        
                                    }
                                }
                            }
                        }
                    }
                    // The handled insert leaves the queue, so the loop ends once every nested
                    // level has been expanded.
                    inserts.Remove(insert);
                }
            } while (inserts.Count > 0);
            

            // The insert entities stay in the list, but only the types picked here are converted,
            // so the inserts themselves are not written.
            var lines = entities.OfType<DxfLine>().ToArray();
            // Each value says whether the polyline bounds a hatch; it starts false and the hatch
            // scan below sets it.
            var plines = new Dictionary<DxfLwPolyline, bool>();
            foreach (var poly in entities.OfType<DxfLwPolyline>().ToArray())
            {
                if (!plines.ContainsKey(poly))
                {
                    plines.Add(poly, false);
                }
            }
            var arcs = entities.OfType<DxfArc>().ToArray();
            var daires = new Dictionary<DxfCircle, bool>();
            // The exact type check keeps out classes derived from DxfCircle, and the dictionary
            // drops duplicates.
            foreach (var circle in entities.OfType<DxfCircle>().Where(p => p.GetType() == typeof(DxfCircle)).ToArray())
            {
                if (!daires.ContainsKey(circle))
                {
                    daires.Add(circle, false);
                }
            }
            var texts = entities.OfType<DxfText>().ToArray();
            foreach (var hatch in entities.OfType<DxfHatch>().ToArray())
            {
                if (hatch.BoundaryPaths.Count > 0)
                {
                    // Only the first boundary object of a hatch's first path is checked; other
                    // boundaries stay unmarked.
                    if (hatch.BoundaryPaths[0].BoundaryObjects.Count > 0)
                    {
                        var e = hatch.BoundaryPaths[0].BoundaryObjects[0];
                        if (e is DxfLwPolyline)
                        {
                            if (plines.ContainsKey((DxfLwPolyline)e))
                            {
                                plines[(DxfLwPolyline)e] = true;
                            }
                        }
                        else if (e is DxfCircle)
                        {
                            if (daires.ContainsKey((DxfCircle)e))
                            {
                                daires[(DxfCircle)e] = true;
                            }
                        }
                    }
                }
            }
            var dims = entities.OfType<DxfDimension.Aligned>().ToArray();
            model.VPorts.GetActiveVPort();
            double ylim, xlim;
            xlim = model.ActiveLayout.Limits.Width;
            ylim = model.ActiveLayout.Limits.Height;
            // If either limit is zero, both are replaced by the entity maxima from findbound,
            // which include the flattened block contents.
            if (xlim == 0 || ylim == 0)
            {
                findbound(entities.ToArray(), out xlim, out ylim);
            }
            List<Line> dwwlines = new List<Line>();
            // This empty record is the slot-0 placeholder; counts are written as Count minus one.
            dwwlines.Add(new Line());
            for (int i = 0; i < lines.Length; i++)
            {
                var newline = Line.CreateLine(model, lines[i], ylim);
                if (newline != null) dwwlines.Add(newline.Value);
            }
            var polylines = new List<PolyLine>();
            var polykeys = plines.Keys.ToArray();
            var polyvals = plines.Values.ToArray();
            for(int i = 0; i < polykeys.Length; i++)
            {
                var newpoly = PolyLine.CreatePoly(model, polykeys[i], ylim, polyvals[i]);
                if (newpoly != null) polylines.Add(newpoly.Value);
            }
            // Polylines are written as line records, after the plain lines.
            foreach (var polyline in polylines.ToArray())
            {
                dwwlines.AddRange(polyline.Converttolines());
            }

            // One extra slot: index 0 stays default and text i goes to i+1; the dimension array
            // below uses the same layout.
            var dwwtexts = new dwwtext[texts.Length + 1];
            for (int i = 0; i < dwwtexts.Length - 1; i++)
            {
                dwwtexts[i + 1] = dwwtext.CreateLine(model, texts[i], ylim);
            }
            var dwwdaires = new List<daire>();
            dwwdaires.Add(new daire());
            var dairekeys = daires.Keys.ToArray();
            var dairevals = daires.Values.ToArray();
            for (int i = 0; i < dairekeys.Length; i++)
            {
                var newdaire = daire.CreateLine(model, dairekeys[i], ylim, dairevals[i]);
                if (newdaire != null) dwwdaires.Add(newdaire.Value);
            }
            var dwwarcs = new List<ArcRecord>();
            dwwarcs.Add(new ArcRecord());
            for (int i = 0; i < arcs.Length; i++)
            {
                var newarc = ArcRecord.CreateLine(model, arcs[i], ylim);
                if (newarc != null) dwwarcs.Add(newarc.Value);
            }

            var dwwlinesarray = dwwlines.ToArray();
            var dwwarcsarray = dwwarcs.ToArray();
            var dwwdairesarray = dwwdaires.ToArray();
            var dwwdims = new Dim[dims.Length + 1];
            for (int i = 0; i < dwwdims.Length - 1; i++)
            {
                dwwdims[i + 1] = Dim.CreateLine(model, dims[i], ylim);
            }
            Layer[] dwwlayers;
            // When the first layer is named 0, it fills slot 0 of the layer table, so every
            // record's index (shifted up by one in CreateLine) drops by one to match its model
            // position; the slot-0 placeholders drop too. Otherwise layer slot 0 stays default and
            // model layer i goes to i+1.
            if (model.Layers[0].Name == "0")
            {
                dwwlayers = new Layer[model.Layers.Count];
                for (int i = 0; i < dwwlayers.Length; i++)
                {
                    dwwlayers[i] = Layer.CreateLayer(model, model.Layers[i]);
                }
                for (int i = 0; i < dwwlinesarray.Length; i++)
                {
                    dwwlinesarray[i].layerazalt();
                }
                for (int i = 0; i < dwwarcsarray.Length; i++)
                {
                    dwwarcsarray[i].layerazalt();
                }
                for (int i = 0; i < dwwdairesarray.Length; i++)
                {
                    dwwdairesarray[i].layerazalt();
                }
                for (int i = 0; i < dwwtexts.Length; i++)
                {
                    dwwtexts[i].layerazalt();
                }
                for (int i = 0; i < dwwdims.Length; i++)
                {
                    dwwdims[i].layerazalt();
                }
            }
            else
            {
                dwwlayers = new Layer[model.Layers.Count+1];
                for (int i = 0; i < dwwlayers.Length-1; i++)
                {
                    dwwlayers[i + 1] = Layer.CreateLayer(model, model.Layers[i]);
                }
            }

            // Output goes next to the input file as dwwfilename plus .dww, replacing any existing
            // file.
            FileStream writer = new FileStream(Path.Combine(Path.GetDirectoryName(Filename), dwwfilename + ".dww"), FileMode.Create);
            BinaryWriter binaryWriter = new BinaryWriter(writer);
            try
            {
                // Header counts come in the order dims, lines, texts, circles, arcs, layers, which
                // differs from the order the record arrays are written below; a reader must follow
                // both orders.
                binaryWriter.Write(dwwdims.Length - 1);
                binaryWriter.Write(dwwlines.Count - 1); //Lines count
                binaryWriter.Write(dwwtexts.Length-1);
                binaryWriter.Write(dwwdaires.Count - 1);
                binaryWriter.Write(dwwarcs.Count - 1);
                binaryWriter.Write(dwwlayers.Length-1);
                binaryWriter.Write((float)xlim);
                binaryWriter.Write((float)ylim);
                var usehandyfont = 0;
                foreach (var ts in model.TextStyles)
                {
                    // The match on the font file name is exact and case-sensitive, and one
                    // matching text style is enough to set the flag to 1.
                    if(ts.FontFilename=="HandySTA.ttf")
                    {
                        usehandyfont = 1;
                        break;
                    }
                }
                binaryWriter.Write(usehandyfont);
                binaryWriter.Write((int)model.Header.UnitMode);            
                DxfAppId app;
                model.AppIds.TryGetValue(helper.apname, out app);
                // The app id's first extended value is written as a float. Without the app id or
                // its values, 0 is written.
                var ext = app == null ? null : app.ExtendedDataCollection.Get(model, helper.apname);
                if (ext != null && ext.Values.Count > 0)
                {
                    // The first value must be a boxed double, or the unboxing cast throws.
                    binaryWriter.Write((float)(double)ext.Values[0].ValueObject);
                }
                else
                {
                    binaryWriter.Write(0f);
                }
                binaryWriter.Write(0);
                binaryWriter.Write((int)model.Header.AcadVersion);                        
                // Each record array written here includes its slot-0 placeholder.
                helper.WriteTypes<Line>(dwwlinesarray, binaryWriter);
                helper.WriteTypes<dwwtext>(dwwtexts, binaryWriter);
                helper.WriteTypes<daire>(dwwdairesarray, binaryWriter);
                helper.WriteTypes<ArcRecord>(dwwarcsarray, binaryWriter);
                helper.WriteTypes<Layer>(dwwlayers, binaryWriter);
                helper.WriteTypes<Dim>(dwwdims, binaryWriter);
                writer.Flush();
            }
            finally
            {
                // Disposing the BinaryWriter also closes the FileStream, even when a write throws.
                binaryWriter.Dispose();
            }
        }
    }
}
