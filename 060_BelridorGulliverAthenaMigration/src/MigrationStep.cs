/*
 * Wraps each migration handler with its run order and an optional group name, and adds extension
 * checks that tell callers which kind of step they hold by comparing against the provider's shared
 * instances.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.AthenaMigration
{
    public class MigrationStep : TypeSafeEnum
    {
        /// <summary>
        /// Constructors are internal, so only this assembly creates steps; this overload stores an
        /// empty group name.
        /// </summary>
        internal MigrationStep(IMigrationStepHandler migrationStepHandler, uint order):this(string.Empty,migrationStepHandler,order)
        {
        }
        internal MigrationStep(string groupName, IMigrationStepHandler migrationStepHandler, uint order )
        {
            GroupName = groupName;
            MigrationStepHandler = migrationStepHandler;
            Order = order;
        }
        public string GroupName { get; private set; }
        internal IMigrationStepHandler MigrationStepHandler { get; private set; }

        internal uint Order { get; private set; }
    }

    public static class MigrationStepExtenstionMethods
    {
        public static bool IsAthenaLinearStep(this MigrationStep migrationStep)
        {
            // Compares with == against the single instance held by MigrationStepProvider.
            return migrationStep == MigrationStepProvider.AthenaLinearMigrationStep;
        }
        public static bool IsNonAthenaSystemStep(this MigrationStep migrationStep)
        {
            // The legacy Oblania step is left out of this set and has its own check below.
            return migrationStep == MigrationStepProvider.QuantumProductMigrationStep ||
                    migrationStep == MigrationStepProvider.ViveProductsMigrationStep ||
                    migrationStep == MigrationStepProvider.MyRoomProductsMigrationStep ||
                    migrationStep == MigrationStepProvider.LSIProductsMigrationStep ||
                    migrationStep == MigrationStepProvider.StandAloneLinksMigrationStep ||
                    migrationStep == MigrationStepProvider.LimelightProductsMigrationStep;
        }
        public static bool IsLegacyKNetMigrationStep(this MigrationStep migrationStep)
        {
            return migrationStep == MigrationStepProvider.LegacyOblaniaMigrationStep;
        }
    }
}
