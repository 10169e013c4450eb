using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Collections;
using org.renlarex.utility;
using org.renlarex.utility.mapwindow;
using System.Data;

using MapWindow.Interfaces;
using MapWinGIS;

using org.renlarex.useCase;
using org.renlarex.useCase.events;
using org.renlarex.useCase.forms;
using org.renlarex.utility.forms;
using org.renlarex.source.spatial;
using org.renlarex.source.spatial.forms;

using BitFactory.Logging;

namespace org.renlarex.source
{
    /// <summary>
    /// Source use case for the 3MRA tool.
    /// </summary>
    public class ObmeRix : RENLAREXMapWindowDefaultPlugIn
    {
        #region Menus
        /// <summary>
        /// Menu name
        /// </summary>
        private const string SourceMenuName = "Source";
        /// <summary>
        /// Menu string
        /// </summary>
        private const string SourceMenuString = "&Source";
        #endregion

        #region members
        /// <summary>
        /// Project name for this use case
        /// </summary>
        private string m_myProjectName;

        /// <summary>
        /// Constructed Project name for the use case acquired from the database.
        /// </summary>
        private string cons_ProjName;

        /// <summary>
        /// Has implementation for event handling utilizing
        /// delegates and event signatures.
        /// </summary>
        private Events m_events = new Events();

        /// <summary>
        /// Form that manages the NHD Plus data download and extraction.
        /// </summary>
        private frmDataDownload _frmDD = null;

        /// <summary>
        /// Form to alert the user that they have come to the end of the use case.
        /// </summary>
        private frmEndUseCase _frmEUC = null;

        private org.renlarex.useCase.forms.frmNonSpatial _frmNS = null;

        /// <summary>
        /// Class that holds all specific source use case functionality,
        /// including forms and functions.
        /// </summary>
        private ObmeRixSpatial spatial = null;

        /// <summary>
        /// Represent the database to save user input.
        /// </summary>
        private DB myDB = null;

        /// <summary>
        /// Logger for ObmeRix
        /// </summary>
        private Logger myLogger = null;

        /// <summary>
        /// Class to perform spatial manipulation as well as layer handling
        /// that is specific to MapWindow.
        /// </summary>
        private GeoUtility myGeoUtility = null;

        /// <summary>
        /// Class to handle display and handling of geospatial objects that
        /// are specific to the MapWindow geospatial engine.
        /// </summary>
        private geoUI myGeoUI = null;

        /// <summary>
        /// Hashtable that has information regarding the DB to connect to.
        /// </summary>
        private Hashtable connHashtable = null;

        /// <summary>
        /// The location of the supplementary data; read in from XML.
        /// </summary>
        private string _suppData = string.Empty;

        /// <summary>
        /// The location of the Catalog XML for this project; read in from XML.
        /// </summary>
        private string _catalogPath = string.Empty;

        /// <summary>
        /// The DBMS (SQLite, ODBC, etc.); read in from XML.
        /// </summary>
        private string _dbType = string.Empty;

        /// <summary>
        /// Where the DB lies; read in from XML.
        /// </summary>
        private string _location = string.Empty;

        /// <summary>
        /// Whether or not a source layer was selected to proceed.
        /// </summary>
        bool haveSource = false;

        /// <summary>
        /// For when loading a project.
        /// </summary>
        private bool haveLoadedOnce = false;

        private frmChemConc _frmCC = null;
        #endregion

