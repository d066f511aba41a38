/*
 * Parses a KML document, loaded from a file path or a string, into map features and a folder tree.
 * OpenCore does the parse: it first collects each Style id's line colour and width, then handles
 * the placemarks directly under the Document, then walks its Folder elements depth first, turning
 * each one into a KMLFolderData under RootFolder. Each placemark's points, lines and rings become
 * features that carry its style values. Every kept feature is stored both in its folder's layer
 * and in one combined in-memory layer, and that combined layer is what GetAllFeaturesCore returns.
 * Shared fields carry state across calls: id numbers the folders, and beginTime and endTime hold
 * the last parsed time-span bounds.
 */
using System;
using System.Collections.Generic;
using ThinkGeo.MapSuite.Core;
using System.IO;
using System.Xml;
using System.Collections.ObjectModel;
using System.Xml.XPath;
using System.Globalization;

namespace ValueStyleWithCountries
{
    public class KmlFeatureSource : FeatureSource
    {
        /// <summary>
        /// An empty KML document with a namespace, loaded when a String-type source is given a null
        /// or empty string.
        /// </summary>
        const string presetXml = "<?xml version='1.0' encoding='UTF-8'?><kml xmlns='http://earth.google.com/kml/2.1'></kml>";
        XmlDocument kmlDocument;
        /// <summary>
        /// Combined layer that receives every kept feature from every folder; GetAllFeaturesCore
        /// returns its features.
        /// </summary>
        private InMemoryFeatureLayer inMemoryFeatureLayer;
        /// <summary>
        /// Root of the folder tree: it takes the name and placemarks of the document element's
        /// first child, and the top-level Folder elements become its Subfolders.
        /// </summary>
        private KMLFolderData rootFolder=new KMLFolderData();
        public KMLFolderData RootFolder { get { return rootFolder; } }
        
        private Collection<Feature> tempFeatures;
        /// <summary>
        /// Maps a style id to its line values ("linecolor", "linewidth"). It is filled in OpenCore
        /// before any placemark is read, so a styleUrl can refer to a style defined anywhere in the
        /// document.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> globalStyles;
        public DateTime Time = new DateTime(2011, 10, 20, 0, 0, 0);
        /// <summary>
        /// Shared with ProcessTimeSpanBegin: each parsed begin overwrites it, and a TimeSpan
        /// without a begin returns whatever value is left here, which KmlFeatureLayer.StartTime can
        /// also set.
        /// </summary>
        public DateTime beginTime = new DateTime();
        /// <summary>
        /// Same role as beginTime, but for ProcessTimeSpanEnd.
        /// </summary>
        public DateTime endTime = new DateTime();
        public string tempBeginTime;
        public string tempEndTime;
        public string fName;
        /// <summary>
        /// Running tag counter. The root gets 0, then folders are numbered in depth-first order:
        /// for example, the first folder gets 1, its first subfolder 2, and the next top-level
        /// folder 3.
        /// </summary>
        public int id = 0;
        public bool process = false;
        public Collection<string> data = new Collection<string>();
        public bool addAllFeatures = false;
        public PointStyle tempPoint = new PointStyle();
        public LineStyle tempLine = new LineStyle();

        public KmlFeatureSource() : this(null, KmlStringType.String) { }
        public KmlFeatureSource(string kmlString, KmlStringType stringType)
        {
            switch (stringType)
            {
                case KmlStringType.String:
                    kmlDocument = new XmlDocument();
                    // A null or empty string falls back to the preset, which has no child nodes,
                    // so OpenCore adds no features or folders.
                    if (String.IsNullOrEmpty(kmlString))
                    {
                        //Create KML from preset xml.
                        kmlDocument.LoadXml(presetXml);
                    }
                    else
                    {
                        //Create KML from the provided xml.
                        kmlDocument.LoadXml(kmlString);
                    }
                    break;
                // Any type other than String, including File, treats kmlString as a path to load.
                case KmlStringType.File:
                default:
                    kmlDocument = new XmlDocument();
                    kmlDocument.Load(kmlString);
                    break;
 
            }

             // Declares the linecolor and linewidth columns on the combined layer; the layer is
             // opened only for this and then closed again.
             inMemoryFeatureLayer = new InMemoryFeatureLayer();
                inMemoryFeatureLayer.Open();

                inMemoryFeatureLayer.Columns.Add(new FeatureSourceColumn("linecolor"));
                inMemoryFeatureLayer.Columns.Add(new FeatureSourceColumn("linewidth"));

                inMemoryFeatureLayer.Close();

            

            globalStyles = new Dictionary<string, Dictionary<string, string>>();
        }

        private void ProcessFolder(XmlNode folder, XmlNamespaceManager manager)
        {
        }

