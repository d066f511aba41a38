// Stand-in for the map library ThinkGeo.MapSuite.Core, which can't be had: feature sources and layers.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ThinkGeo.MapSuite.Core
{
    /// <summary>
    /// The public calls run the Core methods that a source overrides.
    /// </summary>
    public abstract class FeatureSource
    {
        public void Open()
        {
            OpenCore();
        }

        public void Close()
        {
            CloseCore();
        }

        public Collection<Feature> GetAllFeatures(IEnumerable<string> returningColumnNames)
        {
            return GetAllFeaturesCore(returningColumnNames);
        }

        protected virtual void OpenCore() { }
        protected virtual void CloseCore() { }
        protected abstract Collection<Feature> GetAllFeaturesCore(IEnumerable<string> returningColumnNames);
    }

    public class FeatureLayer
    {
        public FeatureSource FeatureSource { get; set; }

        public virtual bool HasBoundingBox
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Features kept in memory; there is nothing to open or close.
    /// </summary>
    public class InMemoryFeatureLayer : FeatureLayer
    {
        public Collection<FeatureSourceColumn> Columns { get; } = new Collection<FeatureSourceColumn>();
        public Collection<Feature> InternalFeatures { get; } = new Collection<Feature>();
        public Collection<string> FeatureIdsToExclude { get; } = new Collection<string>();

        public void Open() { }
        public void Close() { }
    }
}
