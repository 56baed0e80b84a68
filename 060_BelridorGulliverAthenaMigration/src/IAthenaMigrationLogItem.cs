/*
 * Defines the shape of a migration log entry sent through the MessageLogger callbacks, along with
 * enums for what was done to an item and why. The helpers shown build entries only with
 * ActionType.Drop.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.AthenaMigration
{
    public enum ActionType
    {
        Add,
        Drop,
        Update,
        Duplicate,
        // members named by 047, written here; numbers not in the first commit
        NoAction = 4,
        NumberOfObjectsDropped = 5,
        PotentialNumberOfObjectsToBeDropped = 6
    }

    /// <summary>
    /// Reason behind dropping/migrating the data
    /// </summary>
    public enum ActionReasonType
    {
        NotSupportedInAthena,
        ProcessorNotSupported,
        ProcessorLinkTypeNotsupported,
        ProcessorLinkTypeNotsupportedForLoads,
        StandAloneLinkNotSupported,
        DeviceOnStandAloneLinkNotSupported,
        LoadOnStandAloneLinkNotSupported,
        AnnotationNotSupported,
        NotConnected,
        UnusedFixtureTemplate,
        /// <summary>
        /// The helpers use this reason when an item is dropped only because the loads that used it
        /// were deleted, not on its own account.
        /// </summary>
        AssignedLoadsGotDeleted,
        NotConectedOnSelectedProcessorSystem,
        EmptyAreaDeleted,
        DeviceInCrossConnection,
    }

    public interface IAthenaMigrationLogItem
    {
        ObjectType ObjectType { get; }
        string ObjectPath { get; }
        ActionType ActionType { get; }
        ActionReasonType ReasonType { get; }
        object Data { get; }

        /// <summary>
        /// False hides the entry from the review wizard; the helpers shown pass true unless an
        /// annotation caller asks otherwise.
        /// </summary>
        bool ShouldDisplayInMigrationWizard { get; }
    }
}
