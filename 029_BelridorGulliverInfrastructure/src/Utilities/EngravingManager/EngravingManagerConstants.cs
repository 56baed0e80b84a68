/*
 * Fixed strings used when working with engraving output: location text, a resource key, a name
 * separator and a button label prefix.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>
    /// This class has the values used while working with EngravingManager dlls
    /// </summary>
    public static class EngravingManagerConstants
    {
        public const string C_CITY_NAME = "Sampleton";
        public const string C_STATE_NAME = "PA";
        public const string C_ZIP_CODE = "USA";
        public const string C_KEY_PRINTSTATUSLABEL_DEFAULT = "PrintStatusLabelDefault";
        /// <summary>
        /// The escaped literal is three characters: a space, one backslash, and a space.
        /// </summary>
        public const string C_SEPERATOR_FULLNAME = " \\ ";
        /// <summary>
        /// Ends in a space, so appending a number yields text such as "BUTTON 1".
        /// </summary>
        public const string C_BUTTON = "BUTTON ";
    }
}
