/*
 * Copies data for the map's current view into the project. Admin writes an AOI rectangle
 * shapefile, then copies the HUC, county, place and road shapes whose bounding boxes touch that
 * rectangle. NHDPlus downloads and unpacks one archive per intersecting HUC into a cache and
 * merges their catchment, flowline and waterbody files into single project shapefiles. Every file
 * written is saved and added to the map as a layer. The path properties must be set before a
 * button is pressed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;
using BitFactory.Logging;
using MapWindow.Interfaces;
using MapWinGIS;
using org.renlarex.utility.mapwindow;

namespace org.renlarex.utility.forms
{
    /// <summary>
    /// Gets the data of the area of interest (AOI), the map's current extents, into the
    /// project: administrative shapes from the supplementary data, and NHDPlus data.
    /// </summary>
    public class frmDataDownload : frmStep
    {
        private IMapWin m_mapWin;
        private Logger m_logger;
        private Button btnAdmin = new Button { Text = "Admin" };
        private Button btnTerraServer = new Button { Text = "TerraServer" };
        private Button btnNHDPlus = new Button { Text = "NHDPlus" };
        private Button btnSoils = new Button { Text = "Soils" };
        private Label lblStatus;

        public frmDataDownload(IMapWin mapWin, Logger logger, string vectorPath, string rasterPath)
            : base("Data download")
        {
            this.m_mapWin = mapWin;
            this.m_logger = logger;
            this.Body.Controls.AddRange(new Control[] { this.btnAdmin, this.btnTerraServer, this.btnNHDPlus, this.btnSoils });
            this.lblStatus = this.addLabel(string.Empty);
            this.btnAdmin.Click += this.getAdminData;
            this.btnNHDPlus.Click += this.getNHDPlusData;
        }

        public string UseCase { get; set; }
        public string CacheDir { get; set; }
        public string ProjectPath { get; set; }
        public string PathToCatalogXML { get; set; }
        public string DefaultVectorPath { get; set; }
        public string DefaultRasterPath { get; set; }
        public string DefaultProjection { get; set; }
        public string FormCalledFrom { get; set; }
        public string PathToSuppData_HUC { get; set; }
        public string PathToCountyData { get; set; }
        public string PathToPlacesData { get; set; }
        public string PathToRoadsData { get; set; }
        public string PathToSoilsData { get; set; }
        public string HucIDField { get; set; }
        public string PathToCatchment { get; set; }
        public string PathToFlowline { get; set; }
        public string PathToWaterbody { get; set; }
        public string PathToHuc { get; set; }
        public string DRGImagePath { get; set; }
        public string DOQImagePath { get; set; }
        public string UrbanImagePath { get; set; }
        public string PathToAOI { get; set; }
        public bool btnAdminEnable { set { this.btnAdmin.Enabled = value; } }
        public bool btnTerraServerEnable { set { this.btnTerraServer.Enabled = value; } }
        public bool btnNHDPlusEnable { set { this.btnNHDPlus.Enabled = value; } }
        public bool btnSoilsEnable { set { this.btnSoils.Enabled = value; } }

        private void getAdminData(object sender, EventArgs e)
        {
            // The view extents are read once and reused for the rectangle and for every filter
            // below.
            Extents aoi = this.m_mapWin.View.Extents;
            Shape box = new Shape();
            box.Create(ShpfileType.SHP_POLYGON);
            // The corners run clockwise from the lower left, the ring order shapefiles use for
            // outer polygon rings.
            box.AddPoint(aoi.xMin, aoi.yMin);
            box.AddPoint(aoi.xMin, aoi.yMax);
            box.AddPoint(aoi.xMax, aoi.yMax);
            box.AddPoint(aoi.xMax, aoi.yMin);
            Shapefile shp = GeoUtility.Create(this.PathToAOI, ShpfileType.SHP_POLYGON);
            shp.EditCellValue(shp.EditAddField("ID"), shp.EditAddShape(box), 1);
            this.save(shp);
            foreach (string from in new[] { this.PathToSuppData_HUC, this.PathToCountyData, this.PathToPlacesData, this.PathToRoadsData })
            {
                Shapefile source = GeoUtility.Open(from);
                // The HUC file goes to PathToHuc. The others keep their file names under
                // DefaultVectorPath, which is joined by string concatenation and so needs a
                // trailing separator. For example, "Vector/" and Roads.shp give Vector/Roads.shp.
                Shapefile target = GeoUtility.Create(from == this.PathToSuppData_HUC ? this.PathToHuc
                    : this.DefaultVectorPath + Path.GetFileName(from), source.ShapefileType);
                // The filter compares bounding boxes, so a shape whose box touches the view is
                // copied whole, even where its outline lies outside the view.
                append(source, target, aoi);
                this.save(target);
            }
            this.lblStatus.Text = "Admin data written.";
        }

        // An NHDPlus archive already in the cache is not downloaded again.
        private void getNHDPlusData(object sender, EventArgs e)
        {
            Extents aoi = this.m_mapWin.View.Extents;
            string location = XML.GetNHDPlusPathInCatalogXML(this.PathToCatalogXML, this.m_logger);
            string[] targets = { this.PathToCatchment, this.PathToFlowline, this.PathToWaterbody };
            Shapefile[] outputs = new Shapefile[targets.Length];
            Shapefile hucs = GeoUtility.Open(this.PathToSuppData_HUC);
            Directory.CreateDirectory(this.CacheDir);
            for (int i = 0; i < hucs.NumShapes; i++)
            {
                // HUCs are chosen by bounding-box overlap with the view, so HUCs whose boxes only
                // touch the view are fetched too.
                if (!intersects(hucs.get_Shape(i).Extents, aoi))
                    continue;
                string huc = GeoUtility.Cell(hucs, this.HucIDField, i);
                string zip = Path.Combine(this.CacheDir, huc + ".zip");
                string dir = Path.Combine(this.CacheDir, huc);
                try
                {
                    if (!File.Exists(zip))
                    {
                        using (WebClient client = new WebClient())
                            client.DownloadFile(location.TrimEnd('/') + "/" + huc + ".zip", zip + ".part");
                        File.Move(zip + ".part", zip);
                    }
                    // Any earlier extraction is removed, because ExtractToDirectory throws when a
                    // file it would write already exists.
                    if (Directory.Exists(dir))
                        Directory.Delete(dir, true);
                    ZipFile.ExtractToDirectory(zip, dir);
                    for (int t = 0; t < targets.Length; t++)
                    {
                        Shapefile part = GeoUtility.Open(Path.Combine(dir, Path.GetFileName(targets[t])));
                        // Each output is created from the first HUC that supplies it, taking that
                        // file's shape type; later HUCs append to it.
                        outputs[t] = outputs[t] ?? GeoUtility.Create(targets[t], part.ShapefileType);
                        // No view filter here, so every feature of each chosen HUC is kept.
                        append(part, outputs[t], null);
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one HUC is logged and the loop goes on; outputs already built
                    // from other HUCs are still saved below.
                    this.m_logger.LogError("NHDPlus", "No NHDPlus data for HUC " + huc + ": " + ex.Message);
                }
            }
            foreach (Shapefile output in outputs)
                if (output != null)
                    this.save(output);
            this.lblStatus.Text = "NHDPlus data written.";
        }

        private static void append(Shapefile from, Shapefile to, Extents aoi)
        {
            // Adds the source's fields from position to.NumFields onward. The first source
            // appended to an empty target copies all its fields, and a later source with no more
            // fields than the target adds none. Values are then matched by field name.
            for (int f = to.NumFields; f < from.NumFields; f++)
                to.EditAddField(from.get_FieldName(f));
            for (int i = 0; i < from.NumShapes; i++)
                if (aoi == null || intersects(from.get_Shape(i).Extents, aoi))
                {
                    int shape = to.EditAddShape(from.get_Shape(i));
                    for (int f = 0; f < from.NumFields; f++)
                        to.EditCellValue(to.FieldIndexByName(from.get_FieldName(f)), shape, from.get_CellValue(f, i));
                }
        }

        private static bool intersects(Extents a, Extents b)
        {
            // Closed-interval overlap on both axes, so boxes that only share an edge count. For
            // example, x ranges 0 to 5 and 5 to 9 intersect.
            return a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;
        }

        private void save(Shapefile shp)
        {
            shp.Save();
            // Each saved file is added to the map at once, so results show without a reload.
            this.m_mapWin.Layers.Add(shp, null);
            this.m_logger.LogInfo("Data download", "Wrote " + shp.Filename);
        }
    }
}
