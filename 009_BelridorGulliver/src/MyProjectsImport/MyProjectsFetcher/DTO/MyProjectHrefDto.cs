/*
 * Link object from the service that counts as valid when Href is neither null nor empty.
 */
using System;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO
{
    public class MyProjectHrefDto
    {
        public virtual string Href { get; set; }
        internal virtual bool ValidateInternal()
        {
            return !String.IsNullOrEmpty(Href);
        }
    }
}
