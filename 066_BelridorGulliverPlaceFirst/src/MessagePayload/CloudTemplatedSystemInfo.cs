/*
 * Plain record holding the cloud identifiers and name of one templated system, plus optional
 * channel and subnet lists. It has no validation of its own, so any Guid may be null and callers
 * must check each one before use.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public record CloudTemplatedSystemInfo
    {
        public Guid? PlaceId { get; set; }

        public Guid? SystemId { get; set; }

        public Guid? TemplateId { get; set; }

        public Guid? TemplatedArtifactId { get; set; }

        public Guid? PlaceAreaId { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null, so readers can test it with
        /// string.IsNullOrEmpty.
        /// </summary>
        public string AssociatedTemplateVersionId { get; set; } = string.Empty;

        public string TemplatedSystemName { get; set; } = string.Empty;

        public IEnumerable<string>? IntendedCcxChannels { get; set; }
        public IEnumerable<string>? IntendedCcaChannels { get; set; }
        public IEnumerable<string>? CcaSubnetAddresses { get; set; }
    }
}
