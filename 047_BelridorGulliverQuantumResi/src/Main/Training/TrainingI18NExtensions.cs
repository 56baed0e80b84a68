/*
 * Extension methods on IBelridorI18NReader that turn training-file string keys into localized text
 * through the reader's instance. The multi-processor message passes the processor count as its
 * replacement token.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Main.Training;

internal static class TrainingI18NExtensions
{
    /// <summary>
    /// Forwards any replacement tokens unchanged to the instance's GetString.
    /// </summary>
    static string GetString(IBelridorI18NReader reader, I18NStringKey stringKey, params object[]? tokenReplacementValues)
    {
        return reader.GetInstance().GetString(stringKey, tokenReplacementValues);
    }

    // ------------------------------------------
    // TrainingFileSave

    public static string TrainingFileSaveSuccessMessage(this IBelridorI18NReader reader)
        => reader.GetInstance().GetString(I18NStringKey.TrainingFileSaveSuccessMessage);

    public static string TrainingFileSaveErrorMessage(this IBelridorI18NReader reader)
        => GetString(reader, I18NStringKey.TrainingFileSaveErrorMessage);

    public static string TrainingFileSaveNoProcMessage(this IBelridorI18NReader reader)
        => GetString(reader, I18NStringKey.TrainingFileSaveNoProcMessage);

    public static string TrainingFileSaveMultiProcMessage(this IBelridorI18NReader reader, int count)
        => GetString(reader, I18NStringKey.TrainingFileSaveMultiProcMessage, count);
}
