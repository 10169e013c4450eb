/*
 * Each time the form becomes visible, it builds a grid with one row per pair of source shape and
 * catalog chemical. Each row shows the source's attributes from the shapefile and any
 * concentration already stored in the database. Only the Concentration column is editable. On
 * Next, non-empty concentrations are written back, keyed by source ID and CAS number. The path and
 * field-name properties and myDB must be set before the form is shown.
 */
using System;
using System.Data;
using System.Windows.Forms;
using BitFactory.Logging;
using MapWinGIS;
using org.renlarex.utility;
using org.renlarex.utility.forms;
using org.renlarex.utility.mapwindow;

namespace org.renlarex.useCase.forms
{
    /// <summary>
    /// Concentrations of each catalog chemical in each source, saved to the project
    /// database when the user goes on.
    /// </summary>
    public class frmChemConc : frmStep
    {
        private Logger m_logger;
        private DataGridView grid = new DataGridView { Width = 440, Height = 280, AllowUserToAddRows = false };
        private DataTable m_table;

        public DB myDB;

        public frmChemConc(Logger logger)
            : base("Chemical concentrations")
        {
            this.m_logger = logger;
            this.Body.Controls.Add(this.grid);
            this.addNextListener(this.save);
        }

        public string PathToSource { get; set; }
        public string PathToCatalogXML { get; set; }
        public string IDField { get; set; }
        public string DescriptionField { get; set; }
        public string SourceTypeField { get; set; }
        public string AreaField { get; set; }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!this.Visible)
                return;
            // The table is rebuilt on every showing, so edits not saved through Next are dropped
            // and the rows follow the current shapefile and catalog.
            this.m_table = new DataTable();
            foreach (string column in new[] { "Source ID", "Description", "Source type", "Area", "CAS", "Chemical", "Concentration" })
                this.m_table.Columns.Add(column);
            Shapefile shp = GeoUtility.Open(this.PathToSource);
            DataTable chemicals = XML.getChemicalsInCatalogXML(this.PathToCatalogXML, this.m_logger);
            // Rows are grouped by source: with 2 sources and 3 chemicals the grid holds 6 rows,
            // the first source's three chemicals first.
            for (int i = 0; i < shp.NumShapes; i++)
                foreach (DataRow chem in chemicals.Rows)
                {
                    string id = GeoUtility.Cell(shp, this.IDField, i);
                    this.m_table.Rows.Add(id, GeoUtility.Cell(shp, this.DescriptionField, i), GeoUtility.Cell(shp, this.SourceTypeField, i),
                        GeoUtility.Cell(shp, this.AreaField, i), chem["CAS"], chem["name"], this.myDB.getChemConc(id, (string)chem["CAS"]));
                }
            this.grid.DataSource = this.m_table;
            foreach (DataGridViewColumn column in this.grid.Columns)
                column.ReadOnly = column.Name != "Concentration";
        }

        private void save(object sender, EventArgs e)
        {
            this.grid.EndEdit();
            foreach (DataRow row in this.m_table.Rows)
                if (!string.IsNullOrEmpty(Convert.ToString(row["Concentration"])))
                    this.myDB.setChemConc((string)row["Source ID"], (string)row["CAS"], Convert.ToDouble(row["Concentration"]));
        }
    }
}
