// Stand-in for the CAD library's GDI renderer (WW.Cad.Drawing.GDI; no registry serves the library):
// a plain drawing of a model's lines, polylines, arcs, circles and texts, in black on white,
// scaled to fit the picture. It draws nothing else.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;

namespace WW.Cad.Drawing.GDI
{
    public static class GdiRenderer
    {
        public static void Draw(DxfModel model, Graphics graphics, int width, int height)
        {
            graphics.Clear(System.Drawing.Color.White);
            var points = new List<Point2D>();
            foreach (var e in model.Entities)
            {
                if (e is DxfLine l) points.AddRange(new[] { new Point2D(l.Start.X, l.Start.Y), new Point2D(l.End.X, l.End.Y) });
                else if (e is DxfLwPolyline p) points.AddRange(p.Vertices);
                else if (e is DxfCircle c) points.AddRange(new[] { new Point2D(c.Center.X - c.Radius, c.Center.Y - c.Radius), new Point2D(c.Center.X + c.Radius, c.Center.Y + c.Radius) });
                else if (e is DxfText t) points.Add(new Point2D(t.AlignmentPoint1.X, t.AlignmentPoint1.Y));
            }
            if (points.Count == 0) return;
            double minX = points.Min(p => p.X), minY = points.Min(p => p.Y);
            double w = points.Max(p => p.X) - minX, h = points.Max(p => p.Y) - minY;
            // A 5 % margin on each side; Y grows upward in the drawing and downward in the picture.
            double scale = 0.9 * System.Math.Min(width / (w > 0 ? w : 1), height / (h > 0 ? h : 1));
            double left = (width - w * scale) / 2, top = (height + h * scale) / 2;
            PointF Map(double x, double y) => new PointF((float)(left + (x - minX) * scale), (float)(top - (y - minY) * scale));

            using (var pen = new Pen(System.Drawing.Color.Black))
            using (var brush = new SolidBrush(System.Drawing.Color.Black))
            {
                foreach (var e in model.Entities)
                {
                    if (e is DxfLine l) graphics.DrawLine(pen, Map(l.Start.X, l.Start.Y), Map(l.End.X, l.End.Y));
                    else if (e is DxfLwPolyline p && p.Vertices.Count > 1)
                    {
                        var ps = p.Vertices.Select(v => Map(v.X, v.Y)).ToArray();
                        if (p.Closed) graphics.DrawPolygon(pen, ps);
                        else graphics.DrawLines(pen, ps);
                    }
                    else if (e is DxfCircle c)
                    {
                        var corner = Map(c.Center.X - c.Radius, c.Center.Y + c.Radius);
                        var size = (float)(2 * c.Radius * scale);
                        if (size <= 0) continue;
                        if (c is DxfArc a)
                        {
                            // Counterclockwise in the drawing is clockwise in the picture.
                            double start = a.StartAngle * 180 / System.Math.PI, end = a.EndAngle * 180 / System.Math.PI;
                            double sweep = ((end - start) % 360 + 360) % 360;
                            graphics.DrawArc(pen, corner.X, corner.Y, size, size, (float)-start, (float)-sweep);
                        }
                        else graphics.DrawEllipse(pen, corner.X, corner.Y, size, size);
                    }
                    else if (e is DxfText t && t.Height * scale >= 1)
                    {
                        var at = Map(t.AlignmentPoint1.X, t.AlignmentPoint1.Y);
                        var state = graphics.Save();
                        graphics.TranslateTransform(at.X, at.Y);
                        graphics.RotateTransform((float)(-t.Rotation * 180 / System.Math.PI));
                        using (var font = new Font(FontFamily.GenericSansSerif, (float)(t.Height * scale), GraphicsUnit.Pixel))
                            graphics.DrawString(t.Text, font, brush, 0, -font.Height);
                        graphics.Restore(state);
                    }
                }
            }
        }
    }
}
