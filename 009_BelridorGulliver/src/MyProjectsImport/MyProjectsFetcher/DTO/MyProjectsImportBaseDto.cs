/*
 * Common base for imported records. Validate requires a non-empty Name and UID before the
 * subtype's ValidateInternal runs. Because && short-circuits, a record without them never reaches
 * the subtype check.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO
{
    public abstract class MyProjectsImportBaseDto : IMyProjectImportDto
    {
        public virtual string Name { get; set; }
        public virtual string UID { get; set; }
        public virtual string Href { get; set; }

        public virtual string ParentUid { get; set; }

        protected abstract bool ValidateInternal();

        public bool Validate()
        {
            return (!String.IsNullOrEmpty(Name) && !String.IsNullOrEmpty(UID) && ValidateInternal());
        }
    }
}
