/*
 * Builds input files and handles dialogs for the tests. WriteDww writes a binary drawing as a
 * header of counts, then drawing settings, then record arrays, and Layer, Text and Square build
 * records with fixed marker values for it. WriteDxf writes a plain DXF file from group code and
 * value pairs. Answering runs test code while a background thread polls the open forms and answers
 * the matching one, and ClosingMessageBox uses it to dismiss message boxes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WW.Cad.Model;
using WW.Cad.Model.Tables;
using zalraria;

namespace tests
{
    /// <summary>
    /// Writes .dww and DXF files by hand, and closes the message boxes the programs show.
    /// </summary>
    static class Drawings
    {
        /// <summary>
        /// The header stores Length - 1 for each array, so a three-element lines array writes 2;
        /// the callers shown put an empty record first in each array.
        /// </summary>
        public static void WriteDww(string path, DrawingData d, Line[] lines, dwwtext[] texts, daire[] daireler, ArcRecord[] arcs, Layer[] layers, Dim[] dims)
        {
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // Counts go in the order dims, lines, texts, daireler, arcs, layers, which differs
                // from the record order below.
                foreach (var count in new[] { dims.Length - 1, lines.Length - 1, texts.Length - 1, daireler.Length - 1, arcs.Length - 1, layers.Length - 1 })
                    w.Write(count);
                // Drawing settings follow the counts and come before any record.
                w.Write(d.XLIM);
                w.Write(d.YLIM);
                w.Write(d.FontTyp);
                w.Write(d.DwgUnit);
                w.Write(d.APLOL);
                w.Write(d.DwgDxfOps);
                w.Write(d.DwgVerOps);
                // Records go lines, texts, daireler, arcs, layers and then dims, each array
                // through helper.WriteTypes.
                helper.WriteTypes(lines, w);
                helper.WriteTypes(texts, w);
                helper.WriteTypes(daireler, w);
                helper.WriteTypes(arcs, w);
                helper.WriteTypes(layers, w);
                helper.WriteTypes(dims, w);
            }
        }

        /// <summary>
        /// Makes a layer with the given name and color index and line weight 0. When lineType is
        /// given it gets a line type of that name with an empty pattern; otherwise no line type is
        /// set.
        /// </summary>
        public static Layer Layer(string name, short color, string lineType = null)
        {
            return zalraria.Layer.CreateLayer(null, new DxfLayer { Name = name, Color = Color.CreateFromColorIndex(color), LineWeight = 0, LineType = lineType == null ? null : new DxfLineType(lineType, new double[0]) });
        }

        public static unsafe dwwtext Text(string text, float x, float y, float height, float angle, short layer)
        {
            // Apart from position, height, angle and layer, the fields get fixed values: color 3
            // and the numbers 1 to 8.
            var t = new dwwtext { PosX = x, PosY = y, Height = height, Angle = angle, Layer = layer, AcColor = 3, MemoryType = 1, Memno = 2, Item = 3, Dot = 4, LineNo = 5, Data1 = 6, Group = 7, OFF = 8 };
            // Padding to 100 characters gives 200 UTF-16 bytes, so "B" becomes "B" followed by 99
            // spaces. Longer text is not cut.
            var bytes = Encoding.Unicode.GetBytes(text.PadRight(100));
            // Copies the bytes one by one into the fixed TextBuffer.
            for (int i = 0; i < bytes.Length; i++) t.TextBuffer[i] = bytes[i];
            return t;
        }

        /// <summary>
        /// A square from (x, y) with side s as four segments flagged as one polyline.
        /// </summary>
        public static Line[] Square(float x, float y, float s, byte hatch, short layer)
        {
            // The last corner repeats the first, so segment i runs from corner i to corner i + 1.
            // For example, x = 0, y = 0, s = 2 gives (0,0), (2,0), (2,2), (0,2) and back to (0,0).
            float[] xs = { x, x + s, x + s, x, x }, ys = { y, y, y + s, y + s, y };
            // VertexFlag is 1 for the first segment, 3 for the last and 2 for the two between.
            return Enumerable.Range(0, 4).Select(i => new Line
            {
                StartX = xs[i], StartY = ys[i], EndX = xs[i + 1], EndY = ys[i + 1], LayerIndex = layer, AcColor = 5, PenStyle = 2,
                MemberType = 9, Memno = 77, Code = 1, Group = 2, OFF = 3, HatchTyp = hatch, VertexFlag = (short)(i == 0 ? 1 : i == 3 ? 3 : 2),
            }).ToArray();
        }

        /// <summary>
        /// Writes DXF text from group code / value pairs.
        /// </summary>
        public static void WriteDxf(string path, params object[] pairs)
        {
            var text = new StringBuilder();
            // Reads the pairs two at a time, code then value, each on its own CRLF-ended line.
            // Values use invariant culture, so 0.5 is written as 0.5 on any locale.
            for (int i = 0; i < pairs.Length; i += 2)
                text.Append(pairs[i]).Append("\r\n").Append(Convert.ToString(pairs[i + 1], System.Globalization.CultureInfo.InvariantCulture)).Append("\r\n");
            File.WriteAllText(path, text.ToString());
        }

        /// <summary>
        /// Runs the action while a watcher answers, on its own thread, the first form of the given
        /// type that any thread shows before the action returns; returns whether one was shown.
        /// </summary>
        public static bool Answering(string formType, Action<Form> answer, Action action)
        {
            // Both flags are shared with the watcher: shown stops the polling once a form is
            // answered, and done stops it once the action returns.
            bool shown = false, done = false;
            var watcher = new Thread(() =>
            {
                // Polls every 50 ms for at most 600 rounds, about 30 seconds; a form that appears
                // after that is not answered.
                for (int i = 0; i < 600 && !shown && !done; i++)
                {
                    Thread.Sleep(50);
                    // Matches only the short type name, across the open forms of every thread.
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formType);
                    if (form == null) continue;
                    shown = true;
                    // Invoke runs the answer on the form's own thread and blocks the watcher until
                    // it returns.
                    form.Invoke((MethodInvoker)(() => answer(form)));
                }
            });
            watcher.Start();
            // The action runs on the caller's thread, and a modal form it shows keeps it blocked
            // until that form closes.
            action();
            done = true;
            // Join waits for the watcher to stop, so shown is final when it is returned.
            watcher.Join();
            return shown;
        }

        public static bool ClosingMessageBox(Action action)
        {
            // Matches the form by the type name MessageBoxForm and closes it.
            return Answering("MessageBoxForm", box => box.Close(), action);
        }
    }
}
