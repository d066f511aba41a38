// Stand-in for the map library ThinkGeo.MapSuite.Core, which can't be had: features and their shapes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ThinkGeo.MapSuite.Core
{
    public enum WellKnownType { Point, Multipoint, Line, Multiline, Polygon, Multipolygon }

    public struct Vertex
    {
        public Vertex(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    /// <summary>
    /// A shape is its vertices in world coordinates and the kind of geometry they make.
    /// </summary>
    public abstract class BaseShape
    {
        protected BaseShape(IEnumerable<Vertex> vertices, WellKnownType wellKnownType)
        {
            Vertices = new Collection<Vertex>(new List<Vertex>(vertices));
            WellKnownType = wellKnownType;
        }

        public Collection<Vertex> Vertices { get; }
        internal WellKnownType WellKnownType { get; }
    }

    public class PointShape : BaseShape
    {
        public PointShape(double x, double y)
            : base(new[] { new Vertex(x, y) }, WellKnownType.Point)
        { }

        /// <summary>
        /// In Map Suite a PointShape's X and Y can also be set; here they are read-only, taken from
        /// the one vertex.
        /// </summary>
        public double X { get { return Vertices[0].X; } }
        public double Y { get { return Vertices[0].Y; } }
    }

    public class MultipointShape : BaseShape
    {
        public MultipointShape(IEnumerable<PointShape> points)
            : base(points.SelectMany(point => point.Vertices), WellKnownType.Multipoint)
        {
            Points = new Collection<PointShape>(new List<PointShape>(points));
        }

        public Collection<PointShape> Points { get; }
    }

    public class LineShape : BaseShape
    {
        public LineShape(IEnumerable<Vertex> vertices)
            : base(vertices, WellKnownType.Line)
        { }
    }

    /// <summary>
    /// A closed ring, which encloses an area.
    /// </summary>
    public class RingShape : BaseShape
    {
        public RingShape(IEnumerable<Vertex> vertices)
            : base(vertices, WellKnownType.Polygon)
        { }
    }

    public class Feature
    {
        readonly BaseShape shape;

        public Feature(BaseShape shape, Dictionary<string, string> columnValues)
        {
            this.shape = shape;
            ColumnValues = columnValues;
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; }
        public Dictionary<string, string> ColumnValues { get; }

        public BaseShape GetShape()
        {
            return shape;
        }

        public WellKnownType GetWellKnownType()
        {
            return shape.WellKnownType;
        }
    }

    public class FeatureSourceColumn
    {
        public FeatureSourceColumn(string columnName)
        {
            ColumnName = columnName;
        }

        public string ColumnName { get; }
    }
}
