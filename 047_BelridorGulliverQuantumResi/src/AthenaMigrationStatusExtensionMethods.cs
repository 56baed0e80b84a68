/*
 * Sorts AthenaMigrationStatus values into three groups, so callers can tell a migration that is
 * still running from one that failed or one that succeeded.
 */
namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// AthenaMigrationStatusExtensionMethods Class
    /// </summary>
    public static class AthenaMigrationStatusExtensionMethods
    {
        /// <summary>
        /// Method to get In Progress Status
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool InProgressStatus(this AthenaMigrationStatus status)
        {
            // True for the five working stages from importing through saving; any other value,
            // including every error or valid one, gives false.
            return (status == AthenaMigrationStatus.Importing
                || status == AthenaMigrationStatus.Converting
                || status == AthenaMigrationStatus.Validating
                || status == AthenaMigrationStatus.Migrating
                || status == AthenaMigrationStatus.Saving);
        }

        /// <summary>
        /// Method to get Error Status
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool IsErrorStatus(this AthenaMigrationStatus status)
        {
            // Covers the general failure states and the specific rejection reasons, such as a
            // multiple-processor system; none of these overlaps the in-progress or valid sets.
            return (status == AthenaMigrationStatus.Error
                || status == AthenaMigrationStatus.InValid
                || status == AthenaMigrationStatus.NonAthenaSystem
                || status == AthenaMigrationStatus.UnAssignedProcessor
                || status == AthenaMigrationStatus.UnAssignedTouchScreenDevice
                || status == AthenaMigrationStatus.CrossConnection
                || status == AthenaMigrationStatus.MultipleProcessorSystem);
        }

        /// <summary>
        /// Method to get Valid Status
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool IsValidStatus(this AthenaMigrationStatus status)
        {
            // Only Valid and Completed count; a status that falls in none of the three sets makes
            // all three methods return false.
            return (status == AthenaMigrationStatus.Valid || status == AthenaMigrationStatus.Completed);
        }
    }
}
