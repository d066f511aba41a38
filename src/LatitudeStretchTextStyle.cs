/*
 * A TextStyle subclass whose two constructors pass their arguments straight to the base, and whose
 * labeling-candidate override returns the base result unchanged, so it labels exactly as TextStyle
 * does.
 */
using System.Collections.ObjectModel;
using ThinkGeo.MapSuite.Core;

namespace ValueStyleWithCountries
{
    class LatitudeStretchTextStyle : TextStyle
    {
        public LatitudeStretchTextStyle()
            : base()
        { }

        public LatitudeStretchTextStyle(string textColumnName, GeoFont textFont, GeoSolidBrush textSolidBrush)
            : base(textColumnName, textFont, textSolidBrush)
        { }

        protected override Collection<LabelingCandidate> GetLabelingCandidateCore(Feature feature, GeoCanvas canvas)
        {
            return base.GetLabelingCandidateCore(feature, canvas);
        }

    }
}
