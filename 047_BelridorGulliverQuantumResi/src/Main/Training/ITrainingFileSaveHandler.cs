/*
 * Saving the training file of the open project, as the shell resolves it from the service locator
 * (written from its callers; the first commit lacks it).
 */
namespace Belridor.Gulliver.QuantumResi.Main.Training;

public interface ITrainingFileSaveHandler
{
    void SaveTrainingFile();
}
