/*
 * Describes a templated system built only from a cloud DTO through the static factory. The private
 * setters and constructor mean the factory and Delete are the only code that changes its values.
 */
using System.Collections.Generic;
using System;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    public class TemplatedSystem
    {
        public Guid? SystemID { get; private set; }

        public Guid AssociatedTemplateID { get; private set; }

        /// <summary>
        /// The template version is stored as its ToString text, not in its original type.
        /// </summary>
        public string AssociatedTemplateVersionID { get; private set; }

        /// <summary>
        /// Null when the DTO carries no project database artifact reference.
        /// </summary>
        public Guid? TemplatedSystemArtifactID { get; private set; }

        public Guid? PlaceAreaId { get; private set; }

        /// <summary>
        /// The channel and subnet sequences are assigned from the DTO as they are, not copied.
        /// </summary>
        public IEnumerable<string> IntendedCcxChannels { get; private set; }

        public IEnumerable<string> IntendedCcaChannels { get; private set; }

        public IEnumerable<string> CcaSubnetAddresses { get; private set; }

        private TemplatedSystem() { }

        public static TemplatedSystem CreateTemplateSystemFromDTO(TemplatedSystemDTO templatedSystemDTO)
        {
            TemplatedSystem templatedSystem = new()
            {
                SystemID = templatedSystemDTO.Id,
                AssociatedTemplateID = templatedSystemDTO.TemplateId,
                AssociatedTemplateVersionID = templatedSystemDTO.TemplateVersion.ToString(),
                TemplatedSystemArtifactID = templatedSystemDTO.ProjectDatabaseArtifactReference?.Id,
                PlaceAreaId = templatedSystemDTO.AreaId,
                IntendedCcxChannels = templatedSystemDTO.IntendedCcxChannels,
                IntendedCcaChannels = templatedSystemDTO.IntendedCcaChannels,
                CcaSubnetAddresses = templatedSystemDTO.CcaSubnetAddresses
            };         

            return templatedSystem;
        }

        /// <summary>
        /// Clears only the system and artifact IDs; the template link, area and channel lists are
        /// kept.
        /// </summary>
        public void Delete()
        {
            SystemID = null;
            TemplatedSystemArtifactID = null;
        }
    }
}
