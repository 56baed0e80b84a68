/*
 * Records one connected runtime client: its status, its GUID and its application ID. All three are
 * set by the constructor and can be replaced later through public setters. Because the class is
 * marked serializable, its property values are included when an instance is serialized.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System;
    
    using Belridor.Gulliver.Infrastructure.Configuration;

    /// <summary>
    /// The runtime client info.
    /// </summary>
    [Serializable]
    public class RuntimeClientInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeClientInfo"/> class.
        /// </summary>
        /// <param name="status">
        /// The status of Runtime client.
        /// </param>
        /// <param name="guid">
        /// The Guid.
        /// </param>
        /// <param name="applicationId">
        /// The application id of the client.
        /// </param>
        public RuntimeClientInfo(RuntimeClientStatus status, Guid guid, GulliverApplicationId applicationId)
        {
            // No argument is checked, so an empty GUID or any status value is stored as given.
            this.Status = status;
            this.Guid = guid;
            this.GulliverApplicationId = applicationId;
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public RuntimeClientStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>The GUID.</value>
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the application id of the client.
        /// </summary>
        /// <value>The application id of the client.</value>
        public GulliverApplicationId GulliverApplicationId { get; set; }
    }
}
