/*
 * Holds the constant names shared by the use-case forms. These cover catalog and projection
 * settings, the supplementary data files and their attribute field names, project-relative vector
 * and raster paths, and the attribute fields written on source polygons.
 */
namespace org.renlarex.useCase
{
    /// <summary>
    /// File, folder and field names of the 3MRA use cases; paths are relative.
    /// </summary>
    public static class threeMRAGlobals
    {
        public const string CatalogXMLPath = "Catalog.xml";
        public const string SourceProjType = "Source";
        /// <summary>
        /// A PROJ.4 definition for geographic longitude and latitude on the NAD83 datum.
        /// </summary>
        public const string DefaultProjection = "+proj=longlat +datum=NAD83 +no_defs";

        public const string SuppStateData = "States.shp";
        public const string SuppCountyData = "Counties.shp";
        public const string SuppHucData = "HUCs.shp";
        public const string SuppPlacesData = "Places.shp";
        public const string SuppRoadsData = "Roads.shp";
        public const string SuppStatsgoData = "Statsgo.shp";
        public const string StateNameField = "STATE_NAME";
        public const string StateAbbrField = "STATE_ABBR";
        public const string CountyNameField = "CNTY_NAME";
        /// <summary>
        /// Equal to StateAbbrField, so the state and county files use the same column name for the
        /// state abbreviation.
        /// </summary>
        public const string CountyStateField = "STATE_ABBR";
        public const string HucIDField = "HUC";
        public const string HucDescField = "HUC_DESC";
        public const string ShapeIndexField_SuppData = "SHAPE_IDX";

        public const string VectorPath = "Vector";
        public const string RasterPath = "Raster";
        /// <summary>
        /// Subfolder paths use forward slashes. frmMapStep.getLayer combines SourcePath and
        /// FacilityPath with the project folder.
        /// </summary>
        public const string AOIPath = "Vector/AOI.shp";
        public const string HUCPath = "Vector/HUCs.shp";
        public const string CatchmentPath = "NHDPlus/Catchment.shp";
        public const string FlowlinePath = "NHDPlus/Flowline.shp";
        public const string WaterbodyPath = "NHDPlus/Waterbody.shp";
        public const string DRGImagePath = "Raster/DRG.tif";
        public const string DOQImagePath = "Raster/DOQ.tif";
        public const string UrbanAreaImagePath = "Raster/UrbanArea.tif";
        public const string SourcePath = "Vector/Source.shp";
        public const string FacilityPath = "Vector/Facility.shp";

        /// <summary>
        /// These names, like the other field names here, stay within the ten-character dBase limit
        /// for shapefile attribute names.
        /// </summary>
        public const string IdField = "ID";
        public const string DescriptionField = "DESCRIPT";
        public const string SourceTypeField = "SRC_TYPE";
        public const string AreaField = "AREA";
    }
}
