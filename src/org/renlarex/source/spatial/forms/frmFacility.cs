/*
 * Adds one named point to a point shapefile under the project folder for each map click, using the
 * click plumbing in frmMapStep. The name is read from the text box at the moment of the click, so
 * changing it between clicks labels each point differently.
 */
using System.Windows.Forms;
using BitFactory.Logging;
using MapWinGIS;
using org.renlarex.useCase;

namespace org.renlarex.source.spatial.forms
{
    /// <summary>
    /// While shown, each map click places a facility point, labelled with the name
    /// entered, in the "Facility" layer.
    /// </summary>
    public class frmFacility : frmMapStep
    {
        private TextBox txtName = new TextBox { Width = 300 };

        public frmFacility(ObmeRixSpatial spatial, Logger logger)
            : base("Facility", spatial, logger)
        {
            this.addLabel("Facility name; then click on the map to place the facility:");
            this.Body.Controls.Add(this.txtName);
        }

        /// <summary>
        /// Each click gets or creates the layer, fills the new row's NAME cell at the index
        /// EditAddShape returns, and saves at once.
        /// </summary>
        protected override void mapClicked(double x, double y)
        {
            Shape point = new Shape();
            point.Create(ShpfileType.SHP_POINT);
            point.AddPoint(x, y);
            Shapefile shp = this.getLayer("Facility", threeMRAGlobals.FacilityPath, ShpfileType.SHP_POINT);
            // NAME is added only when the layer has no fields at all.
            if (shp.NumFields == 0)
                shp.EditAddField("NAME");
            shp.EditCellValue(shp.FieldIndexByName("NAME"), shp.EditAddShape(point), this.txtName.Text);
            shp.Save();
        }
    }
}
