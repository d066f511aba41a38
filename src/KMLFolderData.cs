/*
 * Holds one parsed KML folder: its name, a tag number, an optional begin and end time, the
 * features found directly in it, and its child folders, so a tree of these mirrors the folder
 * nesting in the file. KmlFeatureSource fills in the name, tag, times and features, and recurses
 * into Subfolders. The constructor creates the empty child collection and the feature layer, so
 * the parser can add to them straight away.
 */
using System;
using System.Collections.Generic;
using ThinkGeo.MapSuite.Core;
using System.Collections.ObjectModel;

namespace ValueStyleWithCountries
{
    public class KMLFolderData
    {

        private string folderID;
        private bool visible;
        /// <summary>
        /// False when the folder has no TimeSpan element; BeginTime and EndTime then stay at their
        /// default values.
        /// </summary>
        private bool hasTimeSpan;
        private DateTime beginTime;
        private DateTime endTime;
        /// <summary>
        /// The constructor leaves this and the end dictionary null; the parser assigns empty
        /// dictionaries to both.
        /// </summary>
        private Dictionary<int,DateTime> begin;
        private Dictionary<int, DateTime> end;
        private string name;
        private string styleUrl;
        private Collection<KMLFolderData> subFolders;
        private InMemoryFeatureLayer folderFeaturesLayer;
        private int tagValue;
    

        public string FolderID
        {
            get { return folderID; }
            set { folderID = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public bool HasTimeSpan
        {
            get { return hasTimeSpan; }
            set { hasTimeSpan = value; }
        }

        public DateTime BeginTime
        {
            get { return beginTime; }
            set { beginTime = value; }
        }

        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        public Dictionary<int, DateTime> beginId
        {
            get { return begin; }
            set { begin = value; }
        }

        public Dictionary<int, DateTime>endId
        {
            get { return end; }
            set { end = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string StyleUrl
        {
            get { return styleUrl; }
            set { styleUrl = value; }
        }

        public Collection<KMLFolderData> Subfolders
        {
            get { return subFolders; }
            set { subFolders = value; }
        }

        public InMemoryFeatureLayer folderFeatures
        {
            get { return folderFeaturesLayer; }
            set { folderFeaturesLayer = value; }
        }

        /// <summary>
        /// Parse-order number: the root folder gets 0, then folders are numbered depth first.
        /// </summary>
        public int tag
        {
            get { return tagValue; }
            set { tagValue = value; }
        }



        public KMLFolderData()
        {
            Subfolders = new Collection<KMLFolderData>();
            folderFeatures = new InMemoryFeatureLayer();
        }

    }
}
