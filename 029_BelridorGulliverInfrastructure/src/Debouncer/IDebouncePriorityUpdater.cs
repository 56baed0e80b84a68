namespace Belridor.Gulliver.Infrastructure.Debouncer
{
/// <summary>
/// Interface to update priority of objects to be debounced. 
/// </summary>
public interface IDebouncePriorityUpdater
{
    /// <summary>
    /// Update priority.
    /// </summary>
    void UpdatePriorities();
}
}
