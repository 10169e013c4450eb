using System.Data;
using System.Windows.Forms;
using org.renlarex.utility;
using org.renlarex.utility.forms;

namespace org.renlarex.useCase.forms
{
    /// <summary>
    /// The non-spatial inputs of a use case as names and values, loaded from and
    /// saved to the project database.
    /// </summary>
    public class frmNonSpatial : frmStep
    {
        private DataGridView grid = new DataGridView { Width = 440, Height = 280 };
        private DataTable m_table;

        public frmNonSpatial(DB db, string project, string useCase)
            : base("Non-spatial inputs")
        {
            this.m_table = db.getNonSpatial(project, useCase);
            this.grid.DataSource = this.m_table;
            this.Body.Controls.Add(this.grid);
            this.addNextListener((s, e) =>
            {
                this.grid.EndEdit();
                this.BindingContext[this.m_table].EndCurrentEdit();
                db.saveNonSpatial(project, useCase, this.m_table);
            });
        }
    }
}
