/*
 * Two extension predicates that tell whether opening a project ended without a usable result. Both
 * test the same two statuses, so callers get identical answers from either.
 */
namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
    /// Helper methods for project conversion status values
    /// </summary>
    public static class ProjectConversionStatusExtensionMethods
    {
        /// <summary>
        /// Check whether the project could not be opened
        /// </summary>
        /// <param name="projectConversionStatus">Conversion status</param>
        /// <returns>True if conversion failed or is not possible</returns>
        public static bool IsProjectOpenNotSucceed(this ProjectConversionStatus projectConversionStatus)
        {
            // True only for Failed and CannotConvert; every other status yields false.
            return projectConversionStatus == ProjectConversionStatus.Failed || projectConversionStatus == ProjectConversionStatus.CannotConvert;
        }

        /// <summary>
        /// Check whether opening the project failed
        /// </summary>
        /// <param name="projectConversionStatus">Conversion status</param>
        /// <returns>True if conversion failed or is not possible</returns>
        public static bool IsProjectOpenFailed(this ProjectConversionStatus projectConversionStatus)
        {
            // Same test as IsProjectOpenNotSucceed, so the two methods always agree for every
            // status.
            return projectConversionStatus == ProjectConversionStatus.Failed || projectConversionStatus == ProjectConversionStatus.CannotConvert;
        }
    }
}
