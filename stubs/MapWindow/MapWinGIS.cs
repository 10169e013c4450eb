// Stand-in for MapWinGIS, the GIS engine: shapes, extents and shapefiles. Reading and
// writing .shp/.dbf is handed on to NetTopologySuite.IO.Esri.Shapefile.
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;

namespace MapWinGIS
{
    public enum ShpfileType { SHP_POINT, SHP_POLYLINE, SHP_POLYGON }

    public class Extents
    {
        public double xMin, yMin, xMax, yMax;
    }

    /// <summary>
    /// A point, line or polygon built vertex by vertex, or read from a file.
    /// </summary>
    public class Shape
    {
        private ShpfileType m_type;
        private List<Coordinate> m_points = new List<Coordinate>();
        private Geometry m_geometry;

        public Shape() { }
        internal Shape(Geometry geometry) { this.m_geometry = geometry; }

        public bool Create(ShpfileType type)
        {
            this.m_type = type;
            return true;
        }

        public void AddPoint(double x, double y)
        {
            this.m_points.Add(new Coordinate(x, y));
            this.m_geometry = null;
        }

        public int numPoints { get { return this.m_points.Count; } }
        public double Area { get { return this.Geometry.Area; } }

        public Extents Extents
        {
            get
            {
                Envelope env = this.Geometry.EnvelopeInternal;
                return new Extents { xMin = env.MinX, yMin = env.MinY, xMax = env.MaxX, yMax = env.MaxY };
            }
        }

        internal Geometry Geometry
        {
            get
            {
                GeometryFactory factory = new GeometryFactory();
                Coordinate[] c = this.m_points.ToArray();
                if (this.m_geometry == null)
                    this.m_geometry = this.m_type == ShpfileType.SHP_POINT ? factory.CreatePoint(c[0])
                        : this.m_type == ShpfileType.SHP_POLYLINE ? (Geometry)factory.CreateLineString(c)
                        : factory.CreatePolygon(c.Concat(new[] { c[0] }).ToArray());
                return this.m_geometry;
            }
        }
    }

    /// <summary>
    /// Shapes and their attribute rows, held in memory between Open or CreateNew and Save.
    /// </summary>
    public class Shapefile
    {
        private static ShapeType[] m_types = { ShapeType.Point, ShapeType.PolyLine, ShapeType.Polygon };
        private List<string> m_fields = new List<string>();
        private List<Shape> m_shapes = new List<Shape>();
        private List<Dictionary<string, object>> m_rows = new List<Dictionary<string, object>>();

        public string Filename { get; private set; }
        public ShpfileType ShapefileType { get; private set; }
        public int NumShapes { get { return this.m_shapes.Count; } }
        public int NumFields { get { return this.m_fields.Count; } }

        public bool CreateNew(string filename, ShpfileType type)
        {
            this.Filename = filename;
            this.ShapefileType = type;
            return true;
        }

        public bool Open(string filename)
        {
            this.Filename = filename;
            using (var reader = NetTopologySuite.IO.Esri.Shapefile.OpenRead(filename))
            {
                this.ShapefileType = (ShpfileType)Array.IndexOf(m_types, reader.ShapeType);
                this.m_fields.AddRange(reader.Fields.Select(f => f.Name));
                while (reader.Read(out bool deleted))
                    if (!deleted)
                    {
                        this.m_shapes.Add(new Shape(reader.Geometry));
                        this.m_rows.Add(reader.Fields.ToDictionary(f => f.Name, f => f.Value));
                    }
            }
            // Always returns true; a file that cannot be read throws from the reader instead,
            // while MapWinGIS returns false.
            return true;
        }

        public string get_FieldName(int field) { return this.m_fields[field]; }

        public int FieldIndexByName(string name)
        {
            return this.m_fields.FindIndex(f => string.Equals(f, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Takes only a name, unlike MapWinGIS's EditAddField, which is also given the field's
        /// type, precision and width.
        /// </summary>
        public int EditAddField(string name)
        {
            this.m_fields.Add(name);
            return this.m_fields.Count - 1;
        }

        public Shape get_Shape(int shape) { return this.m_shapes[shape]; }

        public int EditAddShape(Shape shape)
        {
            this.m_shapes.Add(shape);
            this.m_rows.Add(new Dictionary<string, object>());
            return this.m_shapes.Count - 1;
        }

        public object get_CellValue(int field, int shape)
        {
            object value;
            this.m_rows[shape].TryGetValue(this.m_fields[field], out value);
            return value;
        }

        public void EditCellValue(int field, int shape, object value)
        {
            this.m_rows[shape][this.m_fields[field]] = value;
        }

        /// <summary>
        /// Writes Filename (.shp, .shx, .dbf); a field's type is that of its first value.
        /// </summary>
        public bool Save()
        {
            // A field's dbf type comes from its first non-null value over all rows, or string when
            // there is none, not from a type given when the field was added.
            var options = new ShapefileWriterOptions(m_types[(int)this.ShapefileType], this.m_fields.Select(f =>
                DbfField.Create(f, this.m_rows.Select(r => r.ContainsKey(f) ? r[f] : null).FirstOrDefault(v => v != null)?.GetType() ?? typeof(string))).ToArray());
            using (var writer = NetTopologySuite.IO.Esri.Shapefile.OpenWrite(this.Filename, options))
                for (int i = 0; i < this.m_shapes.Count; i++)
                {
                    writer.Geometry = this.m_shapes[i].Geometry;
                    for (int f = 0; f < this.m_fields.Count; f++)
                        writer.Fields[f].Value = this.get_CellValue(f, i);
                    writer.Write();
                }
            return true;
        }
    }
}
