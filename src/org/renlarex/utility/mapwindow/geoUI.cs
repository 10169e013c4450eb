using System.Drawing;
using BitFactory.Logging;
using MapWindow.Interfaces;

namespace org.renlarex.utility.mapwindow
{
    /// <summary>
    /// How shapes drawn by the user are shown on the MapWindow map.
    /// </summary>
    public class geoUI
    {
        public geoUI(IMapWin mapWin, Logger logger)
        {
        }

        public int LineSize { get; set; }

        public Color DrawingColor { get; set; }
    }
}
