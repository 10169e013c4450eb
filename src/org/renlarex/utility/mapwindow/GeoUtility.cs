using System.IO;
using BitFactory.Logging;
using MapWindow.Interfaces;
using MapWinGIS;

namespace org.renlarex.utility.mapwindow
{
    /// <summary>
    /// Shapefiles and layers of the MapWindow map.
    /// </summary>
    public class GeoUtility
    {
        private IMapWin m_mapWin;

        public GeoUtility(IMapWin mapWin, Logger logger)
        {
            this.m_mapWin = mapWin;
        }

        public Shapefile GetShapefileFromLayer(string layerName, bool ignoreCase)
        {
            foreach (Layer layer in this.m_mapWin.Layers)
                if (string.Compare(layer.Name, layerName, ignoreCase) == 0)
                    return layer.GetObject() as Shapefile;
            return null;
        }

        /// <summary>
        /// The named layer's shapefile; without the layer, the file at path (new when
        /// missing) is added as it.
        /// </summary>
        public Shapefile GetOrAddLayer(string layerName, string path, ShpfileType type)
        {
            Shapefile shp = this.GetShapefileFromLayer(layerName, true);
            if (shp != null)
                return shp;
            shp = File.Exists(path) ? Open(path) : Create(path, type);
            this.m_mapWin.Layers.Add(shp, layerName);
            return shp;
        }

        public static Shapefile Create(string path, ShpfileType type)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Shapefile shp = new Shapefile();
            shp.CreateNew(path, type);
            return shp;
        }

        /// <summary>
        /// A shape's value of the named field, as trimmed text.
        /// </summary>
        public static string Cell(Shapefile shp, string field, int shape)
        {
            return System.Convert.ToString(shp.get_CellValue(shp.FieldIndexByName(field), shape)).Trim();
        }

        public static Shapefile Open(string path)
        {
            Shapefile shp = new Shapefile();
            shp.Open(path);
            return shp;
        }
    }
}
