/*
 * Bundles the map instance, the event relay and the project folder that the map-step forms read.
 * It also holds three form references, so one step can reach another. The first three are fixed by
 * the constructor. The form properties are public and settable, and they start null until
 * something assigns them.
 */
using MapWindow.Interfaces;
using org.renlarex.utility;
using org.renlarex.useCase.events;
using org.renlarex.utility.forms;
using org.renlarex.source.spatial.forms;

namespace org.renlarex.source.spatial
{
    /// <summary>
    /// What the spatial steps share: the map, its events, the project folder and forms.
    /// </summary>
    public class ObmeRixSpatial
    {
        public ObmeRixSpatial(IMapWin mapWin, Events events, string project, string projectPath, DB db)
        {
            this.MyMapWinInstance = mapWin;
            this.Events = events;
            this.ProjectPath = projectPath;
        }

        public IMapWin MyMapWinInstance { get; private set; }
        public Events Events { get; private set; }
        public string ProjectPath { get; private set; }
        public frmNavigation Navigation { get; set; }
        public frmSource Source { get; set; }
        public frmFacility Facility { get; set; }
    }
}
