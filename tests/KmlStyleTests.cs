/*
 * Draws KML placemarks through KmlStyle onto 100 by 100 bitmaps and checks single pixels: line
 * colour and width from the KML style a placemark refers to, black for a missing style or colour,
 * and the default icon or a black circle for points. A new Bitmap starts fully transparent, so an
 * ARGB of 0 means nothing was drawn there.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using ThinkGeo.MapSuite.Core;
using Xunit;

namespace ValueStyleWithCountries.Tests
{
    public class KmlStyleTests
    {
        /// <summary>
        /// Opens the KML text and draws all its features on a 100 by 100 bitmap showing the world
        /// square 0,0 to 100,100, so world x, y lands on pixel x, 100 - y.
        /// </summary>
        static Bitmap Draw(string body, KmlStyle style)
        {
            KmlFeatureLayer layer = new KmlFeatureLayer(Kml.Document("<Folder><name>F</name>" + body + "</Folder>"), KmlStringType.String);
            layer.FeatureSource.Open();
            Bitmap bitmap = new Bitmap(100, 100);
            // The canvas fits the square 0,0 to 100,100 onto 100 by 100 pixels, so the scale is 1
            // and both offsets are 0; the two label collections are left empty.
            style.Draw(layer.FeatureSource.GetAllFeatures(new string[0]), new GeoCanvas(bitmap, 0, 0, 100, 100), new Collection<SimpleCandidate>(), new Collection<SimpleCandidate>());
            return bitmap;
        }

        /// <summary>
        /// The line runs from x 10 to x 90 at world height y, which Draw puts on pixel row 100 - y;
        /// Line("#red", 75) lies on row 25.
        /// </summary>
        static string Line(string styleUrl, int y)
        {
            return "<Placemark><styleUrl>" + styleUrl + "</styleUrl><LineString><coordinates>10," + y + " 90," + y + "</coordinates></LineString></Placemark>";
        }

        [Fact]
        public void LinesTakeTheColourAndWidthOfTheirStyle()
        {
            // KML colours are aabbggrr, so ff0000ff is opaque red, ffff0000 blue and ff00ff00
            // green. The red line, width 4, lies on row 25 and covers rows 24 and 26; blue lies on
            // row 75. The polygon's side from 80,50 to 80,60 is column 80, rows 40 to 50, and at
            // width 2 it reaches column 79 at row 45. Green sets no width and wide sets no colour.
            Bitmap bitmap = Draw("<Style id='red'><LineStyle><color>ff0000ff</color><width>4</width></LineStyle></Style>" +
                "<Style id='blue'><LineStyle><color>ffff0000</color><width>2</width></LineStyle></Style>" +
                "<Style id='green'><LineStyle><color>ff00ff00</color></LineStyle></Style><Style id='wide'><LineStyle><width>2.5</width></LineStyle></Style>" +
                Line("#red", 75) + Line("#blue", 25) + Line("#green", 10) + Line("#wide", 90) +
                "<Placemark><styleUrl>#blue</styleUrl><Polygon><outerBoundaryIs><LinearRing><coordinates>20,50 80,50 80,60 20,50</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>",
                new KmlStyle());

            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 24).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 26).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(50, 75).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(79, 45).ToArgb());
            // Row 30 is world y 70, between the red line at 75 and the polygon's top at 60, so
            // nothing is drawn there.
            Assert.Equal(0, bitmap.GetPixel(50, 30).ToArgb());
            // Lime is the .NET name for pure green, 0,255,0; the green line at y 10 lies on row 90
            // with the default width.
            Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(50, 90).ToArgb());
            // Row 10 is the wide line at y 90: a width alone leaves the colour at its default
            // black.
            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(50, 10).ToArgb());
        }

        [Fact]
        public void PlacemarkWithAnUnknownStyleIsDrawnBlack()
        {
            KmlFeatureLayer layer = new KmlFeatureLayer(Kml.Document("<Folder><name>F</name>" + Line("#missing", 50) + "</Folder>"), KmlStringType.String);
            layer.FeatureSource.Open();
            // The styleUrl is kept as the feature's single column value, without its leading #.
            Assert.Equal("missing", layer.FeatureSource.GetAllFeatures(new string[0]).Single().ColumnValues.Single().Value);

            Assert.Equal(Color.Black.ToArgb(), Draw(Line("#missing", 50), new KmlStyle()).GetPixel(50, 50).ToArgb());
        }

        [Fact]
        public void PointsGetThePushpinOrWithoutIconABlackCircle()
        {
            // The point at 50,50 lands on pixel 50,50.
            string point = "<Placemark><Point><coordinates>50,50</coordinates></Point></Placemark>";
            Bitmap pushpin = Draw(point, new KmlStyle());
            // The default icon covers (43,43), seven pixels up and left of the point, but not
            // (40,50), ten pixels to its left.
            Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), pushpin.GetPixel(43, 43).ToArgb());
            Assert.Equal(0, pushpin.GetPixel(40, 50).ToArgb());

            Bitmap multipoint = new Bitmap(100, 100);
            // A MultipointShape built by hand, not read from KML, checks that each of its points
            // gets its own icon, at pixels (20,80) and (80,20).
            new KmlStyle().Draw(new[] { new Feature(new MultipointShape(new[] { new PointShape(20, 20), new PointShape(80, 80) }), new Dictionary<string, string>()) },
                new GeoCanvas(multipoint, 0, 0, 100, 100), new Collection<SimpleCandidate>(), new Collection<SimpleCandidate>());
            Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), multipoint.GetPixel(20, 80).ToArgb());
            Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), multipoint.GetPixel(80, 20).ToArgb());

            // With DefaultIcon null a point is drawn as a black circle, small enough that (43,43),
            // seven pixels off in x and in y, stays clear.
            Bitmap circle = Draw(point, new KmlStyle { DefaultIcon = null });
            Assert.Equal(Color.Black.ToArgb(), circle.GetPixel(50, 50).ToArgb());
            Assert.Equal(0, circle.GetPixel(43, 43).ToArgb());
        }
    }
}
