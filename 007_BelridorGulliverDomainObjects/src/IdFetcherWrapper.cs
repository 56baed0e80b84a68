/*
 * Hands out new object ids from the shared IdFetcher and keeps the first domain's NextObjectId one
 * past the id just issued.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Wrapper class that keeps the NextObjectId in sync with the IdFetcher
    /// Besides a few classes that fetch and assign Ids internally, all other
    /// classes should use IdFetcherWrapper.
    /// </summary>
    public static class IdFetcherWrapper
    {
        /// <summary>
        /// Nexts the id.
        /// </summary>
        /// <returns></returns>
        internal static uint NextId()
        {
            uint idFetched = IdFetcher.GetFetcher().NextId();
            Project project = Project.Fetch();
            // With no project or no domains, only the id is returned. For example, if the fetcher
            // returns 500, the first domain's NextObjectId becomes 501; other domains are not
            // updated.
            if (project != null && project.GetDomains().Count > 0)
            {
                project.GetDomains()[0].NextObjectId = (idFetched + 1);
            }
            return idFetched;
        }
    }
}
