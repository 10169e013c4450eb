using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MapWindow;
using MapWinGIS;
using Mono.Data.Sqlite;
using org.renlarex.source.spatial.forms;
using org.renlarex.useCase.forms;
using org.renlarex.utility;
using org.renlarex.utility.forms;
using org.renlarex.utility.mapwindow;
using Xunit;

namespace ObmeRix.Tests
{
    /// <summary>
    /// Drives the plug-in through the MapWindow stand-in on a temporary copy of stubs/sample.
    /// </summary>
    public class ObmeRixTests : IDisposable
    {
        private MapWin host = new MapWin();
        /// <summary>
        /// A new GUID folder for each test keeps the tests from seeing each other's files; the
        /// trailing slash lets the helpers join names by plain concatenation.
        /// </summary>
        private string folder = Path.GetTempPath() + Guid.NewGuid() + "/";

        public ObmeRixTests()
        {
            Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(AppDomain.CurrentDomain.BaseDirectory + "/sample", this.folder);
            this.host.Show();
            // LoadPlugin creates the first concrete IPlugin in the assembly and calls Initialize,
            // which adds the Source menu that the first test checks.
            this.host.LoadPlugin(typeof(org.renlarex.source.ObmeRix).Assembly.Location);
        }

        public void Dispose()
        {
            // ToList takes a snapshot first, because disposing a form, the host included, removes
            // it from OpenForms while it is being enumerated.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
        }

        /// <summary>
        /// Each Next click moves one step past navigation: 2 ends on the source step, 3 on the
        /// facility step, 4 on the non-spatial step and 5 on the end step.
        /// </summary>
        private void open(int steps)
        {
            this.host.OpenProject(this.folder + "Demo.mwprj");
            for (int i = 0; i < steps; i++)
                click(this.shown<Form>(), "btnNext");
        }

        private T shown<T>() where T : Form
        {
            // Single fails unless exactly one visible form of type T, other than the host, is
            // showing, so each call is also an assertion.
            return Application.OpenForms.OfType<T>().Single(f => f.Visible && f != this.host);
        }

        private static void click(Form form, string button) { ((Button)form.Controls[button]).PerformClick(); }

        /// <summary>
        /// Controls[0] is the Body panel, so the step's own inputs come back in the order they were
        /// added.
        /// </summary>
        private static T[] all<T>(Form form) { return form.Controls[0].Controls.OfType<T>().ToArray(); }

        private string text(string file) { return File.ReadAllText(this.folder + file); }

        private int count(string shapefile) { return GeoUtility.Open(this.folder + shapefile).NumShapes; }

