/*
 * Declares an empty class with no fields, properties or methods.
 */
using ThinkGeo.MapSuite.Core;

namespace ValueStyleWithCountries
{
    class LatitudeFeatureText
    {
    }
}
