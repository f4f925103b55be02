/*
 * Drives the ADWW dialog, zalraria.Form1 from the assembly under the adww alias, by setting its
 * text box and clicking its buttons in code. Each test then checks the files left in its own
 * random temporary folder, which Dispose deletes with its contents, and whether the form closed.
 * The PNG test runs the form on a thread of its own under Application.Run, so that thread ends
 * only when the form closes; the other two show the form on the test thread.
 */
extern alias adww;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace tests
{
    /// <summary>
    /// The ADWW dialog's buttons, pressed on the dialog as the program runs it.
    /// </summary>
    public class AdwwTests : IDisposable
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void Png_ClosesTheWindowAtOnce_AndTheProgramEndsWithThePngWritten()
        {
            var drawing = Path.Combine(dir, "plan.dwg");
            // The file holds DXF text under a .dwg name: one LINE from (0, 0) to (100, 100) and
            // nothing else.
            Drawings.WriteDxf(drawing, 0, "SECTION", 2, "ENTITIES", 0, "LINE", 10, 0, 20, 0, 11, 100, 21, 100, 0, "ENDSEC", 0, "EOF");
            var program = new Thread(() =>
            {
                var form = new adww::zalraria.Form1();
                form.Shown += delegate
                {
                    Find(form, "txtinput").Text = drawing;
                    ((Button)Find(form, "btnpng")).PerformClick();
                };
                Application.Run(form);
            });
            program.Start();
            // Join gives false after 60 seconds if the form never closes, so this checks that the
            // PNG click ends Application.Run.
            Assert.True(program.Join(60000));
            using (var png = new Bitmap(Path.Combine(dir, "plan.png")))
            {
                // A renderer that fits and centers the drawing maps the line's midpoint (50, 50)
                // to the picture's center; in the GdiRenderer stub, left + 50·scale is width / 2
                // and top − 50·scale is height / 2.
                Assert.True(png.GetPixel(png.Width / 2, png.Height / 2).GetBrightness() < 0.5f, "the line is not drawn");
                // At a quarter of the height on the middle column the diagonal is far off, so only
                // a painted background makes this pixel light.
                Assert.True(png.GetPixel(png.Width / 2, png.Height / 4).GetBrightness() > 0.5f, "the picture is not drawn");
            }
        }

        [Fact]
        public void Browse_PutsTheDwgChosenInTheFileDialogIntoTheInputBox()
        {
            var drawing = Path.Combine(dir, "plan.dwg");
            File.WriteAllText(drawing, "drawing");
            using (var form = new adww::zalraria.Form1())
            {
                form.Show();
                Assert.True(Drawings.Answering("DialogForm", dialog =>
                {
                    // The exact-type filter skips ComboBox subclasses, and the last plain ComboBox
                    // is the one given the path.
                    dialog.Controls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = drawing;
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                }, ((Button)Find(form, "btnresult")).PerformClick));
                Assert.Equal(drawing, Find(form, "txtinput").Text);
            }
        }

        [Fact]
        public void Cad_CopiesTheDwgAsT2_SaysSoAndCloses_OrShowsTheErrorAndStays()
        {
            // Only the extension changes, in any letter case, not a folder named dwg.
            var drawing = Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "dwg")).FullName, "plan.DWG");
            File.WriteAllText(drawing, "drawing");
            var form = new adww::zalraria.Form1();
            form.Show();
            var btncad = (Button)Find(form, "btncad");
            Find(form, "txtinput").Text = Path.Combine(dir, "none.dwg");
            Assert.True(Drawings.ClosingMessageBox(btncad.PerformClick));
            // After the error the form must still be open, because the same form then takes the
            // second, existing path.
            Assert.False(form.IsDisposed);
            Find(form, "txtinput").Text = drawing;
            Assert.True(Drawings.ClosingMessageBox(btncad.PerformClick));
            Assert.Equal("drawing", File.ReadAllText(Path.Combine(dir, "dwg", "plan.t2")));
            Assert.True(form.IsDisposed);
        }
    }
}
