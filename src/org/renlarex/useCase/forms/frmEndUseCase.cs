using org.renlarex.utility.forms;

namespace org.renlarex.useCase.forms
{
    /// <summary>
    /// Tells the user that the use case is finished, and where its project is.
    /// </summary>
    public class frmEndUseCase : frmStep
    {
        public frmEndUseCase(string projectPath, string useCaseName)
            : base("End of use case")
        {
            this.addLabel("The use case " + useCaseName + " is finished.");
            this.addLabel("Project folder: " + projectPath);
        }
    }
}
