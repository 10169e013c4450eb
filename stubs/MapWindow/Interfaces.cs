// Stand-in for MapWindow GIS's plug-in interface: the plug-in contract and the menus,
// project, view and layers the host hands to a plug-in.
using System;
using System.Linq;
using System.Windows.Forms;
using MapWinGIS;

namespace MapWindow.Interfaces
{
    public interface IPlugin
    {
        void Initialize(IMapWin MapWin, int ParentHandle);
        void ItemClicked(string ItemName, ref bool Handled);
        void MapMouseDown(int Button, int Shift, int x, int y, ref bool Handled);
        void ProjectLoading(string ProjectFile, string SettingsString);
    }

    public interface IMapWin
    {
        Menus Menus { get; }
        Project Project { get; }
        View View { get; }
        Layers Layers { get; }
    }

    public class Menus
    {
        private MenuStrip m_bar;
        private Action<string> m_clicked;

        public Menus(MenuStrip bar, Action<string> clicked)
        {
            this.m_bar = bar;
            this.m_clicked = clicked;
        }

        /// <summary>
        /// ParentMenu and After are ignored in this stub: every item is appended to the top-level
        /// bar, whereas MapWindow puts it under the named parent menu, after the named item.
        /// </summary>
        public ToolStripMenuItem AddMenu(string Name, string ParentMenu, string Text, string After)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Text) { Name = Name };
            item.Click += (s, e) => this.m_clicked(Name);
            this.m_bar.Items.Add(item);
            return item;
        }
    }

    /// <summary>
    /// The open project; saving writes the map's layers to the project file.
    /// </summary>
    public class Project
    {
        private Layers m_layers;

        public Project(Layers layers) { this.m_layers = layers; }

        public string FileName { get; set; }
        public bool Modified { get; set; }

        public bool Save(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;
            // Writes one tab-separated line per layer, giving its name and shapefile path, rather
            // than MapWindow's XML project file.
            System.IO.File.WriteAllLines(fileName, this.m_layers.Select(l => l.Name + "\t" + ((Shapefile)l.GetObject()).Filename));
            this.Modified = false;
            return true;
        }
    }

    /// <summary>
    /// The map view: its extents, over which map panel pixels turn into map units.
    /// </summary>
    public class View
    {
        private Control m_map;

        public View(Control map)
        {
            this.m_map = map;
            this.Extents = new Extents { xMin = -180, yMin = -90, xMax = 180, yMax = 90 };
        }

        public Extents Extents { get; set; }

        public void PixelToProj(double pixelX, double pixelY, ref double projX, ref double projY)
        {
            projX = this.Extents.xMin + pixelX / this.m_map.Width * (this.Extents.xMax - this.Extents.xMin);
            projY = this.Extents.yMax - pixelY / this.m_map.Height * (this.Extents.yMax - this.Extents.yMin);
        }
    }

    public class Layer
    {
        private object m_object;

        public Layer(object obj, string name)
        {
            this.m_object = obj;
            this.Name = name;
        }

        public string Name { get; set; }
        public object GetObject() { return this.m_object; }
    }

    public class Layers : System.ComponentModel.BindingList<Layer>
    {
        public Layer Add(object obj, string name)
        {
            Layer layer = new Layer(obj, name ?? System.IO.Path.GetFileNameWithoutExtension(((Shapefile)obj).Filename));
            this.Add(layer);
            return layer;
        }
    }
}
