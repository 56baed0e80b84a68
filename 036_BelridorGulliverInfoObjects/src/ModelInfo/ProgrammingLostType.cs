/*
 * Amount of lost programming, with values running from None at 0 through Partial at 1 to All at 2.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Describes how much programming is lost.
    /// </summary>
    public enum ProgrammingLostType
    {
        None = 0,
        Partial = 1,
        All = 2,
        // members named by 047, written here; numbers not in the first commit
        BoxModeChange = 6,
        ModelTypeChange = 8
    }
}
