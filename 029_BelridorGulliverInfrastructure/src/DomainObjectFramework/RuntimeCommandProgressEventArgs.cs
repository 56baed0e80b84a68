/*
 * Event data for tracking runtime command progress: two counts fixed at construction, the commands
 * still to run and the total. Work done follows as MaxCount minus RemainingCount; for example,
 * remaining 3 of max 10 means 7 done. Both values are stored exactly as passed.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework;

/// <summary>
/// Event argument to monitor and track runtime command progress
/// </summary>
public class RuntimeCommandProgressEventArgs : EventArgs
{
    readonly int remainingCount;
    readonly int maxCount;

    /// <summary>
    /// Retrieves the RemainingCount
    /// </summary>
    public int RemainingCount
    {
        get => remainingCount;
    }

    /// <summary>
    /// Retrieves the MaxCount
    /// </summary>
    public int MaxCount
    {
        get => maxCount;
    }

    /// <summary>
    /// Event argument constructor
    /// </summary>
    /// <param name="remainingCount">represents the remaining commands that gets executed runtime</param>
    /// <param name="maxCount">represents the total number of commands executed runtime</param>
    public RuntimeCommandProgressEventArgs(int remainingCount, int maxCount)
    {
        this.remainingCount = remainingCount;
        this.maxCount = maxCount;
    }
}
