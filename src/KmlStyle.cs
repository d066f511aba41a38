/*
 * Draws features built from KML. Lines and polygons use a pen made from their linecolor and
 * linewidth columns. Points get the icon image at each point, or an 8 by 8 black ellipse when
 * DefaultIcon has been set to null. Features of any other well-known type are not drawn. Colour
 * strings are read in KML's aabbggrr hex order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ThinkGeo.MapSuite.Core;
using System.IO;

namespace ValueStyleWithCountries
{
    public class KmlStyle : Style
    {
        GeoImage defaultIcon;

        public KmlStyle()
        {
            MemoryStream ms = new MemoryStream();

            // The embedded pushpin bitmap is written as PNG into a stream, and the default icon is
            // built from that stream.
            Properties.Resources.GoogleEarthPushpin.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            defaultIcon = new GeoImage(ms);
        }

        public GeoImage DefaultIcon
        {
            get { return defaultIcon; }
            set { defaultIcon = value; }
        }

        protected override void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
        {
            foreach (Feature feature in features)
            {
                switch (feature.GetWellKnownType())
                {
                    case WellKnownType.Line:
                    case WellKnownType.Multiline:
                        {
                            GeoPen geopen = GetGeoPen(feature);
                            canvas.DrawLine(feature, geopen, DrawingLevel.LevelOne);
                            break;
                        }
                    case WellKnownType.Multipoint:
                    case WellKnownType.Point:
                        {
                            if (defaultIcon == null)
                            {
                                GeoBrush geoBrush = GetGeoBrush(feature);
                                canvas.DrawEllipse(feature, 8, 8, geoBrush , DrawingLevel.LevelOne);
                            }
                            else 
                            {
                                // A multipoint gives null here and gets the icon at each of its points.
                                PointShape pointShape = feature.GetShape() as PointShape;
                                foreach (PointShape point in pointShape != null ? new Collection<PointShape> { pointShape } : ((MultipointShape)feature.GetShape()).Points)
                                {
                                    canvas.DrawWorldImageWithoutScaling(defaultIcon, point.X, point.Y, DrawingLevel.LevelOne);
                                }
                            }
                            break;
                        }
                    case WellKnownType.Multipolygon:
                    case WellKnownType.Polygon:
                        {
                             GeoPen geopen = GetGeoPen(feature);
                             // Polygons get only an outline pen; no fill brush is passed.
                             canvas.DrawArea(feature, geopen, DrawingLevel.LevelOne);
                            break;
                        }
                }
            }

        }

        private GeoBrush GetGeoBrush(Feature feature)
        {
            return new GeoSolidBrush(GeoColor.SimpleColors.Black);
        }

        /// <summary>
        /// Black pen of default width unless the feature has more than one column; then both
        /// linecolor and linewidth must be present, and the width must parse as a number.
        /// </summary>
        private GeoPen GetGeoPen(Feature feature)
        {
            GeoPen pen = new GeoPen(GeoColor.SimpleColors.Black);
            // A count above 1 means style values were attached: a placemark whose style was found
            // has name, linecolor and linewidth (3 columns), while a name alone (1 column) keeps
            // the black pen.
            if (feature.ColumnValues.Count > 1)
            {
                

                string linecolor = feature.ColumnValues["linecolor"];
                string linewidth = feature.ColumnValues["linewidth"];

                GeoColor geocolor = GetGeoColor(linecolor);
                float width = float.Parse(linewidth, System.Globalization.CultureInfo.InvariantCulture);

                pen.Color = geocolor;
                pen.Width = width;

            }
            

            return pen;
        }

        /// <summary>
        /// KML colours are aabbggrr: "ff0000ff" gives alpha 255, blue 0, green 0, red 255, which is
        /// opaque red. A string of any length other than 8 returns a default GeoColor, and non-hex
        /// text throws.
        /// </summary>
        private GeoColor GetGeoColor(string linecolor)
        {
            GeoColor geocolor = new GeoColor();
            if (linecolor.Length == 8)
            {

                int a = int.Parse(linecolor.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                int b = int.Parse(linecolor.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                int g = int.Parse(linecolor.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                int r = int.Parse(linecolor.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                // GeoColor takes alpha, red, green, blue, so the parts are reordered from their
                // order in the string.
                geocolor = new GeoColor(a, r, g, b);
            }
            return geocolor;
        }
    }
}
