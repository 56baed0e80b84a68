/*
 * Asks the project database whether the programming model has issues by running the provider for
 * sel_ProgrammingModelIssues and casting its scalar result to bool.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public static class ProgrammingModelCorruptionsHelper
    {
        public static bool CheckProgrammingModelCorruption()
        {
            bool isModelCorrupted = false;
            using (var sqlProvider = DataAccessManager.NewProjectProvider("sel_ProgrammingModelIssues"))
            {
                isModelCorrupted = (bool)sqlProvider.ExecuteScalar();
            }
            return isModelCorrupted;
        }
    }
}
