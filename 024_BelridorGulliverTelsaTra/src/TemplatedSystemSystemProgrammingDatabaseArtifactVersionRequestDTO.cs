/*
 * Request to create a new version of a templated system's system programming database artifact,
 * tagged with the template that the system was made from.
 */
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class TemplatedSystemSystemProgrammingDatabaseArtifactVersionRequestDTO
    {
        /// <summary>
        /// Reference to the template artifact
        /// </summary>
        public Guid TemplateId { get; set; }
    }
}
