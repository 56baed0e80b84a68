/*
 * Has a single member, so every grid reports the same GridType.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    public enum GridType
    {
        /// <summary>
        /// Type of the grid
        /// </summary>
        Fixed8RowInfiniteColumn
    }
}
