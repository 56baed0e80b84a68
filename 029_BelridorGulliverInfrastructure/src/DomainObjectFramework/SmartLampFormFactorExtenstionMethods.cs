/*
 * Maps SmartLampFormFactor values to the short model-number segment and the upper-case description
 * text shown for each downlight form factor. Both methods cover the same four values and return an
 * empty string for anything else, including None.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework;

/// <summary>
/// Static class for the extension methods related to <see cref="SmartLampFormFactor"/> enum.
/// </summary>
public static class SmartLampFormFactorExtenstionMethods
{
    /// <summary>
    /// Returns the Model number string for the <see cref="SmartLampFormFactor"/> type.
    /// </summary>
    /// <param name="smartLampFormFactor">Instance of <see cref="SmartLampFormFactor"/>.</param>
    /// <returns>The Model number string for the <see cref="SmartLampFormFactor"/> type.</returns>
    public static string GetModelNumberString(this SmartLampFormFactor smartLampFormFactor)
    {
        // Each result is a fixed three-character code. None and any value added to the enum later
        // return an empty string until they are listed here.
        return smartLampFormFactor switch
        {
            SmartLampFormFactor.Retrofit4Inch => "RD4",
            SmartLampFormFactor.Retrofit6Inch => "RD6",
            SmartLampFormFactor.Canless4Inch => "CD4",
            SmartLampFormFactor.Canless6Inch => "CD6",
            _ => string.Empty,
        };
    }

    /// <summary>
    /// Returns the description string for the <see cref="SmartLampFormFactor"/> type.
    /// </summary>
    /// <param name="smartLampFormFactor">Instance of <see cref="SmartLampFormFactor"/>.</param>
    /// <returns>The description string for the <see cref="SmartLampFormFactor"/> type.</returns>
    public static string GetDescriptionString(this SmartLampFormFactor smartLampFormFactor)
    {
        // Kept in step with GetModelNumberString. A value listed there but not here would have a
        // model code and an empty description.
        return smartLampFormFactor switch
        {
            SmartLampFormFactor.Retrofit4Inch => "RETRO DL 4IN",
            SmartLampFormFactor.Retrofit6Inch => "RETRO DL 6IN",
            SmartLampFormFactor.Canless4Inch => "CANLESS DL 4IN",
            SmartLampFormFactor.Canless6Inch => "CANLESS DL 6IN",
            _ => string.Empty,
        };
    }
}
