/*
 * Wraps one open SQLite connection to a database file under the project folder and creates its
 * three tables if they don't exist. Every statement goes through command, which binds values by
 * position as @p0, @p1 and so on. execute runs writes, and query reads results into a DataTable.
 * Concentration lookups use the project name given at construction, while non-spatial inputs take
 * the project as an argument.
 */
using System.Collections;
using System.Data;
using System.IO;
using BitFactory.Logging;
using Mono.Data.Sqlite;

namespace org.renlarex.utility
{
    /// <summary>
    /// The project's SQLite database, holding the projects and the user's inputs.
    /// </summary>
    public class DB
    {
        private SqliteConnection m_conn;
        private string m_project;

        public DB(string dbType, Logger logger, string location, string projectPath, string project, Hashtable connInfo)
        {
            this.m_project = project;
            // location is joined to projectPath to give the database file. The connection stays
            // open for the life of the object.
            this.m_conn = new SqliteConnection("Data Source=" + Path.Combine(projectPath, location));
            this.m_conn.Open();
            logger.LogInfo("DB", "Opened " + location);
            this.execute("CREATE TABLE IF NOT EXISTS Project (ProjectID INTEGER PRIMARY KEY, Name TEXT, ProjType TEXT)");
            // The composite key lets setChemConc's INSERT OR REPLACE keep exactly one value per
            // project, source and chemical.
            this.execute("CREATE TABLE IF NOT EXISTS ChemConc (Project TEXT, SourceID TEXT, CAS TEXT, Conc REAL, " +
                "PRIMARY KEY (Project, SourceID, CAS))");
            this.execute("CREATE TABLE IF NOT EXISTS NonSpatial (Project TEXT, UseCase TEXT, Name TEXT, Value TEXT)");
        }

        public void addProjectVal(string project, string projType)
        {
            // Inserts only when no row with this name and type exists, so repeated calls add
            // nothing. @p0 and @p1 are each bound once but used twice.
            this.execute("INSERT INTO Project (Name, ProjType) SELECT @p0, @p1 " +
                "WHERE NOT EXISTS (SELECT 1 FROM Project WHERE Name = @p0 AND ProjType = @p1)", project, projType);
        }

        /// <summary>
        /// Name of a use case of this project: project name, project type and use case id.
        /// </summary>
        public string getConstructedUCName(string useCaseID)
        {
            // Needs a Project row with this object's project name; if there are several, the first
            // returned is used. For example, project Site1 of type Source with id 2 gives
            // Site1_Source_2.
            DataTable dt = this.query("SELECT Name, ProjType FROM Project WHERE Name = @p0", this.m_project);
            return dt.Rows[0]["Name"] + "_" + dt.Rows[0]["ProjType"] + "_" + useCaseID;
        }

        public object getChemConc(string sourceID, string cas)
        {
            DataTable dt = this.query("SELECT Conc FROM ChemConc WHERE Project = @p0 AND SourceID = @p1 AND CAS = @p2",
                this.m_project, sourceID, cas);
            // Null when nothing is stored, which leaves the grid cell empty in frmChemConc.
            return dt.Rows.Count > 0 ? dt.Rows[0][0] : null;
        }

        public void setChemConc(string sourceID, string cas, double concentration)
        {
            this.execute("INSERT OR REPLACE INTO ChemConc (Project, SourceID, CAS, Conc) VALUES (@p0, @p1, @p2, @p3)",
                this.m_project, sourceID, cas, concentration);
        }

        public DataTable getNonSpatial(string project, string useCase)
        {
            return this.query("SELECT Name, Value FROM NonSpatial WHERE Project = @p0 AND UseCase = @p1", project, useCase);
        }

        public void saveNonSpatial(string project, string useCase, DataTable inputs)
        {
            // Replaces the whole set: old rows go first, then the table's rows are inserted, so
            // rows removed in the grid disappear. Rows that are deleted or have no name are
            // skipped.
            this.execute("DELETE FROM NonSpatial WHERE Project = @p0 AND UseCase = @p1", project, useCase);
            foreach (DataRow row in inputs.Rows)
                if (row.RowState != DataRowState.Deleted && !string.IsNullOrEmpty(row["Name"] as string))
                    this.execute("INSERT INTO NonSpatial (Project, UseCase, Name, Value) VALUES (@p0, @p1, @p2, @p3)",
                        project, useCase, row["Name"], row["Value"]);
        }

        private SqliteCommand command(string sql, object[] values)
        {
            SqliteCommand cmd = new SqliteCommand(sql, this.m_conn);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return cmd;
        }

        private void execute(string sql, params object[] values)
        {
            using (SqliteCommand cmd = this.command(sql, values))
                cmd.ExecuteNonQuery();
        }

        private DataTable query(string sql, params object[] values)
        {
            DataTable dt = new DataTable();
            using (SqliteCommand cmd = this.command(sql, values))
            using (SqliteDataReader reader = cmd.ExecuteReader())
                dt.Load(reader);
            return dt;
        }
    }
}