         #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ObmeRix()
        {
            this.Name = "Define Source Use Case";
            this.Description = "Run Source Use Case Tool";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Delegate for I/O events.
        /// </summary>
        public Events Events
        {
            get { return m_events; }
        }

        /// <summary>
        /// Project that is selected in MapWindow, which is referred to interchangeably
        /// as a "use case" in RENLAREX parlance.
        /// </summary>
        public string Project
        {
            get { return m_myProjectName; }
            set { m_myProjectName = value; }
        }

        /// <summary>
        /// Form that handles data download.
        /// </summary>
        public frmDataDownload DataDownload
        {
            get { return _frmDD; }
            set { _frmDD = value; }
        }

        /// <summary>
        /// Form handling the chemical and concentration data.
        /// </summary>
        public frmChemConc ChemConc
        {
            get { return _frmCC; }
            set { _frmCC = value; }
        }
        /// <summary>
        /// Form to warn user that this is the end of this use case, and what is available to do now.
        /// </summary>
        public frmEndUseCase EndUseCase
        {
            get { return _frmEUC; }
            set { _frmEUC = value; }
        }

        public frmNonSpatial NonSpatial
        {
            get { return _frmNS; }
            set { _frmNS = value; }
        }
         #endregion

        #region Override Functions
        /// <summary>
        /// Set up UI; from MapWindow.
        /// </summary>
        /// <param name="MapWin">MapWindow program.</param>
        /// <param name="ParentHandle">UI associated with the MapWindow program.</param>
        public override void Initialize(IMapWin MapWin, int ParentHandle)
        {
            //
            // Preserve the MapWindow instance
            //
            this.MyMapWinInstance = MapWin;
            //
            // Set up menus
            //
            this.MyMapWinInstance.Menus.AddMenu(SourceMenuName,
                "", SourceMenuString, "");
        }

        /// <summary>
        /// Capture the mouse click signal.
        /// </summary>
        /// <param name="Button">Regular mouse button (1)
        /// or right mouse button (2)</param>
        /// <param name="Shift">0=none,1=shift,2=ctrl,4=alt</param>
        /// <param name="x">mouse x coordinate</param>
        /// <param name="y">mouse y coordinate</param>
        /// <param name="Handled">did we handle this event?</param>
        public override void MapMouseDown(int Button, int Shift,
            int x, int y, ref bool Handled)
        {
            //
            // Make call associated with the MapMouseDownEvent event
            //
            this.m_events.FireMapMouseDownEvent(Button, Shift, x, y, ref Handled);
        }

        /// <summary>
        /// Handle menu clicks.
        /// </summary>
        /// <param name="ItemName">Name of the menu clicked.</param>
        /// <param name="Handled">Handled or not.</param>
        public override void ItemClicked(string ItemName,
            ref bool Handled)
        {
            if (ItemName == ObmeRix.SourceMenuName)
            {
                // The menu click is handled here with a null sender, which takes the
                // project-loaded check at the start of the next-form routing.
                determineAndLoadNextForm(null, null);
                Handled = true;
            }
            else
                this.m_events.FireItemClickedEvent(ItemName, ref Handled);
        }


        #endregion

        #region MapWindow Functions
        /// <summary>
        /// When loading a project into MapWindow.
        /// </summary>
        /// <param name="ProjectFile">The project to load.</param>
        /// <param name="SettingsString">The current settings that applies to the UI.</param>
        public override void ProjectLoading(string ProjectFile, string SettingsString)
        {
            // MapWindow can raise this more than once; the flag makes the project load and the
            // first form open only on the first non-empty project file.
            if (!string.IsNullOrEmpty(ProjectFile) && !haveLoadedOnce)
            {
                loadProject(ProjectFile);
                determineAndLoadNextForm(null, null);
                haveLoadedOnce = true;
            }
        }

        /// <summary>
        /// Load the project and do all associated functionality,
        /// such as NHD download.
        /// </summary>
        /// <param name="ProjectFile">The project being loaded from MapWindow.</param>
        private void loadProject(string ProjectFile)
        {
            //
            // Get the file information for use throughout the use case
            //
            this.ProjectPath = Path.GetDirectoryName(ProjectFile);
            this._catalogPath = this.ProjectPath + Path.DirectorySeparatorChar + threeMRAGlobals.CatalogXMLPath;

            this.myLogger = XML.GetLoggersFromCatalog(this._catalogPath);
            this.myGeoUtility = new GeoUtility(this.MyMapWinInstance, this.myLogger);
            this.myGeoUI = new geoUI(this.MyMapWinInstance, this.myLogger);
            this.myGeoUI.LineSize = 3;
            this.myGeoUI.DrawingColor = Color.Black;

            this._suppData = XML.GetSuppDataPathInCatalogXML(this._catalogPath, myLogger);
            this.Project = XML.GetProjectNameInCatalogXML(this._catalogPath, this.myLogger);

            this.connHashtable = new Hashtable();
            bool foundConnHT = XML.GetConnectionHashtable(this._catalogPath, this.myLogger, this.connHashtable);
            // Without connection details no DB is created and spatial stays null, which later
            // makes the menu route to the end form.
            if (!foundConnHT)
            {
                this.myLogger.LogError("GUI", "ERROR: Failed to get information for database from XML file.");
                return;
            }

            this._dbType = Convert.ToString(this.connHashtable["dbType"]);
            this._location = Convert.ToString(this.connHashtable["loc"]);

            this.myDB = new DB(this._dbType, this.myLogger, this._location, this.ProjectPath, this.Project, this.connHashtable);
            // A constructor never returns null, so the else branch cannot run; a failure to open
            // the database would surface as an exception from the constructor instead.
            if (this.myDB != null)
                this.myDB.addProjectVal(this.Project,threeMRAGlobals.SourceProjType);
            else
            {
                this.myLogger.LogCritical("DB", "No database found for project. Unable to proceed.");
                return;
            }
            // The constructed name, not the project name, is the key under which the use case
            // status is written in the catalog XML.
            this.cons_ProjName = this.myDB.getConstructedUCName("1");
            XML.writeUseCaseTag(this._catalogPath, this.cons_ProjName, "status","Started", true, this.myLogger);

            // This handles the delegate events.
            this.spatial = new ObmeRixSpatial(
                this.MyMapWinInstance,
                this.Events,
                this.Project,
                this.ProjectPath,
                this.myDB);
        }

        /// <summary>
        /// Show the Navigation form for the user to select the state, county or HUC
        /// for which to add labeled point data.
        /// </summary>
        private void showNavigationForm()
        {
            try
            {
                if (this.spatial.Navigation == null)
                {
                    this.spatial.Navigation = new frmNavigation(this.spatial.MyMapWinInstance, this.myLogger);
                    this.spatial.Navigation.addNextListener(this.determineAndLoadNextForm);
                    // Closing any step form with its window button, rather than hiding it through
                    // Next or Previous, jumps to the end form.
                    this.spatial.Navigation.FormClosed += new FormClosedEventHandler(goToEndOfUseCase);
                    this.spatial.Navigation.FieldCountyStateName = threeMRAGlobals.CountyStateField;
                    this.spatial.Navigation.FieldCountyName = threeMRAGlobals.CountyNameField;
                    this.spatial.Navigation.FieldHucDesc = threeMRAGlobals.HucDescField;
                    this.spatial.Navigation.FieldHucName = threeMRAGlobals.HucIDField;
                    this.spatial.Navigation.FieldShapeIndex = threeMRAGlobals.ShapeIndexField_SuppData;
                    this.spatial.Navigation.FieldStateName = threeMRAGlobals.StateNameField;
                    this.spatial.Navigation.FieldStateValue = threeMRAGlobals.StateAbbrField;
                    this.spatial.Navigation.StatePath = _suppData + Path.DirectorySeparatorChar + threeMRAGlobals.SuppStateData;
                    this.spatial.Navigation.CountyPath = _suppData + Path.DirectorySeparatorChar + threeMRAGlobals.SuppCountyData;
                    this.spatial.Navigation.HucPath = _suppData + Path.DirectorySeparatorChar + threeMRAGlobals.SuppHucData;
                    
                }
                this.spatial.Navigation.Show();
            }
            catch (ObjectDisposedException)
            {
                this.spatial.Navigation = null;
                this.showNavigationForm();
            }
        }

        private void showNonSpatialForm()
        {
            try
            {
                if (this.NonSpatial == null)
                {
                    this.NonSpatial = new frmNonSpatial(this.myDB, this.Project, "1");
                    this.NonSpatial.addNextListener(this.determineAndLoadNextForm);
                    this.NonSpatial.addPrevListener(this.determineAndLoadPreviousForm);
                    this.NonSpatial.FormClosed += new FormClosedEventHandler(goToEndOfUseCase);
                }
                this.NonSpatial.Show();
            }
            catch (ObjectDisposedException)
            {
                this.NonSpatial = null;
                this.showNonSpatialForm();
            }

        }

        /// <summary>
        /// Show the Facility form to allow for adding facility labels.
        /// </summary>
        private void showFacilityForm()
        {
            try
            {
                if (this.spatial.Facility == null)
                {
                    this.spatial.Facility = new frmFacility(this.spatial, this.myLogger);
                    this.spatial.Facility.addNextListener(this.determineAndLoadNextForm);
                    this.spatial.Facility.addPrevListener(this.determineAndLoadPreviousForm);
                    this.spatial.Facility.FormClosed += new FormClosedEventHandler(goToEndOfUseCase);
                }
                this.spatial.Facility.Show();
            }
            catch (ObjectDisposedException)
            {
                this.spatial.Facility = null;
                this.showFacilityForm();
            }

        }

        /// <summary>
        /// Show the Source polygon drawing form.
        /// </summary>
        private void showSourceForm()
        {
            try
            {
                if (this.spatial.Source == null)
                {
                    this.spatial.Source = new frmSource(this.spatial, this.myLogger);
                    this.spatial.Source.addNextListener(this.determineAndLoadNextForm);
                    this.spatial.Source.addPrevListener(this.determineAndLoadPreviousForm);
                    this.spatial.Source.FormClosed += new FormClosedEventHandler(goToEndOfUseCase);
                }
                this.spatial.Source.Show();
            }
            catch (ObjectDisposedException)
            {
                this.spatial.Source = null;
                this.showSourceForm();
            }
        }

        /// <summary>
        /// Show the data download form to allow for data retrieval if 
        /// the source area is not included in the default data download
        /// </summary>
        private void showDataDownloadForm()
        {
            try
            {
                if (this.DataDownload == null)
                {
                    // Both folders end with a separator so the download form can append file names
                    // directly; the Default paths set below are built the same way.
                    string dirPath = ProjectPath + Path.DirectorySeparatorChar + threeMRAGlobals.VectorPath + Path.DirectorySeparatorChar;
                    string rastPath = ProjectPath + Path.DirectorySeparatorChar + threeMRAGlobals.RasterPath + Path.DirectorySeparatorChar;
                    this.DataDownload = new frmDataDownload(MyMapWinInstance, myLogger, dirPath, rastPath);
                    this.DataDownload.addNextListener(this.determineAndLoadNextForm);
                    this.DataDownload.addPrevListener(this.determineAndLoadPreviousForm);
                    this.DataDownload.FormClosed += new FormClosedEventHandler(goToEndOfUseCase);
                    this.DataDownload.UseCase = SourceMenuName;
                    this.DataDownload.CacheDir = XML.GetCachePathInCatalogXML(
                            this.ProjectPath + Path.DirectorySeparatorChar
                            + threeMRAGlobals.CatalogXMLPath,
                            myLogger);
                    this.DataDownload.ProjectPath = this.ProjectPath;
                    this.DataDownload.PathToCatalogXML = this.ProjectPath
                        + Path.DirectorySeparatorChar +
                        threeMRAGlobals.CatalogXMLPath;
                    this.DataDownload.DefaultVectorPath = this.ProjectPath +
                        Path.DirectorySeparatorChar +
                        threeMRAGlobals.VectorPath +
                        Path.DirectorySeparatorChar;
                    this.DataDownload.DefaultRasterPath = this.ProjectPath +
                        Path.DirectorySeparatorChar +
                        threeMRAGlobals.RasterPath +
                        Path.DirectorySeparatorChar;
                    this.DataDownload.DefaultProjection = threeMRAGlobals.DefaultProjection;
                    this.DataDownload.FormCalledFrom = string.Empty;
                    this.DataDownload.PathToSuppData_HUC =
                        _suppData + Path.DirectorySeparatorChar + threeMRAGlobals.SuppHucData;
                    this.DataDownload.PathToCountyData =
                        _suppData + Path.DirectorySeparatorChar + threeMRAGlobals.SuppCountyData;
                    this.DataDownload.PathToPlacesData =
                        _suppData + Path.DirectorySeparatorChar + threeMRAGlobals.SuppPlacesData;
                    this.DataDownload.PathToRoadsData =
                        _suppData + Path.DirectorySeparatorChar + threeMRAGlobals.SuppRoadsData;
                    this.DataDownload.PathToSoilsData =
                        _suppData + Path.DirectorySeparatorChar + threeMRAGlobals.SuppStatsgoData;
                    this.DataDownload.HucIDField = threeMRAGlobals.HucIDField;
                    this.DataDownload.PathToCatchment = this.ProjectPath +
                        Path.DirectorySeparatorChar + 
                        threeMRAGlobals.CatchmentPath;
                    this.DataDownload.PathToFlowline = this.ProjectPath +
                        Path.DirectorySeparatorChar +
                        threeMRAGlobals.FlowlinePath;
                    this.DataDownload.PathToWaterbody = this.ProjectPath +
                        Path.DirectorySeparatorChar +
                        threeMRAGlobals.WaterbodyPath;
                    this.DataDownload.PathToHuc = this.ProjectPath +
                        Path.DirectorySeparatorChar +
                        threeMRAGlobals.HUCPath;
                    this.DataDownload.DRGImagePath = this.ProjectPath +
                        Path.DirectorySeparatorChar +
                        threeMRAGlobals.DRGImagePath;
                    this.DataDownload.DOQImagePath = this.ProjectPath +
                        Path.DirectorySeparatorChar +
                        threeMRAGlobals.DOQImagePath;
                    this.DataDownload.UrbanImagePath = this.ProjectPath +
                        Path.DirectorySeparatorChar +
                        threeMRAGlobals.UrbanAreaImagePath;
                    this.DataDownload.PathToAOI = this.ProjectPath +
                        Path.DirectorySeparatorChar +
                        threeMRAGlobals.AOIPath;
                }
                // Button states are set on every show, not only at creation, so a download form
                // shared with other steps always shows the admin and NHDPlus options and hides
                // TerraServer and soils here.
                this.DataDownload.btnAdminEnable = true;
                this.DataDownload.btnTerraServerEnable = false;
                this.DataDownload.btnNHDPlusEnable = true;
                this.DataDownload.btnSoilsEnable = false;
                this.DataDownload.Show();
            }
            catch (ObjectDisposedException)
            {
                this.DataDownload = null;
                this.showDataDownloadForm();
            }

        }

        /// <summary>
        /// Show form for when the end of this use case has been reached.
        /// </summary>
        private void showEndUseCaseForm()
        {
            try
            {
                if (this.EndUseCase == null)
                {
                    // The end form gets no FormClosed handler, since closing it would otherwise
                    // reopen itself through goToEndOfUseCase.
                    this.EndUseCase = new frmEndUseCase(ProjectPath, "Source_AOI");
                    this.EndUseCase.addPrevListener(this.determineAndLoadPreviousForm);
                    this.EndUseCase.addNextListener(this.determineAndLoadNextForm);
                    // The MapWindow project is marked modified and saved only when the end form is
                    // first built; showing it again later does not save again.
                    this.MyMapWinInstance.Project.Modified = true;
                    this.MyMapWinInstance.Project.Save(this.MyMapWinInstance.Project.FileName);
                }
                this.EndUseCase.Show();
            }
            catch (ObjectDisposedException)
            {
                this.EndUseCase = null;
                this.showEndUseCaseForm();
            }
        }

        private void showChemConcForm()
        {
            try
            {
                if (this.ChemConc == null)
                {
                    this.ChemConc = new frmChemConc(myLogger);
                    this.ChemConc.addNextListener(this.determineAndLoadNextForm);
                    this.ChemConc.addPrevListener(this.determineAndLoadPreviousForm);
                    this.ChemConc.FormClosed += new FormClosedEventHandler(goToEndOfUseCase);
                    this.ChemConc.PathToSource = this.ProjectPath + Path.DirectorySeparatorChar + threeMRAGlobals.SourcePath;
                    this.ChemConc.PathToCatalogXML = this.ProjectPath + Path.DirectorySeparatorChar + threeMRAGlobals.CatalogXMLPath;
                    this.ChemConc.IDField = threeMRAGlobals.IdField;
                    this.ChemConc.DescriptionField = threeMRAGlobals.DescriptionField;
                    this.ChemConc.SourceTypeField = threeMRAGlobals.SourceTypeField;
                    this.ChemConc.AreaField = threeMRAGlobals.AreaField;
                    // The form receives the same DB instance the plug-in opened, so its writes go
                    // to the current project database.
                    this.ChemConc.myDB = this.myDB;
                }
                ChemConc.Show();
            }
            catch (ObjectDisposedException)
            {
                ChemConc = null;
                showChemConcForm();
            }

        }
        #endregion

        #region Local Functions
        /// <summary>
        /// Go to the end of the use case, when all forms have been closed.
        /// </summary>
        /// <param name="sender">object that triggers this</param>
        /// <param name="e">event that triggers this</param>
        public void goToEndOfUseCase(object sender, EventArgs e)
        {
            this.showEndUseCaseForm();
        }

        /// <summary>
        /// Handle the previous button command.
        /// </summary>
        /// <param name="sender">The widget command.</param>
        /// <param name="e">The state of the widget.</param>
        public void determineAndLoadPreviousForm(object sender, EventArgs e)
        {
            Form frmCaller = null;
            // Check to see if the call is from a button.
            if (sender is Button)
            {
                Button btn = (Button)sender;
                frmCaller = (Form)btn.Parent;
            }
            // Evaluate the way to go back.
            if (frmCaller is frmDataDownload)
            {
                this.DataDownload.Hide();
                this.showNavigationForm();
            }
            else if (frmCaller is frmSource)
            {
                this.spatial.Source.Hide();
                // Editing on the map is stopped whenever the Source or Facility form is left in
                // either direction, so map clicks no longer add shapes to their layers.
                this.spatial.Source.StopEditing();
                this.showDataDownloadForm();
            }
            else if(frmCaller is frmChemConc)
            {
                this.ChemConc.Hide();
                this.showSourceForm();
            }
            else if (frmCaller is frmFacility)
            {
                this.spatial.Facility.Hide();
                this.spatial.Facility.StopEditing();
                DataTable dt = XML.getChemicalsInCatalogXML(this._catalogPath, this.myLogger);
                // Previous from Facility mirrors the forward route: ChemConc is only returned to
                // when the catalog has chemicals and a source layer with at least one shape was
                // found on the last Next from Source.
                if (dt.Rows.Count > 0 && haveSource)
                {
                    this.showChemConcForm();
                }
                else
                {
                    this.showSourceForm();
                }
            }
            else if (frmCaller is frmNonSpatial)
            {
                this.NonSpatial.Hide();
                this.showFacilityForm();
            }
            else if (frmCaller is frmEndUseCase && this.spatial != null)
            {
                this.EndUseCase.Hide();
                this.showNonSpatialForm();
            }
        }

        /// <summary>
        /// Handle the next button command.
        /// </summary>
        /// <param name="sender">The widget command.</param>
        /// <param name="e">The state of the widget.</param>
        public void determineAndLoadNextForm(object sender, EventArgs e)
        {
            Form frmCaller = null;
            // Check to see if the call is from a button.
            if (sender is Button)
            {
                // The Button's direct Parent is cast to Form, so a next or previous button placed
                // inside a panel or group box would make this cast throw instead of routing the
                // step.
                Button btn = (Button)sender;
                frmCaller = (Form)btn.Parent;
            }
            // With no loaded project, spatial is still null, so every show method that touches
            // spatial would fail; the end form is shown instead because it only needs ProjectPath.
            if (sender == null)
            {
                // Check if a project has been loaded to work from.
                if (this.spatial != null && !string.IsNullOrEmpty(this._suppData) &&
                    !string.IsNullOrEmpty(this._catalogPath))
                {
                    this.showNavigationForm();
                }
                else
                {
                    if (this.myLogger != null)
                        this.myLogger.LogError("Use Case", "No project selected.");
                    this.showEndUseCaseForm();
                }
            }
            else if (frmCaller is frmNavigation)
            {
                this.spatial.Navigation.Hide();
                this.showDataDownloadForm();
            }
            else if (frmCaller is frmDataDownload)
            {
                this.DataDownload.Hide();
                this.showSourceForm();
            }
            else if (frmCaller is frmSource)
            {
                // The source layer is looked up by the menu name, so the layer the Source form
                // draws into must carry that same name for this step to find any shapes.
                MapWinGIS.Shapefile shp = this.myGeoUtility.GetShapefileFromLayer(SourceMenuName, true);

                // Cleared before the shapefile is checked so that a source layer drawn on an
                // earlier pass but since emptied does not send the Previous button from Facility
                // back to ChemConc.
                haveSource = false;
                this.spatial.Source.Hide();
                this.spatial.Source.StopEditing();
                if (shp != null)
                {
                    if (shp.NumShapes > 0)
                    {
                        haveSource = true;
                        DataTable dt = XML.getChemicalsInCatalogXML(this._catalogPath, this.myLogger);
                        // The chemical concentration step is skipped entirely when the catalog
                        // lists no chemicals, going straight to facilities; an empty source layer
                        // also skips it.
                        if (dt.Rows.Count > 0)
                        {
                            this.showChemConcForm();
                        }
                        else
                        {
                            this.showFacilityForm();
                        }
                    }
                    else
                    {
                        this.myLogger.LogInfo("GUI", "No source shapefile was created.");
                        this.showFacilityForm();
                    }
                }
                else
                {
                    this.myLogger.LogInfo("GUI", "No source shapefile was created.");
                    this.showFacilityForm();
                }
            }
            else if (frmCaller is frmChemConc)
            {
                this.ChemConc.Hide();
                this.showFacilityForm();
            }
            else if (frmCaller is frmFacility)
            {
                this.spatial.Facility.Hide();
                this.spatial.Facility.StopEditing();
                this.showNonSpatialForm();
            }
            else if (frmCaller is frmNonSpatial)
            {
                this.NonSpatial.Hide();
                this.showEndUseCaseForm();
            }
            else if (frmCaller is frmEndUseCase)
            {
                this.EndUseCase.Hide();
                // Application.Exit closes the whole MapWindow application, not just this plug-in's
                // forms.
                this.closeMapWindow();
            }
        }

        public void closeMapWindow()
        {
            Application.Exit();
        }
        #endregion
    }
}
