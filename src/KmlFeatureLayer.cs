/*
 * A feature layer that reads its features from a KmlFeatureSource built on a KML file path or
 * string, and exposes that source's folder tree.
 */
using System;
using ThinkGeo.MapSuite.Core;
using System.IO;

namespace ValueStyleWithCountries
{
    public class KmlFeatureLayer : FeatureLayer
    {
        public KmlFeatureLayer(string kmlPathFileName)
            : this(kmlPathFileName, KmlStringType.File)
        {

        }

        public KmlFeatureLayer(string kmlString, KmlStringType stringType)
        {
            FeatureSource = new KmlFeatureSource(kmlString, stringType);
        }

        /// <summary>
        /// Writes the source's beginTime, which is the value returned for a TimeSpan that has no
        /// begin.
        /// </summary>
        public DateTime StartTime
        {
            set
            {
                ((KmlFeatureSource)FeatureSource).beginTime = value;
            }
        }

        public KMLFolderData RootFolder
        {
            get{
               return ((KmlFeatureSource)FeatureSource).RootFolder; 
            }
           
        }

        public override bool HasBoundingBox
        {
            get { return true; }
        }
    }
}