        /// <summary>
        /// Turns each Folder node into a KMLFolderData appended to folderData, then recurses into
        /// that folder's Folder children with its Subfolders as the target, so the tree mirrors the
        /// XML nesting.
        /// </summary>
        public void ProcessFolders(XmlNodeList folders, XmlNamespaceManager manager, Collection<KMLFolderData> folderData)
        {
            
            foreach (XmlNode node in folders)
            {

                KMLFolderData kfd = new KMLFolderData();
                kfd.beginId = new Dictionary<int, DateTime>();
                kfd.endId = new Dictionary<int, DateTime>();

                // Every Folder needs a name child: without one, this gives null, InnerText throws,
                // and the whole parse stops.
                kfd.Name = node.SelectSingleNode("kk:name", manager).InnerText;
                // The tag is taken before the placemarks and subfolders are processed, which
                // produces the depth-first numbering.
                kfd.tag = id;
                id++;
                XmlNode timeSpan=node.SelectSingleNode("kk:TimeSpan", manager);
                // Without a TimeSpan, the folder keeps the default BeginTime and EndTime.
                if (timeSpan == null)
                {
                    kfd.HasTimeSpan = false;
                }
                else
                {
                    kfd.BeginTime= ProcessTimeSpanBegin(timeSpan, manager);
                    kfd.EndTime = ProcessTimeSpanEnd(timeSpan, manager);
                    kfd.HasTimeSpan = true;
                
                }
                // Only placemarks directly inside this folder go to its layer; placemarks in
                // nested folders are handled by the recursion below.
                ProcessPlacemark(kfd, node, manager);
               

                // The parent is added before its children are parsed, so folderData stays in
                // document order.
                folderData.Add(kfd);
             

                // "kk:Folder" selects only direct child folders, so each nesting depth is handled
                // by one level of recursion.
                XmlNodeList subfolders = node.SelectNodes("kk:Folder", manager);
                if (subfolders != null)
                    ProcessFolders(subfolders, manager, kfd.Subfolders);


            }
        }

        protected override void OpenCore()
        {
            // Parses only while the combined layer and the root folder are empty, so reopening does
            // not add the same features or folders twice.
            if (inMemoryFeatureLayer.InternalFeatures.Count == 0 && rootFolder.Subfolders.Count == 0)
            {
                tempFeatures = new Collection<Feature>();
                // The prefix kk is bound to whatever namespace the root kml element declares, so
                // every XPath here must use kk: to match KML elements.
                XmlNamespaceManager manager = new XmlNamespaceManager(kmlDocument.NameTable);
                manager.AddNamespace("kk", kmlDocument.DocumentElement.NamespaceURI);

                // A document element with no children, such as the preset, leaves RootFolder empty
                // and adds no features.
                if (kmlDocument.DocumentElement.HasChildNodes) // document node
                {
                    // The first child is taken as the Document; it must contain a name element or
                    // this line throws.
                    rootFolder.Name = kmlDocument.DocumentElement.ChildNodes[0].SelectSingleNode("kk:name", manager).InnerText;
                    rootFolder.tag = id;
                    id++;
                    // Each Style with an id gives the line colour and width of its LineStyle.
                    foreach (XmlNode style in kmlDocument.SelectNodes("//kk:Style[@id]", manager))
                    {
                        Dictionary<string, string> styleValues = new Dictionary<string, string>();
                        // KmlStyle reads both or neither, so a missing one takes the pen's own
                        // default, black or 1.
                        XmlNode color = style.SelectSingleNode("kk:LineStyle/kk:color", manager);
                        XmlNode width = style.SelectSingleNode("kk:LineStyle/kk:width", manager);
                        if (color != null || width != null)
                        {
                            styleValues.Add("linecolor", color == null ? "ff000000" : color.InnerText.Trim());
                            styleValues.Add("linewidth", width == null ? "1" : width.InnerText.Trim());
                        }
                        // The indexer assignment means a repeated id replaces the earlier entry
                        // instead of throwing. A style with no LineStyle maps to an empty
                        // dictionary, so a lookup on it succeeds but adds only the name.
                        globalStyles[style.Attributes["id"].Value] = styleValues;
                    }
                    // Placemarks placed directly under the Document belong to the root folder and
                    // are parsed before any folder.
                    ProcessPlacemark(rootFolder, kmlDocument.DocumentElement.ChildNodes[0], manager);
                    XmlNodeList folderNodes = kmlDocument.DocumentElement.ChildNodes[0].SelectNodes("kk:Folder", manager);
                    ProcessFolders(folderNodes, manager, rootFolder.Subfolders);
                }

            }

        }

