/*
 * Describes a provisioned system cluster, which is the SystemCluster part of
 * PlaceFirstIntegrationDetails. It holds ids for the cluster, its design option and its place,
 * plus an href, a name and a status. No property has JsonProperty, so the JSON keys are the C#
 * property names. The three string properties start as empty strings rather than null, so an
 * untouched instance sends "", while the Guid? ids stay null until set.
 */
namespace Belridor.Gulliver.TelsaTra
{
#pragma warning disable CA1707 // Identifiers should not contain underscores
    using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

    /// <summary>
    /// Describes a system that has been provisioned in
    /// the Gulliver Cloud API Relational model as captured
    /// by the Authorize dotnet REST implementation(s).
    /// </summary>
    public class SystemClusterDTO
    {
        /// <summary>
        /// <p>
        /// the Place-First client system Cluster passed during system provisioning.
        /// </p>
        /// <p>
        /// <i>Note this is a vestigial piece of data capture carried over from a requirement
        /// that is no longer relevant</i>
        /// </p>
        /// </summary>
        public string ClientSystemClusterId { get; set; } = string.Empty;


        /// <summary>
        /// The Cloud REST Id of the provisioned SystemCluster cloud object.
        /// </summary>
        public Guid? Id
        {
            // Null until the cloud assigns an id.
            get; set;
        }

        /// <summary>
        /// <para>
        /// The stable URI for accessing the cloud model object.
        /// </para>
        /// <para>
        /// Suitable for an Http GET request
        /// </para>
        /// </summary>
        public string Href { get; set; } = string.Empty;

        /// <summary>
        /// Nullable like Id and PlaceId, so each can be sent as null.
        /// </summary>
        public Guid? DesignOptionId
        {
            get; set;
        }

        public Guid? PlaceId
        {
            get; set;
        }

        /// <summary>
        /// <p>
        /// The SerialNumber(s) captured in the Project
        /// using GulliverForWeb as the form factor or application
        /// are de minimis 8-12 length alphanumeric strings on the nominal happy path.
        /// </p>
        /// <p>
        /// In the context of QSX, it is expected to be a 12-character serial number including
        /// type and revision number.
        /// In the context of seeTouch as of this writing even legal SerialNumbers
        /// are a mix of upper and lowercase alphanumeric string not black and white like
        /// their predecessor RA2 processors
        /// </p>
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// No StringEnumConverter is applied, so default settings write the status as its number.
        /// </summary>
        public SystemClusterStatus Status { get; set; }
    }
}
#pragma warning restore CA1707 // Identifiers should not contain underscores
