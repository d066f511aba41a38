/*
 * Checks how KmlFeatureLayer reads KML from a file or from text: one feature per geometry, the
 * folder tree with its names, numbering and per-folder features, time spans with their fallbacks,
 * and how KmlHelper.ProcessUnZip picks the .kml out of a .kmz. Each test builds its input with the
 * Kml helpers and calls FeatureSource.Open before reading any features or folders.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ThinkGeo.MapSuite.Core;
using Xunit;

namespace ValueStyleWithCountries.Tests
{
    public class KmlFeatureLayerTests
    {
        [Fact]
        public void FileGivesEveryGeometryAndTheFolderTree()
        {
            // The input has eight geometries: the root's point, a MultiGeometry in Outer with a
            // point, a line and a polygon, a polygon in Outer with an outer and an inner ring, a
            // point in Inner and a line in Second; each geometry and each ring is expected as a
            // feature of its own.
            KmlFeatureLayer layer = new KmlFeatureLayer(Kml.WriteFile(
                "<Placemark><Point><coordinates>1.5,2.25</coordinates></Point></Placemark>" +
                "<Folder><name>Outer</name>" +
                "<Placemark><MultiGeometry><Point><coordinates>1,2,0</coordinates></Point>" +
                "<LineString><coordinates>0,0 1,1</coordinates></LineString>" +
                "<Polygon><outerBoundaryIs><LinearRing><coordinates>5,5 6,5 6,6 5,5</coordinates></LinearRing></outerBoundaryIs></Polygon></MultiGeometry></Placemark>" +
                "<Placemark><Polygon><outerBoundaryIs><LinearRing><coordinates>0,0 4,0 4,4 0,0</coordinates></LinearRing></outerBoundaryIs>" +
                "<innerBoundaryIs><LinearRing><coordinates>1,1 2,1 2,2 1,1</coordinates></LinearRing></innerBoundaryIs></Polygon></Placemark>" +
                "<Folder><name>Inner</name><Placemark><Point><coordinates>3,4</coordinates></Point></Placemark></Folder></Folder>" +
                "<Folder><name>Second</name><Placemark><LineString><coordinates>0,0 2,2</coordinates></LineString></Placemark></Folder>"));
            // Coordinates use a dot whatever the culture, here one with a decimal comma.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma, so this checks that "1.5" is still read as one
            // and a half; the old culture comes back in finally so later code on the thread is not
            // affected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { layer.FeatureSource.Open(); } finally { Thread.CurrentThread.CurrentCulture = culture; }

            // Sorting by the enum puts Point before Line before Polygon, so the joined string
            // fixes the count of each kind: three points, two lines and three polygons, each
            // polygon ring counting as one.
            var types = layer.FeatureSource.GetAllFeatures(new string[0]).Select(f => f.GetWellKnownType()).OrderBy(t => t);
            Assert.Equal("Point,Point,Point,Line,Line,Polygon,Polygon,Polygon", string.Join(",", types));
            // The first feature is expected to be the root's own placemark, the first geometry in
            // the document.
            PointShape point = (PointShape)layer.FeatureSource.GetAllFeatures(new string[0])[0].GetShape();
            Assert.Equal(1.5, point.X);
            Assert.Equal(2.25, point.Y);

            KMLFolderData root = layer.RootFolder;
            KMLFolderData outer = root.Subfolders[0];
            Assert.Equal("Doc", root.Name);
            Assert.Equal(new[] { "Outer", "Second" }, root.Subfolders.Select(f => f.Name));
            Assert.Equal("Inner", outer.Subfolders[0].Name);
            // Folders are expected to be numbered in document order, parent before child: Doc 0,
            // Outer 1, Inner 2, Second 3.
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { root.tag, outer.tag, outer.Subfolders[0].tag, root.Subfolders[1].tag });
            // Each folder holds only its own placemarks' features: Outer has 5, three from the
            // MultiGeometry and the two rings of its polygon, and Inner's point is not counted in
            // Outer.
            Assert.Equal(new[] { 1, 5, 1, 1 }, new[] { root, outer, outer.Subfolders[0], root.Subfolders[1] }.Select(f => f.folderFeatures.InternalFeatures.Count));
        }

        [Fact]
        public void TextGivesLayerAndEmptyTextAnEmptyDocument()
        {
            // KmlStringType.String makes the first argument the KML text itself rather than a
            // path.
            KmlFeatureLayer layer = new KmlFeatureLayer(Kml.Document("<Folder><name>Only</name></Folder>"), KmlStringType.String);
            layer.FeatureSource.Open();
            Assert.Equal("Only", layer.RootFolder.Subfolders.Single().Name);

            // Empty text still opens, to a root with no subfolders and no features.
            KmlFeatureLayer empty = new KmlFeatureLayer("", KmlStringType.String);
            empty.FeatureSource.Open();
            Assert.Empty(empty.RootFolder.Subfolders);
            Assert.Empty(empty.FeatureSource.GetAllFeatures(new string[0]));

            // A source built with no arguments opens and gives no features.
            KmlFeatureSource blank = new KmlFeatureSource();
            blank.Open();
            Assert.Empty(blank.GetAllFeatures(new string[0]));
        }

        [Fact]
        public void TimeSpansFallBackToTheLastParsedOrStartTime()
        {
            // Folder order matters here: EndOnly comes first, before any begin time is read, and
            // BeginOnly follows Both, whose end it is expected to take.
            KmlFeatureLayer layer = new KmlFeatureLayer(Kml.Document(
                "<Folder><name>EndOnly</name><TimeSpan><end>2011-03-01</end></TimeSpan></Folder>" +
                "<Folder><name>Both</name><TimeSpan><begin>2011-04-01</begin><end>2011-05-01</end></TimeSpan></Folder>" +
                "<Folder><name>BeginOnly</name><TimeSpan><begin>2011-06-01</begin></TimeSpan></Folder>" +
                "<Folder><name>None</name></Folder>"), KmlStringType.String);
            // Set ahead of Open so that EndOnly, which has no begin, can get it as its BeginTime.
            layer.StartTime = new DateTime(2010, 1, 1);
            layer.FeatureSource.Open();

            var folders = layer.RootFolder.Subfolders;
            // The begins are 2010-01-01 from StartTime, then the two given; the ends are the one
            // given in EndOnly, the one in Both, and for BeginOnly the 2011-05-01 read last, from
            // Both. None has no TimeSpan, so only its HasTimeSpan is checked.
            Assert.Equal(new[] { new DateTime(2010, 1, 1), new DateTime(2011, 4, 1), new DateTime(2011, 6, 1) }, folders.Take(3).Select(f => f.BeginTime));
            Assert.Equal(new[] { new DateTime(2011, 3, 1), new DateTime(2011, 5, 1), new DateTime(2011, 5, 1) }, folders.Take(3).Select(f => f.EndTime));
            Assert.Equal(new[] { true, true, true, false }, folders.Select(f => f.HasTimeSpan));
        }

        [Fact]
        public void UnZipWritesTheFirstKmlBesideTheArchive()
        {
            // readme.txt comes first and is skipped; of the two .kml entries only the first,
            // doc.kml, is expected to be written, next to the archive.
            string kmz = Kml.WriteKmz("readme.txt", "x", "doc.kml", "<kml/>", "other.kml", "<other/>");
            string kml = new KmlHelper().ProcessUnZip(kmz);
            // GetFullPath brings the returned path to its full form, so the check holds however
            // that path is spelled.
            Assert.Equal(Path.Combine(Path.GetDirectoryName(kmz), "doc.kml"), Path.GetFullPath(kml));
            Assert.Equal("<kml/>", File.ReadAllText(kml));

            // An archive with no .kml entry gives null.
            Assert.Null(new KmlHelper().ProcessUnZip(Kml.WriteKmz("readme.txt", "x")));
            // An entry whose name climbs out of the folder with ../ also gives null instead of
            // being written.
            Assert.Null(new KmlHelper().ProcessUnZip(Kml.WriteKmz("../x.kml", "<kml/>")));
        }
    }
}
