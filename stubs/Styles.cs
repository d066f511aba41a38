// Stand-in for the map library ThinkGeo.MapSuite.Core, which can't be had: styles. Only Style draws;
// the point, line and text styles are kept for the program's declarations and place no labels.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ThinkGeo.MapSuite.Core
{
    public abstract class Style
    {
        public void Draw(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
        {
            DrawCore(features, canvas, labelsInThisLayer, labelsInAllLayers);
        }

        protected abstract void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers);
    }

    public class PointStyle { }

    public class LineStyle { }

    public class TextStyle
    {
        public TextStyle() { }

        public TextStyle(string textColumnName, GeoFont textFont, GeoSolidBrush textSolidBrush) { }

        protected virtual Collection<LabelingCandidate> GetLabelingCandidateCore(Feature feature, GeoCanvas canvas)
        {
            return new Collection<LabelingCandidate>();
        }
    }

    public class SimpleCandidate { }

    public class LabelingCandidate { }
}
