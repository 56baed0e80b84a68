/*
 * Creates a new SQLite-backed global data manager on every call; the caller owns and disposes it.
 */
namespace Belridor.Gulliver.DomainObjects.GlobalData
{
    internal class GlobalDBDataManagerProvider
    {
        /// <summary>
        /// This method gets a global data manager instance
        /// </summary>
        /// <returns>An IGlobalDBDataManager</returns>
        internal IGlobalDBDataManager GetGlobalDBDataManager()
        {
            return new SQLiteGlobalDBDataManager();
        }
    }
}