        private object scalar(string sql)
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + this.folder + "Demo.db"))
            {
                conn.Open();
                return new SqliteCommand(sql, conn).ExecuteScalar();
            }
        }

        private void clickSourceMenu() { this.host.MainMenuStrip.Items["Source"].PerformClick(); }

        [Fact]
        public void InitializeAddsSourceMenu()
        {
            Assert.Equal("&Source", this.host.MainMenuStrip.Items["Source"].Text);
        }

        [Fact]
        public void ProjectLoadingRecordsProjectOnceAndShowsNavigationAsTheMenuDoes()
        {
            // Loading twice and then reopening navigation from the menu must still leave one
            // Project row and one started use case.
            this.open(0);
            this.open(0);
            this.shown<frmNavigation>().Hide();
            this.clickSourceMenu();
            this.shown<frmNavigation>();
            Assert.Equal(1L, this.scalar("SELECT COUNT(*) FROM Project WHERE Name = 'Demo' AND ProjType = 'Source'"));
            Assert.Contains("<UseCase name=\"Demo_Source_1\" status=\"Started\" />", this.text("Catalog.xml"));
        }

        [Fact]
        public void SourceMenuShowsEndWithoutProjectOrDatabaseAndNavigationWithThem()
        {
            // With no project opened, the menu leads to the end step; after Previous, an end form
            // must still be the one visible.
            this.clickSourceMenu();
            click(this.shown<frmEndUseCase>(), "btnPrev");
            this.shown<frmEndUseCase>().Dispose();
            // Renaming the Database elements spoils the catalog's database entry, so loading logs
            // the failure and lands on the end step.
            File.WriteAllText(this.folder + "Catalog.xml", this.text("Catalog.xml").Replace("<Database", "<X"));
            this.open(0);
            this.shown<frmEndUseCase>().Dispose();
            Assert.Contains("Failed to get information for database", this.text("Demo.log"));
            Assert.Contains("No project selected.", this.text("Demo.log"));
            this.clickSourceMenu();
            this.shown<frmEndUseCase>();
        }

        [Fact]
        public void EndFormSavesProjectAndNextClosesMapWindow()
        {
            this.open(0);
            // The unsaved Marker layer gives the project file a known first line once closing
            // navigation has saved the project.
            this.host.Layers.Add(new Shapefile(), "Marker");
            this.shown<frmNavigation>().Close();
            Assert.StartsWith("Marker", this.text("Demo.mwprj"));
            click(this.shown<frmEndUseCase>(), "btnNext");
            Assert.True(this.host.IsDisposed);
        }

        [Fact]
        public void PreviousRoutesBackThroughEveryStep()
        {
            this.open(5);
            this.shown<frmEndUseCase>();
            for (int i = 0; i < 5; i++)
                click(this.shown<Form>(), "btnPrev");
            this.shown<frmNavigation>();
        }

        // Dogwood, a county of the second state, meets HUCs 01010002 and 01010003.
        private Button[] chooseDogwood()
        {
            this.open(0);
            ComboBox[] cbo = all<ComboBox>(this.shown<frmNavigation>());
            cbo[0].SelectedIndex = 1;
            Assert.Equal(new[] { "Dogwood", "Elm" }, cbo[1].Items.Cast<object>().Select(i => i.ToString()));
            cbo[1].SelectedIndex = 0;
            click(this.shown<frmNavigation>(), "btnNext");
            return all<Button>(this.shown<frmDataDownload>());
        }

        [Fact]
        public void NavigationListsTheStatesCountiesAndZoomsToTheCounty()
        {
            this.chooseDogwood();
            Extents e = this.host.View.Extents;
            Assert.Equal(new[] { -95, 35, -92.5, 40 }, new[] { e.xMin, e.yMin, e.xMax, e.yMax });
        }

        [Fact]
        public void DataDownloadWritesAdminDataAndNHDPlusFromDownloadThenCache()
        {
            Button[] buttons = this.chooseDogwood();
            buttons[0].PerformClick();
            Assert.Equal(new[] { "AOI", "HUCs", "Counties", "Places", "Roads" }, this.host.Layers.Select(l => l.Name));
            Assert.Equal(2, this.count("Vector/HUCs.shp"));
            buttons[2].PerformClick();
            // With the sample's nhdplus source gone, the second click can only rely on files
            // fetched by the first, so the counts show it reads the cache.
            Directory.Delete(this.folder + "nhdplus", true);
            buttons[2].PerformClick();
            Assert.Equal(4, this.count("NHDPlus/Catchment.shp"));
            Assert.Equal(2, this.count("NHDPlus/Waterbody.shp"));
        }

        [Fact]
        public void NHDPlusLogsTheArchiveThatCannotBeHadAndGoesOn()
        {
            // Without the first HUC's archive, only the second HUC's two catchments are written
            // and the missing archive is logged.
            File.Delete(this.folder + "nhdplus/01010002.zip");
            this.chooseDogwood()[2].PerformClick();
            Assert.Contains("No NHDPlus data for HUC 01010002", this.text("Demo.log"));
            Assert.Equal(2, this.count("NHDPlus/Catchment.shp"));
        }

        // Adds a source of two points, which fails, then of three; returns the area.
        private double drawSource()
        {
            // Two pixel clicks give only two vertices, so Add must refuse them and add no layer.
            this.open(2);
            Button add = all<Button>(this.shown<frmSource>())[0];
            this.host.MapClick(0, 0, 1);
            this.host.MapClick(0, 100, 1);
            add.PerformClick();
            Assert.StartsWith("A source needs at least three points", all<Label>(this.shown<frmSource>()).Last().Text);
            Assert.Empty(this.host.Layers);
            this.host.MapClick(100, 100, 1);
            add.PerformClick();
            // The vertices at pixels (0,0), (0,100) and (100,100) form a right triangle, so its
            // map area is half of width times height, after the corners pass through the view.
            double x0 = 0, y0 = 0, x1 = 0, y1 = 0;
            this.host.View.PixelToProj(0, 0, ref x0, ref y0);
            this.host.View.PixelToProj(100, 100, ref x1, ref y1);
            click(this.shown<frmSource>(), "btnNext");
            return (x1 - x0) * (y0 - y1) / 2;
        }

        [Fact]
        public void SourcePolygonIsSavedAndNextGoesOnByTheCatalogsChemicals()
        {
            double area = this.drawSource();
            Shapefile shp = GeoUtility.Open(this.folder + "Vector/Source.shp");
            // The row is expected to hold the id 1, an empty second field and Landfill; field 3
            // holds the area, compared to six decimals.
            Assert.Equal(new object[] { 1, "", "Landfill" }, new[] { 0, 1, 2 }.Select(f => shp.get_CellValue(f, 0)));
            Assert.Equal(area, (double)shp.get_CellValue(3, 0), 6);
            click(this.shown<frmChemConc>(), "btnPrev");
            // Once the catalog's Chemical elements are renamed, Next from the source step skips
            // chemical concentrations and goes to the facility step.
            File.WriteAllText(this.folder + "Catalog.xml", this.text("Catalog.xml").Replace("<Chemical ", "<X "));
            click(this.shown<frmSource>(), "btnNext");
            this.shown<frmFacility>();
        }

        [Fact]
        public void ChemicalConcentrationsEnteredAreSavedAndShownAgain()
        {
            this.drawSource();
            DataTable table = (DataTable)all<DataGridView>(this.shown<frmChemConc>())[0].DataSource;
            Assert.Equal(2, table.Rows.Count);
            // A row with a null Conc makes its || expression null, which group_concat skips, so
            // the query shows only the row given a value.
            table.Rows[1]["Concentration"] = "2.5";
            click(this.shown<frmChemConc>(), "btnNext");
            Assert.Equal("1 108-88-3 2.5", this.scalar("SELECT group_concat(SourceID || ' ' || CAS || ' ' || Conc) FROM ChemConc"));
            click(this.shown<frmFacility>(), "btnPrev");
            table = (DataTable)all<DataGridView>(this.shown<frmChemConc>())[0].DataSource;
            Assert.Equal("2.5", table.Rows[1]["Concentration"]);
        }

        [Fact]
        public void FacilityClicksPlaceNamedPointsUntilEditingStops()
        {
            this.open(3);
            all<TextBox>(this.shown<frmFacility>())[0].Text = "Plant";
            // After Next leaves the facility step, a further click must add nothing, so the file
            // keeps one shape.
            this.host.MapClick(10, 10, 1);
            click(this.shown<frmFacility>(), "btnNext");
            this.host.MapClick(20, 20, 1);
            Assert.Equal(1, this.count("Vector/Facility.shp"));
            Assert.Equal("Plant", GeoUtility.Open(this.folder + "Vector/Facility.shp").get_CellValue(0, 0));
        }

        [Fact]
        public void NonSpatialInputsAreSavedAndLoadedByANewForm()
        {
            this.open(4);
            ((DataTable)all<DataGridView>(this.shown<frmNonSpatial>())[0].DataSource).Rows.Add("Years", "30");
            click(this.shown<frmNonSpatial>(), "btnNext");
            // A separate DB over the same Demo.db and a new form built on it show that the row was
            // stored, not just kept in the first form.
            DB db = new DB("SQLite", new BitFactory.Logging.Logger(this.folder + "Demo.log"), "Demo.db", this.folder, "Demo", null);
            DataTable table = (DataTable)all<DataGridView>(new frmNonSpatial(db, "Demo", "1"))[0].DataSource;
            Assert.Equal(new object[] { "Years", "30" }, table.Rows[0].ItemArray);
        }
    }
}
