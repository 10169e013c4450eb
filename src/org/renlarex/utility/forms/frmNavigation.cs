/*
 * Fills the state and HUC lists from supplementary shapefiles when the form loads. Choosing a
 * state fills the county list with that state's counties. Choosing any entry sets the map view to
 * that shape's bounding box. Each entry carries the number from the shapefile's shape-index field
 * and uses it as the shape's position, so that field must hold zero-based indexes matching the
 * file's own order. The path and field-name properties must be set before the form loads.
 */
using System;
using System.Windows.Forms;
using BitFactory.Logging;
using MapWindow.Interfaces;
using MapWinGIS;
using org.renlarex.utility.mapwindow;

namespace org.renlarex.utility.forms
{
    /// <summary>
    /// The user chooses a state, a county of that state or a HUC from the supplementary
    /// data, and the map zooms to it.
    /// </summary>
    public class frmNavigation : frmStep
    {
        private IMapWin m_mapWin;
        private ComboBox cboState = new ComboBox();
        private ComboBox cboCounty = new ComboBox();
        private ComboBox cboHuc = new ComboBox();
        /// <summary>
        /// These shapefiles are opened in loadLists and kept for zooming and for filling the county
        /// list.
        /// </summary>
        private Shapefile m_states, m_counties, m_hucs;

        public frmNavigation(IMapWin mapWin, Logger logger)
            : base("Navigation")
        {
            this.m_mapWin = mapWin;
            this.addLabel("State:");
            this.Body.Controls.Add(this.cboState);
            this.addLabel("County:");
            this.Body.Controls.Add(this.cboCounty);
            this.addLabel("Hydrologic unit (HUC):");
            this.Body.Controls.Add(this.cboHuc);
            foreach (ComboBox cbo in new[] { this.cboState, this.cboCounty, this.cboHuc })
            {
                cbo.DropDownStyle = ComboBoxStyle.DropDownList;
                cbo.Width = 300;
            }
            this.cboState.SelectedIndexChanged += this.stateChosen;
            this.cboCounty.SelectedIndexChanged += (s, e) => this.zoomTo(this.m_counties, this.cboCounty);
            this.cboHuc.SelectedIndexChanged += (s, e) => this.zoomTo(this.m_hucs, this.cboHuc);
            this.Load += this.loadLists;
        }

        public string StatePath { get; set; }
        public string CountyPath { get; set; }
        public string HucPath { get; set; }
        public string FieldStateName { get; set; }
        public string FieldStateValue { get; set; }
        public string FieldCountyName { get; set; }
        public string FieldCountyStateName { get; set; }
        public string FieldHucName { get; set; }
        public string FieldHucDesc { get; set; }
        public string FieldShapeIndex { get; set; }

        /// <summary>
        /// A list entry: the text shown through ToString, and the shape index it zooms to.
        /// </summary>
        private class Item
        {
            public string Text;
            public int Index;
            public override string ToString() { return this.Text; }
        }

        private void loadLists(object sender, EventArgs e)
        {
            this.m_states = GeoUtility.Open(this.StatePath);
            this.m_counties = GeoUtility.Open(this.CountyPath);
            this.m_hucs = GeoUtility.Open(this.HucPath);
            this.fill(this.cboState, this.m_states, this.FieldStateName, null, null);
            this.fill(this.cboHuc, this.m_hucs, this.FieldHucName, this.FieldHucDesc, null);
        }

        /// <summary>
        /// Lists the shapes whose FieldCountyStateName is state, or all when state is null.
        /// </summary>
        private void fill(ComboBox cbo, Shapefile shp, string textField, string descField, string state)
        {
            cbo.Items.Clear();
            for (int i = 0; i < shp.NumShapes; i++)
                if (state == null || GeoUtility.Cell(shp, this.FieldCountyStateName, i) == state)
                    cbo.Items.Add(new Item
                    {
                        Text = GeoUtility.Cell(shp, textField, i) + (descField == null ? "" : " - " + GeoUtility.Cell(shp, descField, i)),
                        Index = int.Parse(GeoUtility.Cell(shp, this.FieldShapeIndex, i))
                    });
        }

        private void stateChosen(object sender, EventArgs e)
        {
            // The chosen state's value field is read at its stored index and used as the county
            // filter, so FieldStateValue and FieldCountyStateName must hold matching codes.
            this.fill(this.cboCounty, this.m_counties, this.FieldCountyName, null,
                GeoUtility.Cell(this.m_states, this.FieldStateValue, ((Item)this.cboState.SelectedItem).Index));
            this.zoomTo(this.m_states, this.cboState);
        }

        private void zoomTo(Shapefile shp, ComboBox cbo)
        {
            this.m_mapWin.View.Extents = shp.get_Shape(((Item)cbo.SelectedItem).Index).Extents;
        }
    }
}
