/*
 * Builds a polygon from successive map clicks. On Add source, it writes the polygon to the
 * project's Source shapefile with an ID, description, source type and area. The pending polygon
 * lives in m_polygon between clicks. A successful add saves the layer and starts a new empty
 * polygon, while a rejected add keeps the clicked points. The status label shows the point count
 * after each click.
 */
using System;
using System.Windows.Forms;
using BitFactory.Logging;
using MapWinGIS;
using org.renlarex.useCase;

namespace org.renlarex.source.spatial.forms
{
    /// <summary>
    /// While shown, map clicks are the vertices of a source polygon, which Add source
    /// closes into the "Source" layer.
    /// </summary>
    public class frmSource : frmMapStep
    {
        /// <summary>
        /// Holds the vertices clicked since the last successful add; it is replaced by newPolygon,
        /// not emptied in place.
        /// </summary>
        private Shape m_polygon;
        private TextBox txtDescription = new TextBox { Width = 300 };
        private ComboBox cboSourceType = new ComboBox { Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        private Button btnAdd = new Button { Text = "Add source", Width = 100 };
        private Label lblStatus;

        public frmSource(ObmeRixSpatial spatial, Logger logger)
            : base("Source", spatial, logger)
        {
            this.addLabel("Click the corners of the source on the map, then add it. Description:");
            this.Body.Controls.Add(this.txtDescription);
            this.addLabel("Source type:");
            this.Body.Controls.Add(this.cboSourceType);
            // DropDownList limits the type to these five strings, which are stored as text in the
            // type field. Index 0 makes Landfill the default.
            this.cboSourceType.Items.AddRange(new object[] { "Landfill", "Surface Impoundment", "Waste Pile", "Land Application Unit", "Aerated Tank" });
            this.cboSourceType.SelectedIndex = 0;
            this.Body.Controls.Add(this.btnAdd);
            this.lblStatus = this.addLabel(string.Empty);
            this.btnAdd.Click += this.addSource;
            this.newPolygon();
        }

        private void newPolygon()
        {
            this.m_polygon = new Shape();
            this.m_polygon.Create(ShpfileType.SHP_POLYGON);
        }

        protected override void mapClicked(double x, double y)
        {
            this.m_polygon.AddPoint(x, y);
            this.lblStatus.Text = this.m_polygon.numPoints + " points.";
        }

        private void addSource(object sender, EventArgs e)
        {
            // Fewer than three vertices can't enclose an area. For example, two clicks give "A
            // source needs at least three points; 2 clicked." and keep both points.
            if (this.m_polygon.numPoints < 3)
            {
                this.lblStatus.Text = "A source needs at least three points; " + this.m_polygon.numPoints + " clicked.";
                return;
            }
            Shapefile shp = this.getLayer("Source", threeMRAGlobals.SourcePath, ShpfileType.SHP_POLYGON);
            int shape = shp.EditAddShape(this.m_polygon);
            string[] fields = { threeMRAGlobals.IdField, threeMRAGlobals.DescriptionField, threeMRAGlobals.SourceTypeField, threeMRAGlobals.AreaField };
            // The ID is the shape's zero-based index plus one, so the first polygon in an empty
            // layer gets ID 1 and the status reads "Source 1 added."
            object[] values = { shape + 1, this.txtDescription.Text, this.cboSourceType.Text, this.m_polygon.Area };
            for (int f = 0; f < fields.Length; f++)
            {
                if (shp.FieldIndexByName(fields[f]) < 0)
                    shp.EditAddField(fields[f]);
                shp.EditCellValue(shp.FieldIndexByName(fields[f]), shape, values[f]);
            }
            shp.Save();
            this.lblStatus.Text = "Source " + (shape + 1) + " added.";
            this.newPolygon();
        }
    }
}
