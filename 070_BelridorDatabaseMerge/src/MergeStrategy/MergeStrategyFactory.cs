/*
 * Chooses the merge strategy. It always builds a new AppendMergeStrategy, so each MergeProcessor
 * gets its own event subscribers and PreserveRootArea setting.
 */
namespace Belridor.DatabaseMerge.MergeStrategy
{
    internal static class MergeStrategyFactory
    {
        /// <summary>
        /// Returns an instance of the database merge strategy class to be used in the current product. An instance cannot be
        /// cached as it will have state inside the class
        /// </summary>
        internal static IMergeDbStrategy BuildMergeStrategy()
        {
            return new AppendMergeStrategy();
        }
    }
}
