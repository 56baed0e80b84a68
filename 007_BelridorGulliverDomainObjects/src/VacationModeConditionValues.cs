/*
 * Written here from their one caller, Condition.cs: a vacation-mode condition's stored operand (an
 * index) and the level value the processor is sent for it. Only "the timer has expired" is named; its numbers are not
 * in the first commit, so both are 0 (inferred) and the operand is sent as stored.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The operand indexes of a vacation-mode condition.
    /// </summary>
    public enum VacationModePropertyIndex : uint
    {
        TimerHasExpired = 0,
    }

    /// <summary>
    /// The level values the processor compares a vacation-mode condition with.
    /// </summary>
    public enum VacationModePresetLevelValues : uint
    {
        TimerHasExpired = 0,
    }
}
