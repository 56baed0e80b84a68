/*
 * Request to create a template artifact version: an optional client-chosen id, tags and a client
 * creation time in milliseconds. Tags starts as null here, so callers must create the dictionary
 * before adding to it.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class CreateTemplateArtifactVersionRequestDto
    {
        /// <summary>
        /// Up to clients how they want to assign a version Id
        /// </summary>
        public Guid? Id { get; set; }

        /// <summary>
        /// Tags for this template to version that need to be created.
        /// For deployment we need ARTIFACT_ID tag with the available artifact id 
        /// </summary>
        public Dictionary<string, string> Tags { get; set; }

        /// <summary>
        /// Created time at the client in milliseconds
        /// </summary>
        public long ClientCreatedTime { get; set; }
    }
}
