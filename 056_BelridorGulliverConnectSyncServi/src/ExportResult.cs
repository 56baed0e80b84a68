using Belridor.Gulliver.PlaceFirst.MessagePayload;

namespace Belridor.Gulliver.ConnectSyncService
{
    /// <summary>
    /// Class to hold entity data and export status
    /// </summary>
    public class ExportResult
    {
        /// <summary>
        /// The entity type
        /// </summary>
        public string EntityType { get; set; }

        /// <summary>
        /// Entity name 
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// Entity ID
        /// </summary>
        public string EntityId { get; set; }

        /// <summary>
        /// Export status
        /// </summary>
        public bool ExportStatus { get; set; }

        /// <summary>
        /// Error information if export status is false
        /// </summary>
        public ErrorInformation ErrorInformation { get; set; }
    }
}