        /// <summary>
        /// Returns the parsed begin, or the current beginTime when the TimeSpan has no begin.
        /// DateTime.Parse uses the current culture and throws on text it cannot read.
        /// </summary>
        private DateTime ProcessTimeSpanBegin(XmlNode timeSpan, XmlNamespaceManager manager)
        {
            XmlNode begin = timeSpan.SelectSingleNode("kk:begin", manager);

           
            if (begin !=null)
            {
                beginTime = DateTime.Parse(begin.InnerText);
               
            }
            return beginTime;
  
        }

        /// <summary>
        /// Works like the begin case but for end, sharing the endTime field.
        /// </summary>
        private DateTime ProcessTimeSpanEnd(XmlNode timeSpan, XmlNamespaceManager manager)
        {
         
            XmlNode end = timeSpan.SelectSingleNode("kk:end", manager);
            if (end != null)
            {
                endTime = DateTime.Parse(end.InnerText);
            }
            return endTime;

        }

        /// <summary>
        /// For each Placemark child of parent, calls processNodes on the placemark itself, on each
        /// of its MultiGeometry elements, and on each polygon's outer and inner boundaries, because
        /// a LinearRing sits only directly under those.
        /// </summary>
        private void ProcessPlacemark(KMLFolderData fd, XmlNode parent, XmlNamespaceManager manager)
        {
            Collection<Feature> tempCollection=new Collection<Feature>();
            XmlNodeList placemarks = parent.SelectNodes("kk:Placemark", manager);

            foreach (XmlNode xmlNode in placemarks)
            {
                XmlNode stylesNode = xmlNode.SelectSingleNode("kk:styleUrl", manager);
                // A fresh dictionary per placemark. All its shapes share it, so the style is
                // looked up once and every feature from this placemark carries the same values.
                Dictionary<string, string> columnValues = new Dictionary<string, string>();
                processNodes(xmlNode, manager, tempCollection, columnValues, stylesNode, fd);
                XmlNodeList multiGeometries = xmlNode.SelectNodes("kk:MultiGeometry", manager);
                foreach (XmlNode mg in multiGeometries)
                {
                    processNodes(mg, manager, tempCollection, columnValues, stylesNode, fd);
                }
                // A polygon with one outer and two inner boundaries gives three separate ring
                // features, not one shape with holes.
                XmlNodeList polygons = xmlNode.SelectNodes("kk:Polygon|kk:MultiGeometry/kk:Polygon", manager);
                foreach (XmlNode polygon in polygons)
                {
                    XmlNodeList outerBoundaries = polygon.SelectNodes("kk:outerBoundaryIs", manager);
                    foreach (XmlNode ob in outerBoundaries)
                    {
                        processNodes(ob, manager, tempCollection, columnValues, stylesNode, fd);
                    }
                    XmlNodeList innerBoundaries = polygon.SelectNodes("kk:innerBoundaryIs", manager);
                    foreach (XmlNode ib in innerBoundaries)
                    {
                        processNodes(ib, manager, tempCollection, columnValues, stylesNode, fd);
                    }
                }
            }
            
        }

