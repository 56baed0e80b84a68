/*
 * Jack shapes with fixed values 0 to 2; UNKNOWN, at 0, is the default and has no text.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Describes the shape of a programming jack.
    /// </summary>
    public enum ProgrammingJackType
    {
        UNKNOWN = 0,
        RECTGANGULAR = 1,
        SQUARE = 2,
        // members named by 007, written here; numbers not in the first commit
        Optional = 3,
        Required = 4
    }
}
