// Stand-in for the MapWindow GIS main window: a menu bar, a layer list and a map panel that
// draws no map. It loads the plug-in DLL and opens the project named on the command line.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MapWindow.Interfaces;
using View = MapWindow.Interfaces.View;

namespace MapWindow
{
    public class MapWin : Form, IMapWin
    {
        private IPlugin m_plugin;

        public MapWin()
        {
            this.Text = "MapWindow GIS (stand-in)";
            this.ClientSize = new System.Drawing.Size(800, 600);
            Label map = new Label { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };
            map.MouseDown += (s, e) => this.MapClick(e.X, e.Y, e.Button == MouseButtons.Right ? 2 : 1);
            this.MainMenuStrip = new MenuStrip();
            this.Layers = new Layers();
            this.Controls.AddRange(new Control[] { map, new ListBox { Dock = DockStyle.Left, DisplayMember = "Name", DataSource = this.Layers }, this.MainMenuStrip });
            this.Menus = new Menus(this.MainMenuStrip, this.menuClicked);
            this.Project = new Project(this.Layers);
            this.View = new View(map);
        }

        public Menus Menus { get; private set; }
        public Project Project { get; private set; }
        public View View { get; private set; }
        public Layers Layers { get; private set; }

        public void LoadPlugin(string dll)
        {
            Type type = Assembly.LoadFrom(dll).GetTypes().First(t => typeof(IPlugin).IsAssignableFrom(t) && !t.IsAbstract);
            this.m_plugin = (IPlugin)Activator.CreateInstance(type);
            this.m_plugin.Initialize(this, this.Handle.ToInt32());
        }

        public void OpenProject(string projectFile)
        {
            this.Project.FileName = projectFile;
            // SettingsString is always empty here, while MapWindow passes the settings saved for
            // the plug-in in the project.
            this.m_plugin.ProjectLoading(projectFile, string.Empty);
        }

        public void MapClick(int x, int y, int button)
        {
            bool handled = false;
            // Shift is always 0 in this stub, unlike MapWindow, which passes the modifier keys
            // held down.
            this.m_plugin.MapMouseDown(button, 0, x, y, ref handled);
        }

        private void menuClicked(string name)
        {
            bool handled = false;
            this.m_plugin.ItemClicked(name, ref handled);
        }

        [STAThread]
        public static void Main(string[] args)
        {
            MapWin window = new MapWin();
            window.LoadPlugin(args[0]);
            if (args.Length > 1)
                window.Shown += (s, e) => window.OpenProject(args[1]);
            Application.Run(window);
        }
    }
}
