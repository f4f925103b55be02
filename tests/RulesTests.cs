/*
 * Checks the conversion rules through the library's own types. The tests split a two-point
 * polyline, look up layers by index, and read a hand-written drawing with a repeated layer and a
 * DEFPOINTS layer, convert it and read back the DXF.
 */
using System.IO;
using System.Linq;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using Xunit;
using zalraria;

namespace tests
{
    /// <summary>
    /// The rules the conversions rest on, through the records' own code.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void TwoPointPolyline_SplitsBackIntoOneLineWithAllFields()
        {
            // Two points make one segment, so exactly one line is expected, with VertexFlag 0 and
            // with Memno, Code, Group, OFF and HatchTyp copied from the polyline.
            var two = new PolyLine { Xs = new float[] { 0, 1 }, Ys = new float[] { 0, 1 }, Memno = 4, Code = 5, Group = 6, OFF = 7, HatchTyp = 1 };
            var line = Assert.Single(two.Converttolines());
            Assert.Equal((0, 4, 5, 6, 7, (byte)1), (line.VertexFlag, line.Memno, line.Code, line.Group, line.OFF, line.HatchTyp));
        }

        [Fact]
        public void Layers_TakeNegativeIndexesAsPositive_AndFallBackToTheFirst()
        {
            // The test expects the new model to hold layer "0" before the added "A". Index -1 is
            // taken as 1 and gives A, while 2 is past the end and gives the first layer.
            var model = new DxfModel();
            model.Layers.Add(new DxfLayer { Name = "A" });
            Assert.Equal("A", helper.getlayer(model, -1).Name);
            Assert.Equal("0", helper.getlayer(model, 2).Name);
        }

        [Fact]
        public void DwwLayerNamedTwice_MovesItsRecordsToTheFirst_AndDefpointsIsNotCreated_AndLaterLayersKeepTheirRecords()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // Each array starts with an empty record, matching the Length - 1 counts. The other
            // lines point at layer 2, the second A, and at layer 4, B.
            var lines = new[] { new Line(), new Line { EndX = 1, LayerIndex = 2 }, new Line { EndX = 2, LayerIndex = 4 } };
            // The layers at indexes 0 to 4 are an empty one, A twice, DEFPOINTS and B.
            Drawings.WriteDww(Path.Combine(dir, "x.dww"), new DrawingData { XLIM = 10, YLIM = 10, DwgDxfOps = 1 }, lines, new[] { new dwwtext(), Drawings.Text("B", 0, 0, 100, 0, 4) },
                new daire[1], new ArcRecord[1], new[] { new Layer(), Drawings.Layer("A", 1), Drawings.Layer("A", 2), Drawings.Layer("DEFPOINTS", 3), Drawings.Layer("B", 4) }, new Dim[1]);
            var dww = new DwwReader(Path.Combine(dir, "x.dww"));
            dww.Read();
            // The test then reads x.dxf from the same folder and removes the folder once the model
            // is loaded.
            dww.SaveDwg("x");
            var model = CadReader.Read(Path.Combine(dir, "x.dxf"));
            Directory.Delete(dir, true);
            // The line on the second A is expected on the first A, and the line and text on layer
            // 4 are expected on B despite the duplicate and DEFPOINTS before it.
            Assert.Equal(new[] { "A", "B", "B" }, model.Entities.Where(e => e is DxfLine || e is DxfText).Select(e => e.Layer.Name));
            Assert.Equal(new[] { "0", "A", "B" }, model.Layers.Select(l => l.Name));
        }
    }
}
