namespace Belridor.Gulliver.TelsaTra
{
    using Newtonsoft.Json;

    /// <summary>
    /// Update Transfer System Session Artifact Dto from cloud api/v1/systems/{system_id}/transfer_sessions/update_session_artifact
    /// </summary>
    /// <param name="ArtifactVersionId">Version of the artifact the PWA is updating if this was an editing session or the new artifact created for the system during system creation.</param>
    /// <param name="SchemaVersion">Pointer version for the schema.  This is used in conjunction with the artifact ID to identify a unique schema.</param>
    /// <param name="TransferGuid">Guid to monitor a particular configration and transfer event.</param>
    public record UpdateTransferSystemSessionArtifactDto(
        [property: JsonProperty("system_programming_artifact_version_id")]
        string ArtifactVersionId,
        [property: JsonProperty("generated_database_schema_revision")]
        uint SchemaVersion,
        [property: JsonProperty("generated_database_transfer_guid")]
        string TransferGuid,
        [property: JsonProperty("reference_configuration_state_revision")]
        string ReferenceConfigState,
        [property: JsonProperty("system_reference_configuration_state_revisions")]
        IEnumerable<SystemConfigurationStateRevision> SystemConfigurationStateRevisions);

    /// <summary>
    /// Retrieve a system configuration state revision.
    /// </summary>
    /// <param name="ThingName">Thing Name.</param>
    /// <param name="StateRevision">Configuration State Revision.</param>
    public record SystemConfigurationStateRevision(
        [property: JsonProperty("thing_name")]
        string ThingName,
        [property: JsonProperty("configuration_state_revision")]
        string StateRevision);
}