        /// <summary>
        /// Takes only the first two numbers of each coordinate tuple, as x then y:
        /// "-122.08,37.42,0" gives the vertex (-122.08, 37.42). The numbers are read with the
        /// invariant culture, so a dot is always the decimal point.
        /// </summary>
        private void processNodes(XmlNode geometry, XmlNamespaceManager manager, Collection<Feature> tempCollection,
            Dictionary<string, string> columnValues, XmlNode stylesNode, KMLFolderData fd)
        {
            // Only direct LinearRing children are read here; ProcessPlacemark passes boundary
            // nodes so that rings inside polygons are reached.
            XmlNodeList linearRings = geometry.SelectNodes("kk:LinearRing", manager);
            foreach (XmlNode node in linearRings)
            {
                string coordinates = node.SelectSingleNode("kk:coordinates", manager).InnerText.Trim();
                // Tuples must be separated by spaces or CRLF breaks: "1,2,0 3,4,0" splits into
                // "1,2,0" and "3,4,0", and each is then split on commas.
                string[] coordinatePairs = coordinates.Split(new string[] { " ", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Collection<Vertex> vertices = new Collection<Vertex>();

                foreach (string coordinatePair in coordinatePairs)
                {
                    string[] xy = coordinatePair.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    Vertex vertex = new Vertex(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
                    vertices.Add(vertex);
                }
                RingShape shape = new RingShape(vertices);

                // Style values are filled in only while the shared dictionary is empty, so the
                // first shape of a placemark sets them for all its shapes. "#blue" looks up the id
                // "blue". The name is added before the lookup, so an unknown id leaves just the
                // name, and the KeyNotFoundException is swallowed.
                if (columnValues.Count == 0 && stylesNode != null)
                {
                    string col = stylesNode.InnerText;
                    if (col.StartsWith("#"))
                    {
                        try
                        {
                            string name = col.TrimStart(new char[] { '#' });
                            columnValues.Add("name", name);
                            foreach (KeyValuePair<string, string> style in globalStyles[name]) columnValues.Add(style.Key, style.Value);
                        }
                        catch (KeyNotFoundException)
                        {
                        }
                    }
                    else
                    {
                        // Only rings also accept a styleUrl without a leading #, using the whole
                        // text as the id; points and lines look up #-prefixed values only.
                        try
                        {
                            string name = col;
                            columnValues.Add("name", name);
                            foreach (KeyValuePair<string, string> style in globalStyles[name]) columnValues.Add(style.Key, style.Value);
                        }
                        catch (KeyNotFoundException)
                        {
                        }
                    }
                }
               
                Feature feat = new Feature(shape, columnValues);

                tempCollection.Add(feat);
                
            }
            XmlNodeList points = geometry.SelectNodes("kk:Point", manager);
            foreach (XmlNode node in points)
            {
                string coordinates = node.SelectSingleNode("kk:coordinates", manager).InnerText.Trim();
                // Only the first tuple's first two numbers are used, and the split is on commas
                // alone.
                string[] coordinatePair = coordinates.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                PointShape shape = new PointShape(double.Parse(coordinatePair[0], CultureInfo.InvariantCulture), double.Parse(coordinatePair[1], CultureInfo.InvariantCulture));
                if (columnValues.Count == 0 && stylesNode != null)
                {
                    string col = stylesNode.InnerText;
                    if (col.StartsWith("#"))
                    {
                        try
                        {
                            string name = col.TrimStart(new char[] { '#' });
                            columnValues.Add("name", name);
                            foreach (KeyValuePair<string, string> style in globalStyles[name]) columnValues.Add(style.Key, style.Value);
                        }
                        catch (KeyNotFoundException)
                        {
                        }
                    }
                }
                Feature feat = new Feature(shape, columnValues);
               

                tempCollection.Add(feat);
                
            }
            XmlNodeList lineStrings = geometry.SelectNodes("kk:LineString", manager);
            foreach (XmlNode node in lineStrings)
            {
                string coordinates = node.SelectSingleNode("kk:coordinates", manager).InnerText.Trim();
                string[] coordinatePairs = coordinates.Split(new string[] { " ", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Collection<Vertex> vertices = new Collection<Vertex>();

                foreach (string coordinatePair in coordinatePairs)
                {
                    string[] xy = coordinatePair.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    Vertex vertex = new Vertex(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
                    vertices.Add(vertex);
                }
                LineShape shape = new LineShape(vertices);
                if (columnValues.Count == 0 && stylesNode != null)
                {
                    string col = stylesNode.InnerText;
                    if (col.StartsWith("#"))
                    {
                        try
                        {
                            string name = col.TrimStart(new char[] { '#' });
                            columnValues.Add("name", name);
                            foreach (KeyValuePair<string, string> style in globalStyles[name]) columnValues.Add(style.Key, style.Value);
                        }
                        catch (KeyNotFoundException)
                        {
                        }
                    }
                }
                
                Feature feat = new Feature(shape, columnValues);
            
                tempCollection.Add(feat);
                
            }

            // tempCollection holds only the shapes from this call. Each one with a listed
            // well-known type goes to the folder's own layer and to the combined layer; any other
            // is dropped.
            foreach (Feature feature in tempCollection)
            {
                WellKnownType wellknowntype = feature.GetWellKnownType();

                if (wellknowntype == WellKnownType.Line 
                         || wellknowntype == WellKnownType.Multiline 
                         || wellknowntype == WellKnownType.Polygon 
                         || wellknowntype == WellKnownType.Multipolygon 
                         || wellknowntype == WellKnownType.Point 
                         || wellknowntype == WellKnownType.Multipoint 
                    )
                {
                    fd.folderFeatures.InternalFeatures.Add(feature);
                    inMemoryFeatureLayer.InternalFeatures.Add(feature);
                    inMemoryFeatureLayer.FeatureIdsToExclude.Add(feature.Id);
                }

            }

            // Clearing matters because ProcessPlacemark passes the same collection to every call;
            // without it, the next call would add these features again.
            tempCollection.Clear();
        }

        protected override void CloseCore()
        {

        }

        /// <summary>
        /// Returns the combined layer's InternalFeatures and ignores returningColumnNames.
        /// </summary>
        protected override Collection<Feature> GetAllFeaturesCore(IEnumerable<string> returningColumnNames)
        {
            return inMemoryFeatureLayer.InternalFeatures;
        }
    }
}
