/*
 * Base for forms that turn map clicks into shapes. While the form is visible, it subscribes to the
 * shared map mouse-down event. It converts each click's pixel position to map coordinates and
 * passes it to the subclass's mapClicked. getLayer gives subclasses a shapefile layer resolved
 * against the project folder.
 */
using System;
using System.IO;
using BitFactory.Logging;
using MapWinGIS;
using org.renlarex.utility.forms;
using org.renlarex.utility.mapwindow;

namespace org.renlarex.source.spatial.forms
{
    /// <summary>
    /// A step that takes map clicks, in map units, while it is shown and until StopEditing.
    /// </summary>
    public abstract class frmMapStep : frmStep
    {
        protected ObmeRixSpatial m_spatial;
        private GeoUtility m_geoUtility;

        protected frmMapStep(string title, ObmeRixSpatial spatial, Logger logger)
            : base(title)
        {
            this.m_spatial = spatial;
            this.m_geoUtility = new GeoUtility(spatial.MyMapWinInstance, logger);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Unsubscribing on every visibility change, before subscribing again, leaves at most
            // one subscription per form. Showing the form twice therefore doesn't deliver a click
            // twice, and hiding it stops clicks.
            this.StopEditing();
            if (this.Visible)
                this.m_spatial.Events.MapMouseDownEvent += this.mapMouseDown;
        }

        public void StopEditing()
        {
            this.m_spatial.Events.MapMouseDownEvent -= this.mapMouseDown;
        }

        private void mapMouseDown(int Button, int Shift, int x, int y, ref bool Handled)
        {
            // Button and Shift are not read, so any mouse button places a point. Handled is left
            // as it came in.
            double projX = 0, projY = 0;
            this.m_spatial.MyMapWinInstance.View.PixelToProj(x, y, ref projX, ref projY);
            this.mapClicked(projX, projY);
        }

        protected abstract void mapClicked(double x, double y);

        protected Shapefile getLayer(string name, string path, ShpfileType type)
        {
            return this.m_geoUtility.GetOrAddLayer(name, Path.Combine(this.m_spatial.ProjectPath, path), type);
        }
    }
}
