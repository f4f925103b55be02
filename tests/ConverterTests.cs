/*
 * Runs the converter assembly through the Host stub as the CAD host would, sending paths and then
 * \\exit, and waits up to 60 seconds for the converter thread to end. It reads what was written
 * with CadReader for DXF and DwwReader for DWW. Sample DWW files come from record arrays built
 * once for the class, and the DWW → DXF → DWW round trip is compared field by field. Host.Start
 * deletes every published handle key and takes the first one it finds, so the tests run one at a
 * time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using host;
using WW.Cad.IO;
using WW.Cad.Model.Entities;
using Xunit;
using zalraria;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    /// <summary>
    /// The converter's jobs, each driven as its host drives it: handles from the registry, the
    /// text put into the text box, a mouse down on the button.
    /// </summary>
    public class ConverterTests : IDisposable
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        string P(string name)
        {
            return Path.Combine(dir, name);
        }

        static void Run(params string[] commands)
        {
            var host = Host.Start(typeof(Form1).Assembly);
            foreach (var command in commands) host.Send(command);
            Assert.True(host.Program.Join(60000), "the converter did not end");
        }

        /// <summary>
        /// Every comparison skips element 0 of these arrays, and the DXF shows that element 0 gives
        /// no entity: two texts yield one DxfText, and three dims yield two DxfDimensions.
        /// </summary>
        static readonly Line[] lines = new[]
        {
            new Line(),
            new Line { StartX = 10, StartY = 20, EndX = 60, EndY = 20, LayerIndex = 1, AcColor = 2, PenStyle = 3, MemberType = 4, Memno = 1234, Code = 7, Group = 8, OFF = 9 },
        }.Concat(Drawings.Square(100, 50, 20, 1, 2)).ToArray();
        /// <summary>
        /// The Turkish letters check that non-ASCII text survives both conversions.
        /// </summary>
        static readonly dwwtext[] texts = { new dwwtext(), Drawings.Text("Kolon S1 ğüşiöç", 30, 40, 250, 45, 2) };
        static readonly daire[] daireler = { new daire(), new daire { CenterX = 150, CenterY = 30, Radius = 5, LayerIndex = 1, AcColor = 1, HatchTyp = 1, MemoryType = 2, Memno = 3, KindCode = 4, Group = 5, OFF = 6 } };
        static readonly ArcRecord[] arcs = { new ArcRecord(), new ArcRecord { CenterX = 80, CenterY = 70, Radius = 10, StartAngle = 30, EndAngle = 120, LayerIndex = 2, AcColor = 4, PenStyle = 2, MemoryType = 1, Memno = 2, KindCode = 3, Group = 4, OFF = 5 } };
        static readonly Layer[] layers = { new Layer(), Drawings.Layer("DUVAR", 3, "CENTER"), Drawings.Layer("AKS", 5) };
        static readonly Dim[] dims = { new Dim(), new Dim { StartX = 10, StartY = 20, EndX = 60, EndY = 20, LineX = 35, LineY = 10, Layer = 2, DimText = 50 },
            new Dim { DimType = 1, Rotation = 90, StartX = 150, StartY = 30, EndX = 160, EndY = 60, LineX = 170, LineY = 45, Layer = 1, DimText = 30 } };

        /// <summary>
        /// What a dimension record keeps of its entity: the rest comes from the "sta" style.
        /// </summary>
        static (byte, float, float, float, float, float, float, short, float, float) Geometry(Dim d)
        {
            return (d.DimType, d.StartX, d.StartY, d.EndX, d.EndY, d.LineX, d.LineY, d.Layer, d.Rotation, d.DimText);
        }

        /// <summary>
        /// DwgDxfOps picks the output: in the SeveralPaths test, 0 makes a.dwg and 1 makes b.dxf.
        /// APLOL 1.5 gives the LinearScaleFactor of 100 × 1.5 = 150 checked below.
        /// </summary>
        void WriteSample(string name, int dwgDxfOps)
        {
            var header = new DrawingData { XLIM = 200, YLIM = 100, FontTyp = 1, DwgUnit = 1, APLOL = 1.5f, DwgDxfOps = dwgDxfOps };
            Drawings.WriteDww(P(name), header, lines, texts, daireler, arcs, layers, dims);
        }

        [Fact]
        public void Start_PublishesTheHandles_AndKeepsTheWindowHidden()
        {
            var host = Host.Start(typeof(Form1).Assembly);
            // The converter publishes its form under ZalraRia beside ButtonHwnd and TextHwnd, so
            // Find resolves all three from the same registry key.
            var form = (Form1)host.Find("ZalraRia");
            Assert.IsType<Button>(host.Find("ButtonHwnd"));
            Assert.IsType<TextBox>(host.Find("TextHwnd"));
            // The form belongs to the converter's thread, so Visible is read through Invoke on
            // that thread.
            Assert.False((bool)form.Invoke((Func<bool>)(() => form.Visible)));
            // Without \\exit the converter thread never ends and Join would fail after 60 seconds.
            host.Send(@"\\exit");
            Assert.True(host.Program.Join(60000));
        }

        [Fact]
        public void Dww_BecomesDxfBesideIt_AndThatDxfGivesTheSameRecordsBack()
        {
            WriteSample("plan.dww", 1);
            Run(P("plan.dww"), @"\\exit");
            // A converted source is removed: plan.dww is gone once plan.dxf is written.
            Assert.False(File.Exists(P("plan.dww")));

            var model = CadReader.Read(P("plan.dxf"));
            // DwgUnit 1 is cm: lengths times 100 and APLOL, no decimals. Hatch index 1 is ANSI33.
            Assert.Equal(150, model.DimensionStyles["sta"].LinearScaleFactor, 3);
            Assert.Equal(0, model.DimensionStyles["sta"].DecimalPlaces);
            Assert.Equal("HandySTA.ttf", model.TextStyles["stastyle"].FontFilename);
            Assert.Equal(new[] { "ANSI33", "ANSI33" }, model.Entities.OfType<DxfHatch>().Select(h => h.Pattern.Name));
            var text = model.Entities.OfType<DxfText>().Single();
            // Y is mirrored against YLIM 100, so a stored Y of 40 lies at 60 in the DXF.
            Assert.Equal(100 - 40, text.AlignmentPoint1.Y, 3);
            Assert.Equal(0.25, text.Height, 6);
            Assert.Equal(new[] { "sta", "sta" }, model.Entities.OfType<DxfDimension>().Select(d => d.DimensionStyle.Name));

            Run(P("plan.dxf"), @"\\exit");
            var back = new DwwReader(P("plan.dww"));
            back.Read();
            Assert.Equal((200f, 100f, 1, 1.5f), (back.data.XLIM, back.data.YLIM, back.data.FontTyp, back.data.APLOL));
            Assert.Equal(lines.Skip(1), back.Lines.Skip(1));
            Assert.Equal(texts[1].GetString(), back.yazılar[1].GetString());
            Assert.Equal(texts.Skip(1), back.yazılar.Skip(1));
            Assert.Equal(daireler.Skip(1), back.daireler.Skip(1));
            Assert.Equal(arcs.Skip(1), back.arcs.Skip(1));
            // The default Layer at index 0 comes back named "0", so only DUVAR and AKS are
            // compared as whole records.
            Assert.Equal(new[] { "0", "DUVAR", "AKS" }, back.layerlar.Select(l => l.GetString()));
            Assert.Equal(layers.Skip(1), back.layerlar.Skip(1));
            Assert.Equal(dims.Skip(1).Select(Geometry), back.dims.Skip(1).Select(Geometry));
        }

        [Fact]
        public void UnreadableDww_ShowsTheError_AndStays()
        {
            File.WriteAllText(P("bad.dww"), "not a drawing");
            // ClosingMessageBox must give true around this run, and afterwards the folder holds
            // only bad.dww: a failed read writes nothing and keeps its source.
            Assert.True(Drawings.ClosingMessageBox(() => Run(P("bad.dww"), @"\\exit")));
            Assert.Equal(new[] { P("bad.dww") }, Directory.GetFiles(dir));
        }

        [Fact]
        public void SeveralPaths_AreEachConverted_AndExitInAnyCaseWaitsForThem()
        {
            WriteSample("a.dww", 0);
            WriteSample("b.dww", 1);
            // Both paths travel in one command, one per line, and the mixed-case \\ExIt still ends
            // the converter only after both are converted.
            Run(P("a.dww") + "\n" + P("b.dww"), @"\\ExIt");
            // GetFiles gives no set order, so the names are sorted. Only a.dwg and b.dxf remain
            // because each source DWW is removed.
            Assert.Equal(new[] { P("a.dwg"), P("b.dxf") }, Directory.GetFiles(dir).OrderBy(f => f));

            Run(P("a.dwg"), @"\\exit");
            Assert.True(File.Exists(P("a.dww")));
            var back = new DwwReader(P("a.dww"));
            back.Read();
            Assert.Equal(lines.Skip(1), back.Lines.Skip(1));
        }

        [Fact]
        public void MissingFirstPathOrUnreadableDwg_ChangesNothing_AndTheProgramRunsOn()
        {
            WriteSample("other.dww", 1);
            File.WriteAllBytes(P("bin.dwg"), new byte[] { 0x41, 0x43, 0x31, 0x30, 0x31, 0x38, 0, 0, 0, 0, 0, 0x0f, 1, 0 });
            var host = Host.Start(typeof(Form1).Assembly);
            host.Send(P("none.dww"));
            Assert.False(Drawings.ClosingMessageBox(() => host.Send(P("bin.dwg"))));
            // The final file list shows that other.dww was not converted either: a missing first
            // path drops the whole command.
            host.Send(P("none.dxf") + "\n" + P("other.dww"));
            Assert.True(host.Program.IsAlive);
            host.Send(@"\\exit");
            Assert.True(host.Program.Join(60000));
            // bin.dwg is kept unchanged with no DWW made from it, and the two missing paths
            // produce nothing.
            Assert.Equal(new[] { P("bin.dwg"), P("other.dww") }, Directory.GetFiles(dir).OrderBy(f => f));
        }

        [Fact]
        public void Dxf_BecomesDww_WithInsertsExplodedWhereTheyShow_AndDimensions()
        {
            // OUTER nests INNER, rotated 90° at (2, 2), and is itself inserted at (100, 0), scaled
            // by 2, in 2 columns 10 apart (codes 41, 42, 70 and 44).
            Drawings.WriteDxf(P("kat.dxf"),
                0, "SECTION", 2, "TABLES", 0, "TABLE", 2, "LAYER", 0, "LAYER", 2, "KAPI", 62, 1, 0, "ENDTAB",
                0, "TABLE", 2, "APPID", 0, "APPID", 2, helper.apname, 70, 0, 0, "ENDTAB", 0, "ENDSEC",
                0, "SECTION", 2, "BLOCKS",
                0, "BLOCK", 2, "INNER", 10, 0, 20, 0, 0, "LINE", 8, "KAPI", 10, 0, 20, 0, 11, 1, 21, 0, 0, "ENDBLK",
                0, "BLOCK", 2, "OUTER", 10, 1, 20, 1, 0, "LINE", 8, "KAPI", 10, 1, 20, 1, 11, 3, 21, 1,
                0, "INSERT", 2, "INNER", 10, 2, 20, 2, 50, 90, 0, "ENDBLK", 0, "ENDSEC",
                0, "SECTION", 2, "ENTITIES",
                0, "LINE", 10, -1e14, 20, 0, 11, 0, 21, 0,
                0, "LWPOLYLINE", 8, "KAPI", 90, 2, 10, 0, 20, 0, 10, 120, 20, 8,
                0, "CIRCLE", 8, "KAPI", 10, 130, 20, 3, 40, 50,
                0, "INSERT", 8, "KAPI", 2, "OUTER", 10, 100, 20, 0, 41, 2, 42, 2, 70, 2, 44, 10,
                0, "DIMENSION", 8, "KAPI", 70, 1, 10, 0, 20, 5, 13, 0, 23, 0, 14, 3, 24, 4,
                0, "DIMENSION", 8, "KAPI", 70, 0, 50, 90, 10, 5, 20, 0, 13, 0, 23, 0, 14, 3, 24, 4,
                0, "ENDSEC", 0, "EOF");
            Run(P("kat.dxf"), @"\\exit");
            var dww = new DwwReader(P("kat.dww"));
            dww.Read();
            // With no limits, the largest line, polyline and circle coordinates (not radii) are
            // XLIM and YLIM. The line past the float range is dropped. Y is stored as 8 - Y.
            Assert.Equal((130f, 8f), (dww.data.XLIM, dww.data.YLIM));
            // INNER's line (0, 0)–(1, 0), rotated 90° and moved to (2, 2), is (2, 2)–(2, 3). Less
            // OUTER's base (1, 1) and times 2 it is (2, 2)–(2, 4). Moved to (100, 0) it is (102,
            // 2)–(102, 4), stored as (102, 6)–(102, 4) because Y becomes 8 − Y. The second column
            // adds 10 to X.
            Assert.Equal(new[] { (100f, 8f, 104f, 8f), (110f, 8f, 114f, 8f), (102f, 6f, 102f, 4f), (112f, 6f, 112f, 4f), (0f, 8f, 120f, 0f) },
                dww.Lines.Skip(1).Select(l => (l.StartX, l.StartY, l.EndX, l.EndY)));
            Assert.All(dww.Lines.Skip(1), l => Assert.Equal("KAPI", dww.layerlar[l.LayerIndex].GetString()));
            Assert.All(dww.dims.Skip(1), d => Assert.Equal("KAPI", dww.layerlar[d.Layer].GetString()));
            // DXF type 1 (aligned) from (0, 0) to (3, 4) measures 5 and becomes DimType 0; DXF
            // type 0 rotated 90° measures the Y span 4 and becomes DimType 1 with rotation 90, so
            // the two type codes swap.
            Assert.Equal(new[] { (5f, (byte)0, 0f), (4f, (byte)1, 90f) }, dww.dims.Skip(1).Select(d => (d.DimText, d.DimType, d.Rotation)));
        }
    }
}
