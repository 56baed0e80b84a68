/*
 * Kinds of change made to a tweaked object, stored as a byte. None is 0, so it is the default
 * value.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Identifies Tweak Types
    /// </summary>
    public enum TweakType : byte
    {
        None,
        Added,
        Deleted,
        Updated,
        ForcedUpdate,
        SetToUnaffectedProgramming,
        Assigned = 6,
        AssignedOldValue = 7
    }
}
