/*
 * Which project action a confirmation message refers to: rename or create.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum ProjectConfirmationMesssageType
    {
        RenameProject,
        CreateNewProject
    }
}
