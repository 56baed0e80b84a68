/*
 * Ids for a templated artifact: its own id, the current version id and the cloud version it came
 * from. CurrentVersionId is nullable, unlike the original version id, so a template can exist with
 * no current version.
 */
using System;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Litany of differences between an Artifact and a TemplatedArtifact that persuade 
    /// against subclassing here:
    ///
    /// 1. A base artifact must, in general, at all times have a current version
    /// 2. A base artifact will typically always have a file, which templates don't
    /// 3. Different clients may create the same base-artifact at the same time, though they'll be unlikely to create
    ///    TemplatedArtifacts, since those are intended to retain a connection with a specific original
    ///    system design and data is stored in an object space managed by the storage module.
    /// </summary>
    public class TemplatedArtifactDto
    {
        public Guid Id { get; set; }

        public Guid? CurrentVersionId { get; set; }

        /// <summary>
        /// Not nullable, so an unset value is Guid.Empty rather than null.
        /// </summary>
        public Guid OriginalCloudVersionId {get; set; }
    }
}
