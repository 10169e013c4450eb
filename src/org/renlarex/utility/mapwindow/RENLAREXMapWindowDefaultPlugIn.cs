/*
 * Abstract base that implements IPlugin with settable properties and empty virtual handlers, so a
 * subclass overrides only the calls it needs.
 */
using MapWindow.Interfaces;

namespace org.renlarex.utility.mapwindow
{
    /// <summary>
    /// Base of the RENLAREX MapWindow plug-ins; MapWindow's calls do nothing until overridden.
    /// </summary>
    public abstract class RENLAREXMapWindowDefaultPlugIn : IPlugin
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public IMapWin MyMapWinInstance { get; set; }
        public string ProjectPath { get; set; }

        /// <summary>
        /// The MapWin argument is not kept here; a subclass that needs it must store it itself, for
        /// example in MyMapWinInstance.
        /// </summary>
        public virtual void Initialize(IMapWin MapWin, int ParentHandle) { }
        public virtual void ItemClicked(string ItemName, ref bool Handled) { }
        public virtual void MapMouseDown(int Button, int Shift, int x, int y, ref bool Handled) { }
        public virtual void ProjectLoading(string ProjectFile, string SettingsString) { }
    }
}
