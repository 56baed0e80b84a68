/*
 * Abstract base that only gives derived report progress classes two protected counters, totalItems
 * and currentItemIndex, both starting at zero; the base never reads or updates them.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// Provides an abstract base for report progress objects.
    /// </summary>
    public abstract class ReportProgressBase 
    {
        #region Field

        protected int totalItems;
        protected int currentItemIndex;
        #endregion

        #region Constructors

        protected ReportProgressBase()
        {

        }

        #endregion


    }
}
