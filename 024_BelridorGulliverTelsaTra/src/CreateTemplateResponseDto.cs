/*
 * Reply with the template's id, its name and its artifact id.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class CreateTemplateResponseDto
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public Guid ArtifactId { get; set; }
    }
}
