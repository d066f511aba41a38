// Stand-in for the map library ThinkGeo.MapSuite.Core, which can't be had: drawing with System.Drawing.
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace ThinkGeo.MapSuite.Core
{
    public enum DrawingLevel { LevelOne }

    public struct GeoColor
    {
        internal readonly Color Color;

        public GeoColor(int alpha, int red, int green, int blue)
        {
            Color = Color.FromArgb(alpha, red, green, blue);
        }

        public static class SimpleColors
        {
            public static GeoColor Black { get { return new GeoColor(255, 0, 0, 0); } }
        }
    }

    public class GeoPen
    {
        public GeoPen(GeoColor color)
        {
            Color = color;
            Width = 1;
        }

        public GeoColor Color { get; set; }
        public float Width { get; set; }
    }

    public abstract class GeoBrush
    {
        internal abstract Brush ToBrush();
    }

    public class GeoSolidBrush : GeoBrush
    {
        readonly GeoColor color;

        public GeoSolidBrush(GeoColor color)
        {
            this.color = color;
        }

        internal override Brush ToBrush()
        {
            return new SolidBrush(color.Color);
        }
    }

    public class GeoFont { }

    public class GeoImage
    {
        internal readonly Bitmap Image;

        /// <summary>
        /// Reads the whole stream from its start.
        /// </summary>
        public GeoImage(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            using (Bitmap read = new Bitmap(stream))
            {
                Image = new Bitmap(read);
            }
        }
    }

    /// <summary>
    /// Draws onto a bitmap, the given world extent fitted to it at one scale and centred.
    /// </summary>
    public class GeoCanvas
    {
        readonly Bitmap bitmap;
        readonly double minX, maxY, scale, offsetX, offsetY;

        /// <summary>
        /// In Map Suite GeoCanvas is abstract and receives its image and world extent through
        /// BeginDrawing before any drawing; this stub takes both here and draws at once, each call
        /// opening its own Graphics on the bitmap.
        /// </summary>
        public GeoCanvas(Bitmap bitmap, double minX, double minY, double maxX, double maxY)
        {
            this.bitmap = bitmap;
            this.minX = minX;
            this.maxY = maxY;
            scale = Math.Min(bitmap.Width / (maxX - minX), bitmap.Height / (maxY - minY));
            offsetX = (bitmap.Width - (maxX - minX) * scale) / 2;
            offsetY = (bitmap.Height - (maxY - minY) * scale) / 2;
        }

        public void DrawLine(Feature feature, GeoPen pen, DrawingLevel drawingLevel)
        {
            PointF[] points = ToPixels(feature);
            if (points.Length > 1)
            {
                using (Pen drawingPen = ToPen(pen))
                {
                    Draw(g => g.DrawLines(drawingPen, points));
                }
            }
        }

        public void DrawArea(Feature feature, GeoPen outlinePen, DrawingLevel drawingLevel)
        {
            PointF[] points = ToPixels(feature);
            if (points.Length > 1)
            {
                using (Pen drawingPen = ToPen(outlinePen))
                {
                    Draw(g => g.DrawPolygon(drawingPen, points));
                }
            }
        }

        public void DrawEllipse(Feature feature, float width, float height, GeoBrush fillBrush, DrawingLevel drawingLevel)
        {
            using (Brush brush = fillBrush.ToBrush())
            {
                foreach (PointF center in ToPixels(feature))
                {
                    Draw(g => g.FillEllipse(brush, center.X - width / 2, center.Y - height / 2, width, height));
                }
            }
        }

        public void DrawWorldImageWithoutScaling(GeoImage image, double centerXInWorld, double centerYInWorld, DrawingLevel drawingLevel)
        {
            PointF center = ToPixel(centerXInWorld, centerYInWorld);
            int width = image.Image.Width;
            int height = image.Image.Height;
            Draw(g => g.DrawImage(image.Image, new Rectangle((int)Math.Round(center.X - width / 2f), (int)Math.Round(center.Y - height / 2f), width, height)));
        }

        void Draw(Action<Graphics> draw)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                draw(graphics);
            }
        }

        static Pen ToPen(GeoPen pen)
        {
            return new Pen(pen.Color.Color, pen.Width);
        }

        PointF[] ToPixels(Feature feature)
        {
            return feature.GetShape().Vertices.Select(vertex => ToPixel(vertex.X, vertex.Y)).ToArray();
        }

        PointF ToPixel(double x, double y)
        {
            return new PointF((float)(offsetX + (x - minX) * scale), (float)(offsetY + (maxY - y) * scale));
        }
    }
}
